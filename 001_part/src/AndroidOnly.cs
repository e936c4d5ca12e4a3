using UnityEngine;
using System;

[Serializable]
public class AndroidOnly : MonoBehaviour {
	public void Awake () {
		// Keeps the object only on Android; on any other platform it is switched off.
		gameObject.SetActive(Application.platform == RuntimePlatform.Android);
	}
}
