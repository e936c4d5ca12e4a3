/*
 * Shifts each layer on x and z against this object's movement every frame, by an amount
 * proportional to the layer's starting height, which serves as its depth.
 */
using UnityEngine;

public class BackgroundParallax : MonoBehaviour
{
	public ParallaxObject[] objects;

	Vector3 m_previousCamPos;
	
	void Start()
	{
		m_previousCamPos = transform.position;
		
		if(objects.Length == 0)
		{
			enabled = false;
			return;
		}
		
		foreach(ParallaxObject o in objects)
		{
			o.SetParallaxScale(-1);
		}
	}
	
	void Update()
	{
		// Previous minus current, so this vector points opposite to this frame's movement.
		Vector3 cameraMovement = m_previousCamPos - transform.position;
		m_previousCamPos = transform.position;
		
		foreach(ParallaxObject o in objects)
		{
			o.Evaluate(cameraMovement);
		}
	}
	
}

[System.Serializable]
public class ParallaxObject
{
	public Transform transform;
	public float scaleMod = 50.0f;
	public float direction = -1;
	
	Vector3 parallaxScale;
	float depth;
	
	public void SetParallaxScale(float scale = -1)
	{
		depth = transform.position.y;
		
		// The y factor is zero, so only x and z move; with depth 2, scale -1, scaleMod 50 and
		// direction -1, each factor is 100.
		parallaxScale =  (Vector3.right+Vector3.forward) * depth * scale * scaleMod * direction;
		
	}
	
	public void Evaluate(Vector3 cameraMovement)
	{
		Vector3 newPos = Vector3.zero;
		
		for(int i = 0; i <= 2; i++)
		{
			cameraMovement[i] *= parallaxScale[i];
		}
		
		newPos = transform.position + cameraMovement;
		
		// Pins height to the depth read in SetParallaxScale.
		newPos.y = depth;
		
		transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime);
	}
}
