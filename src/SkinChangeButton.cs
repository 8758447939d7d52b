/*
 * Shows a skin-change button only while its configured skin type differs from the skin currently
 * selected in CharacterSkinManager. It rechecks this every frame and forwards a click to that
 * manager to switch and record the skin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinChangeButton : MonoBehaviour
{
    //----bunu-buna-göre-ayarlanır
    public SkinType _mySkinTypeToChange;
    bool isThisEnabled = false;

    public Button _myChangeSkinButton;



    void OnEnable()
    {
        isThisEnabled = true;
    }

    void OnDisable()
    {
        isThisEnabled = false;
    }


    void Update()
    {
        if (isThisEnabled == false)
            return;

        // When the types match the button is hidden, so the skin already in use is never offered
        // again.
        if(_mySkinTypeToChange == CharacterSkinManager.instance.currentSelectedSkinType)
        {
            _myChangeSkinButton.gameObject.SetActive(false);
        }
        else
        {
            _myChangeSkinButton.gameObject.SetActive(true);
        }
    }

    public void ChangeSkinToThisType()
    {
        CharacterSkinManager.instance.ChangeSkinAndRecord(_mySkinTypeToChange);
    }

}
