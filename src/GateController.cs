/*
 * Opens a gate when its matching character enters the trigger and closes it when that character
 * leaves, playing the "Open" or "Close" clip of the attached Animation. Each change is passed to
 * the GameManager singleton with the gate's object name and a send flag. Trigger events always
 * pass true, while callers of the public methods may pass false.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class GateController : MonoBehaviour
{
  public int characterType;
  private Animation basicAnimation;
  public CharacterType thisGatesCharacterType;

  private void Start() => basicAnimation = gameObject.GetComponent<Animation>();

  private void Update()
  {
  }

  private void OnTriggerEnter2D(Collider2D other)
  {
    // Only a character whose type matches thisGatesCharacterType affects the gate; other colliders
    // are ignored.
    if (other.gameObject.GetComponent<Lanterio_characterType>() == null || thisGatesCharacterType != other.gameObject.GetComponent<Lanterio_characterType>().thisCharacterType)
      return;
    GateOpened();
  }

  private void OnTriggerExit2D(Collider2D other)
  {
    if (other.gameObject.GetComponent<Lanterio_characterType>() == null || thisGatesCharacterType != other.gameObject.GetComponent<Lanterio_characterType>().thisCharacterType)
      return;
    GateClosed();
  }

  public void GateOpened(bool send = true)
  {
    basicAnimation.clip = basicAnimation.GetClip("Open");
    // StopAll halts any clip already running, so leaving during the opening animation switches
    // straight to closing.
    basicAnimation.Play(PlayMode.StopAll);
    PersistentSingleton<GameManager>.Instance.GateOpened(gameObject.name, send);
  }

  public void GateClosed(bool send = true)
  {
    basicAnimation.clip = basicAnimation.GetClip("Close");
    basicAnimation.Play(PlayMode.StopAll);
    PersistentSingleton<GameManager>.Instance.GateClosed(gameObject.name, send);
  }
}
