/*
 * Kills the local player through MultiplayerHandler.IAmDead when the wrong character touches this
 * fluid. A FireBoy dies in any fluid whose fluidType is not 0, and a WaterGirl dies in any fluid
 * whose fluidType is not 1.
 */
using UnityEngine;

#nullable disable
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
    Lanterio_characterType component = other.gameObject.GetComponent<Lanterio_characterType>();
    if (!((Object) component != (Object) null))
      return;
    if (component.thisCharacterType == CharacterType.FireBoy && this.fluidType != 0)
      MultiplayerHandler.instance.IAmDead();
    if (!(component.thisCharacterType == CharacterType.WaterGirl & this.fluidType != 1))
      return;
    MultiplayerHandler.instance.IAmDead();
  }
}
