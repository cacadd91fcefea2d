/*
 * Drives one light renderer from the Vehicle on its root. Turn signals blink while the matching
 * indicator is on, and the brake light follows braking, by setting material alpha.
 */
using UnityEngine;

public class VehicleLightControl : MonoBehaviour {

	public ControlType type;

	Vehicle master;
	Renderer ren;
	bool on;
	Color col;
	float blinkInterval = 0.5f;
	float blinkOffset = 0.35f;

	void Start()
	{
		master = (Vehicle)transform.root.GetComponent(typeof(Vehicle));
		blinkInterval = UnityEngine.Random.Range(0.5f, 0.7f);
		blinkOffset = UnityEngine.Random.Range(0.3f, 0.45f);
		ren = renderer;
		col = ren.material.color;
		SetMaterial(false);
	}

	void SetMaterial(bool to)
	{
		on = to;
		col.a = on ? 1f : 0f;
		ren.material.color = col;
	}

	void Set(bool to)
	{
		if(to != on)
		{
			SetMaterial(to);
		}
	}

	void Update()
	{
		switch(type)
		{
			case ControlType.directionLeft:
				if(master.leftDirectionOn)
					Set(((Time.time + blinkOffset) % blinkInterval) > blinkInterval * 0.5f);
				else
					Set(false);
				break;
			case ControlType.directionRight:
				if(master.rightDirectionOn)
					Set(((Time.time + blinkOffset) % blinkInterval) > blinkInterval * 0.5f);
				else
					Set(false);
				break;
			case ControlType.brake:
				if(master.braking)
					Set(true);
				else
					Set(false);
				break;
		}
	}
}
