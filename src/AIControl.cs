/*
 * Drives one AI car along a Route from the RoutePlanner. Each Update finds the current and next
 * connections, sets the indicator, changes the target speed when the road tag changes, then takes
 * the lowest speed allowed by the player ahead, by AI cars ahead and by the traffic light at the
 * next connection, and advances routeProgress. When the car reaches the route's last connection, a
 * new 15-step route is planned from there. All cars share a static list and DistanceTable.
 * Braking, waiting and indicator state are exposed for the audio and HUD components.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIControl : MonoBehaviour, Vehicle, DistanceEntry {
    public float intersectionSlowdown = 0.5f;
    public bool playerInView;
    /// <summary>
    /// Static, so it outlives a scene. Awake clears it once its first entry has been destroyed.
    /// </summary>
    static List<DistanceEntry> allCars = new List<DistanceEntry>();
    bool _braking;
    DirectionSetting directionSetting = DirectionSetting.straight;
    bool wheelsOn = true;
    public float acceleration = 10;
    public float targetSpeed = 20;
    public Renderer[] wheelRenderers;
    public Renderer[] bodyRenderers;
    public float lookAhead = 20;
    bool autoDrive = true;
    public bool running = true;
    float brakeRadius = 17;
    [HideInInspector]
    public float shutDownDistance = 100f;
    public PlanType routePlan;
    string currentTag = string.Empty;
    float realSpeed;
    float routeProgress;
    float length;
    Route route;
    RoutePlanner planner;
    NavigationConnection nextConnection;
    NavigationConnection currentConnection;
    float distanceToNext;
    List<Transform> wheels;
    Transform trans;
    bool _wait;
    bool _heldByLight;
    /// <summary>
    /// Each Awake discards the table, so the next Start rebuilds it over the current allCars.
    /// </summary>
    static DistanceTable distances;
    static Dictionary<string, int> dm;

    public bool braking {
        get {
            return _braking;
        }
    }

    public float currentSpeed {
        get {
            return realSpeed;
        }
    }

    public float currentBrakeDistance {
        get {
            return Constants.BrakeDistance(realSpeed * Constants.kmphToMps);
        }
    }

    public bool rightDirectionOn {
        get {
            return directionSetting == DirectionSetting.right;
        }

    }
    public bool leftDirectionOn {
        get {
            return directionSetting == DirectionSetting.left;
        }
    }

    public bool reversing {
        get {
            return false;
        }
    }

    public Vector3 position {
        get {
            if (trans == null) {
                trans = transform;
            }
            return trans.position;
        }
    }

    void Awake() {
        if (distances != null) {
            distances = null;
        }
        // The cast plus Unity's Object bool conversion reads false for a destroyed car left over
        // from an earlier scene.
        if (allCars.Count > 0 && !(AIControl)allCars[0]) {
            allCars.Clear();
        }
        allCars.Add(this);
    }

    void Start() {
        if (distances == null) {
            distances = new DistanceTable(allCars);
        }
        trans = transform;
        // Half the collider's length, from centre to front. It offsets the raycast origin and the
        // safe distances.
        length = ((BoxCollider)collider).size.z / 2;
        planner = GameObject.FindWithTag("RoutePlanner").GetComponent<RoutePlanner>();
        wheels = new List<Transform>();
        foreach (Renderer wheel in wheelRenderers) {
            wheels.Add(wheel.transform);
        }
        // wheelsOn starts true, so this call really hides the wheel renderers.
        SetWheels(false);
    }

    public void SetRoute(Route r) {
        routeProgress = 0f;
        route = r;
    }

    public bool onLaneSplit {
        get {
            return !(currentConnection.source.laneCount == currentConnection.destination.laneCount);
        }
    }

    public NavigationConnection CurrentConnection() {
        return currentConnection;
    }

    public bool IsOnConnection(NavigationConnection nc) {
        return route.WillPass(routeProgress, nc);
    }

    /// <summary>
    /// Blocked by something other than a red or orange light and almost stopped. AIAudioEffects
    /// honks on this.
    /// </summary>
    public bool waiting {
        get {
            return _wait && !_heldByLight && currentSpeed < 0.1f;
        }
    }

    /// <summary>
    /// Casts a ray along forward, from 0.4 up at the front, up to lookAhead on the Player layer,
    /// and sets _wait from the result. Example: length 2, player speed 10, lookAhead 20 gives
    /// safeDistance 13. A hit at 23 gives a = 0.5, a speed halfway between targetSpeed and 10. At
    /// 13 or closer the car matches the player's speed, or 0 if the player is reversing.
    /// </summary>
    float BrakeForPlayer() {
        Vector3 forward = trans.forward;
        RaycastHit hit;
        _wait = Physics.Raycast(trans.position + Vector3.up * 0.4f + forward * length, forward, out hit, lookAhead, (int)Utils.GetLayer("Player"));
        if (_wait) {
            Transform player = hit.transform;
            Vehicle vcon = Utils.GetComponentInParents<MotorEngineControl>(player);
            float safeDistance = length + 1 + vcon.currentSpeed;
            float a = Mathf.Clamp(1 - (hit.distance - safeDistance) / lookAhead, 0, 1);
            return Mathf.Lerp(targetSpeed, vcon.reversing ? 0 : vcon.currentSpeed, a);
        }
        return targetSpeed;
    }

    /// <summary>
    /// Slows down only if the other car's connection lies on this car's remaining route. It uses a
    /// 5-unit margin and ramps over brakeRadius (17).
    /// </summary>
    float BrakeForCar(DistanceEntry ai, float dist) {
        AIControl c = (AIControl)ai;
        if (IsOnConnection(c.CurrentConnection())) {
            float safeDistance = length + 5 + c.currentSpeed;
            float a = Mathf.Clamp(1 - (dist - safeDistance) / brakeRadius, 0, 1);
            return Mathf.Lerp(targetSpeed, c.currentSpeed, a);
        }
        return targetSpeed;
    }

    float BrakeForAI() {
        float result = targetSpeed;
        Dictionary<DistanceEntry, float> dm = distances.GetDistanceOverview(this);
        foreach (KeyValuePair<DistanceEntry, float> p in dm) {
            Plane plane = new Plane(trans.forward, trans.position);
            // GetSide is true when the other car lies in front of the plane through this car
            // facing forward.
            if (p.Value < brakeRadius && plane.GetSide(p.Key.position)) {
                result = Mathf.Min(result, BrakeForCar(p.Key, p.Value));
            }
        }
        return result;
    }

    float BrakeForVehicles() {
        return Mathf.Min(BrakeForPlayer(), BrakeForAI());
    }

    /// <summary>
    /// A connection counts as a turn at a junction when its source and destination share a
    /// sourceNode and the source has more than two neighbours. If none of the branches match, the
    /// previous setting is kept.
    /// </summary>
    void CheckDirectionLights() {
        bool multipleLeftTurnsOnSource = (currentConnection.source.sourceNode == currentConnection.destination.sourceNode) && currentConnection.source.neighbours.Length > 2;
        bool multipleLeftTurnsOnNext = (nextConnection.source.sourceNode == nextConnection.destination.sourceNode) && nextConnection.source.neighbours.Length > 2;
        if (!multipleLeftTurnsOnSource && distanceToNext > lookAhead) {
            directionSetting = DirectionSetting.straight;
        }
        else if (!multipleLeftTurnsOnSource && multipleLeftTurnsOnNext && distanceToNext < lookAhead) {
            NavigationConnection relevantConnection = nextConnection;
            // When the next connection does not start at a main entry, the connection after it
            // decides the indicator.
            if (!nextConnection.source.isMainEntry) {
                float d;
                NavigationConnection nnc = route.NextOfNextConnection(routeProgress, out d);
                if (nnc != null) {
                    relevantConnection = nnc;
                }
            }

            // Determine which way the turn goes:
            // 1. create a vector pointing towards the junction center.
            // 2. get the actual point of origin of the vector.
            // 3. create vector for point of origin -> junction center.
            // 4. calculate cross product -> if > 0 the turn is right.
            Vector3 junctionCenter = relevantConnection.source.sourceNode.transform.position;
            Vector3 vecFrom = (junctionCenter - relevantConnection.source.transform.position).normalized;
            Vector3 vecTo = (junctionCenter - relevantConnection.destination.transform.position).normalized;
            float s = Vector3.Dot(Vector3.Cross(vecFrom, Vector3.up), vecTo);
            // |s| up to 0.3, about 17.5 degrees either side of straight ahead, is treated as
            // straight.
            if (s > 0.3f) {
                directionSetting = DirectionSetting.right;
            }
            else if (s < -0.3f) {
                directionSetting = DirectionSetting.left;
            }
            else {
                directionSetting = DirectionSetting.straight;
            }
        }
    }

    /// <summary>
    /// distanceToNext here is the value last written by NextConnection in Update.
    /// </summary>
    float BrakeForTrafficLights() {
        TrafficLight tl = TrafficControl.FindLight(nextConnection);
        _heldByLight = tl != null && (tl.color == LightColor.red || tl.color == LightColor.orange);
        if (_heldByLight) {
            // At red or orange, speed falls linearly from targetSpeed at lookAhead to 0 when the
            // front reaches the connection.
            return Mathf.Clamp01((distanceToNext - length) / lookAhead) * targetSpeed;
        }
        // Otherwise the car only slows near the connection. Example: intersectionSlowdown 0.5, a
        // gap of 5 and lookAhead 20 give 0.75 * targetSpeed. Full speed returns from a gap of 10.
        return Mathf.Clamp01(intersectionSlowdown + (distanceToNext - length) / lookAhead) * targetSpeed;
    }

    /// <summary>
    /// Runs only when the destination node's tag changes. Tags "30", "50" and "80" pick a random
    /// target near that value; any other tag gives 10.
    /// </summary>
    void ManageTopSpeed() {
        string tag = currentConnection.destination.sourceNode.tag;
        if (currentTag != tag) {
            currentTag = tag;
            switch (currentTag) {
            case "30":
                SwitchSpeed(Random.Range(28f, 32f));
                break;

            case "50":
                SwitchSpeed(Random.Range(45f, 52f));
                break;

            case "80":
                SwitchSpeed(Random.Range(72f, 82f));
                break;

            default:
                SwitchSpeed(10f);
                break;
            }
        }
    }

    /// <summary>
    /// Stops an earlier LerpSpeed, the only coroutine this class starts, so that two ramps never
    /// compete.
    /// </summary>
    void SwitchSpeed(float newVal) {
        StopAllCoroutines();
        StartCoroutine(LerpSpeed(newVal));
    }

    IEnumerator LerpSpeed(float newVal) {
        float src = targetSpeed;
        // Example: going from 20 to 50 with acceleration 10 takes 3 s.
        float accelerationTime = Mathf.Abs(targetSpeed - newVal) / acceleration;
        float startTime = Time.time;
        while (Time.time - startTime < accelerationTime) {
            targetSpeed = Mathf.Lerp(src, newVal, (Time.time - startTime) / accelerationTime);
            yield return 1;
        }
    }

    public void SetWheels(bool on) {
        if (on != wheelsOn) {
            foreach (Renderer w in wheelRenderers) {
                w.enabled = on;
            }
            wheelsOn = on;
        }
    }

    /// <summary>
    /// Disabling the component stops Update, so the car neither moves nor brakes.
    /// </summary>
    public void ShutDown() {
        foreach (Renderer r in bodyRenderers) {
            r.enabled = false;
        }
        running = false;
        enabled = false;
    }

    public void Engage() {
        foreach (Renderer r in bodyRenderers) {
            r.enabled = true;
        }
        running = true;
        enabled = true;
    }

    void ManageSpeed() {
        float target = Mathf.Min(BrakeForVehicles(), BrakeForTrafficLights());
        // A target of about 0 (standing still) does not count as braking.
        _braking = target < realSpeed && target > 0.01f;
        // Speed rises smoothly, moving a deltaTime fraction of the gap each frame, but drops to
        // the target at once.
        if (target > realSpeed) {
            realSpeed = Mathf.Lerp(realSpeed, target, Time.deltaTime);
        }
        else {
            realSpeed = target;
        }
    }

    public void Update() {
        currentConnection = route.CurrentConnection(routeProgress, out distanceToNext);
        if (currentConnection == route.last) {
            // The route is replaced before NextConnection reads it below.
            SetRoute(planner.FindRoute(route.last, 15, routePlan));
        }
        nextConnection = route.NextConnection(routeProgress, out distanceToNext);
        CheckDirectionLights();
        ManageTopSpeed();
        if (autoDrive) {
            if (wheelsOn) {
                foreach (Transform w in wheels) {
                    // Wheels turn 90 degrees per second per unit of speed.
                    w.Rotate(0, 0, realSpeed * Time.deltaTime * 90, Space.Self);
                }
            }
            ManageSpeed();
            routeProgress = route.Travel(trans, routeProgress, realSpeed, 0f, 0f, true);
        }
    }

    /// <summary>
    /// Turns off autoDrive so Update stops moving the car, and hands it to the rigidbody with
    /// gravity.
    /// </summary>
    public void EnablePhysics() {
        autoDrive = false;
        gameObject.layer = LayerMask.NameToLayer("VehicleRigidBody");
        rigidbody.useGravity = true;
        rigidbody.isKinematic = false;
    }

    public void OnDrawGizmosSelected() {
        if (route != null) {
            route.DrawGizmos();
        }
    }
}
