/*
 * Static popup entry point: any code calls SimplePopupInstance, and each enabled GlobalPopup
 * forwards the title and description to its GlobalPopupActual. Handlers subscribe in OnEnable and
 * leave in OnDisable, so with none enabled the request is silently dropped.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GlobalPopup : MonoBehaviour {

    public delegate void GlobalPopupAction(string titleText, string descriptionText);
    public static event GlobalPopupAction OnPopup;

    public GlobalPopupActual normalPopupMngr;


    public static void SimplePopupInstance(string titleText, string descriptionText) {
        if (OnPopup != null) {
            OnPopup(titleText, descriptionText);
        }
    }

    void OnEnable() {
        OnPopup += new GlobalPopupAction(NormalPopup);
    }

    void OnDisable() {
        // A new delegate for the same target and method compares equal, so this removes the one
        // added in OnEnable.
        OnPopup -= new GlobalPopupAction(NormalPopup);
    }

    void NormalPopup(string titleText, string descriptionText) {
        this.normalPopupMngr.ShowPopupInstance(titleText, descriptionText);
    }
}
