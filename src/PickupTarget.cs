using UnityEngine;

public class PickupTarget : LevelPhase
{
	public GameObject pickupTarget;
	
	public override void Initialize()
	{
		SetVisible(false);
	}
	
	public override void OnActivate()
	{
		SetVisible(true);
	}
	
	/// <summary>
	/// Deactivating destroys the target, so this phase cannot be shown again after that.
	/// </summary>
	public override void OnDeactivate()
	{
		Destroy(pickupTarget);
	}
	
	void SetVisible(bool vis)
	{
		// Deactivating the object also disables its trigger while it is hidden; it is activated
		// first, as the renderers of an inactive object are not found.
		pickupTarget.active = vis;
		Renderer[] renderers = pickupTarget.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers)
		{
			r.enabled = vis;
		}
	}
}
