/*
 * Empty Unity component that declares only a Main method with no body.
 */
using System;
using UnityEngine;

[Serializable]
public class Globals : MonoBehaviour
{
	public virtual void Main ()
	{
	}
}
