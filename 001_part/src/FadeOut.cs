/*
 * Moves the material color property named by type along the ColorLife gradient, advancing tParam
 * by speed per second, and destroys the object once tParam reaches 1.
 */
using System;
using UnityEngine;

[Serializable]
public class FadeOut : MonoBehaviour
{
	public float lifetimeAmount = 5.0f;
	public Color colorStart;
	public Color colorEnd;
	public Gradient ColorLife;
	public string type = "_Color";
	public float speed = 0.3f;
	private float life;
	private float tParam;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		// At the default speed of 0.3, the gradient ends and the object is removed after about 3.3
		// seconds.
		tParam += Time.deltaTime * speed;
		this.renderer.material.SetColor(type, ColorLife.Evaluate(tParam));
		if (tParam >= 1)
			UnityEngine.Object.Destroy(this.gameObject);
	}

	public virtual void Main()
	{
	}
}
