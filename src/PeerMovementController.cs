/*
 * Drives the partner character's physics body and sprite facing. In single-player the body is
 * kinematic. Otherwise it is dynamic, and a coroutine samples the transform's motion and the speed
 * held by CorgiControllerMultiplayer on the same object to flip sprites. isGrounded is written by
 * the feet trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MoreMountains.CorgiEngine;

public class PeerMovementController : MonoBehaviour
{   
    protected Animator _animator;
    public Vector3 velocityTrns;
    Vector3 prevPos;
    float prevTime;
    public float velocityMagnitude;
    public float upDotProduct;
    public float rightDotProduct;
    public bool isGrounded = false;

    Transform _myTrns;

    public SpriteRenderer[] characterFlipableSpriteArr;
    Rigidbody2D _myRgb2D;
    CorgiControllerMultiplayer _myMultiCorgiMngr;
    void Start () 
	{
        _myRgb2D = GetComponent<Rigidbody2D>();
        _myTrns = transform;
        _myMultiCorgiMngr = GetComponent<CorgiControllerMultiplayer>();
        if (MultiplayerHandler.instance._isSinglePlayer)
        {
            _myRgb2D.bodyType = RigidbodyType2D.Kinematic;
        }
        else
        {
            _myRgb2D.bodyType = RigidbodyType2D.Dynamic;
            // The sampling loop only starts when the session is not single-player.
            StartCoroutine(UpdateVisualTrns());
        }
	}

     IEnumerator UpdateVisualTrns()
     {
        while (true)
        {
            // Switching to single-player ends the loop for good; it is not restarted here.
            if (MultiplayerHandler.instance._isSinglePlayer)
            {
                yield break;
            }
            // prevPos and prevTime start at zero, so the first sample measures from the origin and time 0.
            velocityTrns = (_myTrns.position - prevPos) / (Time.time - prevTime);  // displacement / time taken == velocity
            prevPos = _myTrns.position;  //   update the position
            prevTime = Time.time;
            velocityMagnitude = velocityTrns.magnitude;
            velocityTrns = velocityTrns.normalized;
            upDotProduct = Vector3.Dot(_myTrns.up, velocityTrns);
            // Holds the x of the remote speed kept by CorgiControllerMultiplayer.
            rightDotProduct = _myMultiCorgiMngr._speed.x;

            // Between -0.4 and 0.4 the last facing is kept. For example, x = 0.3 changes nothing,
            // while x = -0.5 sets flipX on every listed sprite.
            if (rightDotProduct > 0.4f)
            {
                foreach (SpriteRenderer child in characterFlipableSpriteArr)
                {
                    child.flipX = false;
                }
            }
            else if (rightDotProduct < -0.4f)
            {
                foreach (SpriteRenderer child in characterFlipableSpriteArr)
                {
                    child.flipX = true;
                }
            }
            // Each pass waits 0.12 s and then one more frame before sampling again.
            yield return new WaitForSeconds(0.12f);
            yield return null;
        }
     }
}
