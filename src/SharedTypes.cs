/*
 * Declares enums and interfaces that other game code shares for traffic rules, lights, audio,
 * camera, UI layout and styling, and for vehicles, curves, road meshes and graph nodes. It holds
 * no state and no logic. Some enums carry explicit values meant for bit flags or for casts to
 * Unity types.
 */
using UnityEngine;
using System.Collections.Generic;


public enum ViolationType
{
    zebra, redLight, directions, speeding, speedingHidden, damage, roadkill, rightOvertake, bonus, pedestrianCrossing
}

public enum DrainDirection
{
    up, down, left, right
}

public enum TextureMode
{
    wrapDistance, wrapX, wrapY
}

public enum LightColor 
{ 
    green,
    orange,
    red
}

public enum PivotType
{
	none,        // no knowledge of direction
	fixedAlign,  // default direction is the forward direction 
	freeAlign    // pivot direction is relative to positions of spheres
}

public enum PlanType
{
	random,
	straightest,
}

public enum PauseMode 
{
    none,
    pause, 
    question,
    controls
}

public enum ButtonSound 
{
    click,
    rollover,
    clickback
}

public enum ButtonType
{
    regular,
    arrow
}

public enum EasingType
{
    none,
    easeIn,
    easeOut,
    easeInOut,
    easeInOutMild
}


public enum CameraStatus 
{
    thirdPerson, 
    thirdPersonWide, 
    firstPerson
}


/// <summary>
/// Values count up from zero, so length's integer value (7) equals the number of layers before it;
/// any member added after it would break that count.
/// </summary>
public enum AudioLayer
{
    unknown,
    music,
    effects,
    environment,
    voice,
    menu,
    misc,
    length // This has to stay the last item in the enum
}


public enum GameEvent
{
    gameover, victory, violation, misc
}


public enum PopupType 
{ 
    message,
    violation,
    gameover
}


public enum ControlType 
{ 
    directionLeft, 
    directionRight, 
    brake 
}


public enum TrafficLightCombineMode
{
    allSeparate,
    combineOuterLanes,
    combineAll
}


enum DirectionSetting
{
    left,
    right,
    straight
}


public enum RoadConnectivity
{
    fullConnect,
    oneWay
}


public enum RoadCurveType
{
    curved,
    straight,
    roundabout
}


/// <summary>
/// Every non-idle value is a distinct power of two, so locations combine with bitwise OR: front |
/// left gives 1 + 8 = 9, and idle (0) means no bit set.
/// </summary>
public enum WheelLocation
{
    idle = 0,
    front = 1,
    rear = 2,
    right = 4,
    left = 8
}


public interface MissionListener
{
    void MissionComplete(string missionName);
}


public interface RoadMeshGenerator
{
    Bezier[] debugData { get; }
    void GenerateNodeMesh(RoadNode node);
}


public interface Vehicle
{
    float currentSpeed { get; }
    float currentBrakeDistance { get; }
    bool rightDirectionOn { get; }
    bool leftDirectionOn { get; }
    bool braking { get; }
    bool reversing { get; }

    bool IsOnConnection(NavigationConnection nc);
}

public interface DistanceEntry
{
    Vector3 position { get; }
}


/// <summary>
/// Generic over the node's own type, so a node lists its neighbours as that same type.
/// </summary>
public interface GraphNode<MainType>
{
    List<MainType> connections { get; }
}


// Unit system: all numbers that should be human-readable should be in m or m/s.
public interface Curve
{
    float length { get; }
    Vector3 Evaluate(float time);
    Vector3 Derivative(float time);
    float Reparameterize(float time, int iterations);
    Vector3 ClosestPointOnCurve(Vector3 v, int iterations, out float time);
    Bounds Boundingbox(int iterations);
    Curve Flipped();
}


/// <summary>
/// Values follow a three-by-three grid read row by row, so value = row * 3 + column; LowerRight is
/// 2 * 3 + 2 = 8, and value / 3 and value % 3 recover row and column.
/// </summary>
public enum AnchorExt
{
    UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
    MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
    LowerLeft = 6, LowerCenter = 7, LowerRight = 8
}

public enum AspectType
{
    /// <summary>
    /// Only the first member is set explicitly; the rest follow as 1 through 5, so keepPixelSize is
    /// 1 and scaleWidthOnly is 5.
    /// </summary>
    scaleWithResolution = 0, keepPixelSize,
    scaleHeight, scaleWidth, scaleHeightOnly, scaleWidthOnly
}

public enum AspectAlign
{
    max, min, center
}

public enum KeepSide
{
    width, height, inside
}

public enum StyleType
{
    image,
    button,
    toggle,
    textField,
    textArea,
    box,
    label,
    identifier,
}

public enum StyleWrap
{
    /// <summary>
    /// Each member takes the integer of the matching Unity TextureWrapMode, so a cast either way
    /// keeps clamp and repeat aligned.
    /// </summary>
    clamp = TextureWrapMode.Clamp, repeat = TextureWrapMode.Repeat
}
