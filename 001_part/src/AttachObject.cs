using UnityEngine;
using System.Collections.Generic;
using System;


[Serializable]
public class AttachObject : MonoBehaviour {

	public GameObject ColliderContainer;
	public Transform[] ColliderObj;
	public Transform[] Target;
	public Vector3[] Offset;
	public float UpdateRate = 0.1f;

    List<Transform> limbList = new List<Transform>();
    List<Transform> targetList = new List<Transform>();
    List<Vector3> offsetList = new List<Vector3>();

    public void Start() {
        for (int i = 0; i < ColliderObj.Length; i++)
        {
            // Target and Offset must be at least as long as ColliderObj, since they are read with
            // the same index.
            limbList.Add(ColliderObj[i]);
            targetList.Add(Target[i]);
            offsetList.Add(Offset[i]);
        }
	}

	public void RemoveLimb(GameObject currentLimb) {
		for(int i = 0; i < limbList.Count;i++) {
			Transform limb = limbList[i];
			// Matches by name, so every limb with that name is removed.
			if(limb.gameObject.name == currentLimb.name) {
				// The index is moved back after removal, so the element after a removed one is
				// checked too.
				limbList.RemoveAt(i);
                targetList.RemoveAt(i);
                offsetList.RemoveAt(i);
                i--;
			}
		}
	}

	private float NextUpdate;
	
	// Update is called once per frame
	public void Update () {
		// Colliders exist only while shooting; the container is hidden on release.
		if(InputManager.shootButtonDown) {
			if(!ColliderContainer.activeSelf) ColliderContainer.SetActive(true);

			// Positions update at most once every UpdateRate seconds, 0.1 by default, to save
			// work.
			if(Time.time <= NextUpdate) return;
			NextUpdate = Time.time + UpdateRate;

			// Loops over the lists, not the original arrays, so limbs taken out by RemoveLimb are
			// no longer moved.
			for (int i = 0; i < limbList.Count; i++) {
				// Offset is given in the target's local axes, so it turns with the target.
				limbList[i].position = targetList[i].position + targetList[i].TransformDirection(offsetList[i]);
				limbList[i].rotation = targetList[i].rotation;
			}
		}
		else if(ColliderContainer.activeSelf) ColliderContainer.SetActive(false);
	}
}
