/*
 * Tests that drive the game's helper classes through their public calls and check worked results.
 * Each starts from a reset engine through EngineTest; Engine.Run advances simulated seconds and
 * Engine.Frame runs one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The helper classes' public calls, run by a caller.</summary>
public class HelperTests : EngineTest
{
	/// <summary>
	/// Records, in order, which of the clock's notifications reached this subscriber.
	/// </summary>
	class Listener : MonoBehaviour
	{
		public List<string> heard = new List<string>();
		void OnGameStart() { heard.Add("start"); }
		void OnPauzed() { heard.Add("pauzed"); }
		void OnGameEnd() { heard.Add("end"); }
	}

	[Fact]
	public void GameClockStandsStillWhilePausedAndTellsItsSubscribers()
	{
		GameTime clock = GameTime.instance;
		Listener listener = new GameObject("HUD", typeof(Listener)).GetComponent<Listener>();
		clock.Subscribe(listener);
		// Before StartGame the clock does not count, so one second passes and time stays 0.
		Engine.Run(1f);
		Assert.Equal(0f, clock.time);
		clock.StartGame();
		Engine.Run(1f);
		clock.pauzed = true;
		// The paused half second is not counted: 1 s before the pause gives time 1.
		Engine.Run(0.5f);
		Assert.Equal(1f, clock.time, 3);
		clock.pauzed = false;
		Engine.Run(1f);
		clock.StopGame();
		// 1 s before the pause plus 1 s after it gives 2; the second after StopGame adds nothing.
		Engine.Run(1f);
		Assert.Equal(2f, clock.time, 3);
		// Unpausing sends no second entry, so the list holds three entries.
		Assert.Equal(new[] { "start", "pauzed", "end" }, listener.heard);
	}

	[Fact]
	public void HierarchyFindsSwitchesAndCopiesATree()
	{
		GameObject car = new GameObject("Car", typeof(Listener));
		car.transform.position = new Vector3(10, 0, 0);
		GameObject body = new GameObject("Body", typeof(MeshRenderer), typeof(MeshFilter));
		body.transform.parent = car.transform;
		body.transform.localPosition = new Vector3(0, 1, 0);
		body.transform.localScale = new Vector3(2, 2, 2);
		GameObject wheel = new GameObject("Wheel", typeof(MeshRenderer), typeof(MeshFilter));
		wheel.transform.parent = body.transform;

		// Find reaches the grandchild by name, and GetComponentInParents walks up from it to the
		// car.
		Assert.Same(wheel, Hierarchy.Find(car, "Wheel"));
		Assert.Same(car.GetComponent<Listener>(), Hierarchy.GetComponentInParents(wheel.transform, typeof(Listener)));
		Hierarchy.SetLayerRecursively(car, 8);
		Hierarchy.Deactivate(car);
		// The layer and the deactivation both reach the wheel, two levels down.
		Assert.False(wheel.activeSelf);
		Assert.Equal(8, wheel.layer);
		// The showroom copy holds the renderers only, each in its place and size relative to the car, at the origin.
		Transform copy = Hierarchy.InstantiateShowRoomModelFrom(car).transform;
		// The wheel sits under the body in the car, yet both are direct children of the copy. The
		// body keeps (0, 1, 0) rather than the car's (10, 1, 0) because the copy stands at the
		// origin.
		Assert.Equal(2, copy.childCount);
		Assert.Equal(new Vector3(0, 1, 0), copy.GetChild(0).position);
		Assert.Equal(new Vector3(2, 2, 2), copy.GetChild(0).localScale);
	}

	[Fact]
	public void JsonSearchFindsNestedKeysAndStructuresRoundTrip()
	{
		Hashtable doc = new Hashtable { { "rows", new ArrayList { new Hashtable { { "rank", 1 } }, new Hashtable { { "name", "Piet" }, { "score", 61.5 } } } } };
		// The score sits in the second row of an ArrayList inside the table, so the search
		// descends through lists and tables.
		Assert.Equal(61.5, JSONReader.SearchValueForKey(doc, "score"));
		Hashtable back = new SerializedStructure(doc).Get<Hashtable>();
		// The round trip gives a new table with the same contents.
		Assert.NotSame(doc, back);
		Assert.Equal("Piet", JSONReader.SearchValueForKey(back, "name"));
	}

	[Fact]
	public void CoroutineSetWaitsForAllItsRoutines()
	{
		List<string> log = new List<string>();
		IEnumerator Wait(string name, float seconds) { yield return new WaitForSeconds(seconds); log.Add(name); }
		IEnumerator Both()
		{
			CoroutineSet set = new CoroutineSet();
			set.Run(Wait("slow", 0.5f));
			set.Run(Wait("fast", 0.1f));
			yield return set.WaitForCompletion();
			log.Add("both");
		}
		Coroutines.Run(Both());
		// At 0.3 s only the 0.1 s routine has finished.
		Engine.Run(0.3f);
		Assert.Equal(new[] { "fast" }, log);
		Engine.Run(0.4f);
		// By 0.7 s the 0.5 s routine has also finished, and the set's wait lets Both go on within
		// the same run.
		Assert.Equal(new[] { "fast", "slow", "both" }, log);
	}

	[Fact]
	public void DebugToolsShowWhatTheyCollect()
	{
		List<string> output = new List<string>();
		Engine.output = output.Add;
		Plotter.instance.AddPoint(2, 1);
		Plotter.instance.AddPoint(6, 5);
		Input.HostKey(KeyCode.Return);
		// The glyph test shows the first 3000 character codes with a line break after every 32.
		new GameObject("Glyphs", typeof(Test));
		Engine.Frame();
		Assert.Contains("[Log] PLOT: min(2,1) max(6,5)", output);
		string text = Engine.screen.Find(i => i.kind == "box").text;
		// 3000 codes plus a break after each full 32: 3000 / 32 = 93.75, so 93 breaks.
		Assert.Equal(3000 + 93, text.Length);
		// Codes 0 to 31 fill the first line; after the break come codes 32 and 33, a space and
		// "!".
		Assert.Equal("\n !", text.Substring(32, 3));
	}

	[Fact]
	public void SupportHashesAndReadsUrlParameters()
	{
		string key = Support.hashKey;
		// With the key cleared, GetHash hashes "abc" alone, giving its SHA-256 and MD5; the key is
		// restored because it is static.
		Support.hashKey = "";
		Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", Support.GetHash("abc"));
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Support.GetHash("abc", Support.Encryption.MD5));
		Support.hashKey = key;
		Application.absoluteURL = "http://site/game/index.html?mission=3&car=mclaren&x=a=b";
		Assert.Equal("mclaren", Support.GetParameter("car", "kever"));
		// A part with a second "=" gives the default, and a missing name with no default gives "".
		Assert.Equal("none", Support.GetParameter("x", "none"));
		Assert.Equal("", Support.GetParameter("name"));
	}

	[Fact]
	public void UtilsFormatAndComputeValues()
	{
		// 65.05 s is 1 minute and 5.05 s. Money has two decimals and a comma separator. (3, 4, 0)
		// has length 5, so clamping to 2 scales it by 0.4.
		Assert.Equal("1:05.05", Utils.FormatTime(65.05f));
		Assert.Equal("12,50", Utils.FormatMoney(12.5f));
		Assert.Equal(new Vector3(1.2f, 1.6f, 0f), Utils.ClampVector(new Vector3(3, 4, 0), 2));
		// 0.6 of the way along three colours is a fifth from the second to the third.
		Assert.Equal("RGBA(0.800, 0.200, 0.000, 1.000)", Utils.LerpColorArray(new[] { Color.black, Color.red, Color.green }, 0.6f).ToString());
	}

	[Fact]
	public void EasingCurvesRunFromZeroToOne()
	{
		// ease-in-out is the cubic Bezier (0.42, 0) (0.58, 1): 0.129 at a quarter, symmetric about the middle.
		Assert.Equal(0.1292f, EasingFunction.easeInOut.Ease(0.25f), 3);
		// The symmetry gives 1 − 0.1292 at three quarters, and Create returns the same curve as
		// the static field.
		Assert.Equal(0.8708f, EasingFunction.Create(EasingType.easeInOut).Ease(0.75f), 3);
		Assert.True(EasingFunction.easeOut.Ease(0.5f) > 0.8f && EasingFunction.easeIn.Ease(0.5f) < 0.3f);
	}

	/// <summary>
	/// The rects are compared by their text, so they match to the precision ToString prints.
	/// </summary>
	static void Same(Rect expected, Rect actual) { Assert.Equal(expected.ToString(), actual.ToString()); }

	[Fact]
	public void RectHelpersFitAndSplitRects()
	{
		// A 2:1 view on the 16:9 screen keeps the width, centred or at the top.
		Same(new Rect(0, 0.0556f, 1, 0.8889f), AspectOld.ChangeNormalizedRect(2f, KeepSide.width, AspectAlign.center, AspectAlign.center, new Rect(0, 0, 1, 1)));
		Same(new Rect(0, 0.1111f, 1, 0.8889f), AspectOld.ChangeNormalizedRect(2f, KeepSide.width, AspectAlign.min, AspectAlign.max, new Rect(0, 0, 1, 1)));
		// Inside: a picture narrower than the screen gets bars left and right, a wider one above and below.
		Same(new Rect(128, 0, 768, 576), AspectOld.ChangePixelRect(4f / 3f, KeepSide.inside, AspectAlign.center, AspectAlign.center, RectSplitter.screen));
		Same(new Rect(0, 32, 1024, 512), AspectOld.ChangePixelRect(2f, KeepSide.inside, AspectAlign.center, AspectAlign.center, RectSplitter.screen));

		// The fourth part is the one past both cuts: x 50 and y 30, with the remaining 150 x 70.
		Same(new Rect(50, 30, 150, 70), RectSplitter.DoubleSplit(new Rect(0, 0, 200, 100), 0.25f, 0.3f)[3]);
		Same(new Rect(0, 0, 25, 15), RectSplitter.Merge(new Rect(0, 0, 10, 10), new Rect(20, 5, 5, 10)));
		// Half of 400 is 200 wide, and aspect 2 makes it 100 high, centred at (100, 50).
		Same(new Rect(100, 50, 200, 100), RectSplitter.ScaleWithAspect(new Rect(0, 0, 400, 200), 0.5f, 2f));
	}
}
