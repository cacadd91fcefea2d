using UnityEngine;

[System.Serializable]
public class AIPrefab {
    public GameObject prefab;
    public float ratio;
    public int atLeast;
}
