using System;

[Serializable]
public class info : UnityEngine.MonoBehaviour {
	public virtual void OnGUI() {
		UnityEngine.GUI.Label(new UnityEngine.Rect(40,(UnityEngine.Screen.height-40),800,30),"Simple Minimap beta. By Jane Doe @ www.sample-studio.example");
		UnityEngine.GUI.Label(new UnityEngine.Rect(120,300,200,30),"Rotation Map");
		// Right-side labels start 200 px from the edge, their full width, so they end flush right.
		UnityEngine.GUI.Label(new UnityEngine.Rect((UnityEngine.Screen.width-200),300,200,30),"Fixed Rotation Map");
		UnityEngine.GUI.Label(new UnityEngine.Rect((UnityEngine.Screen.width-200),400,200,30),"Scale / Zoom out ");
	}
	public void Main() {
	}
}
