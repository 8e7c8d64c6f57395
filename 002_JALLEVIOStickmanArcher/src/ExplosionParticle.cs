/*
 * A particle that first bursts outward in a random direction and then is pulled toward a target
 * with growing speed, calling a callback once it is inside a set radius. SetTarget unpauses it and
 * sets the target, SetExplosion picks the burst direction and speed and stores the callback, and
 * after that the owner calls OnUpdate once per step to move it. OnDisable clears the target, the
 * speeds and the callback, so a reused particle has to be set up with both calls again.
 */
using UnityEngine;
using System;

public class ExplosionParticle : MonoBehaviour
{
	private Transform target;

	[Header ("General")]
	[Tooltip ("How fast the particle will travel to the destination")]
	public float radius = 5.0f;
	[Tooltip ("How fast the particle will travel to the destination")]
	public float vacuumAcceleration = 5.0f;
	[Tooltip ("The lower the less spread out")]
	[Range (0.0f, 1.0f)]
	public float explosionDecay = 0.5f;
	[Tooltip ("The maximum acceleration of the particle")]
	public float maxVacuumSpeed = 5000.0f;
	[Header ("Explosion speed")]
	public float m_minExplosion = 1.0f;
	public float m_maxExplosion = 5.0f;
	[Header ("Direction of the explosion")]
	public float startAngle = 0.0f;
	public float endAngle = 360.0f;

	public bool deactivateAfterReach = false;

	private bool pauseMovement = true;
	private Transform thisTransform;
	private float startingExplosionSpeed = 0.0f;
	private float explosionSpeed = 0.0f;
	private float explosionTime = 0.0f;
	private float vacuumSpeed = 0.0f;
	private float radiusSquared = 0.0f;
	private Vector3 explosionDirection = Vector3.zero;
	private Action<ExplosionParticle> OnTargetReached = null;

	private void Awake()
	{
		thisTransform = transform;
		// Squared once here, so changing radius after Awake does not change the reach test.
		radiusSquared = radius * radius;
	}

	private void OnEnable()
	{
		vacuumSpeed = 0.0f;
		startingExplosionSpeed = 0.0f;
		explosionSpeed = 0.0f;
	}

	private void OnDisable()
	{
		target = null;

		vacuumSpeed = 0.0f;
		startingExplosionSpeed = 0.0f;
		explosionSpeed = 0.0f;

		OnTargetReached = null;
	}

	public void SetMaxVacuumSpeed(float _value)
	{

		maxVacuumSpeed = _value;
		
	}

	public void OnUpdate()
	{
		if(!pauseMovement)
		{
			var direction = Vector3.zero;

			if (target != null)
			{
				direction += (target.position - thisTransform.position).normalized * vacuumSpeed;
			}
			
			direction += explosionDirection * explosionSpeed;

			// Scale with delta.
			direction *= Time.fixedDeltaTime;

			// Dropping z keeps the motion in the XY plane.
			direction.Set(direction.x, direction.y, 0);

			thisTransform.Translate (direction);
			
			if (target != null)
			{
				// Arrival only counts once the outward burst has slowed below the pull, so a
				// particle still flying out is not collected on its first pass.
				if (explosionSpeed < vacuumSpeed)
				{
					// r^2 = (xUnit - xCenter)^2 + (yUnit - yCenter)^2
					var rSquared = ((target.position.x - thisTransform.position.x) * (target.position.x - thisTransform.position.x)) + ((target.position.y - thisTransform.position.y) * (target.position.y - thisTransform.position.y));
					
					if(rSquared <= radiusSquared)
					{
						// If the callback neither disables the particle nor is it deactivated
						// below, this fires again on every call while it stays inside the radius.
						OnTargetReached?.Invoke(this);

						if (deactivateAfterReach)
						{
							gameObject.SetActive(false);
						}
					}
				}
				
				// The floor of 1 lets the pull start from zero. With an acceleration of 5 and a
				// step of 0.02, speed goes 0, 1, 2, … and grows by the proportional term only
				// above 10, capped at maxVacuumSpeed.
				vacuumSpeed = Mathf.Min(vacuumSpeed + Mathf.Max(vacuumSpeed * vacuumAcceleration * Time.fixedDeltaTime, 1), maxVacuumSpeed);
			}

			if (explosionSpeed >= 1.0f)
			{
				// Decays by elapsed seconds since SetExplosion. With a decay of 0.5 and a start of
				// 4, speed is 1 after 2 s, and at 3 s it is 0.5 and gets cleared below.
				explosionSpeed = startingExplosionSpeed * Mathf.Pow(explosionDecay, Time.time - explosionTime);
			}

			// Below 1 the decay above stops updating, so a speed that has fallen below 1 is
			// cleared here.
			if (explosionSpeed < 1.0f)
			{
				explosionSpeed = 0.0f;
			}
		}
	}


	public void SetTarget(Transform target)
	{
		this.target = target;
		pauseMovement = false;
		// The pull restarts from zero for each new target.
		vacuumSpeed = 0.0f;
	}

	public void SetExplosion(Action<ExplosionParticle> endOfTargetReached = null)
	{
		OnTargetReached = endOfTargetReached;

		// A random angle about Z rotates the up vector, so startAngle and endAngle bound the
		// burst's spread.
		var rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(startAngle, endAngle), Vector3.forward);
		var direction = rotation * Vector3.up;
		var speed = UnityEngine.Random.Range(m_minExplosion, m_maxExplosion);

		explosionDirection = direction.normalized;
		explosionSpeed = speed;
		startingExplosionSpeed = speed;
		explosionTime = Time.time;
	}

}
