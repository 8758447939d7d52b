/*
 * Holds the boy and girl skin data for the selected character pair and saves the choice. Awake
 * publishes the static instance and falls back to the first pair. Start restores the SkinType
 * saved in PlayerPrefs, or the first pair if none is saved. ChangeSkinAndRecord maps a SkinType to
 * the same slot in both arrays and saves it.
 */
using UnityEngine;

public class CharacterSkinManager : MonoBehaviour
{
    public static CharacterSkinManager instance;

    public SkinType currentSelectedSkinType;

    public CharacterSkinClass[] boySkinDataArray;
    public CharacterSkinClass[] girlSkinDataArray;

    public CharacterSkinClass currentBoySkinClass;
    public CharacterSkinClass currentGirlSkinClass;


    /// <summary>
    /// Setting defaults here means both current skins are filled once Awake has run, before Start
    /// restores the saved choice. Both arrays must hold at least one entry.
    /// </summary>
    void Awake()
    {
        instance = this;

        LoadDefaultSkinClass();
    }

    public void LoadDefaultSkinClass()
    {
        currentBoySkinClass = boySkinDataArray[0];
        currentGirlSkinClass = girlSkinDataArray[0];
    }

    void Start()
    {
        if (PlayerPrefs.HasKey("CurrentSkinId"))
        {
            // The stored int is cast straight back to SkinType, so the saved id must match the
            // enum's integer values.
            ChangeSkinAndRecord((SkinType)PlayerPrefs.GetInt("CurrentSkinId"));
        }
        else
        {
            ChangeSkinAndRecord(SkinType.fireBoyWaterGirl);
        }
    }

    public void ChangeSkinAndRecord(SkinType skinTypeToChange)
    {
        // Each SkinType picks the same index in both arrays, so boy and girl skins always stay
        // paired. For example, earthBoyAirGirl uses slot 1 of each, and retro_fireBoyWaterGirl
        // needs at least four entries in each array.
        switch (skinTypeToChange)
        {
            case SkinType.fireBoyWaterGirl:
                {
                    currentBoySkinClass = boySkinDataArray[0];
                    currentGirlSkinClass = girlSkinDataArray[0];
                }
                break;
            case SkinType.earthBoyAirGirl:
                {
                    currentBoySkinClass = boySkinDataArray[1];
                    currentGirlSkinClass = girlSkinDataArray[1];
                }
                break;
            case SkinType.lightBoyDarknessGirl:
                {
                    currentBoySkinClass = boySkinDataArray[2];
                    currentGirlSkinClass = girlSkinDataArray[2];
                }
                break;
            case SkinType.retro_fireBoyWaterGirl:
                {
                    currentBoySkinClass = boySkinDataArray[3];
                    currentGirlSkinClass = girlSkinDataArray[3];
                }
                break;
            // An unlisted SkinType leaves the current skins unchanged, but it is still recorded
            // and saved below.
            default: break;
        }

        currentSelectedSkinType = skinTypeToChange;
        PlayerPrefs.SetInt("CurrentSkinId", (int)skinTypeToChange);
        PlayerPrefs.Save();
    }
}

[System.Serializable]
public class CharacterSkinClass
{
    public RuntimeAnimatorController charRootAnimator;
    public Color characterMainColor;
    public GameObject characterParticleFx;
    public Sprite characterPortraitSprite;
}
