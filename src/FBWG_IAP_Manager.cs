/*
 * Handles purchase callbacks for five in-app products. On its first call, each handler shows a
 * thank-you popup, sets its flag and saves a key to PlayerPrefs. On every call, it hides the
 * attached CanvasGroup. Awake must run before any handler, because all handlers use the
 * CanvasGroup it caches. Of the purchase handlers, only the unlock-levels one also refreshes
 * LevelController's level items.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class FBWG_IAP_Manager : MonoBehaviour
{
    public IapType _myIapType;

    /// <summary>
    /// One flag per product; once a flag is true, its handler skips the popup and save, so a
    /// repeated callback for the same product only hides the panel.
    /// </summary>
    public bool isNoAdsBought, isUnlockAllLevelsBought, isSkinRetroBought, isSkinDarkLightBought, isSkinEarthAirBought;
    
    CanvasGroup _myCg;

    private void Awake() 
    {
        _myCg = GetComponent<CanvasGroup>();
    }



    /// <summary>
    /// Product is not read; the handler acts the same way for any product passed in.
    /// </summary>
    public void BoughtNoAdsUpgrade(Product pr) 
    {
        if (!isNoAdsBought)
        {
            GlobalPopup.SimplePopupInstance("Thank you for your purchase", "Ads are removed. Have Fun.");
            isNoAdsBought = true;
            // Stores 1 under the product's own key and saves at once, so the purchase is kept on
            // disk and not just in this object's flag.
            PlayerPrefs.SetInt("NoAdsUpgrade", 1);
            PlayerPrefs.Save();
        }

        // Runs whether or not the product was new: alpha 0 hides the panel, and turning off
        // interactable and blocksRaycasts stops it from taking clicks while hidden.
        _myCg.alpha = 0;
        _myCg.interactable = false;
        _myCg.blocksRaycasts = false;
    }

    public void BoughtUnlockAllLevelsUpgrade(Product pr) 
    {
        if (!isUnlockAllLevelsBought)
        {
            GlobalPopup.SimplePopupInstance("Thank you for your purchase", "All levels are unlocked. Have Fun.");
            isUnlockAllLevelsBought = true;
            PlayerPrefs.SetInt("UnlockAllLevelsUpgrade", 1);
            PlayerPrefs.Save();
            // Runs only after the flag and saved key are set. Among these handlers, only this one
            // touches another component besides the popup.
            LevelController.Instance.RefreshLevelItems();
        }

        _myCg.alpha = 0;
        _myCg.interactable = false;
        _myCg.blocksRaycasts = false;
    }

    /// <summary>
    /// The three skin handlers share one popup text and differ only in their flag and PlayerPrefs
    /// key.
    /// </summary>
    public void BoughtSkinRetroUpgrade(Product pr)
    {
        if (!isSkinRetroBought)
        {
            GlobalPopup.SimplePopupInstance("Thank you for your purchase", "Skin purchase is successful. You can change and play with it now. Have Fun.");
            isSkinRetroBought = true;
            PlayerPrefs.SetInt("SkinRetroUpgrade", 1);
            PlayerPrefs.Save();
        }

        _myCg.alpha = 0;
        _myCg.interactable = false;
        _myCg.blocksRaycasts = false;
    }

    public void BoughtSkinEarthAirUpgrade(Product pr)
    {
        if (!isSkinEarthAirBought)
        {
            GlobalPopup.SimplePopupInstance("Thank you for your purchase", "Skin purchase is successful. You can change and play with it now. Have Fun.");
            isSkinEarthAirBought = true;
            PlayerPrefs.SetInt("SkinEarthAirUpgrade", 1);
            PlayerPrefs.Save();
        }

        _myCg.alpha = 0;
        _myCg.interactable = false;
        _myCg.blocksRaycasts = false;
    }

    public void BoughtSkinDarkLightUpgrade(Product pr)
    {
        if (!isSkinDarkLightBought)
        {
            GlobalPopup.SimplePopupInstance("Thank you for your purchase", "Skin purchase is successful. You can change and play with it now. Have Fun.");
            isSkinDarkLightBought = true;
            PlayerPrefs.SetInt("SkinDarkLightUpgrade", 1);
            PlayerPrefs.Save();
        }

        _myCg.alpha = 0;
        _myCg.interactable = false;
        _myCg.blocksRaycasts = false;
    }





    public void IAPFail(Product pr, PurchaseFailureReason failReas) 
    {
       
    }

    public void IAP_AdsUpgrade_Restored(bool success)
    {
    }

    public void IAP_UnlockLevels_Restored(bool success)
    {
    }

    public void IAP_SkinRetro_Restored(bool success)
    {
    }
    public void IAP_SkinAirEarth_Restored(bool success)
    {
    }
    public void IAP_SkinDarkLight_Restored(bool success)
    {
    }
}
