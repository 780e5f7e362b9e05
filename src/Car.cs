using UnityEngine;

/// <summary>
/// Drives a car's rigidbody: throttle (-1 to 1) pulls its forward speed towards topSpeed, steer (-1 to
/// 1) turns the front wheels and the body as a wheelbase allows, and each wheel's spring holds the
/// body up off the collision geometry below it.
/// </summary>
public class Car : MonoBehaviour
{
	public Transform[] frontWheels;
	public Transform[] rearWheels;

	public float topSpeed = 50.0f;
	public float suspensionRange = 0.2f;
	public float suspensionDamper = 100.0f;
	public float suspensionSpringFront = 12000.0f;
	public float suspensionSpringRear = 9000.0f;

	public float throttle;
	public float steer;

	public float m_acceleration = 10.0f;
	public float m_maxSteerAngle = 30.0f;

	private Rigidbody m_body;
	private float m_wheelBase;
	private int m_groundMask;

	/// <summary>
	/// Call once the wheels and the rigidbody are in place.
	/// </summary>
	public void SetupCar()
	{
		m_body = rigidbody;
		m_wheelBase = Vector3.Distance(frontWheels[0].position, rearWheels[0].position);
		m_groundMask = 1 << LayerMask.NameToLayer("Collision Geometry");
	}

	void FixedUpdate()
	{
		float steerAngle = steer * m_maxSteerAngle;
		foreach (Transform wheel in frontWheels)
		{
			wheel.localRotation = Quaternion.Euler(0.0f, steerAngle, 0.0f);
		}

		Vector3 target = transform.forward * (throttle * topSpeed);
		target.y = m_body.velocity.y;
		m_body.velocity = Vector3.MoveTowards(m_body.velocity, target, m_acceleration * Time.deltaTime);

		float speed = Vector3.Dot(m_body.velocity, transform.forward);
		m_body.angularVelocity = transform.up * (speed * Mathf.Tan(steerAngle * Mathf.Deg2Rad) / m_wheelBase);

		Suspend(frontWheels, suspensionSpringFront);
		Suspend(rearWheels, suspensionSpringRear);
	}

	/// <summary>
	/// A wheel whose ground lies within suspensionRange pushes the body up by spring times the
	/// compression, less the damper times the body's upward speed.
	/// </summary>
	private void Suspend(Transform[] wheels, float spring)
	{
		foreach (Transform wheel in wheels)
		{
			RaycastHit hit;
			if (Physics.Raycast(wheel.position, -transform.up, out hit, suspensionRange, m_groundMask))
			{
				float force = spring * (suspensionRange - hit.distance) - suspensionDamper * Vector3.Dot(m_body.velocity, transform.up);
				m_body.AddForce(transform.up * (force / m_body.mass * Time.deltaTime), ForceMode.VelocityChange);
			}
		}
	}
}
