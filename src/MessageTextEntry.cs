/*
 * Shows a text bubble over a character. StartBubbleActual fills in the text and fades the bubble
 * in, waits, fades it out and then destroys it, while LateUpdate keeps it on the character's
 * screen position. StartBubbleActual must run first, because it caches the components and
 * transform that LateUpdate uses.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class MessageTextEntry : MonoBehaviour
{
    Transform _myTrns;
    Camera _mainCam;

    public Transform characterToFollowTrns;

    public bool isBubbleActive;

    CanvasGroup _myCg;
    Text _myText;

    public void StartBubbleActual(string messageStr, Transform trnsToFollow) 
    {
        _myCg = GetComponent<CanvasGroup>();
        _myText = GetComponentInChildren<Text>();

        _myCg.DOFade(0, 0.01f);
        _myTrns = transform;
        _mainCam = Camera.main;
        characterToFollowTrns = trnsToFollow;
        isBubbleActive = true;

        _myText.text = messageStr;
        _myCg.DOFade(1, 0.5f);
        // The fade-out starts after a 2.5 s delay, and its completion destroys the bubble.
        _myCg.DOFade(0, 0.5f).SetDelay(2.5f).OnComplete(HandleTweenCallback);
    }

    void HandleTweenCallback() 
    {
        isBubbleActive = false;
        Destroy(gameObject);
    }

    void LateUpdate()
    {
        if (!isBubbleActive)
            return;

        // If the followed character is gone, the bubble is removed at once instead of waiting for
        // the tween.
        if (characterToFollowTrns == null)
        {
            _myCg.DOFade(0, 0f);
            Destroy(gameObject);

            isBubbleActive = false;
            return;
        }

        // The character's world position is converted to screen pixels and assigned directly as
        // the bubble's position.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(characterToFollowTrns.position);
                        
        _myTrns.position = screenPos;
    }
}
