/*
 * Defines a traffic light and the connections it governs. TrafficLightConnection pairs a
 * navigation connection with a signed turn count and compares by both. Changing a light's on flag
 * switches colour through coroutines. Turning on waits twice switchDuration, then shows green.
 * Turning off shows orange only if the light is green, waits switchDuration, then shows red.
 * Editor gizmos draw the governed curves and a cube whose height shows the colour and whose
 * sideways offset shows the average turn.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TrafficLightConnection {
    public NavigationConnection connection;
    public int counterClockWiseCount; // Sign of direction; number of neighbours to the left
    
    public TrafficLightConnection(NavigationConnection c, int ccwc) {
        connection = c;
        counterClockWiseCount = ccwc;
    }     

    /// <summary>
    /// Value equality: same connection reference and same count.
    /// </summary>
    public override bool Equals(object o) {
         if (!(o is TrafficLightConnection)) return false;
         TrafficLightConnection p = (TrafficLightConnection)o;
         if ((object) p == null) return false;
         return connection==p.connection && counterClockWiseCount==p.counterClockWiseCount;
     }   

     public override int GetHashCode() {
         // Equal objects share connection and count, so they get the same hash.
         int result = connection.GetHashCode()/2;
         result = result - 1 + counterClockWiseCount;
         return result;
     }

     public static bool operator ==(TrafficLightConnection a, TrafficLightConnection b) {
         // Casting to object avoids calling this operator again; two nulls compare equal.
         if((object)a==null) return (object)b==null;
         return a.Equals(b);
     }

     public static bool operator !=(TrafficLightConnection a, TrafficLightConnection b) {
         if((object)a==null) return (object)b!=null;
         return !a.Equals(b);
     }
}



public class TrafficLight : MonoBehaviour {
    public bool visible;

    private bool _on;
    public LightColor color = LightColor.red;
    public TrafficLightConnection[] directions = new TrafficLightConnection[0];
    [HideInInspector]
    public float switchDuration = 1.0f;

    /// <summary>
    /// Writing the value it already holds is ignored, so a switch in progress keeps running.
    /// </summary>
    public bool on {
        get { return _on; }
        set {
            if(_on != value) {
                _on = value;
                EnterSwitchState(_on);
            }
        } // Change upon on write
    }

    public void Add(TrafficLightConnection tlc) {
        // Append
        var t = new List<TrafficLightConnection>(directions);
        t.Add(tlc);
        directions = t.ToArray();
    }
    
    private void EnterSwitchState(bool green) {
        // Stopping first cancels any pending colour. For example, turning off during the green
        // wait leaves the light red, because SetOrangeRed only shows orange from green.
        StopAllCoroutines(); // Exit previous coroutine state
        
        if(green) {
            StartCoroutine(SetRedGreen());
        } else {
            StartCoroutine(SetOrangeRed());
        }
    }

    System.Collections.IEnumerator SetRedGreen() {
        // Green arrives after twice switchDuration, e.g. 2 seconds at the default of 1.
        yield return new WaitForSeconds(switchDuration*2);
        color = LightColor.green;
    }

    System.Collections.IEnumerator SetOrangeRed() {
        if(color == LightColor.green) {
            color = LightColor.orange;
        }
        yield return new WaitForSeconds(switchDuration);
        color = LightColor.red;
    }
    
    private void OnDrawGizmosSelected() {
        if(directions != null && directions.Length > 0) {
            float ccwc = 0.0f;
            foreach(TrafficLightConnection dir in directions) {
                // Each curve is drawn as 9 segments shading from blue at the start to yellow at
                // the end.
                for(int j = 0; j < 9; j++) { // 9 levels of quality
                    float t0 = j / 9f; 
                    float t1 = (j+1) / 9f;
                    Gizmos.color = Color.Lerp(Color.blue, Color.yellow, t1);
                    Gizmos.DrawLine(dir.connection.curve.Evaluate(t0), dir.connection.curve.Evaluate(t1));
                }
                ccwc += dir.counterClockWiseCount;
            } 
            ccwc /= directions.Length;

            float height = 0.0f;
            switch(color) {
                case LightColor.green:
                    Gizmos.color = Color.green;
                    break;
                case LightColor.red:
                    height = 2.0f; // 1 for orange
                    Gizmos.color = Color.red;
                    break;
                case LightColor.orange:
                    height = 1.0f;
                    Gizmos.color = new Color(1f, 0.6f, 0f); // 153, 102
                    break;
            }
        
            // Cross(up, tangent) points to the right of the first direction's start. The offset is
            // 2*(3 - average count): 6 units for an average of 0 and 4 for an average of 1. Height
            // is 0, 1 or 2 for green, orange or red.
            Vector3 box = Vector3.Cross(Vector3.up, directions[0].connection.curve.Derivative(0).normalized)*2.0f*(3.0f - ccwc);
            Gizmos.DrawCube(transform.position + box + Vector3.up * height, Vector3.one);
        }
    }
}
