/*
 * Builds the traffic lights, road markings and light phases for one intersection, then cycles
 * those phases at run time. Initialize clears earlier generated objects and groups the
 * intersection's connections into lights according to combineMode. It then splits the lights into
 * conflict-free phases and places light visuals, stop lines, lane dividers and arrows at each main
 * entry. Each light's name ends in a number, which FindAllPairs reads to tie visuals to lights. At
 * run time Start applies the next phase in allConfigs every lightSwitchTime seconds.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class TrafficLightControl : TrafficControl
{
#pragma warning disable 649, 169 // value assigned but never used in this editor - Defined in other editors
	public const string lineName = "Auto-Line";
	
	public GameObject visualPrefab, stopLinePrefab, dottedLinePrefab;
	public GameObject arrowLeftPrefab, arrowRightPrefab, arrowStraightPrefab;
	
	public Texture2D[] lightsLeftTextures, lightsRightTextures, lightsStraightTextures;

	public TrafficLightCombineMode combineMode;
	/// <summary>
	/// Holds the combine mode used by the last Initialize, so HasChanged reports a change only when
	/// combineMode has been edited since then.
	/// </summary>
	private TrafficLightCombineMode combineModeHistory;
#pragma warning restore 649, 169

    public float lightSwitchTime = 7.0f;
	public float switchDuration = 1.0f;
	public float positionOffset = 4.0f;
	public float forwardOffset = 2.0f;

	public TrafficLightConfiguration[] allConfigs;

	private int configIndex = 0;

	// TL Implementation ---------------------

	private void Start() {
		// The first call is immediate, then it repeats every lightSwitchTime seconds; the interval
		// is read only here, so later edits to the field do not change the timing.
		InvokeRepeating("SwitchLights", 0, lightSwitchTime);
	}

	private void SwitchLights(){
		allConfigs[configIndex].Apply();
		// Wraps round the phase list: with three phases the order is 0, 1, 2, 0, 1 and so on.
		configIndex = (configIndex + 1) % allConfigs.Length;
	}

	// TL-Generation -------------------------

	protected override bool HasChanged() {
		return (combineModeHistory != combineMode);
	}

	/// <summary>
	/// Compares tlc with the light's first direction. allSeparate never joins; combineAll joins
	/// every connection from the same source; combineOuterLanes joins same-source connections only
	/// when both have a nonzero counterClockWiseCount, so in that mode a lane-0 connection always
	/// gets a light of its own.
	/// </summary>
	private bool Matches(TrafficLight tl, TrafficLightConnection tlc){
		if(combineMode == TrafficLightCombineMode.allSeparate) 
			return false;

		if(combineMode == TrafficLightCombineMode.combineOuterLanes 
		&& tl.directions[0].connection.source == tlc.connection.source 
		&& tl.directions[0].counterClockWiseCount != 0
		&& tlc.counterClockWiseCount != 0) return true;

		if(combineMode == TrafficLightCombineMode.combineAll 
		&& tl.directions[0].connection.source == tlc.connection.source) return true;

		return false;
	}
	
	private TrafficLight FindMatchingLight(TrafficLightConnection tlc){
		// The first matching light wins. If none matches, a new light is created at the
		// connection's source, and its name ends in the current light count, the number that
		// FindAllPairs and TrafficLightVisual later parse.
		foreach(TrafficLight tl in allLights) if(Matches(tl, tlc)) return tl;

		TrafficLight newLight = InstantiateLight(tlc.connection.source.transform.position, "Traffic Light " + allLights.Length);
		newLight.switchDuration = switchDuration;
		return newLight;
	}

	private void CombineConnections() {
		List<TrafficLightConnection> allConnections = ConstructConnections();
		
		foreach(TrafficLightConnection tlc in allConnections) {
			TrafficLight currentMatch = FindMatchingLight(tlc);
			currentMatch.Add(tlc);
		}
	}

	private void ClearModels() {
		Utils.ImmediateDestroyChildren(this.transform,
			delegate(Transform t) { 
				// Removes earlier generated children: anything that holds a TrafficLightVisual,
				// plus lines and triggers recognised by their fixed names.
				return t.GetComponentInChildren(typeof(TrafficLightVisual)) != null 
					|| t.name == lineName || t.name == triggerName;
		});
	}

	// TL-Core functionality ------------
	protected override void Initialize() {
		// Recording the mode first makes HasChanged false again. Order matters here: old models
		// are cleared before new ones are built, and lights must exist before phases are computed
		// and before GenerateModels reads their names.
		combineModeHistory = combineMode;

		ClearModels();
		CombineConnections();
		FindAllConfigurations();
		GenerateModels();

		foreach(TrafficLight light in allLights) {
			light.visible = true;
		}
	}

	// TL-Drawing Code ------------
	private List<VisualConnectionPair> FindAllPairs(NavigationPoint p, GameObject visual){
		Component[] tlvs = visual.GetComponentsInChildren(typeof(TrafficLightVisual));
		List<VisualConnectionPair> result = new List<VisualConnectionPair>();
		foreach(TrafficLightVisual tlv in tlvs){
			foreach(TrafficLight tl in allLights) {
				foreach(TrafficLightConnection tlc in tl.directions){
					// Pairs a visual with every connection from this entry point whose lane count
					// equals the visual's positioning, so one visual can serve several
					// connections.
					if (tlc.connection.source == p && tlc.counterClockWiseCount == tlv.positioning){
						int lightNumber;
						string[] split = tl.name.Split(' ');
						// The light number is the last space-separated word of the light's name,
						// so 'Traffic Light 3' gives 3; a name without a trailing number stops
						// generation with an exception.
						if(int.TryParse(split[split.Length - 1], out lightNumber)){
							result.Add(new VisualConnectionPair(tlv, tlc, lightNumber));
						} else {
							throw new Exception("Incorrect naming for traffic light: " + tl.name + " (name should end in a number)");
						}
					}
				}
			}
		}
		return result;
	}

	private GameObject FindPrefabFor(TrafficLightConnection tlc) {
		Vector3 in_dir = (tlc.connection.startControl - tlc.connection.startLocation).normalized;
		Vector3 out_dir = (tlc.connection.endControl - tlc.connection.endLocation).normalized;
		// The cross product is a horizontal vector perpendicular to the entry direction. Its dot
		// product with the end tangent is above 0.3 for a right turn and below -0.3 for a left
		// turn, and anything in between counts as straight.
		float dir = Vector3.Dot(Vector3.Cross(in_dir, Vector3.up), out_dir);

		if (dir > 0.3f) {
			return arrowRightPrefab;
		} else if (dir < -0.3f) {
			return arrowLeftPrefab;
		} else {
			return arrowStraightPrefab;
		}
	}

	private Texture[] FindTexuresFor(TrafficLightConnection tlc) {
		Vector3 in_dir = (tlc.connection.startControl - tlc.connection.startLocation).normalized;
		Vector3 out_dir = (tlc.connection.endControl - tlc.connection.endLocation).normalized;
		// Uses the same test and thresholds as FindPrefabFor, so for one connection the textures
		// chosen here match the arrow picked there.
		float dir = Vector3.Dot(Vector3.Cross(in_dir, Vector3.up), out_dir);
		
		if (dir > 0.3f) {
			return lightsRightTextures;
		} else if (dir < -0.3f) {
			return lightsLeftTextures;
		} else {
			return lightsStraightTextures;
		}
	}
	
	private void GenerateModels() {
		foreach(NavigationPoint p in affectedNavigationPoints) {
			// Only main entries get a light visual and road markings.
			if(!p.isMainEntry) continue;
			
			Vector3 start = p.transform.position;
			Vector3 forward = (intersection.transform.position - start).normalized;
			// Perpendicular to the approach in the ground plane; all lane offsets below are
			// measured along this vector.
			Vector3 road_width = -Vector3.Cross(forward, Vector3.up);

			GameObject visual = (GameObject)Instantiate(visualPrefab,
				start + road_width * positionOffset + forward * forwardOffset,
				Quaternion.LookRotation(forward));
			visual.transform.parent = this.transform;

			float roadMeshWidth = RoadMesh.GetRoadMeshForNode(intersection).meshWidth;

			// First, one big stop line across the road.
			LinePlacement.MakeLine(this.transform, stopLinePrefab, lineName, 
				start, road_width, forward, roadMeshWidth * 1.0f);

			// When the internal lane count differs from the lane count, a second line is laid
			// along the approach, twice the mesh width long.
			if (intersection.internalLaneCount != intersection.laneCount) {
				LinePlacement.MakeLine(this.transform, stopLinePrefab, lineName,
					start, -forward, road_width, roadMeshWidth * 2.0f);
			}
			
			// For each light, create lines.
			int difflanes = int.MinValue;
			// With a mesh width of 6 and 4 internal lanes, each lane is 6 * 2 / 4 = 3 wide.
			float width = roadMeshWidth * 2.0f / (float)intersection.internalLaneCount;
			List<VisualConnectionPair> list = FindAllPairs(p, visual);

			// The difflanes check below compares each pair only with the one before it, so this
			// order decides which pairs count as a new lane.
			list.Sort(new OrderVCPairs());

			foreach(VisualConnectionPair pair in list) {
				pair.visual.control = this.transform;
				pair.visual.number = pair.number;
				pair.visual.lightTextures = FindTexuresFor(pair.connection);

				int current_lane = pair.connection.counterClockWiseCount;
				// difflanes starts at int.MinValue, so the first pair always counts as a new lane.
				// Markings are drawn only for roads with more than two internal lanes. With mesh
				// width 6, lane width 3 and lane 1, the divider sits 3 along road_width and the
				// arrow at the lane centre, 1.5; lane 0 gets no divider.
				if(current_lane != difflanes && intersection.internalLaneCount > 2) {
					if(current_lane != 0) {
						LinePlacement.MakeLine(this.transform, dottedLinePrefab, lineName,
							start + road_width * (roadMeshWidth - current_lane * width), -forward, road_width, 
							intersection.internalLaneLength + intersection.externalLaneLength);		
					}

					GameObject ap = FindPrefabFor(pair.connection);
					Vector3 sp = start + road_width * (roadMeshWidth - current_lane * width - width * 0.5f);
					LinePlacement.MakeLine(this.transform, ap, lineName, sp, -forward, road_width, ap.transform.localScale.x);

					// Moves the light's parent to the lane centre, keeps its height, then pushes
					// it forwardOffset toward the intersection.
					pair.visual.transform.parent.position = new Vector3(sp.x, pair.visual.transform.parent.position.y, sp.z) + forward * forwardOffset;

				} else {
					// A repeated lane, or a road with two or fewer internal lanes, shows the
					// straight textures instead of the turn set chosen above.
					pair.visual.lightTextures = lightsStraightTextures;
				}

				difflanes = current_lane;
			}
		}
	}

	/// <summary>
	/// Builds phases by greedy choice. Each pass seeds a phase with the last light still in cl. It
	/// then makes every other light green unless HaveConflict reports a clash with a light already
	/// green in this phase; a light that clashes goes red.
	/// </summary>
	private void FindAllConfigurations(){
		List<TrafficLightConfiguration> result = new List<TrafficLightConfiguration>();
		
		List<TrafficLight> cl = new List<TrafficLight>(allLights);
		while(cl.Count > 0){
			List<TrafficLight> green = new List<TrafficLight>();
			List<TrafficLight> red = new List<TrafficLight>();
			
			green.Add(cl[cl.Count - 1]);
			cl.RemoveAt(cl.Count - 1);
			
			// The walk covers every light, not only those left in cl, so a light can be green in
			// several phases. Every light ends up green in at least one phase, and there are never
			// more phases than lights.
			foreach(TrafficLight thisone in allLights) {
				if(green[0] != thisone) {
					bool conflict = false;
					foreach(TrafficLight x in green) conflict |= HaveConflict(thisone, x);
					if(conflict) 
						red.Add(thisone);
					else {
						green.Add(thisone);
						cl.Remove(thisone);
					}
				}
			}
			
			result.Add(new TrafficLightConfiguration(green, red));
		}
		
		allConfigs = result.ToArray();
	}
}
