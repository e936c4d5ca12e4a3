using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Each XFromY field is the flat distance under which a Y pushes an X away. The pairs are one-way:
/// beetles and mosquitoes never push crabs or giants, and beetles and mosquitoes ignore each other.
/// </summary>
[System.Serializable]
public class MinSeparationDistances {

	public float BeetleFromBeetle = 30.0f;
	public float BeetleFromCrab = 60.0f;
	public float BeetleFromGiant = 60.0f;
	
	public float MosquitoFromMosquito = 50.0f;
	public float MosquitoFromCrab = 80.0f;
	public float MosquitoFromGiant = 80.0f;

	public float CrabFromCrab = 120.0f;
	public float CrabFromGiant = 120.0f;
	
	public float GiantFromGiant = 120.0f;
	public float GiantFromCrab = 120.0f;

};

/// <summary>
/// This is the push added for each close neighbour, and pushes are summed, not normalised. A beetle
/// 10 units from one crab and one giant on the same side gets 40.
/// </summary>
[System.Serializable]
public class SeparationForces {
	
	public float BeetleFromBeetle = 10.0f;
	public float BeetleFromCrab = 20.0f;
	public float BeetleFromGiant = 20.0f;
	
	public float MosquitoFromMosquito = 10.0f;
	public float MosquitoFromCrab = 25.0f;
	public float MosquitoFromGiant = 25.0f;

	public float CrabFromCrab = 25.0f;
	public float CrabFromGiant = 25.0f;
	
	public float GiantFromGiant = 25.0f;
	public float GiantFromCrab = 25.0f;
	
};

[System.Serializable]
public class SeparationController : MonoBehaviour {

	
	/// <summary>
	/// Read only when InvokeRepeating starts, so a later change applies only after separation stops
	/// and restarts.
	/// </summary>
	public float         SeparationInterval = 0.3f;

	public MinSeparationDistances MinSepDistance;
	public SeparationForces		  SepForce;


	
	/// <summary>
	/// These hold the lists passed in, not copies, so a caller's later changes show up in the next
	/// pass.
	/// </summary>
	List<Transform>         Beetles;
	List<Transform>         Crabs;
	List<Transform>         Mosquitos;
	List<Transform>         GiantBeetles;
	
	bool          SeparationActive;
	
	/// <summary>
	/// Empty lists let CheckLists count before every list has been supplied.
	/// </summary>
	public void Awake () {
	
		Beetles      = new List<Transform>();
		Crabs  	     = new List<Transform>();
		Mosquitos    = new List<Transform>();
		GiantBeetles = new List<Transform>();

	}
	
	public void UpdateBeetleList (List<Transform> beetleList) {
		Beetles = beetleList;
		CheckLists();
	}
	
	public void UpdateCrabList (List<Transform> crabList) {
		Crabs = crabList;
		CheckLists();
	}
	
	public void UpdateMosquitoList (List<Transform> mosquiteList) {
		Mosquitos = mosquiteList;
		CheckLists();
	}
	
	public void UpdateGiantBeetleList (List<Transform> giantBeetleList) {
		GiantBeetles = giantBeetleList;
		CheckLists();
	}
	
	public void CheckLists () {
		// The flag keeps InvokeRepeating from being stacked. Separation needs at least two
		// creatures in total across all four lists. CancelInvoke stops every pending invoke on
		// this component.
		if (SeparationActive && Beetles.Count + Crabs.Count + Mosquitos.Count + GiantBeetles.Count < 2) {
			SeparationActive = false;
			CancelInvoke();
		}
		else if (!SeparationActive && Beetles.Count + Crabs.Count + Mosquitos.Count + GiantBeetles.Count >= 2) {
			SeparationActive = true;
			// The first pass runs after 0.1 s and then every SeparationInterval, so with the
			// default at 0.1, 0.4 and 0.7 s.
			InvokeRepeating("Separation",0.1f, SeparationInterval);
		}
	}
	
	/// <summary>
	/// Every creature gets a message on each pass, a zero vector when nothing is close, so
	/// receivers need an UpdateDesiredVelocity method. Two creatures at the same flat spot add
	/// nothing, since Normalize returns zero.
	/// </summary>
	public void Separation () {
		Vector3 resultVector = new Vector3();
		float dist;
		
		for (int i = 0; i < Beetles.Count; i++) {
			resultVector = Vector3.zero;
			Vector3 pos = Beetles[i].position;
			pos.y = 0;	// this is very important as entities' y position might differ
			for (int j = 0; j < Beetles.Count; j++) {
				if (i == j) continue;
				Vector3 tempPos = Beetles[j].position;
				tempPos.y = 0;	// this is very important as entities' y position might differ
				dist = Vector3.Distance(pos, tempPos);
				if (dist < MinSepDistance.BeetleFromBeetle) resultVector += Vector3.Normalize(pos - tempPos) * SepForce.BeetleFromBeetle;
			}

			for (int j = 0; j < Crabs.Count; j++) {
				Vector3 tempPos = Crabs[j].position;
				tempPos.y = 0;	// this is very important as entities' y position might differ
				dist = Vector3.Distance(pos, tempPos);
				
				if (dist < MinSepDistance.BeetleFromCrab) resultVector += Vector3.Normalize(pos - tempPos) * SepForce.BeetleFromCrab;
			}
			
			for (int j = 0; j < GiantBeetles.Count; j++) {
				Vector3 tempPos = GiantBeetles[j].position;
				tempPos.y = 0;	// this is very important as entities' y position might differ
				dist = Vector3.Distance(pos, tempPos);
				
				if (dist < MinSepDistance.BeetleFromGiant) resultVector += Vector3.Normalize(pos - tempPos) * SepForce.BeetleFromGiant;	
			}	
			
			// Scaled by 25 only to make the ray visible.
			Debug.DrawRay(Beetles[i].position, resultVector * 25, Color.cyan);	
			Beetles[i].SendMessage("UpdateDesiredVelocity", resultVector);
		}
		
		for (int i = 0; i < Mosquitos.Count; i++) {
			resultVector = Vector3.zero;
			Vector3 pos = Mosquitos[i].position;
			pos.y = 0;	// this is very important as entities' y position might differ
			for (int j = 0; j < Mosquitos.Count; j++) {
				if (i == j) continue;
				Vector3 tempPos = Mosquitos[j].position;
				tempPos.y = 0;	// this is very important as entities' y position might differ
				dist = Vector3.Distance(pos, tempPos);
				if (dist < MinSepDistance.MosquitoFromMosquito) resultVector += Vector3.Normalize(pos - tempPos) * SepForce.MosquitoFromMosquito;
			}
			
			for (int j = 0; j < Crabs.Count; j++) {
				Vector3 tempPos = Crabs[j].position;
				tempPos.y = 0;	// this is very important as entities' y position might differ
				dist = Vector3.Distance(pos, tempPos);
				
				if (dist < MinSepDistance.MosquitoFromCrab) resultVector += Vector3.Normalize(pos - tempPos) * SepForce.MosquitoFromCrab;
			}
			
			for (int j = 0; j < GiantBeetles.Count; j++) {
				Vector3 tempPos = GiantBeetles[j].position;
				tempPos.y = 0;	// this is very important as entities' y position might differ
				dist = Vector3.Distance(pos, tempPos);
				
				if (dist < MinSepDistance.MosquitoFromGiant) resultVector += Vector3.Normalize(pos - tempPos) * SepForce.MosquitoFromGiant;	
			}	
			Debug.DrawRay(Mosquitos[i].position, resultVector * 25, Color.cyan);
			Mosquitos[i].SendMessage("UpdateDesiredVelocity", resultVector);
		}
		
		for (int i = 0; i < Crabs.Count; i++) {
			resultVector = Vector3.zero;
			Vector3 pos = Crabs[i].position;
			pos.y = 0;	// this is very important as entities' y position might differ
			for (int j = 0; j < Crabs.Count; j++) {
				if (i == j) continue;
				Vector3 tempPos = Crabs[j].position;
				tempPos.y = 0;	// this is very important as entities' y position might differ
				dist = Vector3.Distance(pos, tempPos);
				if (dist < MinSepDistance.CrabFromCrab) resultVector += Vector3.Normalize(pos - tempPos) * SepForce.CrabFromCrab;
			}
			
			for (int j = 0; j < GiantBeetles.Count; j++) {
				Vector3 tempPos = GiantBeetles[j].position;
				tempPos.y = 0;	// this is very important as entities' y position might differ
				dist = Vector3.Distance(pos, tempPos);
				
				if (dist < MinSepDistance.CrabFromGiant) resultVector += Vector3.Normalize(pos - tempPos) * SepForce.CrabFromGiant;	
			}	
			
			Debug.DrawRay(Crabs[i].position, resultVector * 25, Color.cyan);	

			Crabs[i].SendMessage("UpdateDesiredVelocity", resultVector);
		}
		
				
		
		for (int i = 0; i < GiantBeetles.Count; i++) {
			resultVector = Vector3.zero;
			Vector3 pos = GiantBeetles[i].position;
			pos.y = 0;	// this is very important as entities' y position might differ
			for (int j = 0; j < GiantBeetles.Count; j++) {
				if (i == j) continue;
				Vector3 tempPos = GiantBeetles[j].position;
				tempPos.y = 0;	// this is very important as entities' y position might differ
				dist = Vector3.Distance(pos, tempPos);
				if (dist < MinSepDistance.GiantFromGiant) resultVector += Vector3.Normalize(pos - tempPos) * SepForce.GiantFromGiant;
			}
			
			for (int j = 0; j < Crabs.Count; j++) {
				Vector3 tempPos = Crabs[j].position;
				tempPos.y = 0;	// this is very important as entities' y position might differ
				dist = Vector3.Distance(pos, tempPos);
				
				if (dist < MinSepDistance.GiantFromCrab) resultVector += Vector3.Normalize(pos - tempPos) * SepForce.GiantFromCrab;	
			}	
			Debug.DrawRay(GiantBeetles[i].position, resultVector * 25, Color.cyan);

			GiantBeetles[i].SendMessage("UpdateDesiredVelocity", resultVector);
		}
	}

}
