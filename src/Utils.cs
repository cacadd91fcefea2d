using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

public class Utils
{
    private static GUISkin _empty;
    public static GUISkin emptySkin
    {
        get
        {
            if(_empty == null)
            {
                // A copy of the current GUI.skin, so the style changes below leave that skin as it is.
                _empty = (GUISkin)Object.Instantiate(GUI.skin);
                // This replaces any custom styles the skin already had with exactly these eight,
                // and each one draws nothing.
                _empty.customStyles = new GUIStyle[8];

                GUIStyle _empty_newStyle;

                _empty_newStyle = new GUIStyle(GUIStyle.none);
                _empty_newStyle.name = "verticalscrollbardownbuttonthumb";
                _empty.customStyles[0] = _empty_newStyle;

                _empty_newStyle = new GUIStyle(GUIStyle.none);
                _empty_newStyle.name = "verticalscrollbardownbuttonupbutton";
                _empty.customStyles[1] = _empty_newStyle;

                _empty_newStyle = new GUIStyle(GUIStyle.none);
                _empty_newStyle.name = "verticalscrollbardownbuttonthumb";
                _empty.customStyles[2] = _empty_newStyle;

                _empty_newStyle = new GUIStyle(GUIStyle.none);
                _empty_newStyle.name = "verticalscrollbardownbuttondownbutton";
                _empty.customStyles[3] = _empty_newStyle;

                _empty_newStyle = new GUIStyle(GUIStyle.none);
                _empty_newStyle.name = "horizontalscrollbardownbuttonthumb";
                _empty.customStyles[4] = _empty_newStyle;

                _empty_newStyle = new GUIStyle(GUIStyle.none);
                _empty_newStyle.name = "horizontalscrollbardownbuttonupbutton";
                _empty.customStyles[5] = _empty_newStyle;

                _empty_newStyle = new GUIStyle(GUIStyle.none);
                _empty_newStyle.name = "horizontalscrollbardownbuttonthumb";
                _empty.customStyles[6] = _empty_newStyle;

                _empty_newStyle = new GUIStyle(GUIStyle.none);
                _empty_newStyle.name = "horizontalscrollbardownbuttondownbutton";
                _empty.customStyles[7] = _empty_newStyle;
                // These built-in scrollbar styles are cleared so that a scroll view can clip
                // content with no visible bars or buttons. SimpleStatBar relies on this.
                _empty.verticalScrollbar = GUIStyle.none;
                _empty.verticalScrollbarThumb = GUIStyle.none;
                _empty.verticalScrollbarUpButton = GUIStyle.none;
                _empty.verticalScrollbarDownButton = GUIStyle.none;
                _empty.horizontalScrollbar = GUIStyle.none;
                _empty.horizontalScrollbarThumb = GUIStyle.none;
                _empty.horizontalScrollbarLeftButton = GUIStyle.none;
                _empty.horizontalScrollbarRightButton = GUIStyle.none;
            }
            return _empty;
        }
    }

    public static void SetEmptySkin()
    {
        if (GUI.skin != emptySkin)
        {
            GUI.skin = emptySkin;
        }
    }

    private static float feetConversion = 3.28084f;

    public static string FormatTime(float time)
    {
        // Example: 125.37 gives minutes 2, seconds 5 and fraction 37, which prints as "2:05.37".
        float minutes = Mathf.Floor(time / 60);
        float seconds = Mathf.Floor(time % 60);
        float fraction = Mathf.Floor((time - Mathf.Floor(time)) * 100);

        return minutes + ":" + seconds.ToString("00") + "." + fraction.ToString("00");
    }

    public static string FormatMoney(float amount)
    {
        // Example: 12.5 gives "12,50". A comma separates the whole part from the two-digit cents.
        float dollars = Mathf.Floor(amount);
        float cents = Mathf.Floor((amount - dollars) * 100);

        return dollars + "," + cents.ToString("00");
    }

    /** 
     * FindIntersect returns the intersection point of two lines p1 + d1 and p2 + d2 
     */
    public static Vector3 FindIntersect(Vector3 p1, Vector3 d1, Vector3 p2, Vector3 d2)
    {
        // Project into the 2D plane
        Vector2 v1 = To2D(p1);
        Vector2 v2 = To2D(d1);
        Vector2 v3 = To2D(p2);
        Vector2 v4 = To2D(d2);
        
        // Find the scale that represents the intersection point seen from driver1
        float u1 = LineIntersect2D(v1, v2, v3, v4); 
        
        // d1 and d2 act as second points on each line, not as directions. The result lies on the
        // 3D segment p1->d1, so it keeps that line's height rather than the other line's.
        return p1 + u1 * (d1 - p1);
    }

    public static float LineIntersect2D(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        // This returns the parameter along p1->p2 where it meets line p3->p4, with 0 at p1 and 1
        // at p2. Example: p1(0,0), p2(2,0), p3(1,-1), p4(1,1) gives 2/4 = 0.5, which is (1,0).
        // Parallel lines make the denominator zero.
        return ((p4.x - p3.x) * (p1.y - p3.y) - (p4.y - p3.y) * (p1.x - p3.x)) / ((p4.y - p3.y) * (p2.x - p1.x) - (p4.x - p3.x) * (p2.y - p1.y));
    }

    public static float InverseLineIntersect2D(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        // This returns the parameter along p3->p4 instead, with the same denominator. The example
        // above gives 2/4 = 0.5, which is again (1,0).
        return ((p2.x - p1.x) * (p1.y - p3.y) - (p2.y - p1.y) * (p1.x - p3.x)) / ((p4.y - p3.y) * (p2.x - p1.x) - (p4.x - p3.x) * (p2.y - p1.y));
    }

    /// <summary>
    /// Collapses a 3D vector into the x-z plane.
    /// </summary>
    public static Vector2 To2D(Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }

    /// <summary>
    /// Expands a scalar to a vector of its value in all components.
    /// </summary>
    public static Vector3 VectorXYZ(float xyz)
    {
        return new Vector3(xyz, xyz, xyz);
    }
 
    /// <summary>
    /// Indicates whether this instance and a specified Vector3 object may be equal given a certain thershhold.
    /// </summary>
    public static bool ApproximatelyEqual(Vector3 a, Vector3 b)
    {
        // Each component must differ by strictly less than 0.01.
        return Mathf.Abs(a.x - b.x) < .01f && Mathf.Abs(a.y - b.y) < .01f && Mathf.Abs(a.z - b.z) < .01f;
    }

    /// <summary>
    /// Indicates whether this instance and a specified Quaternion object may be equal given a certain threshold.
    /// </summary>
    public static bool ApproximatelyEqual(Quaternion a, Quaternion b)
    {
        // This compares components, so q and -q, which are the same rotation, count as unequal.
        return Mathf.Abs(a.x - b.x) < .01f && Mathf.Abs(a.y - b.y) < .01f && Mathf.Abs(a.z - b.z) < .01f && Mathf.Abs(a.w - b.w) < .01f;
    }

    public static bool ApproximatelyEqual(Quaternion a, Quaternion b, float threshhold)
    {
        return Mathf.Abs(a.x - b.x) < threshhold && Mathf.Abs(a.y - b.y) < threshhold && Mathf.Abs(a.z - b.z) < threshhold && Mathf.Abs(a.w - b.w) < threshhold;
    }

    public static bool ApproximatelyEqual(Vector3 a, Vector3 b, float threshhold)
    {
        return Mathf.Abs(a.x - b.x) < threshhold && Mathf.Abs(a.y - b.y) < threshhold && Mathf.Abs(a.z - b.z) < threshhold;
    }

    /// <summary>
    /// Returns a copy of vector with the x,z direction retained and the y set to zero
    /// </summary>
    public static Vector3 FlattenY(Vector3 v)
    {
        v.y = 0f;
        return v;
    }

    /// <summary>
    /// Runs a vector through a plane's normal, returning the vector component 
    /// lying in the plane
    /// </summary>
    public static Vector3 PlaneProjectVector(Plane p, Vector3 vector)
    {
        return vector - Vector3.Project(vector, p.normal);
    }
    
    /// <summary>
    /// Projects a point onto a plane
    /// </summary>
    public static Vector3 PlaneProjectPoint(Plane p, Vector3 point)
    {
        // This divides by the squared normal length, so a non-unit normal still lands on the plane
        // n·x + distance = 0.
        float d = -(point.x * p.normal.x + point.y * p.normal.y + point.z * p.normal.z + p.distance) / (p.normal.x * p.normal.x + p.normal.y * p.normal.y + p.normal.z * p.normal.z);
        return point + p.normal * d;
    }

    /// <summary>
    /// Projects a point into a 2D space defined by two orthogonal vectors
    /// the axes of which will be "projectionNormal" and the vector defined
    /// by the "up" input projected into the plane orthogonal to projectionNormal.
    /// The return componet X is the projection of the point onto projectionNormal.
    /// The return component Y is the projection of the point onto up.
    /// </summary>
    public static Vector2 OrthoProjectPoint(Vector3 projectionNormal, Vector3 up, Vector3 point)
    {
        Vector3 intermediateUp;
        Vector3 right;

        ComputeOrthonormalBasis(projectionNormal, out intermediateUp, out right);

        Vector2 returnValue = Vector2.zero;
        Vector3 xComponent = Vector3.Project(point, right);
        Vector3 yComponent = Vector3.Project(point, intermediateUp);        
        // Vector3.Project does not need unit axes, so the unnormalised basis still gives true
        // signed distances. Magnitude times the sign of the dot product restores the direction.
        returnValue.x = xComponent.magnitude * Mathf.Sign(Vector3.Dot(xComponent, right));
        returnValue.y = yComponent.magnitude * Mathf.Sign(Vector3.Dot(yComponent, intermediateUp));
        
        return returnValue;
    }

    public static Vector3 RandomVectorInBox(Bounds box)
    {
        Vector3 returnValue;
        returnValue.x = Random.Range(box.min.x, box.max.x);
        returnValue.y = Random.Range(box.min.y, box.max.y);
        returnValue.z = Random.Range(box.min.z, box.max.z);
        return returnValue;
    }

    public static Vector3 RandomVectorOnBox(Bounds box)
    {
        // The radius is the full diagonal, so the start point is always outside the box. Clamping
        // then pulls it onto a face, edge or corner.
        Vector3 returnValue = box.center + Random.onUnitSphere * box.size.magnitude;
        returnValue.x = Mathf.Clamp(returnValue.x, box.min.x, box.max.x);
        returnValue.y = Mathf.Clamp(returnValue.y, box.min.y, box.max.y);
        returnValue.z = Mathf.Clamp(returnValue.z, box.min.z, box.max.z);
        return returnValue;
    }

    /// <summary>
    /// Picks a random object from an array or list. Assumes all equal odds.
    /// </summary>
    /// <param name="a">System.Array from which to select</param>
    /// <returns>Random object in IList</returns>
    public static object PickRandom(System.Array a)
    {
        if (a == null || a.Length == 0)
            return null;
        int index = Random.Range(0, a.Length);
        return a.GetValue(index);
    }

    /// <summary>
    /// Picks a random object from an array or list with odds.
    /// </summary>
    /// <param name="a">System.Array from which to select</param>
    /// <param name="odds">Array of odds (must match items count)</param>
    /// <returns>Random object in IList</returns>
    public static object PickRandom(System.Array a, float[] odds)
    {
        if (a == null || a.Length == 0 || a.Length != odds.Length)
            return null;

        // The odds are meant to sum to 1, because Random.value lies in [0,1]. If the sum falls
        // short, a draw past it returns null. Example: odds {0.2, 0.8} with a draw of 0.5 returns
        // index 1.
        float random = Random.value;
        float sum = 0f;

        for (int i = 0; i < odds.Length; i++)
        {
            sum += odds[i];
            if (random < sum)
            {
                return a.GetValue(i);
            }
        }

        return null;
    }

    /// <summary>
    /// Picks a random object from a List with odds.
    /// </summary>
    /// <param name="a">System.Array from which to select</param>
    /// <param name="odds">Array of odds (must match items count)</param>
    /// <returns>Random object in IList</returns>
    public static object PickRandom(IList a, List<float> odds)
    {
        if (a == null || a.Count == 0 || a.Count != odds.Count)
            return null;

        // This works like the array overload. Odds that sum to less than 1 can return null.
        float random = Random.value;
        float sum = 0f;

        for (int i = 0; i < odds.Count; i++)
        {
            sum += odds[i];
            if (random < sum)
            {
                return a[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Picks a random object from a IList using all equal odds.
    /// </summary>
    /// <param name="al">IList from which to select</param>
    /// <returns>Random object in IList</returns>
    public static object PickRandom(IList al)
    {
        if (al == null || al.Count == 0)
            return null;
        int index = Random.Range(0, al.Count);
        return al[index];
    }


    /// <summary>
    /// Picks a random object from a IList using all equal odds.
    /// </summary>
    /// <param name="al">IList from which to select</param>
    /// <returns>Random object in IList</returns>
    public static T PickRandom<T>(List<T> al)
    {
        // The generic overloads throw instead of returning null, because T may be a value type.
        if (al == null || al.Count == 0)
            throw new System.Exception("list is empty");
        int index = Random.Range(0, al.Count);
        return al[index];
    }


    /// <summary>
    /// Picks a random object from a IList using all equal odds.
    /// </summary>
    /// <param name="al">IList from which to select</param>
    /// <returns>Random object in IList</returns>
    public static object PickRandomAndRemove(IList al)
    {
        if (al == null || al.Count == 0)
            return null;
        int index = Random.Range(0, al.Count);
        object returnValue = al[index];
        // This mutates the caller's list.
        al.RemoveAt(index);

        return returnValue;
    }

    /// <summary>
    /// Picks a random object from a IList using all equal odds.
    /// </summary>
    /// <param name="al">IList from which to select</param>
    /// <returns>Random object in IList</returns>
    public static T PickRandomAndRemove<T>(List<T> al)
    {
        if (al == null || al.Count == 0)
            throw new System.Exception("list is empty");
        int index = Random.Range(0, al.Count);
        T returnValue = al[index];
        al.RemoveAt(index);

        return returnValue;
    }


    public static void SerializeVector3(SerializationInfo info, string name, Vector3 v)
    {
        // The key suffixes must match those read in DeserializeVector3.
        info.AddValue(name + "_x", v.x);
        info.AddValue(name + "_y", v.y);
        info.AddValue(name + "_z", v.z);
    }

    public static Vector3 DeserializeVector3(SerializationInfo info, string name)
    {
        Vector3 returnValue = new Vector3();
        returnValue.x = info.GetSingle(name + "_x");
        returnValue.y = info.GetSingle(name + "_y");
        returnValue.z = info.GetSingle(name + "_z");
        return returnValue;
    }

    public static int ToLayerNumber(LayerMask mask)
    {
        // Only a mask with exactly one bit set matches. Zero or multi-bit masks return 0, the same
        // as layer 0. Example: mask 256 gives 8.
        for (int i = 0; i < 32; i++)
        {
            if ((1 << i) == (int)mask)
                return i;
        }
        return 0;
    }

    public static string ToLayerName(LayerMask mask)
    {
        return LayerMask.LayerToName(ToLayerNumber(mask));
    }

    public static LayerMask[] EnumerateLayers(LayerMask mask)
    {
        List<LayerMask> returnValue = new List<LayerMask>();
        for (int i = 0; i < 32; i++)
        {
            if (((1 << i) & mask.value) != 0)
            {
                // This returns one single-bit mask per set bit, from low to high.
                returnValue.Add((LayerMask)(1 << i));
            }
        }
        return returnValue.ToArray();
    }

    public static bool CheckMouseOverlap(Camera cam, Renderer ren)
    {
        Vector3 mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0.0f;

        Bounds bounds = ren.bounds;
        Vector3 centerFixed = bounds.center;
        centerFixed.z = 0.0f;
        bounds.center = centerFixed;
        Vector3 extentsFixed = bounds.extents;
        // Depth is ignored. A large z extent lets the flattened mouse point fall inside for any
        // depth.
        extentsFixed.z = 100.0f;
        bounds.extents = extentsFixed;

        return bounds.Contains(mousePos);
    }

    public static float FullAngle(Vector3 a, Vector3 b)
    {
        a = a.normalized;
        b = b.normalized;

        float angle = Vector3.Angle(a, b);
        // The sign picks the side around world Y, so the result runs from 0 to 360. Example: a =
        // forward with b = right gives 90, and b = left gives 270.
        float sign = Vector3.Dot(b, Vector3.Cross(a, Vector3.up));
        if (sign > 0.0f)
        {
            return 360.0f - angle;
        }

        return angle;
    }

    public static float FullAngle(Vector2 a, Vector2 b)
    {
        a = a.normalized;
        b = b.normalized;

        float angle = Vector3.Angle(a, b);
        // The 2D vectors are promoted with z = 0, and the side is judged around world Z.
        float sign = Vector3.Dot(b, Vector3.Cross(a, Vector3.forward));
        if (sign > 0.0f)
        {
            return 360.0f - angle;
        }

        return angle;
    }

    public static LayerMask GetLayer(int number)
    {
        return (LayerMask)(1 << number);
    }
    public static LayerMask GetLayer(string name)
    {
        return (LayerMask)(1 << LayerMask.NameToLayer(name));
    }

    // Utility for making code flash
    public static float SquareWave(float t)
    {
        // The period is 1: the first half returns 0 and the second half returns 1.
        return (t % 1.0f) < 0.5f ? 0 : 1;
    }

    public static Vector2 Lerp(Vector2 from, Vector2 to, float frac)
    {
        // This is unclamped, so frac outside 0..1 extrapolates. The Rect overload clamps instead.
        return new Vector2(from.x + (to.x - from.x) * frac,
                           from.y + (to.y - from.y) * frac); 
    }
    
    public static Rect Lerp(Rect from, Rect to, float frac)
    {
        Rect returnValue = new Rect();
        frac = Mathf.Clamp(frac, 0.0f, 1.0f);
        returnValue.x = from.x + (to.x - from.x) * frac;
        returnValue.y = from.y + (to.y - from.y) * frac;
        returnValue.width = from.width + (to.width - from.width) * frac;
        returnValue.height = from.height + (to.height - from.height) * frac;
        return returnValue;
    }
    
    public static void SafeDestroy(GameObject go)
    {
        // Inform all scripts on this object that the object is getting deleted.
        go.BroadcastMessage("OnDestroy", null, SendMessageOptions.DontRequireReceiver);
        
        // Destroy the object.
        Object.Destroy(go);
    }
    
    public static bool HasClip(Animation a, string c)
    {
        foreach(AnimationState clip in a)
            if(clip.clip.name == c)
                return true;
        return false;
    }
    
    public static Coroutine PlayAnimationUntilTime(Animation m, string name, float crossIn,
                               float normalizedTime)
    {
        m.CrossFade(name, crossIn);
        return Coroutines.Run(WaitForAnimUntilTime(m[name], normalizedTime));
    }

    public static Coroutine PlayAnimation(Animation m, string name, float crossIn)
    {
        m.CrossFade(name, crossIn);
        return Coroutines.Run(WaitForAnim(m[name]));
    }
    
    public static Coroutine FadeOutAnimation(Animation m, string name, float duration)
    {
        m.Blend(name, 0, duration);
        return Coroutines.Run(WaitForAnimWeight(m, name));
    }
    
    public static Coroutine PlayAndFadeOutAnimation(Animation m, string name, float crossIn, float crossOut)
    {
        return Coroutines.Run(PlayFadeImpl(m, name, crossIn, crossOut));
    }
    
    static IEnumerator PlayFadeImpl(Animation m, string name, float crossIn, float crossOut)
    {
        m.CrossFade(name, crossIn);
        
        yield return Coroutines.Run(WaitForAnim(m[name]));
        
        // The Animation may have been destroyed while waiting. Unity's bool check catches that.
        if (m)
        {
            m.Blend(name, 0, crossOut);
            yield return Coroutines.Run(WaitForAnimWeight(m, name));
        }
    }

    private static IEnumerator WaitForAnim(AnimationState ans)
    {
        // Abs lets reverse playback, which has a negative normalizedTime, finish as well. A
        // destroyed state also ends the wait.
        while (ans && Mathf.Abs(ans.normalizedTime) < 1.0f)
        {
            yield return null;
        }
    }

    private static IEnumerator WaitForAnimUntilTime(AnimationState ans, float normalizedTime)
    {
        normalizedTime = Mathf.Clamp(normalizedTime, 0.0f, 1.0f);
        while (ans && Mathf.Abs(ans.normalizedTime) < normalizedTime)
        {
            yield return null;
        }
    }

    private static IEnumerator WaitForAnimWeight(Animation m, string name)
    {
        // After the weight reaches zero, it is forced to exactly 0 and the clip is stopped.
        while (m && Mathf.Abs(m[name].weight) > 0)
        {
            yield return null;
        }

        if (m)
        {
            m[name].weight = 0;
            m.Stop(name);
        }
    }
    
    /*
     * GetEmptyBox returns a Bounds that is completely "empty" and uninitialized.
     * If this Bounds object is then Encapsulate(...)'ed by points or other Bounds
     * objects, any added component will expand this Bounds forming a new bounding box
     * that will encapulate it.  This is useful when looping over objects whose 
     * common bounding box is of interest, rather than the union of all their bounding boxes.
     */
    public static Bounds GetEmptyBox()
    {
        Bounds bbx = new Bounds();
        // Min at +infinity and max at -infinity mean the first Encapsulate takes that point or box
        // outright.
        bbx.SetMinMax(VectorXYZ(Mathf.Infinity), VectorXYZ(Mathf.NegativeInfinity));
        return bbx;
    }
    
    /*
     * GetCombinedBBX returns a single bounding box that encapsulates every point in the camera
     * frustum which is seen by any renderer in the input.
     */
    public static Bounds GetCombinedBBX(Renderer[] rens)
    {
        // With an empty renderer array, the inverted empty box is returned unchanged.
        Bounds newBounds = GetEmptyBox();
        
        foreach(Renderer r in rens)
            newBounds.Encapsulate(r.bounds);
            
        return newBounds;
    }
    
    /*
     * GetObjectBBX returns a Bounds that contains all renderers on all objects in
     * the input object's hierarchy.
     */
    public static Bounds GetObjectBBX(GameObject go)
    {
        return GetCombinedBBX(go.GetComponentsInChildren<Renderer>());
    }
    
    private static Bounds ExpandScreenBox(Bounds bbx, Bounds newBounds, Transform src)
    {
       // All eight local corners are transformed to world space, then to screen space. z holds the
       // depth from the camera.
       bbx.Encapsulate(Camera.main.WorldToScreenPoint(src.TransformPoint(newBounds.min.x, newBounds.min.y, newBounds.min.z)));
       bbx.Encapsulate(Camera.main.WorldToScreenPoint(src.TransformPoint(newBounds.min.x, newBounds.min.y, newBounds.max.z)));
       bbx.Encapsulate(Camera.main.WorldToScreenPoint(src.TransformPoint(newBounds.min.x, newBounds.max.y, newBounds.max.z)));
       bbx.Encapsulate(Camera.main.WorldToScreenPoint(src.TransformPoint(newBounds.max.x, newBounds.max.y, newBounds.max.z)));
       bbx.Encapsulate(Camera.main.WorldToScreenPoint(src.TransformPoint(newBounds.max.x, newBounds.max.y, newBounds.min.z)));
       bbx.Encapsulate(Camera.main.WorldToScreenPoint(src.TransformPoint(newBounds.max.x, newBounds.min.y, newBounds.min.z)));
       bbx.Encapsulate(Camera.main.WorldToScreenPoint(src.TransformPoint(newBounds.max.x, newBounds.min.y, newBounds.max.z)));
       bbx.Encapsulate(Camera.main.WorldToScreenPoint(src.TransformPoint(newBounds.min.x, newBounds.max.y, newBounds.min.z)));
       return bbx;
    }

    public static Rect GetScreenBBX(GameObject go, float scale)
    {
        MeshFilter[] mes = go.GetComponentsInChildren<MeshFilter>();
        Bounds bbx = GetEmptyBox();
        foreach (MeshFilter me in mes)
        {
            bbx = ExpandScreenBox(bbx, me.sharedMesh.bounds, me.transform);
        }
        // Setting size keeps the centre, so scale grows or shrinks the box about its centre.
        bbx.size *= scale;
        // GUI space has y pointing down, so the top edge is Screen.height minus the screen-space
        // max y.
        return new Rect(bbx.min.x, Screen.height - bbx.max.y, bbx.size.x, bbx.size.y);
    }

    public static Vector3 TransformToBoundsSpace(Vector3 vec, Bounds bbx)
    {
        // This maps min to 0 and max to 1 on each axis. An axis with zero size divides by zero.
        return new Vector3((vec.x - bbx.min.x) / bbx.size.x,
                            (vec.y - bbx.min.y) / bbx.size.y,
                            (vec.z - bbx.min.z) / bbx.size.z);
    }

    public static Vector2 TransformToBoundsSpace(Vector2 vec, Rect bbx)
    {
        return new Vector2((vec.x - bbx.xMin) / bbx.width,
                            (vec.y - bbx.yMin) / bbx.height);
    }
    
    public static Vector2 TransformFromBoundsSpace(Vector2 vec, Rect bbx)
    {
        // This is the inverse of the Rect TransformToBoundsSpace.
        return new Vector2(vec.x * bbx.width + bbx.xMin,
                           vec.y * bbx.height + bbx.yMin);
    }
    
    public static Rect TransformToBoundsSpace(Rect src, Rect bbx)
    {
        Vector2 min = new Vector2(src.xMin, src.yMin);
        Vector2 max = new Vector2(src.xMax, src.yMax);
        
        min = TransformToBoundsSpace(min, bbx);
        max = TransformToBoundsSpace(max, bbx);
        
        return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
    }

    public static Vector3 ClampVector(Vector3 v, float length)
    {
        float mg = v.magnitude;
        // Example: (3,4,0) clamped to 2 gives (1.2,1.6,0).
        if (mg > length)
            return (v / mg) * length;
        return v;
    }


    public static Vector2 FractUV(Vector2 uv, Rect uvRect)
    {
        // Example: uv (0.5,0.5) in rect (0.25,0,0.5,0.5) gives (0.5,0.25).
        return new Vector2(uvRect.xMin + (uv.x * uvRect.width),
                           uvRect.yMin + (uv.y * uvRect.height));
    }

    public static Color LerpColorArray(Color[] colors, float time)
    {
        if (colors == null || colors.Length == 0)
            return Color.black;

        time = Mathf.Clamp(time, 0.0f, 1.0f);
        ArrayLerp indices = new ArrayLerp(colors, time);
        return Color.Lerp(colors[indices.low], colors[indices.high], indices.fraction);
    }

    public static void SetAllTextures(GUIStyle style, Texture texture)
    {
        // The explicit cast throws if the texture is not a Texture2D.
        style.normal.background = (Texture2D)texture;
        style.hover.background = (Texture2D)texture;
        style.active.background = (Texture2D)texture;
        style.onHover.background = (Texture2D)texture;
        style.onNormal.background = (Texture2D)texture;
        style.onActive.background = (Texture2D)texture;
        style.focused.background = (Texture2D)texture;
        style.onFocused.background = (Texture2D)texture;
    }

    public static void SetAllColors(GUIStyle style, Color color)
    {
        style.normal.textColor = color;
        style.hover.textColor = color;
        style.active.textColor = color;
        style.onHover.textColor = color;
        style.onNormal.textColor = color;
        style.onActive.textColor = color;
        style.focused.textColor = color;
        style.onFocused.textColor = color;
    }

    public static Material PushMaterial(Renderer r, Material m)
    {
        List<Material> materials = new List<Material>(r.materials);
        materials.Add(m);
        r.materials = materials.ToArray();
        // This reads back from the renderer, so the caller gets the instance the renderer holds.
        // Renderer.materials hands out per-renderer copies.
        return r.materials[r.materials.Length - 1];
    }

    public static void PopMaterial(Renderer r)
    { 
        List<Material> materials = new List<Material>(r.materials);
        materials.RemoveAt(materials.Count - 1);
        r.materials = materials.ToArray();
    }

    public static Vector3 GetSphereIntersection(Vector3 p3, float r, Vector3 p1, Vector3 lineDirection)
    {
        Vector3 p2 = lineDirection.normalized;
        p2 += p1;

        float a = (p2.x - p1.x) * (p2.x - p1.x) + (p2.y - p1.y) * (p2.y - p1.y) + (p2.z - p1.z) * (p2.z - p1.z);
        float b = 2.0f * ((p2.x - p1.x) * (p1.x - p3.x) + (p2.y - p1.y) * (p1.y - p3.y) + (p2.z - p1.z) * (p1.z - p3.z));
        // Since the direction is normalised, a is 1. Example: centre at the origin, r = 1, p1
        // (-3,0,0) and direction +x give b = -6 and c = 8. The roots are 2 and 4, so the result is
        // (-1,0,0). A line that misses gives a negative discriminant and NaN components.
        float c = p3.x * p3.x + p3.y * p3.y + p3.z * p3.z + p1.x * p1.x + p1.y * p1.y + p1.z * p1.z - 2.0f * (p3.x * p1.x + p3.y * p1.y + p3.z * p1.z) - r * r;

        float u1 = (-b - Mathf.Sqrt(b * b - 4f * a * c)) / (2f * a);
        float u2 = (-b + Mathf.Sqrt(b * b - 4f * a * c)) / (2f * a);

        // This keeps the smaller root, which is the first hit along the direction. If p1 is inside
        // the sphere, it lies behind p1.
        float u = u1 < u2 ? u1 : u2;

        return p1 + u * lineDirection.normalized;
    }

    public static Matrix4x4 GetFrustumMatrix(Frustum f)
    {
        return GetFrustumMatrix(f.bottom, f.top, f.left, f.right, f.near, f.far);
    }

    /// <summary>
    /// Creates a perspective matrix with a right-handed coordinate system
    /// </summary>
    public static Matrix4x4 GetFrustumMatrix(float bottom, float top, float left, float right, float near, float far)
    {
        Matrix4x4 f = new Matrix4x4();
        // These are the terms of a standard right-handed perspective projection. Clip-space z maps
        // near to -1 and far to 1.
        float a = 2.0f * near / (right - left);
        float b = 2.0f * near / (top - bottom);
        float c = (right + left) / (right - left);
        float d = (top + bottom) / (top - bottom);
        float e = (near + far) / (far - near);
        float g = 2.0f * far * near / (far - near);

        f[0, 0] = a; f[0, 1] = 0; f[0, 2] = c; f[0, 3] = 0;
        f[1, 0] = 0; f[1, 1] = b; f[1, 2] = d; f[1, 3] = 0;
        f[2, 0] = 0; f[2, 1] = 0; f[2, 2] = -e; f[2, 3] = -g;
        f[3, 0] = 0; f[3, 1] = 0; f[3, 2] = -1; f[3, 3] = 0;

        return f;
    }

    public static float FullAngle(Vector3 angleVector, Vector3 reference, Vector3 perpendicularReference)
    {
        Vector3 vec = angleVector.normalized;
        float angle = Vector3.Angle(vec, reference);
        float sign = Vector3.Dot(vec, perpendicularReference);

        // perpendicularReference chooses the side. Vectors on its negative side get 360 minus the
        // angle.
        if (sign < 0.0f)
        {
            angle = 360.0f - angle;
        }

        return angle;
    }

    public static List<T> FindObjectsWithTypeAndTag<T>(string tag) where T : Component
    {
        GameObject[] objects = GameObject.FindGameObjectsWithTag(tag);
        List<T> objectsWithType = new List<T>(objects.Length);
        foreach (GameObject o in objects)
        {
            objectsWithType.AddRange(o.GetComponents<T>());
        }
        return objectsWithType;
    }

    /// <summary>
    /// Destroys any children of parent that apply to a custom delegate
    /// </summary>
    public static void ImmediateDestroyChildren(Transform root, DeleteCondition conditionFunction)
    {
        // Children are collected first, because destroying them while enumerating root would
        // change the enumeration.
        List<Transform> toDestroy = new List<Transform>();
        foreach (Transform c in root)
        {
            if (conditionFunction(c))
            {
                toDestroy.Add(c);
            }
        }

        foreach (Transform c in toDestroy)
        {
            GameObject.DestroyImmediate(c.gameObject);
        }
    }

    public delegate bool DeleteCondition(Transform t);

    public static Color ReadTexture(Vector2 position, Rect rectangle, Texture2D image)
    {
        position = TransformToBoundsSpace(position, rectangle);
        // The texture v axis runs bottom-up, while the rectangle is in top-down GUI space.
        return image.GetPixelBilinear(position.x, 1.0f - position.y);
    }

    public static int Cycle(int val, int max)
    {
        // Example: Cycle(-1,4) gives 3. A max of 0 throws DivideByZeroException for ints.
        val %= max;
        if (val < 0)
            val = max + val;

        return val;
    }

    public static int CyclicAdd(int val, int sum, int max)
    {
        val += sum;
        val %= max;
        if (val < 0)
            val = max + val;

        return val;
    }

    public static float CyclicAdd(float val, float sum, float max)
    {
        val += sum;
        val %= max;
        if (val < 0.0f)
            val = max + val;

        return val;
    }

    public static System.Enum CycleEnum(System.Enum val, int inc)
    {
        System.Array vals = System.Enum.GetValues(val.GetType());
        int index = System.Array.IndexOf(vals, val);
        // This wraps in both directions over the declared order of values.
        index = CyclicAdd(index, inc, vals.Length);
        return (System.Enum)vals.GetValue(index);
    }

    public static System.Enum PullDown(string title, System.Enum val)
    {
        // matches with projection or target type 
        GUILayout.BeginHorizontal();
        GUILayout.Label(title, GUILayout.Width(Screen.width / 6));
        if (GUILayout.Button("<"))
            val = Utils.CycleEnum(val, -1);

        GUILayout.Box(val.ToString(), GUILayout.Width(Screen.width / 4.5f));
        if (GUILayout.Button(">"))
            val = Utils.CycleEnum(val, 1);
        GUILayout.EndHorizontal();

        return val;
    }

    public static float Slider(string title, float val, float min, float max)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(title, GUILayout.Width(Screen.width / 6));
        val = GUILayout.HorizontalSlider(val, min, max, GUILayout.Width(Screen.width / 5));
        GUILayout.Label(val.ToString("F1"));
        GUILayout.EndHorizontal();
        return val;
    }

    public static void SimpleStatBar(Rect bar, Texture barTexture, float statPercentage, DrainDirection dir)
    {
        Rect statRect = bar;
        
        // Emphasize user attention on the state by draining it
        Vector2 textOffset = Vector2.zero;

        switch (dir)
        {
            case DrainDirection.right:
                // When draining right, the visible window moves right while the scroll offset
                // keeps the texture fixed. Example: width 200 at 0.25 moves x by 150, leaves width
                // 50 and sets the offset to 150.
                statRect.x += statRect.width * (1.0f - statPercentage);
                textOffset.x += statRect.width * (1.0f - statPercentage);
                statRect.width *= statPercentage;
                break;
            case DrainDirection.left:
                statRect.width *= statPercentage;
                break;
            case DrainDirection.down:
                statRect.y += statRect.height * (1.0f - statPercentage);
                textOffset.y += statRect.height * (1.0f - statPercentage);
                statRect.height *= statPercentage;
                break;
            case DrainDirection.up:
                statRect.height *= statPercentage;
                break;
        }
        
        // bar becomes the content rect in scroll-view coordinates.
        bar.x = 0;
        bar.y = 0;
        // The empty skin still shows scroll buttons inside a scroll view, so the scrollbar styles are cleared in it
        GUI.skin = Utils.emptySkin;
        if (dir == DrainDirection.up || dir == DrainDirection.down)
            GUI.BeginScrollView(statRect, textOffset, bar);
        else
            GUI.BeginScrollView(statRect, textOffset, bar, GUIStyle.none, GUIStyle.none);
        GUI.DrawTexture(bar, (Texture2D)barTexture);
        GUI.EndScrollView();
    }


    public static Color GetColor(Material m)
    {
        // _Color is preferred over _TintColor. A material with neither reads as clear, and
        // SetColor leaves it unchanged.
        if (m.HasProperty("_Color"))
        {
            return m.GetColor("_Color");
        }
        else if (m.HasProperty("_TintColor"))
        {
            return m.GetColor("_TintColor");
        }

        return Color.clear;
    }

    public static void SetColor(Material m, Color c)
    {
        if (m.HasProperty("_Color"))
        {
            m.SetColor("_Color", c);
        }
        else if (m.HasProperty("_TintColor"))
        {
            m.SetColor("_TintColor", c);
        }
    }

    public static IEnumerator MultiRendererFade(Renderer[] rens, float duration, float destinationAlpha)
    {
        Color[] src = new Color[rens.Length];
        Color[] tgt = new Color[rens.Length];

        for (int i = 0; i < rens.Length; i++)
        {
            // Renderer.material gives each renderer its own material instance, so the fade does
            // not touch shared assets.
            src[i] = GetColor(rens[i].material);
            tgt[i] = GetColor(rens[i].material);
            tgt[i].a = destinationAlpha;
        }
        Timer timer = new Timer(duration);

        while (timer)
        {
            for (int i = 0; i < rens.Length; i++)
            {
                Utils.SetColor(rens[i].material, Color.Lerp(src[i], tgt[i], timer.progress));
            }
            yield return null;
        }
    }

    public static Coroutine LoadScene(string scene)
    {
        return Coroutines.Run(LoadSceneImpl(scene));
    }
    private static IEnumerator LoadSceneImpl(string scene)
    {
        // This waits until a streamed level's data is available before loading it.
        while (!Application.CanStreamedLevelBeLoaded(scene))
        {
            yield return null;
        }
        Application.LoadLevel(scene);
    }

    public static Coroutine LoadScene(int scene)
    {
        return Coroutines.Run(LoadSceneImpl(scene));
    }
    private static IEnumerator LoadSceneImpl(int scene)
    {
        while (!Application.CanStreamedLevelBeLoaded(scene))
        {
            yield return null;
        }
        Application.LoadLevel(scene);
    }

    /// <summary>
    /// Interpolates from one position to another at constant angular speed
    /// </summary>
    public static Vector3 SlerpAngleSpeed(Vector3 from, Vector3 to, float maxAngleSpeed)
    {
        // t is the fraction of the remaining angle covered this frame. Example: 90 degrees per
        // second, 45 degrees left and dt = 0.02 give t = 0.04, which turns 1.8 degrees.
        return Vector3.Slerp(from, to, Time.deltaTime * maxAngleSpeed / Vector3.Angle(from, to));
    }

    public static Quaternion SlerpAngleSpeed(Quaternion from, Quaternion to, float maxAngleSpeed)
    {
        return Quaternion.Slerp(from, to, Time.deltaTime * maxAngleSpeed / Quaternion.Angle(from, to));
    }

    public static GameObject FindTagged(GameObject obj, string name)
    {
        if (!obj)
            return null;

        // Check self
        if (obj.tag == name)
            return obj;

        // Search Children
        foreach (Transform child in obj.transform)
        {
            GameObject result = Utils.FindTagged(child.gameObject, name);
            if (result)
                return result;
        }

        return null;
    }

    public static List<GameObject> FindAllTagged(GameObject obj, string name)
    {
        List<GameObject> returnValue = new List<GameObject>();
        FindAllTagged(returnValue, obj, name);
        return returnValue;
    }

    static void FindAllTagged(List<GameObject> list, GameObject obj, string name)
    {
        if (!obj)
            return;

        // Check self
        if (obj.tag == name)
            list.Add(obj);

        // Search Children
        foreach (Transform child in obj.transform)
        {
            FindAllTagged(list, child.gameObject, name);
        }
    }

    public static GameObject Find(GameObject obj, string name)
    {
        if (!obj)
            return null;

        // Check self
        if (obj.name == name)
            return obj;

        // Search Children
        foreach (Transform child in obj.transform)
        {
            GameObject result = Utils.Find(child.gameObject, name);
            if (result)
                return result;
        }

        return null;
    }



    /// <summary>
    /// GetComponentWithTag searches the game for an object with a specified tag and searches
    /// that tag heirarchy for an instance of type T.
    /// </summary>
    public static T GetComponentWithTag<T>(string tag) where T : Component
    {
        T returnValue = null;
        GameObject[] tagged = GameObject.FindGameObjectsWithTag(tag);

        foreach (GameObject o in tagged)
        {
            T potential = o.GetComponentInChildren<T>();
            if (potential != null)
            {
                returnValue = potential;
                break;
            }
        }
        return returnValue;
    }
    /// <summary>
    /// GetComponentWithTag is syntax sugar for GetComponentWithTag that searches
    /// for tags that match the type being searched for.
    /// </summary>
    public static T GetComponentWithTag<T>() where T : Component
    {
        // This looks up the tag named exactly after the type, for example "Health" for Health.
        return GetComponentWithTag<T>(typeof(T).Name);
    }
    /// <summary>
    /// GetComponentWithTag searches the game for all objects with a specified tag and searches
    /// the hierarchy of each match for any number of instances of type T. Matches are then combined 
    /// into a single List<T> and returned.
    /// </summary>
    public static List<T> GetComponentsWithTag<T>() where T : Component
    {
        return GetComponentsWithTag<T>(typeof(T).Name);
    }
    /// <summary>
    /// GetComponentWithTag searches the game for all objects with a specified tag and searches
    /// the hierarchy of each match for any number of instances of type T. Matches are then combined 
    /// into a single List<T> and returned.
    /// </summary>
    public static List<T> GetComponentsWithTag<T>(string tag) where T : Component
    {
        List<T> returnValue = new List<T>();
        GameObject[] tagged = GameObject.FindGameObjectsWithTag(tag);

        foreach (GameObject o in tagged)
        {
            returnValue.AddRange(o.GetComponentsInChildren<T>());
        }

        return returnValue;
    }

    /// <summary>
    /// GetComponentInParents searches up a hierarchy to find a component of type T it can.
    /// </summary>
    public static T GetComponentInParents<T>(Transform t) where T : Component
    {
        // The search starts at t itself, then climbs through its parents.
        if (t == null)
            return null;

        T potential = t.GetComponent<T>();
        if (potential != null)
            return potential;

        return GetComponentInParents<T>(t.parent);
    }

    /// <summary>
    /// GetGameObjectWithLayerInParents searches up a hierarchy to find a GameObject with a layer 
    /// matching the input layerNumber.
    /// </summary>
    public static GameObject GetGameObjectWithLayerInParents(Transform t, int layerNumber)
    {
        if (t == null)
            return null;

        if (t.gameObject.layer == layerNumber)
            return t.gameObject;

        return GetGameObjectWithLayerInParents(t.parent, layerNumber);
    }

    /// <summary>
    /// Returns true if obj is a child of, or the child of a child of possibleParent.
    /// </summary>
    public static bool HasParent(Transform obj, Transform possibleParent)
    {
        // This also returns true when obj is possibleParent.
        for (Transform t = obj; t != null; t = t.parent)
            if (t == possibleParent)
                return true;
        return false;
    }

    /// <summary>
    /// Computes an orthonormal basis given the argument forward.
    /// </summary>
    public static void ComputeOrthonormalBasis(Vector3 forward, out Vector3 up, out Vector3 right)
    {
        // Degenerate case where vector is colinear with world Y        
        Vector3 rotationAxis = -Vector3.up;
        // A forward that is nearly vertical would make its cross product with up almost zero, so
        // the axis switches.
        if (Mathf.Abs(forward.x) < .01f && Mathf.Abs(forward.z) < .01f)
        {
            rotationAxis = -Vector3.forward;
        }

        // Build basis and downproject relative directional vectors about right-handed crossproduct
        right = Vector3.Cross(forward, rotationAxis);
        // The basis is not normalised: up and right scale with the length of forward.
        up = Vector3.Cross(forward, right);
    }

    /// <summary>
    /// Projects a vector onto the X,Z plane.
    /// </summary>
    public static Vector2 ToYPlane(Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }

    public static float ToFeet(float meters)
    {
        float feet = meters * feetConversion;
        return feet;
    }

    public static float ToMeters(float feet)
    {
        float meters = feet / feetConversion;
        return meters;
    }

    public static Vector2 Center(Rect r)
    {
        return new Vector2(r.x + r.width * .5f, r.y + r.height * .5f);
    }

    public static Matrix4x4 MirrorMatrix(Plane p)
    {
        Vector3 normal = p.normal.normalized;
        // This reflects across n·x + distance = 0. Example: normal up with distance -1 (the plane
        // y = 1) maps (0,0,0) to (0,2,0).
        float d = -p.distance;

        Matrix4x4 mirrorMat = Matrix4x4.identity;
        mirrorMat.SetRow(0, new Vector4(1.0f - 2.0f * normal.x * normal.x, -2.0f * normal.x * normal.y, -2.0f * normal.x * normal.z, 2.0f * normal.x * d));
        mirrorMat.SetRow(1, new Vector4(-2.0f * normal.y * normal.x, 1.0f - 2.0f * normal.y * normal.y, -2.0f * normal.y * normal.z, 2.0f * normal.y * d));
        mirrorMat.SetRow(2, new Vector4(-2.0f * normal.z * normal.x, -2.0f * normal.z * normal.y, 1.0f - 2.0f * normal.z * normal.z, 2.0f * normal.z * d));

        return mirrorMat;
    }

    /// <summary>
    /// MirrorPoint reflects a point around a plane
    /// </summary>
    public static Vector3 MirrorPoint(Plane p, Vector3 v)
    {
        return Utils.MirrorMatrix(p).MultiplyPoint(v);
    }

    /// <summary>
    /// MirrorDirection reflects a vector around a plane
    /// </summary>
    public static Vector3 MirrorDirection(Plane p, Vector3 v)
    {
        return Utils.MirrorMatrix(p).MultiplyVector(v);
    }

    public static void MirrorCamera(Plane p, Camera source, Camera dest)
    {
        // Do position and rotation first
        MirrorTransform(p, source.transform, dest.transform);

        // Then do the rest
        dest.fieldOfView = source.fieldOfView;
        dest.nearClipPlane = source.nearClipPlane;
        dest.farClipPlane = source.farClipPlane;
    }

    public static void MirrorTransform(Plane p, Transform source, Transform dest)
    {
        // The source's up and forward
        Vector3 reflectedUp = Utils.MirrorDirection(p, source.up);
        Vector3 reflectedFwd = Utils.MirrorDirection(p, source.forward);
        Vector3 reflectedPos = Utils.MirrorPoint(p, source.position);

        // Set the position and look at directions
        dest.rotation = Quaternion.LookRotation(reflectedFwd, reflectedUp);
        dest.position = reflectedPos;
    }

    static void FindRecursive(System.Type type, Transform tra, ArrayList ret)
    {
        Component com = tra.GetComponent(type);
        if (com != null)
        {
            ret.Add(com);
        }
        foreach (Transform child in tra)
        {
            FindRecursive(type, child, ret);
        }
    }

    public static Component[] FindComponentsInPrefab(GameObject prefab, System.Type t)
    {
        ArrayList ret = new ArrayList();
        FindRecursive(t, prefab.transform, ret);
        // ArrayList.ToArray(t) builds an array of type t, so the Component[] cast holds for
        // component types.
        return (Component[])(ret.ToArray(t));
    }

    public static GameObject InstantiateShowRoomModelFrom(GameObject prefab, int layer, Shader s)
    {
        Component[] renderers = FindComponentsInPrefab(prefab, typeof(MeshRenderer));

        GameObject showroomModel = new GameObject(prefab.name + " <showroom model>");
        showroomModel.transform.position = prefab.transform.position;
        showroomModel.transform.rotation = prefab.transform.rotation;
        // The root has unit scale and children take lossyScale, so each part keeps its world size.
        showroomModel.transform.localScale = Vector3.one;

        foreach (MeshRenderer r in renderers)
        {
            GameObject go = new GameObject(r.name + " <showroom model>");
            go.layer = layer;
            go.transform.parent = showroomModel.transform;
            go.transform.position = r.transform.position;
            go.transform.rotation = r.transform.rotation;
            go.transform.localScale = r.transform.lossyScale;
            MeshRenderer newRenderer = (MeshRenderer)go.AddComponent(typeof(MeshRenderer));
            MeshFilter meshFilter = (MeshFilter)go.AddComponent(typeof(MeshFilter));

            if (s)
            {
                List<Material> materials = new List<Material>(r.sharedMaterials);
                // The extra material goes past the last submesh. Unity draws that last submesh
                // again with it.
                materials.Add(new Material(s));
                newRenderer.materials = materials.ToArray();
            }
            else
            {
                newRenderer.materials = r.sharedMaterials;
            }
            MeshFilter originalMeshFilter = (MeshFilter)r.GetComponent(typeof(MeshFilter));
            // The copy shares the original mesh asset rather than duplicating it.
            meshFilter.mesh = originalMeshFilter.sharedMesh;
        }

        // The root moves only after the children are attached, so they keep their offsets relative
        // to the prefab root.
        showroomModel.transform.position = Vector3.zero;
        showroomModel.transform.rotation = Quaternion.identity;

        return showroomModel;
    }

    public static GameObject InstantiateShowRoomModelFrom(GameObject prefab, int layer)
    {
        return InstantiateShowRoomModelFrom(prefab, layer, null);
    }
}
