/*
 * Maps a normalised time from 0 to 1 onto two neighbouring indices of an array and the blend
 * weight between them.
 */
using System;
using System.Collections;
using UnityEngine;

// Defines an integer range with floating point precision.
public struct ArrayLerp {
    public readonly int low;
    public readonly int high;
    public readonly float fraction;

    public ArrayLerp (int arraySize, float time) {
        fraction = 1f / (arraySize - 1);
        low      = Mathf.Clamp(Mathf.FloorToInt(time / fraction), 0, arraySize - 1);
        high     = Mathf.Clamp(Mathf.CeilToInt (time / fraction), 0, arraySize - 1);
        // fraction first holds the step 1/(arraySize-1) and is then reused for the position inside
        // that step; e.g. size 5, time 0.6: step 0.25, low 2, high 3, fraction 0.4.
        fraction = (time % fraction) / fraction;
    }

    public ArrayLerp (Array array, float time) : this(array.Length,time)
    {
    }

    public ArrayLerp (ArrayList array, float time) : this(array.Count,time)
    {
    }
}
