/*
 * Plays a crash sound on each collision while the component is enabled, scaling loudness by impact
 * speed and angle; Start finds the SoundController on the root object.
 */
using UnityEngine;

[System.Serializable]
public class CrashController : MonoBehaviour
{
	public SoundController sound;

	private Car car;

	public void OnCollisionEnter(Collision collInfo) {
		if (enabled && collInfo.contacts.Length > 0) {
			float strength = Mathf.Clamp01(collInfo.relativeVelocity.magnitude * 0.08F);
			strength *= Mathf.Clamp01(0.3F + Mathf.Abs (Vector3.Dot(collInfo.relativeVelocity.normalized, collInfo.contacts[0].normal)));
			// Maps strength into 0.5 to 1: speed 10 head-on gives 0.8, then 0.9.
			strength = strength * 0.5F + 0.5F;
			StartCoroutine(sound.Crash(strength));
		}
	}
	
	void Start () {
		sound = (SoundController) transform.root.GetComponent(typeof(SoundController));
		car = (Car) transform.GetComponent(typeof(Car));
	}
}
