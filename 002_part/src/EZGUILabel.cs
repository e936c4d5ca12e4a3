/*
 * Groups the references for one label (container, background and sprite text) so they serialize
 * together in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class EZGUILabel 
{
	public Transform container;
	public Transform bg;
	public SpriteText spriteText;
}
