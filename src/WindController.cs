/*
 * Pushes a player along this trigger's local up axis while the player stays inside it. A player
 * entering is remembered and a player leaving clears it; other colliders change nothing. Each
 * physics step inside applies windForce as a continuous force.
 */
using UnityEngine;

public class WindController : MonoBehaviour
{
    public Rigidbody2D playerRigidbody;
    Transform _myTrns;
    public float windForce;
    private void Start()
    {
        _myTrns = transform;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            playerRigidbody = coll.gameObject.GetComponent<Rigidbody2D>();
        }
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            playerRigidbody = null;
        }
    }

    private void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Player" && playerRigidbody != null)
        {
            // ForceMode2D.Force is applied over the timestep, so the same windForce moves a
            // heavier body less.
            playerRigidbody.AddForce(_myTrns.up * windForce,ForceMode2D.Force);

        }
    }
}
