/*
 * Applies the current skin for this character's type each time the object is enabled. The type is
 * read from the Lanterio_characterType component on the same object, and the boy or girl skin is
 * then taken from CharacterSkinManager. From that skin it swaps the root animator controller,
 * recolours the light sprite and replaces the spawned particle effect.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class CharacterSkinEntry : MonoBehaviour {


    public CharacterSkinClass _myCharacterSkinClassData;

    CharacterType thisCharacterType;
    
    public Animator _myRootAnimator;

    public SpriteRenderer _myCharLight;

    public Transform _myCharPfxRootTrns;

    GameObject _myParticleFx;

    void OnEnable() {
        thisCharacterType = gameObject.GetComponent<Lanterio_characterType>().thisCharacterType;

        ChangeMySkinVisuals();
    }

    public void ChangeMySkinVisuals() {

        // If either skin is missing, the defaults are loaded before one is chosen, so the lookup
        // below reads whatever LoadDefaultSkinClass has set.
        if (CharacterSkinManager.instance.currentBoySkinClass == null || CharacterSkinManager.instance.currentGirlSkinClass == null)
        {

            CharacterSkinManager.instance.LoadDefaultSkinClass();
        }

        // Only FireBoy gets the boy skin; every other CharacterType gets the girl skin.
        if (thisCharacterType == CharacterType.FireBoy)
        {
            _myCharacterSkinClassData = CharacterSkinManager.instance.currentBoySkinClass;
        }
        else
        {
            _myCharacterSkinClassData = CharacterSkinManager.instance.currentGirlSkinClass;
        }

        _myRootAnimator.runtimeAnimatorController = _myCharacterSkinClassData.charRootAnimator;

        // The skin supplies only the RGB; the light keeps its existing alpha.
        Color changeToColor = new Color(_myCharacterSkinClassData.characterMainColor.r, _myCharacterSkinClassData.characterMainColor.g, _myCharacterSkinClassData.characterMainColor.b, _myCharLight.color.a);

        _myCharLight.color = changeToColor;

        if (_myCharacterSkinClassData.characterParticleFx != null)
        {

            // The old effect is destroyed before the new one is spawned, so repeated calls don't
            // stack effects; if the new skin has no effect, the old one stays.
            if (_myParticleFx != null)
            {
                DestroyImmediate(_myParticleFx);
            }

            _myParticleFx = Instantiate(_myCharacterSkinClassData.characterParticleFx, _myCharPfxRootTrns);
        }
    }

    /// <summary>
    /// The effect goes away on disable and is spawned again by the next OnEnable.
    /// </summary>
    void OnDisable() {
        if (_myParticleFx != null)
        {
            DestroyImmediate(_myParticleFx);
        }
    }
}
