/*
 * Drives an aiming reticle. Each frame LateUpdate picks one of three looks (firing, locked on or
 * idle), eases the Circle's scale toward a target size and swaps its texture through SetState.
 * Other code sets lock-on through SetLockOn, which switches both materials between the first two
 * RedicleColor entries. GetObjPos places the reticle where a point 50 units ahead of the gun
 * appears in VehicleCam, at depth 1 in GUICam.
 */
using UnityEngine;

[System.Serializable]
public class Redicle : MonoBehaviour{
	public Transform gun;
	public bool OnlyDrawWhenShooting = false;
	public float distance;
	public LayerMask layerMask;
	public LayerMask LineLayerMask;
	
	public Transform Circle;
	public float circleScaleModifier = 1.0f;
	public float lockOnSize = 2.4f;
	public float idleSize = 1.5f;
	public float pulseDuration = 0.1f;
	
	public Material RedicleMaterial;
	public Material CircleMaterial;
	/// <summary>
	/// Colors 0 and 1 are idle and locked on; textures 0, 1 and 2 are idle, locked and firing, so
	/// at least two colors and three textures are needed.
	/// </summary>
	public Color[] RedicleColor;
	public Texture2D[] RedicleTexture;
	public float[] RedicleSize;
	public RedicleState state = RedicleState.IDLE;
	
	public Camera GUICam;
	public Camera VehicleCam;
	
	Vector3 screenPos;
	Vector3 newPos;
	
	float tempDistance=50;
	
	bool isLockedOn = false;
	
	public void Start(){
		SetState (RedicleState.IDLE);
		RedicleMaterial.SetColor("_Color", RedicleColor[0]);
		CircleMaterial.SetColor("_Color", RedicleColor[0]);
		isLockedOn = false;
	}
	
	public void LateUpdate(){
		if(InputManager.Firing){
			// Example: burstSpread 0.3 with modifier 1 gives 0.6, and anything over 0.8 is capped.
			// Lerp with deltaTime * 10 closes about a tenth of the gap per frame at 100 fps
			// instead of jumping.
			var dspreadSize = circleScaleModifier * Gun.burstSpread * 2;
			dspreadSize = Mathf.Clamp(dspreadSize, 0f, 0.8f);
			Circle.localScale = Vector3.Lerp(Circle.localScale, Vector3.one * dspreadSize, Time.deltaTime * 10);
			
			Circle.gameObject.SetActive(true);
			
			if (OnlyDrawWhenShooting == true && renderer.enabled == false){
				renderer.enabled = true;
				Circle.renderer.enabled = true;
			}
			
			// The state check means the texture is set only when the state changes, not every
			// frame.
			if(state != RedicleState.FIRING)SetState(RedicleState.FIRING);
		}else{
			if (isLockedOn){
				Circle.localScale = Vector3.Lerp(Circle.localScale, Vector3.one * circleScaleModifier * lockOnSize, Time.deltaTime * 10);
				// PingPong runs 0 to pulseDuration and back, so pulse goes 0 to 1 to 0 and the
				// circle shows above 0.5. With 0.1 it is visible for 0.1 s, then hidden for 0.1 s.
				var pulse = Mathf.PingPong(Time.time, pulseDuration) / pulseDuration;
				
				if(pulse > 0.5f){
					Circle.gameObject.SetActive(true);
				}else{
					Circle.gameObject.SetActive(false);
				}
				
				if(state != RedicleState.LOCKED)SetState(RedicleState.LOCKED);
			}else{
				Circle.localScale = Vector3.Lerp(Circle.localScale, Vector3.one * circleScaleModifier * idleSize, Time.deltaTime * 10);
				
				Circle.gameObject.SetActive(true);
				
				if(state != RedicleState.IDLE)SetState(RedicleState.IDLE);
			}
			
			// In OnlyDrawWhenShooting mode, both renderers are hidden whenever the player is not
			// firing.
			if (OnlyDrawWhenShooting == true && renderer.enabled == true){
				renderer.enabled = false;
				Circle.renderer.enabled = false;
			}
		}
	}
	
	public void SetLockOn(bool state){
		if (state == true){
			RedicleMaterial.SetColor("_Color", RedicleColor[1]);
			CircleMaterial.SetColor("_Color", RedicleColor[1]);
			
			isLockedOn = true;
		}else{
			RedicleMaterial.SetColor("_Color", RedicleColor[0]);
			CircleMaterial.SetColor("_Color", RedicleColor[0]);
			
			isLockedOn = false;
		}
	}
	
	public void GetObjPos(){
		renderer.enabled = true;
		
		tempDistance = 50f;
		
		// The point 50 units along the gun goes into VehicleCam viewport coordinates and comes
		// back out of GUICam at depth 1, so the reticle covers the aim point on the GUI layer.
		screenPos = VehicleCam.WorldToViewportPoint(gun.position+gun.forward*tempDistance);
		print(screenPos);
		newPos = GUICam.ViewportToWorldPoint( new Vector3(screenPos.x,screenPos.y,1) );
		transform.position = newPos;
	}
	
	public void OnDrawGizmos(){
		if(gun != null){
			Gizmos.color = Color.blue;
			// Marks the same 50-unit aim point that GetObjPos uses.
			Gizmos.DrawWireSphere(gun.position + gun.forward * 50, 1);
		}
	}
	
	public void SetState(RedicleState newState){
		state = newState;
		
		switch(state){
			case RedicleState.IDLE:
				CircleMaterial.SetTexture("_MainTex", RedicleTexture[0]);
				break;
			case RedicleState.LOCKED:
				CircleMaterial.SetTexture("_MainTex", RedicleTexture[1]);
				break;
			case RedicleState.FIRING:
				CircleMaterial.SetTexture("_MainTex", RedicleTexture[2]);
				break;
		}
	}
}
