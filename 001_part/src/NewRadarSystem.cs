/*
 * Draws a top-down radar: each frame it turns the background grid to the player's or gun's yaw,
 * then places pooled icon transforms by mapping each tracked object's flat x/z offset from the
 * player to a rotated point on a disc of radius RadarRadius. Icons come from fixed pools of child
 * objects collected in Start. A Draw method claims icons in order by raising a per-kind counter,
 * and TurnOffUnusedIcons then hides whatever was not claimed. ResetCount must run before any Draw
 * call and TurnOffUnusedIcons after them, as Update does, and Update itself draws only enemies.
 * The target lists are static, filled by other code and shared by every radar instance.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NewRadarSystem : MonoBehaviour{
	
	#region Declaration
	/// <summary>
	/// World distance that maps to the radar's rim on the surface; anything farther is pinned to
	/// the rim.
	/// </summary>
	public float RadarSurfaceOuterDistance = 1000f;
	/// <summary>
	/// Rim distance used whenever GameController.mode is not Surface.
	/// </summary>
	public float RadarHiveOuterDistance = 200f;
	/// <summary>
	/// Rim distance for the current frame, copied from one of the two fields above in Update; every
	/// Draw method divides by it.
	/// </summary>
	float radarscale;

	// drop ship icon
	Transform DropShipIcon;
	bool DropShipIconUsed;
	public static GameObject DropShipObject;
	
	// enemy icon
	Transform EnemyIconContainer;
	List<Transform> EnemyIcons;
	/// <summary>
	/// Icons placed so far this frame; it is also the next pool index to fill, and
	/// TurnOffUnusedIcons shows exactly the first this many.
	/// </summary>
	int EnemyIconsUsed;
	/// <summary>
	/// Start does not create this list, so it may be null; DrawEnemies treats null as empty.
	/// </summary>
	public static List<Transform> EnemyTransformList;

	// droid icon
	Transform DroidIconContainer;
	List<Transform> DroidIcons;
	int DroidIconsUsed;
	
	// Metal icon
	Transform MetalIconContainer;
	List<Transform> MetalIcons;
	int MetalIconsUsed;
	/// <summary>
	/// Start replaces this with a new empty list, so nodes must be added after Start runs.
	/// </summary>
	public static List<GameObject> MetalResourceNodes;	
	
	// Gas icon
	Transform GasIconContainer;
	List<Transform> GasIcons;
	int GasIconsUsed;
	public static List<GameObject> GasResourceNodes;	
	
	// Exit icon
	Transform HiveExitIcon;
	bool HiveExitIconUsed;
	public static GameObject HiveExitTarget;
	
	// others
	Transform BackgroundGrid;
	/// <summary>
	/// Stays at the origin, so icon positions are offsets from the radar object's own local center.
	/// </summary>
	Vector3 RadarCenter;
	/// <summary>
	/// Local-space radius of the disc: an object at or beyond radarscale lands this far from the
	/// center.
	/// </summary>
	public float RadarRadius;
	
	public bool FollowGun;
	/// <summary>
	/// Looked up by the name PlayerGun in Start, and only when FollowGun is set at that moment.
	/// </summary>
	private Transform gunToFollow;

	#endregion
	
	#region main
	public void Start(){
		BackgroundGrid = transform.Find("Background");
		RadarCenter = Vector3.zero;
		if (FollowGun) gunToFollow = GameObject.Find("PlayerGun").transform;
		
		DropShipIcon = transform.Find("Radar_DropShip");
		HiveExitIcon = transform.Find("Radar_HiveExit");
		
		EnemyIconContainer = transform.Find("Enemies");
		EnemyIcons = new List<Transform>();
		// Each pool is the container's children at start-up; their count caps how many objects of
		// that kind can be shown at once.
		foreach(Transform child in EnemyIconContainer){
			EnemyIcons.Add(child);
		}
		
		DroidIconContainer = transform.Find("Droids");
		DroidIcons = new List<Transform>();
		foreach(Transform child in DroidIconContainer){
			DroidIcons.Add(child);
		}
		
		MetalIconContainer = transform.Find("Metal");
		MetalIcons = new List<Transform>();
		foreach(Transform child in MetalIconContainer){
			MetalIcons.Add(child);
		}
		
		GasIconContainer = transform.Find("Gas");
		GasIcons = new List<Transform>();
		foreach(Transform child in GasIconContainer){
			GasIcons.Add(child);
		}
		
		// The tag lookup can come back null if no drop ship exists yet; DrawDropShip retries it.
		DropShipObject = GameObject.FindGameObjectWithTag("DropShip");
		
		MetalResourceNodes = new List<GameObject>();
		GasResourceNodes = new List<GameObject>();
	}
	
	public void Update(){
		RotateRadarToPlayerOrientation();
		
		// Counters are zeroed first so each frame refills the pools from index 0.
		ResetCount();
		
		// Both branches call DrawEnemies; they differ only in which rim distance is used.
		if(GameController.mode == ActionMode.Surface){
			radarscale = RadarSurfaceOuterDistance;
			
			DrawEnemies();
		}else{
			radarscale = RadarHiveOuterDistance;
			
			DrawEnemies();
		}
		
		// Runs last so icons claimed this frame stay on and icons left over from the previous
		// frame are hidden.
		TurnOffUnusedIcons();
	}
	#endregion

	#region function
	public void ResetCount(){
		DropShipIconUsed = false;
		HiveExitIconUsed = false;
		
		EnemyIconsUsed = 0;
		DroidIconsUsed = 0;
		MetalIconsUsed = 0;
		GasIconsUsed = 0;
	}
	
	
	/// <summary>
	/// Places the exit icon by distance and bearing only; its rotation is reset to zero so it
	/// always sits upright.
	/// </summary>
	public void DrawHiveExit(){
		if (HiveExitTarget == null) return;
		
		Vector2 currentPos = new Vector2(PlayerOsiris.transform.position.x, PlayerOsiris.transform.position.z);
		Vector2 currentForwardDir = new Vector2(PlayerOsiris.transform.forward.x, PlayerOsiris.transform.forward.z);
		Vector2 iconPos = new Vector2(HiveExitTarget.transform.position.x, HiveExitTarget.transform.position.z);
		
		float dist = Vector2.Distance(currentPos, iconPos);
		// Example: with radarscale 200 and RadarRadius 2, a target 50 units away gives 0.25 * 2 =
		// 0.5, and one 300 units away clamps to 2, the rim.
		float distPercentage = Mathf.Clamp01(dist / radarscale) * RadarRadius;
		float angle = Vector2.Angle(currentForwardDir, iconPos - currentPos);
		Vector3 cross = Vector3.Cross(currentForwardDir, iconPos - currentPos);
		
		// Vector2.Angle is unsigned (0 to 180), so the z of the cross product of the flattened
		// vectors (x*y' - y*x') gives the side. Positive means the target lies counter-clockwise,
		// to the left, and the angle is remapped into 180 to 360.
		if(cross.z > 0)	angle = 360 - angle;
		
		// The point (0, r), straight up on the radar, is turned by -angle in radians. Example: a
		// target 90 degrees to the right keeps 90, turns by -90 and lands at (r, 0); one on the
		// left becomes 270, turns by -270 and lands at (-r, 0).
		HiveExitIcon.localPosition = RadarCenter + RotateAboutZ(new Vector3(0, distPercentage, 0.1f), Mathf.PI * -angle / 180);
		HiveExitIcon.localEulerAngles = Vector3.zero;
		
		HiveExitIconUsed = true;
	}
	
	public void DrawDropShip(){
		// With no ship known, the code retries the tag lookup and skips this frame; the icon stays
		// hidden because DropShipIconUsed remains false.
		if (DropShipObject == null){
			DropShipObject = GameObject.FindGameObjectWithTag("DropShip");
			return;
		}
		
		Vector2 currentPos = new Vector2(PlayerOsiris.transform.position.x, PlayerOsiris.transform.position.z);
		Vector2 currentForwardDir = new Vector2(PlayerOsiris.transform.forward.x, PlayerOsiris.transform.forward.z);
		Vector2 currentRightDir = new Vector2(PlayerOsiris.transform.right.x, PlayerOsiris.transform.right.z);
		
		Vector2 iconPos = new Vector2(DropShipObject.transform.position.x, DropShipObject.transform.position.z);
		// The ship's heading is its negative up axis flattened to x/z, not its forward axis.
		Vector2 iconForwardDir = new Vector2(-DropShipObject.transform.up.x, -DropShipObject.transform.up.z);
		
		float dist = Vector2.Distance(currentPos, iconPos);
		float distPercentage = Mathf.Clamp01(dist / radarscale) * RadarRadius;
		float angle = Vector2.Angle(currentForwardDir, iconPos - currentPos);
		Vector3 cross = Vector3.Cross(currentForwardDir, iconPos - currentPos);
		
		if(cross.z > 0)	angle = 360 - angle;
		
		DropShipIcon.localPosition = RadarCenter + RotateAboutZ(new Vector3(0, distPercentage, 0.1f), Mathf.PI * -angle / 180);

		// Reuses angle for the unsigned gap between the ship's heading and the player's; the sign
		// of the dot with the player's right vector picks the turn direction.
		angle = Vector2.Angle(iconForwardDir, currentForwardDir);
		float rightAngle = Vector2.Dot(iconForwardDir, currentRightDir);
		
		// Starts from a 180 degree flip about z, then Rotate adds the relative turn on top.
		DropShipIcon.localEulerAngles = new Vector3(0, 0, 180);
		if(rightAngle <= 0){
			DropShipIcon.Rotate(0, 0, angle);
		}else{
			DropShipIcon.Rotate(0, 0, -angle);
		}

		DropShipIconUsed = true;
	}
	
	/// <summary>
	/// Only the background grid turns, about its local z by the world yaw of the gun or the player;
	/// the Draw methods place icons in heading-relative positions themselves.
	/// </summary>
	public void RotateRadarToPlayerOrientation(){
		if (FollowGun)BackgroundGrid.localEulerAngles = new Vector3(0, 0, gunToFollow.eulerAngles.y);
		else BackgroundGrid.localEulerAngles = new Vector3(0, 0, PlayerOsiris.transform.eulerAngles.y);
	}
	
	/// <summary>
	/// Unlike the other Draw methods, this one takes its frame of reference from the gun when
	/// FollowGun is set, the same object the grid turns with in that mode.
	/// </summary>
	public void DrawEnemies(){
		if (EnemyTransformList == null || EnemyTransformList.Count == 0) return;

		Vector2 currentPos = new Vector2(PlayerOsiris.transform.position.x, PlayerOsiris.transform.position.z);
		Vector2 currentForwardDir;
		Vector2 currentRightDir;
		
		if (FollowGun){
			currentForwardDir = new Vector2(gunToFollow.forward.x, gunToFollow.forward.z);
			currentRightDir = new Vector2(gunToFollow.right.x, gunToFollow.right.z);
		}else{
			currentForwardDir = new Vector2(PlayerOsiris.transform.forward.x, PlayerOsiris.transform.forward.z);
			currentRightDir = new Vector2(PlayerOsiris.transform.right.x, PlayerOsiris.transform.right.z);
		}
		
		Vector2 iconPos;
		Vector2 iconForwardDir;
		
		float dist;
		float distPercentage;
		float angle;
		float rightAngle;
		
		Vector3 cross;

		foreach(Transform L in EnemyTransformList){
			// Destroyed or missing entries are skipped without using up an icon.
			if (L == null){
				continue;
			}
			
			// Once every pooled icon is taken, the remaining enemies are not shown.
			if (EnemyIconsUsed >= EnemyIcons.Count) break;
			
			// Enemies that have a parent transform are not drawn.
			if (L.parent != null){
				continue;
			}
			
			iconPos = new Vector2(L.position.x, L.position.z);
			iconForwardDir = new Vector2(L.forward.x, L.forward.z);
			
			dist = Vector2.Distance(currentPos, iconPos);
			distPercentage = Mathf.Clamp01(dist / radarscale) * RadarRadius;
			angle = Vector2.Angle(currentForwardDir, iconPos - currentPos);
			cross = Vector3.Cross(currentForwardDir, iconPos - currentPos);
			
			if(cross.z > 0)	angle = 360 - angle;

			EnemyIcons[EnemyIconsUsed].localPosition = RadarCenter + RotateAboutZ(new Vector3(0, distPercentage, 0.1f), Mathf.PI * -angle / 180);
			angle = Vector2.Angle(iconForwardDir, currentForwardDir);
			rightAngle = Vector2.Dot(iconForwardDir, currentRightDir);
			
			// Rotation is reset before Rotate because Rotate adds to the current rotation and
			// would otherwise build up across frames.
			EnemyIcons[EnemyIconsUsed].localEulerAngles = Vector3.zero;
			
			// A dot of zero or less with the right vector means the enemy's heading points to the
			// player's left or straight along; the icon then turns by +angle, otherwise by -angle.
			if(rightAngle <= 0){
				EnemyIcons[EnemyIconsUsed].Rotate(0, 0, angle);
			}else{
				EnemyIcons[EnemyIconsUsed].Rotate(0, 0, -angle);
			}

			EnemyIconsUsed++;
		}	
	}
	
	
	/// <summary>
	/// Places droid icons the same way as enemies but always relative to the player, and also
	/// switches each icon's pulse effect.
	/// </summary>
	public void DrawDroids(){
		if (RepairDroid.DroidList == null || RepairDroid.DroidList.Count == 0) return;
		
		Vector2 currentPos = new Vector2(PlayerOsiris.transform.position.x, PlayerOsiris.transform.position.z);
		Vector2 currentForwardDir = new Vector2(PlayerOsiris.transform.forward.x, PlayerOsiris.transform.forward.z);
		Vector2 currentRightDir = new Vector2(PlayerOsiris.transform.right.x, PlayerOsiris.transform.right.z);
		
		Vector2 iconPos;
		Vector2 iconForwardDir;
		
		float dist;
		float distPercentage;
		float angle;
		float rightAngle;
		
		Vector3 cross;
		
		foreach(GameObject L in RepairDroid.DroidList){
			if (L == null){
				continue;
			}
			
			if (DroidIconsUsed >= DroidIcons.Count) break;
			
			// activeSelf still reflects what TurnOffUnusedIcons set last frame, so an icon hidden
			// then gets no pulse message now. The pulse turns on while the droid is under attack
			// or below 20 hit points.
			if (DroidIcons[DroidIconsUsed].gameObject.activeSelf){
				var theDroid = (RepairDroid)L.GetComponent(typeof(RepairDroid));
				if (theDroid.isGettingAttacked == true || theDroid.hitPoints < 20){
					DroidIcons[DroidIconsUsed].gameObject.SendMessage("SetPulseToOn");
				}else{
					DroidIcons[DroidIconsUsed].gameObject.SendMessage("SetPulseToOff");
				}
			}
			
			
			iconPos = new Vector2(L.transform.position.x, L.transform.position.z);
			iconForwardDir = new Vector2(L.transform.forward.x, L.transform.forward.z);
			
			dist = Vector2.Distance(currentPos, iconPos);
			distPercentage = Mathf.Clamp01(dist / radarscale) * RadarRadius;
			angle = Vector2.Angle(currentForwardDir, iconPos - currentPos);
			cross = Vector3.Cross(currentForwardDir, iconPos - currentPos);
			
			if(cross.z > 0)	angle = 360 - angle;
			
			DroidIcons[DroidIconsUsed].localPosition = RadarCenter + RotateAboutZ(new Vector3(0, distPercentage, 0.1f), Mathf.PI * -angle / 180);
			angle = Vector2.Angle(iconForwardDir, currentForwardDir);
			rightAngle = Vector2.Dot(iconForwardDir, currentRightDir);
			
			DroidIcons[DroidIconsUsed].localEulerAngles = Vector3.zero;
			
			if(rightAngle <= 0){
				DroidIcons[DroidIconsUsed].Rotate(0, 0, angle);
			}else{
				DroidIcons[DroidIconsUsed].Rotate(0, 0, -angle);
			}
			
			DroidIconsUsed++;
		}	
	}
	
	/// <summary>
	/// Resource icons get a position only and are never rotated; DrawGas works the same way for gas
	/// nodes.
	/// </summary>
	public void DrawMetals(){
		if (MetalResourceNodes == null || MetalResourceNodes.Count == 0) return;
		
		Vector2 currentPos = new Vector2(PlayerOsiris.transform.position.x, PlayerOsiris.transform.position.z);
		Vector2 currentForwardDir = new Vector2(PlayerOsiris.transform.forward.x, PlayerOsiris.transform.forward.z);
		
		Vector2 iconPos;
		
		float dist;
		float distPercentage;
		float angle;
		
		Vector3 cross;

		foreach(GameObject L in MetalResourceNodes){
			// Stops once the metal icon pool is used up.
			if (MetalIconsUsed >= MetalIcons.Count) break;
			iconPos = new Vector2(L.transform.position.x, L.transform.position.z);
			
			dist = Vector2.Distance(currentPos, iconPos);
			distPercentage = Mathf.Clamp01(dist / radarscale) * RadarRadius;
			angle = Vector2.Angle(currentForwardDir, iconPos - currentPos);
			cross = Vector3.Cross(currentForwardDir, iconPos - currentPos);
			
			if(cross.z > 0)	angle = 360 - angle;
			
			MetalIcons[MetalIconsUsed].localPosition = RadarCenter + RotateAboutZ(new Vector3(0, distPercentage, 0.1f), Mathf.PI * -angle / 180);
			MetalIconsUsed++;
		}	
	}
	
	public void DrawGas(){
		if (GasResourceNodes == null || GasResourceNodes.Count == 0) return;
		
		Vector2 currentPos = new Vector2(PlayerOsiris.transform.position.x, PlayerOsiris.transform.position.z);
		Vector2 currentForwardDir = new Vector2(PlayerOsiris.transform.forward.x, PlayerOsiris.transform.forward.z);
		
		Vector2 iconPos;
		
		float dist;
		float distPercentage;
		float angle;
		
		Vector3 cross;
		
		foreach(GameObject L in GasResourceNodes){
			if (GasIconsUsed >= GasIcons.Count) break;
			iconPos = new Vector2(L.transform.position.x, L.transform.position.z);
			
			dist = Vector2.Distance(currentPos, iconPos);
			distPercentage = Mathf.Clamp01(dist / radarscale) * RadarRadius;
			angle = Vector2.Angle(currentForwardDir, iconPos - currentPos);
			cross = Vector3.Cross(currentForwardDir, iconPos - currentPos);
			
			if(cross.z > 0)	angle = 360 - angle;
			
			GasIcons[GasIconsUsed].localPosition = RadarCenter + RotateAboutZ(new Vector3(0, distPercentage, 0.1f), Mathf.PI * -angle / 180);
			GasIconsUsed++;
		}	
	}
	
	public void TurnOffUnusedIcons(){
		if (DropShipIconUsed) DropShipIcon.gameObject.SetActive(true);
		else DropShipIcon.gameObject.SetActive(false);
		
		if (HiveExitIconUsed) HiveExitIcon.gameObject.SetActive(true);
		else HiveExitIcon.gameObject.SetActive(false);

		// Example: with 5 pooled enemy icons and EnemyIconsUsed 3, indices 0 to 2 are active and 3
		// to 4 inactive.
		for (int i = 0; i < EnemyIcons.Count; i++){
			if (i < EnemyIconsUsed) EnemyIcons[i].gameObject.SetActive(true);
			else EnemyIcons[i].gameObject.SetActive(false);
		}
		
		for (int i = 0; i < DroidIcons.Count; i++){
			if (i < DroidIconsUsed) DroidIcons[i].gameObject.SetActive(true);
			else DroidIcons[i].gameObject.SetActive(false);
		}
		
		for (int i = 0; i < MetalIcons.Count; i++){
			if (i < MetalIconsUsed) MetalIcons[i].gameObject.SetActive(true);
			else MetalIcons[i].gameObject.SetActive(false);
		}
		
		for (int i = 0; i < GasIcons.Count; i++){
			if (i < GasIconsUsed) GasIcons[i].gameObject.SetActive(true);
			else GasIcons[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// 2D rotation of x and y by angle radians, counter-clockwise for positive angles, with z kept.
	/// Example: (0, 1, 0.1) at PI/2 gives (-1, 0, 0.1).
	/// </summary>
	public Vector3 RotateAboutZ(Vector3 v, float angle){
		return new Vector3(Mathf.Cos(angle) * v.x - Mathf.Sin(angle) * v.y, Mathf.Sin(angle) * v.x + Mathf.Cos(angle) * v.y, v.z);
	}
	#endregion
}
