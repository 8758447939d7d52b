/*
 * Moves its object in a straight line toward a target Transform at a fixed speed until it arrives,
 * then optionally spawns an impact effect and destroys itself. Initialize must be called first
 * because Update reads the stored destination every frame. The target's current position is read
 * each frame, so a moving target is followed rather than a fixed point.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this component to an object and this object will move towards the Destination at the set speed  (to be initialized with the Initialize() method, and move towards it until it reaches it
	/// Then the object will be destroyed and replaced by a different effect
	/// </summary>
	public class PathedProjectile : MonoBehaviour 
	{
		[Information("A GameObject with this component will move towards its target and get destroyed when it reaches it. Here you can define what object to instantiate on impact. Use the Initialize method to set its destination and speed.",InformationAttribute.InformationType.Info,false)]
		/// a spawnable object to instantiate when the object reaches its destination
		public GameObject DestroyEffect;

		/// <summary>
		/// Both are set only by Initialize; the destination is tracked live each frame.
		/// </summary>
		protected Transform _destination;
		protected float _speed;

		/// <summary>
		/// Initialize the object with a destination and a speed
		/// </summary>
		/// <param name="destination">Destination.</param>
		/// <param name="speed">Speed.</param>
		public virtual void Initialize(Transform destination, float speed)
		{
			_destination = destination;
			_speed = speed;
		}

		/// <summary>
		/// Moves the object towards its target
		/// </summary>
		protected virtual void Update()
		{
			// MoveTowards never overshoots, so the object lands exactly on the target once the
			// remaining distance is below speed times frame time.
			transform.position = Vector3.MoveTowards(transform.position, _destination.position, Time.deltaTime * _speed);
			// Arrival threshold is a squared distance: 0.0001 means within 0.01 units, which
			// avoids relying on exact float equality.
			if ((_destination.transform.position - transform.position).sqrMagnitude <= 0.0001f)
			{
				if (DestroyEffect != null)
				{
					Instantiate(DestroyEffect, transform.position , transform.rotation);
				}
				Destroy(gameObject);				
			}
		}
	}
}
