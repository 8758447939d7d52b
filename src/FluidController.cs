/*
 * Kills the local player through MultiplayerHandler.IAmDead when the wrong character touches this
 * fluid. A FireBoy dies in any fluid whose fluidType is not 0, and a WaterGirl dies in any fluid
 * whose fluidType is not 1.
 */
using UnityEngine;

public class FluidController : MonoBehaviour
{
  public int fluidType;
  public CharacterType thisCharacterType;

  private void Start()
  {
  }

  private void Update()
  {
  }

  private void OnTriggerEnter2D(Collider2D other)
  {
    Lanterio_characterType characterType = other.gameObject.GetComponent<Lanterio_characterType>();
    if (characterType == null)
      return;
    if (characterType.thisCharacterType == CharacterType.FireBoy && fluidType != 0)
      MultiplayerHandler.instance.IAmDead();
    if (characterType.thisCharacterType == CharacterType.WaterGirl && fluidType != 1)
      MultiplayerHandler.instance.IAmDead();
  }
}
