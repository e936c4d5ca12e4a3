// Stand-in for the vehicle physics package: the car controller driven by input values, and its companion components.
using UnityEngine;

public class CarControl : MonoBehaviour
{
	public float motorInput;
	public float brakeInput;
	public float steerInput;
	public float handbrakeInput;
	public int gearInput;

	public float motorAcceleration = 10f;
	public float brakeDeceleration = 15f;
	public float steerDegreesPerSecond = 60f;

	// Plain drive: motor pushes along the gear's direction, brakes shed speed, the wheels hold no sideways slip, steering yaws while moving.
	void FixedUpdate()
	{
		Rigidbody body = GetComponent<Rigidbody>();
		if (body == null) return;
		body.AddForce(transform.forward * (motorInput * gearInput * motorAcceleration), ForceMode.Acceleration);

		Vector3 velocity = body.velocity;
		float loss = Mathf.Clamp01(brakeInput + handbrakeInput) * brakeDeceleration * Time.deltaTime;
		float speed = velocity.magnitude;
		if (loss > 0f) body.velocity = speed <= loss ? Vector3.zero : velocity * ((speed - loss) / speed);
		body.velocity -= transform.right * Vector3.Dot(body.velocity, transform.right);

		float forwardSpeed = Vector3.Dot(body.velocity, transform.forward);
		float yaw = steerInput * steerDegreesPerSecond * Mathf.Clamp(forwardSpeed / 5f, -1f, 1f) * Time.deltaTime;
		if (yaw != 0f) transform.Rotate(0f, yaw, 0f);
	}
}

public class CarVisuals : MonoBehaviour
{
}

public class CarSettings : MonoBehaviour
{
	public bool externalInput;
}

public class CarCameras : MonoBehaviour
{
}

public class CarTelemetry : MonoBehaviour
{
}
