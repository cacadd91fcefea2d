/*
 * Serializable data for one mission entry: UI texts, identifiers and images, plus a story that the
 * loading screen fills in at runtime from storyID.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionDescription
{
    public string rectName;
    public string buttonText;
    public string description;

    public string missionID;
    public string storyID;
    public int numID;

    [HideInInspector]
    public Mission mission;
    [HideInInspector]
    public string story;

    public Texture2D missionBackground;
    public Texture2D missionForeground;
}
