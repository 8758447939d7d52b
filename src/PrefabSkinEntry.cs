/*
 * Tints every listed SpriteRenderer with the main colour of the current fire or water skin held by
 * CharacterSkinManager. It runs on each enable, and the public method can be called again to
 * repaint after the skin changes.
 */
using UnityEngine;

#nullable disable
public class PrefabSkinEntry : MonoBehaviour
{
  public CharacterSkinClass _myCharacterSkinClassData;
  public CharacterType thisCharacterType;
  public SpriteRenderer[] _myRenderers;

  private void OnEnable() => this.ChangeMySkinVisuals();

  public void ChangeMySkinVisuals()
  {
    // If either skin slot is empty, the manager is asked to load defaults before a skin is picked.
    if (CharacterSkinManager.instance.currentBoySkinClass == null || CharacterSkinManager.instance.currentGirlSkinClass == null)
      CharacterSkinManager.instance.LoadDefaultSkinClass();
    // Any character type other than FireBoy takes the girl skin.
    if (this.thisCharacterType == CharacterType.FireBoy)
      this._myCharacterSkinClassData = CharacterSkinManager.instance.currentBoySkinClass;
    else
      this._myCharacterSkinClassData = CharacterSkinManager.instance.currentGirlSkinClass;
    foreach (SpriteRenderer myRenderer in this._myRenderers)
    {
      // Only RGB comes from the skin; each renderer keeps its own alpha, so partly transparent
      // parts stay that way.
      Color color = new Color(this._myCharacterSkinClassData.characterMainColor.r, this._myCharacterSkinClassData.characterMainColor.g, this._myCharacterSkinClassData.characterMainColor.b, myRenderer.color.a);
      myRenderer.color = color;
    }
  }

  private void OnDisable()
  {
  }
}
