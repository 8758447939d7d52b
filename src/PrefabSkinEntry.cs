/*
 * Tints every listed SpriteRenderer with the main colour of the current fire or water skin held by
 * CharacterSkinManager. It runs on each enable, and the public method can be called again to
 * repaint after the skin changes.
 */
using UnityEngine;

public class PrefabSkinEntry : MonoBehaviour
{
  public CharacterSkinClass _myCharacterSkinClassData;
  public CharacterType thisCharacterType;
  public SpriteRenderer[] _myRenderers;

  private void OnEnable() => ChangeMySkinVisuals();

  public void ChangeMySkinVisuals()
  {
    // If either skin slot is empty, the manager is asked to load defaults before a skin is picked.
    if (CharacterSkinManager.instance.currentBoySkinClass == null || CharacterSkinManager.instance.currentGirlSkinClass == null)
      CharacterSkinManager.instance.LoadDefaultSkinClass();
    // Any character type other than FireBoy takes the girl skin.
    if (thisCharacterType == CharacterType.FireBoy)
      _myCharacterSkinClassData = CharacterSkinManager.instance.currentBoySkinClass;
    else
      _myCharacterSkinClassData = CharacterSkinManager.instance.currentGirlSkinClass;
    foreach (SpriteRenderer myRenderer in _myRenderers)
    {
      // Only RGB comes from the skin; each renderer keeps its own alpha, so partly transparent
      // parts stay that way.
      myRenderer.color = new Color(_myCharacterSkinClassData.characterMainColor.r, _myCharacterSkinClassData.characterMainColor.g, _myCharacterSkinClassData.characterMainColor.b, myRenderer.color.a);
    }
  }

  private void OnDisable()
  {
  }
}
