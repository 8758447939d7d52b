/*
 * A gem that only the matching character can pick up. When a collider whose Lanterio_characterType
 * equals _myCharPickerType enters the trigger, the gem's collider is disabled so it cannot be
 * taken twice. The gem then plays its sound, spawns an explosion effect that lasts 2 s, destroys
 * its own sprites and adds its score to MultiplayerHandler.currentScore. The object itself is
 * destroyed 3 s later, which gives the sound time to play.
 */
using System.Collections;
using UnityEngine;

public class Diamond : MonoBehaviour
{
  public int character;
  public int score = 100;
  private AudioSource source;
  private bool isPlaying;
  public CharacterType _myCharPickerType;
  public GameObject explosionPrefab;
  private BoxCollider2D _myColl;

  private void Start()
  {
    _myColl = GetComponent<BoxCollider2D>();
    string prefix = "";
    // A character value of 0 gives "R" and 1 gives "B"; any other value leaves no prefix.
    if (character == 0)
      prefix = "R";
    else if (character == 1)
      prefix = "B";
    // Appends the first character of the formatted absolute x and y: at (12.34, -5.6) those are
    // "12.34" and "5.60", so the name becomes "R15".
    gameObject.name = prefix + Mathf.Abs(gameObject.transform.position.x).ToString("0.00").Substring(0, 1) + Mathf.Abs(gameObject.transform.position.y).ToString("0.00").Substring(0, 1);
    source = gameObject.GetComponent<AudioSource>();
  }

  private void OnTriggerEnter2D(Collider2D other)
  {
    Lanterio_characterType characterType = other.gameObject.GetComponent<Lanterio_characterType>();
    if (characterType == null || _myCharPickerType != characterType.thisCharacterType)
      return;
    CollectDiamond();
  }

  /// <summary>
  /// The argument overwrites the inspector score, so a call without it, such as the trigger's,
  /// always adds 100.
  /// </summary>
  public void CollectDiamond(int Score = 100)
  {
    _myColl.enabled = false;
    score = Score;
    isPlaying = true;
    source.Play();
    StartCoroutine(PlayVfx());
    foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
      Destroy(spriteRenderer);
    Collected();
  }

  private void Collected()
  {
    MultiplayerHandler.instance.currentScore += score;
    Destroy(gameObject, 3f);
  }

  private IEnumerator PlayVfx()
  {
    Debug.Log("playVfx Triggered ");
    GameObject explosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
    explosion.transform.parent = null;
    explosion.SetActive(true);
    Destroy(explosion, 2f);
    yield break;
  }
}
