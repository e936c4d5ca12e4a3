/*
 * Destroys its game object as soon as no camera renders it.
 */
using System;
using UnityEngine;

[Serializable]
public class FadeOutTrail : MonoBehaviour
{
	public virtual void OnBecameInvisible()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}

	public virtual void Main()
	{
	}
}
