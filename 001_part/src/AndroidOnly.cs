using UnityEngine;
using System;

[Serializable]
public class AndroidOnly : MonoBehaviour {
	public void Awake () {
		// Does nothing unless something has deactivated the object by now.
		gameObject.SetActive(true);
	}
}
