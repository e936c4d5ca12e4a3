/*
 * Slides the SciFiPanel object between two local positions. OpenLeft and CloseRight start iTween
 * moves with their own time and easing, while SetClosed jumps straight to the closed position
 * without a tween.
 */
using System;
using UnityEngine;

[Serializable]
public class SciPanelExtra : MonoBehaviour
{
	public GameObject SciFiPanel;

	public Vector3 OpenPosition;

	public Vector3 ClosePosition;

	public float OpenTime = 0.0f;

	public float CloseTime = 0.0f;

	public iTween.EaseType OpenEaseType;

	public iTween.EaseType CloseEaseType;

	public virtual void OpenLeft()
	{
		// islocal makes iTween treat the position as relative to the panel's parent.
		iTween.MoveTo(SciFiPanel, iTween.Hash("position", OpenPosition, "time", OpenTime, "islocal", true, "easetype", OpenEaseType));
	}

	public virtual void CloseRight()
	{
		iTween.MoveTo(SciFiPanel, iTween.Hash("position", ClosePosition, "time", CloseTime, "islocal", true, "easetype", CloseEaseType));
	}

	public virtual void SetClosed()
	{
		SciFiPanel.transform.localPosition = ClosePosition;
	}
}
