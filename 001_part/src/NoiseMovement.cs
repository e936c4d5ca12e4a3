/*
 * Awake stores the start position and resting strength, and Start registers the game object with
 * LevelManager. Other code reaches it through the static Me and calls NoiseOn, NoiseOff,
 * NoiseTimed and NewNoiseAmount. Strength set by NewNoiseAmount eases back to its resting value
 * every frame, even while paused. Offset and position are frozen while paused or after the player
 * dies.
 */
using System;
using UnityEngine;

/// <summary>
/// Camera shake: offset moves toward random points until EndTime or from NoiseOn to NoiseOff,
/// then settles back to zero; the object sits at its original position plus offset. Me holds the
/// most recently awoken instance.
/// </summary>
[Serializable]
public class NoiseMovement : MonoBehaviour
{
	public float Smooth = 5f;
	public float NoiseAmount = 10f;
	public Vector3 offset = Vector3.zero;
	public bool Noise2D = false;
	public float XNoise = 5f;
	public float YNoise = 5f;
	private Vector3 NewPosition;
	private bool NoiseActive = false;
	private float originalAmount;
	private Vector3 originalPos;
	private float EndTime;
	[NonSerialized]
	public static NoiseMovement Me;

	public virtual void Awake()
	{
		NoiseMovement.Me = this;
		NoiseActive = false;
		// The resting strength is 62% of the authored value, 6.2 at the default of 10. A spike set
		// by NewNoiseAmount decays toward it at a rate of deltaTime × 3.
		originalAmount = NoiseAmount * 6.2E-01f;
		originalPos = this.transform.position;
	}

	public virtual void Start()
	{
		LevelManager.NoiseController = this.gameObject;
	}

	public virtual void Update()
	{
		NoiseAmount = Mathf.Lerp(NoiseAmount, originalAmount, Time.deltaTime * 3);
		if (GameController.State == GameState.PAUSED || GameController.IsPlayerDead)
			return;
		if (NoiseActive || Time.time < EndTime)
		{
			if (Noise2D)
			{
				// 2D mode ignores NoiseAmount. It scales a unit-sphere point by XNoise and YNoise
				// and flattens z, so the shake stays in the screen plane.
				NewPosition = UnityEngine.Random.onUnitSphere;
				NewPosition.x = NewPosition.x * XNoise;
				NewPosition.y = NewPosition.y * YNoise;
				NewPosition.z = 0;
				offset = Vector3.Lerp(offset, NewPosition, Time.deltaTime * Smooth);
			}
			else
			{
				NewPosition = UnityEngine.Random.onUnitSphere * NoiseAmount;
				offset = Vector3.Lerp(offset, NewPosition, Time.deltaTime * Smooth);
			}
		}
		else
			offset = Vector3.Lerp(offset, Vector3.zero, Time.deltaTime * Smooth);
		// This is a second smoothing stage on top of the offset easing. originalPos is fixed in
		// Awake, so any other move of this object is pulled back.
		this.transform.position = Vector3.Lerp(this.transform.position, originalPos + offset, Time.deltaTime * Smooth);
	}

	public virtual void NoiseOn()
	{
		NoiseActive = true;
	}

	public virtual void NoiseOff()
	{
		NoiseActive = false;
	}

	public virtual void NoiseTimed(float duration)
	{
		// Replaces any earlier end time, even when that shortens an ongoing shake.
		EndTime = Time.time + duration;
	}

	public virtual void NewNoiseAmount(float amount)
	{
		NoiseAmount = amount;
	}

	public virtual void Main()
	{
	}
}
