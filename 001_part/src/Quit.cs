/*
 * On Android, quits the application when the Escape key is released.
 */
using UnityEngine;

[System.Serializable]
public class Quit : MonoBehaviour{
	public void Update(){
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)){
			Application.Quit();
		}
	}
}
