/*
 * Spins its object continuously around the local Z axis, rate independent of frame timing.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this class to an object and it'll rotate at the specified speed
	/// </summary>
	public class AutoRotate : MonoBehaviour 
	{
		/// The speed at which to the object will rotate
		public float rotationSpeed = 100f;

		/// <summary>
		/// On Update we rotate our object
		/// </summary>
		protected virtual void Update ()
		{
			// Scaling by Time.deltaTime makes rotationSpeed degrees per second, so the default 100
			// gives one full turn every 3.6 seconds; a negative value turns the other way.
			transform.Rotate (rotationSpeed*Vector3.forward * Time.deltaTime);
		}
	}
}
