/*
 * Runs in edit mode. The randomizeAll checkbox works as a one-shot button: it randomizes every
 * child VegetationRandomizer and then clears itself. A change to showGizmos is pushed to all
 * children.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VegetationRandomizeGroup : MonoBehaviour {
    public bool randomizeAll = false;
    public bool showGizmos = true;
    bool showedGizmos = false;
    VegetationRandomizer[] vegs;

    void Update() {
        if (randomizeAll) {
            RandomizeAll();
            randomizeAll = false;
        }
        if (showGizmos != showedGizmos) {
            ToggleAllGizmos(showGizmos);
        }
    }

    void LateUpdate() {
        // Records the value after Update, so each change is pushed once. Because showedGizmos
        // starts false, a true showGizmos is pushed on the first Update.
        showedGizmos = showGizmos;
    }

    void ToggleAllGizmos(bool show) {
        vegs = this.GetComponentsInChildren<VegetationRandomizer>();
        foreach (VegetationRandomizer randomizer in vegs) {
            randomizer.showGizmos = show;
        }
    }

    void RandomizeAll() {
        vegs = this.GetComponentsInChildren<VegetationRandomizer>();
        foreach (VegetationRandomizer randomizer in vegs) {
            randomizer.Randomize();
        }
    }
}
