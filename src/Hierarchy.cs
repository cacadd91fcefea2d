/*
 * Static helpers over GameObject hierarchies. They search a hierarchy depth-first by name or
 * component type, and toggle activity or layer on a whole subtree. InstantiateShowRoomModelFrom
 * uses the component search to build a bare copy of a prefab's rendered meshes. That copy keeps
 * only renderers and mesh filters, not colliders or scripts.
 */
using UnityEngine;
using System.Collections;

public class Hierarchy {
    /// <summary>
    /// Depth-first, pre-order search: the node itself is tested before its children, and the first
    /// match in child order wins.
    /// </summary>
    public static GameObject Find (GameObject obj, string name) {
        if (!obj) {
            return null;
        }
        if (obj.name == name) {
            return obj;
        }
        foreach (Transform child in obj.transform) {
            var found = Find(child.gameObject, name);
            if (found) {
                return found;
            }
        }
        return null;
    }

    public static void Deactivate (GameObject obj) {
        Deactivate(obj.transform);
    }

    public static void Activate (GameObject obj) {
        
        Activate(obj.transform);
    }

    public static void Deactivate (Transform obj) {
        if (!obj)
            return;

        // Children are handled before the node itself; setting active on a node touches only that
        // object, which is why the recursion is needed.
        foreach (Transform child in obj) {
            Deactivate(child);
        }

        obj.gameObject.active = false;
    }

    public static void Activate (Transform obj) {
        if (!obj)
            return;

        foreach (Transform child in obj) {
            Activate(child);
        }

        obj.gameObject.active = true;
    }

    // Recursive search for components in the children of a prefab
    private static void FindRecursive(System.Type type, Transform tra , ArrayList ret) {
        // GetComponent yields at most one component per node, so a node holding several of type
        // contributes only the first.
        Component component = tra.GetComponent(type);
        if (component != null)
            ret.Add(component);

        foreach(Transform child in tra) {
            FindRecursive(type, child, ret);
        }
    }


    // This will return an array with all the components found
    public static Component[] FindComponentsInPrefab(GameObject prefab, System.Type t) {
        ArrayList found = new ArrayList();
        FindRecursive(t, prefab.transform, found);
        // ToArray(t) builds an array whose element type is t, which array covariance lets be
        // returned as Component[] when t derives from Component.
        return found.ToArray(t) as Component[];
    }
    
    // "showroom prefabs" are meshes that dont need shadows or collider and other properties.
    public static GameObject InstantiateShowRoomModelFrom(GameObject prefab) {
        // copy all mesh filters and transforms from children, preserve hierarchy
        Component[] renderers = Hierarchy.FindComponentsInPrefab(prefab, typeof(MeshRenderer));

        // The root starts at the prefab's pose so that world positions copied onto the parts sit
        // correctly relative to it.
        GameObject replacement = new GameObject(prefab.name+" <showroom model>");
		replacement.transform.position = prefab.transform.position;
		replacement.transform.rotation = prefab.transform.rotation;
        replacement.transform.localScale = Vector3.one;
    
        foreach(MeshRenderer sourceRenderer in renderers) {
            GameObject bodyPart = new GameObject(sourceRenderer.name + " <showroom model>");
            bodyPart.layer = sourceRenderer.gameObject.layer;
            bodyPart.tag = sourceRenderer.gameObject.tag;
    
            bodyPart.transform.parent = replacement.transform;
            bodyPart.transform.position = sourceRenderer.transform.position;
            bodyPart.transform.rotation = sourceRenderer.transform.rotation;
            // lossyScale becomes the local scale because the parent root has unit scale,
            // flattening the source hierarchy's nested scales.
            bodyPart.transform.localScale = sourceRenderer.transform.lossyScale;
    
            MeshRenderer bodyPartRenderer = (MeshRenderer)bodyPart.AddComponent(typeof(MeshRenderer));
            MeshFilter bodyPartFilter = (MeshFilter)bodyPart.AddComponent(typeof(MeshFilter));
    
            bodyPartRenderer.materials = sourceRenderer.sharedMaterials;
            MeshFilter filter = (MeshFilter)sourceRenderer.GetComponent(typeof(MeshFilter));
            // Each MeshRenderer found must have a MeshFilter on the same object, since filter is
            // used without a check.
            bodyPartFilter.mesh = filter.sharedMesh;
        }
        
        // Moving the root afterwards carries the parts with it, so the copy ends up centred on the
        // world origin, with offsets relative to the prefab root.
        replacement.transform.position = Vector3.zero;
        replacement.transform.rotation = Quaternion.identity;

        return replacement;
    }

	public static void SetLayerRecursively (GameObject obj, int layer) {
		// A layer index (0–31), assigned to GameObject.layer.
		obj.layer = layer;
		foreach (Transform child in obj.transform) {
			SetLayerRecursively(child.gameObject, layer);
		}
	}

    public static Component GetComponentInParents(Transform node, System.Type t) {
        // Starts at node itself and walks up to the root, returning the nearest match or null.
        for (Transform current = node.transform; current != null; current = current.parent) {
            Component component = current.GetComponent(t);
            if (component != null)
                return component;
        }
        return null;
    }

}
