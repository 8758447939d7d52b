/*
 * A gem that only the matching character can pick up. When a collider whose Lanterio_characterType
 * equals _myCharPickerType enters the trigger, the gem's collider is disabled so it cannot be
 * taken twice. The gem then plays its sound, spawns an explosion effect that lasts 2 s, destroys
 * its own sprites and adds its score to MultiplayerHandler.currentScore. The object itself is
 * destroyed 3 s later, which gives the sound time to play.
 */
using System.Collections;
using UnityEngine;

#nullable disable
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
    this._myColl = this.GetComponent<BoxCollider2D>();
    string str1 = "";
    string str2 = str1;
    // A character value of 0 gives "R" and 1 gives "B"; any other value leaves no prefix.
    if (this.character == 0)
      str2 = str1 + "R";
    else if (this.character == 1)
      str2 = str1 + "B";
    // Appends the first character of the formatted absolute x and y: at (12.34, -5.6) those are
    // "12.34" and "5.60", so the name becomes "R15".
    this.gameObject.name = str2 + Mathf.Abs(this.gameObject.transform.position.x).ToString("0.00").Substring(0, 1) + Mathf.Abs(this.gameObject.transform.position.y).ToString("0.00").Substring(0, 1);
    this.source = this.gameObject.GetComponent<AudioSource>();
  }

  private void OnTriggerEnter2D(Collider2D other)
  {
    Lanterio_characterType component = other.gameObject.GetComponent<Lanterio_characterType>();
    if (!((Object) component != (Object) null) || this._myCharPickerType != component.thisCharacterType)
      return;
    this.CollectDiamond();
  }

  /// <summary>
  /// The argument overwrites the inspector score, so a call without it, such as the trigger's,
  /// always adds 100.
  /// </summary>
  public void CollectDiamond(int Score = 100)
  {
    this._myColl.enabled = false;
    this.score = Score;
    this.isPlaying = true;
    this.source.Play();
    this.StartCoroutine(this.PlayVfx());
    foreach (SpriteRenderer componentsInChild in this.GetComponentsInChildren<SpriteRenderer>())
      Object.Destroy((Object) componentsInChild);
    this.Collected();
  }

  private void Collected()
  {
    MultiplayerHandler.instance.currentScore += this.score;
    Object.Destroy((Object) this.gameObject, 3f);
  }

  private IEnumerator PlayVfx()
  {
    Debug.Log((object) "playVfx Triggered ");
    GameObject gameObject = Object.Instantiate<GameObject>(this.explosionPrefab, this.transform.position, Quaternion.identity);
    gameObject.transform.parent = (Transform) null;
    gameObject.SetActive(true);
    Object.Destroy((Object) gameObject, 2f);
    yield break;
  }
}
