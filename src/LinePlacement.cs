/*
 * Places a line prefab under root and scales it along x. It shifts the line half its scale to the
 * right, so it starts at pos; with scale 4 the centre sits 2 units right of pos. The rotation
 * faces forward, tilted -90 about x.
 */
using UnityEngine;

public class LinePlacement : MonoBehaviour {
    public static GameObject MakeLine(Transform root, GameObject prefab, string name, Vector3 pos, Vector3 right, Vector3 forward, float scale) {
        GameObject res = (GameObject)Instantiate(prefab, pos + right * scale * 0.5f, Quaternion.LookRotation(forward) * Quaternion.Euler(-90f, 0f, 0f));
        res.transform.parent = root;
        Vector3 l = res.transform.localScale;
        l.x = scale;
        res.transform.localScale = l;
        res.name = name;
        return res;
    }
}
