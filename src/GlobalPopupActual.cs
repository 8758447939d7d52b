/*
 * Shows and hides a popup panel by fading its CanvasGroup with DOTween over 0.3 seconds and
 * switching interactivity and raycast blocking with it. ShowPopupInstance fills the texts before
 * the fade-in starts. Closing from the button or on any scene load restores Time.timeScale to 1
 * and fades out.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GlobalPopupActual : MonoBehaviour {

    public Text popupTitle, popupDescription;
    private CanvasGroup _myCg;

    void Awake() {
        // The CanvasGroup must be on the same object, since every show and hide goes through it.
        _myCg = GetComponent<CanvasGroup>();
    }

    public void ShowPopupInstance(string titleText, string descriptionText) {

        popupTitle.text = titleText;
        popupDescription.text = descriptionText;

        StartCoroutine(PopupShowActual());
    }

    IEnumerator PopupShowActual() {
       
        StartCoroutine(ActivatePopup());
        yield break;
    }

    public void ClosePopupPanel() {

        DestroyPopupInstance();
    }

    void OnLevelWasLoaded(int id) {
        DestroyPopupInstance();
    }

    void DestroyPopupInstance() {
        // Resets normal game speed on close, whatever scaled time down while the popup was open.
        Time.timeScale = 1;
        DisablePopup();
    }

    public void RateButtonClicked() {
        
    }


    IEnumerator ActivatePopup() {
        _myCg.DOFade(1, 0.3f);
        _myCg.interactable = true;
        _myCg.blocksRaycasts = true;
        yield break;
    }

    void DisablePopup() {
        _myCg.DOFade(0, 0.3f);
        _myCg.interactable = false;
        _myCg.blocksRaycasts = false;
    }
}
