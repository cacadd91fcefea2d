using System.Linq;
using UnityEngine;
using Xunit;

public class EngineRuntimeTests : EngineTest
{
	[Fact]
	public void FaderFadesOverRealTimeWhilePausedAndItsScreenCoversTheView()
	{
		Fader.Clear();
		Time.timeScale = 0f;
		Fader.FadeOut(1f);
		Engine.Run(0.5f);
		Assert.InRange(Fader.instance.GetComponent<FaderScreen>().fadeColor.a, 0.35f, 0.65f);
		Engine.Run(0.6f);
		Assert.Equal(1f, Fader.instance.GetComponent<FaderScreen>().fadeColor.a);
		Assert.Equal(0f, Time.time);
		Assert.Contains(Engine.screen, i => i.kind == "texture" && i.rect.width == Screen.width);

		Fader.FadeIn(0.2f);
		Engine.Run(0.4f);
		Assert.Null(Fader.instance.GetComponent<FaderScreen>());
		Assert.DoesNotContain(Engine.screen, i => i.kind == "texture");
	}
}
