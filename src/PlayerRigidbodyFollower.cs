/*
 * Holds a Transform to follow and private motion fields. Its Awake and FixedUpdate bodies are
 * empty.
 */
using UnityEngine;

public class PlayerRigidbodyFollower : MonoBehaviour
{
  public Transform playerToFollow;
  private Vector2 dir;
  private Vector2 lastKnown = Vector2.zero;
  private Rigidbody2D _myRgb;
  private Transform _myTrns;

  private void Awake()
  {
  }

  private void FixedUpdate()
  {
  }
}
