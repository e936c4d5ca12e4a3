using UnityEngine;

[System.Serializable]
public class Pickups : MonoBehaviour {

	public PickupType type;
	public float SpinSpeed = 60f;
	public float height = 1.5f;
	public MeshFilter meshRender;
	public Mesh[] meshes;
	
	/// <summary>
	/// Snaps the pickup to height above the surface below and tilts it to match the surface normal;
	/// the ammo mesh depends on the current vehicle.
	/// </summary>
	public virtual void OnEnable () 
	{
		if(type == PickupType.AMMO)
		{
			if(GameController.Vehicle == VehicleState.HOVER)
				meshRender.mesh = meshes[0];
			else if (GameController.Vehicle == VehicleState.GAV)
				meshRender.mesh = meshes[1];
			else
				meshRender.mesh = meshes[2];
		}
		
		//add height over surface
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(transform.position, -Vector3.up, out hit))
		{	
			transform.position = hit.point + transform.up * height;
			transform.rotation = Quaternion.FromToRotation(transform.up, hit.normal) * transform.rotation;
		}
	}
	
	public virtual void OnTriggerEnter (Collider other) 
	{	
		// A 0.2 second delay lets the message and sound run first; any collider entering triggers
		// the pickup, once: the trigger is switched off so later entries grant nothing.
		if (!collider.enabled) return;
		collider.enabled = false;
		Destroy(gameObject, 0.2f);
		new  MessagePickup(type);
		SoundManager.PlaySFX("PickUp_" + type);
	}
	
	public virtual void Update () 
	{
		transform.Rotate(Vector3.up, Time.deltaTime * SpinSpeed);
	}
}
