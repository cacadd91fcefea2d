using UnityEngine;

public abstract class Picker : MonoBehaviour {
	
	public bool allowPickupSound = true;

	/// Determines whether the item can be picked-up.
	/// You will probably want to override this.
	public virtual bool CanPickup(Pickable item) {
		return true;
	}

	/// Oberrides this if you wish to perform actions which should
	/// always be executed upon picking-up an item. 
	public abstract void OnPickup (Pickable item);
	

	private void OnTriggerEnter (Collider other) {
		// Looks only on the collider's own object, not its parents.
		var pickable = other.GetComponent (typeof(Pickable)) as Pickable;

		// The item's rules are checked before the picker's, and the item handles the pickup before
		// the picker's OnPickup.
		if (pickable != null && pickable.CheckCanBePicked(this) && CanPickup(pickable)) {			
			pickable.PerformPickup(this);
			OnPickup(pickable);
		}
	}
}
