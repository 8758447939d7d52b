/*
 * Trigger hazard: when a collider enters it, two checks decide whether the level manager is asked
 * to kill the player.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Add this class to a trigger and it'll kill the player (well, harm it to zero) when the player hits it
    /// </summary>
	public class KillPlayerOnTouch : MonoBehaviour
	{
        /// <summary>
        /// Triggered if something collides with our trigger
        /// </summary>
        /// <param name="collider">Collider.</param>
        protected virtual void OnTriggerEnter2D(Collider2D collider)
		{
            // if what's colliding with the spawner is the player, we kill it
            if (collider.GetComponent<CharacterBehavior>() == null)
                return;

            // Both checks must pass: the collider needs a CharacterBehavior component and the
            // "Player" tag, so tagged objects without that component are ignored.
            if (collider.tag != "Player")
                return;

            // No reference to the touching collider is passed; LevelManager.Instance decides which
            // player dies.
            LevelManager.Instance.KillPlayer();
		}
	}
}
