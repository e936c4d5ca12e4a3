/*
 * Hides all child objects at start and shows them only while something is inside this object's
 * trigger, turning them off again on exit.
 */
using System;
using UnityEngine;

[Serializable]
public class CullingTrigger : MonoBehaviour
{
	private UnityScript.Lang.Array transforms;

	public CullingTrigger()
	{
		transforms = new UnityScript.Lang.Array();
	}

	public virtual void Start()
	{
		transforms = (UnityScript.Lang.Array)GetComponentsInChildren(typeof(Transform));
		ActivateObjects(false);
	}

	public virtual void OnTriggerEnter()
	{
		ActivateObjects(true);
	}

	public virtual void OnTriggerExit()
	{
		ActivateObjects(false);
	}

	public virtual void ActivateObjects(bool TurnOn)
	{
		// Transforms with the same name as this object are skipped, which keeps this object
		// active, since its own transform is among those collected.
		foreach (Transform child in transforms)
		{
			if (child != null && child.name != name)
			{
				child.gameObject.SetActive(TurnOn);
			}
		}
	}
}
