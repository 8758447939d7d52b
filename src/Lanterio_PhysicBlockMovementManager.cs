/*
 * Pushes this rigidbody away from a touching Player-tagged collider. The collision callbacks
 * record the player's position, and FixedUpdate applies force along the vector from the player to
 * the block for as long as contact lasts.
 */
using UnityEngine;

public class Lanterio_PhysicBlockMovementManager : MonoBehaviour {

    Rigidbody2D _myRgb;
    Transform _myTrns;
    bool isPushing;
    public float GoSpeed = 1f;
    Vector3 pusherPosition;
	// Use this for initialization
	void Start () {
        _myRgb = GetComponent<Rigidbody2D>();
        _myTrns = transform;
	}
	
	void FixedUpdate () {

        if (isPushing)
        {
            // The force grows with the distance between the two positions and with GoSpeed; a
            // player 0.5 units left of the block with GoSpeed 1 gives a force of (0.5, 0) each
            // physics step.
            _myRgb.AddForce((_myTrns.position - pusherPosition) * GoSpeed);
        }
	}

    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.collider.tag == "Player")
        {
            pusherPosition = coll.transform.position;
            isPushing = true;
        }
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            pusherPosition = coll.transform.position;
            isPushing = true;
        }
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            pusherPosition = coll.transform.position;
            isPushing = false;
        }
    }
}
