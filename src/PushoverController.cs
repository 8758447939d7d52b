/*
 * Pressure plate that reports its state to GameManager by object name and plays its Pushed or
 * UnPushed clip. Any collider entering or staying in its trigger activates it, and any exit
 * deactivates it, though a collider still inside reactivates it on its next stay callback. The
 * activated flag makes repeated calls in the same state do nothing. The Remote methods do the same
 * but always pass false as the send flag, for changes that arrive from the peer.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class PushoverController : MonoBehaviour {
    private Animation basicAnimation;
    private BoxCollider2D collider2D;
    public bool colliding;
    public bool activated;
    public bool activatedByPeer;
    private int deactivateCounter;

    void Start() {
        // The Animation must hold clips named "Pushed" and "UnPushed", which the state changes
        // look up by name.
        basicAnimation = gameObject.GetComponent<Animation>();
        collider2D = gameObject.GetComponent<BoxCollider2D>();
    }

    private void Update() {

    }

    void OnTriggerEnter2D(Collider2D other) {
        Activated(true);
    }

    void OnTriggerExit2D(Collider2D other) {
        Deactivated(true);
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        // This fires every physics step while something is inside; the activated check keeps it
        // from re-reporting.
        Activated(true);
    }
    public void Activated(bool SendData, bool comingFromTrigger = true)
    {
        if(activated == false)
        {
            GameManager.Instance.LeverActivated(gameObject.name, SendData);

            basicAnimation.clip = basicAnimation.GetClip("Pushed");
            basicAnimation.Play(PlayMode.StopAll);
            
            activated = true;
        }
    }
    
    public void Deactivated(bool SendData, bool comingFromTrigger = true)
    {
        if(activated == true)
        {
            GameManager.Instance.LeverDeactivated(gameObject.name, SendData);

            basicAnimation.clip = basicAnimation.GetClip("UnPushed");
            basicAnimation.Play(PlayMode.StopAll);

            activated = false;
        }
    }


    public void ActivatedRemote()
    {
        if (activated == false)
        {
            GameManager.Instance.LeverActivated(gameObject.name, false);

            basicAnimation.clip = basicAnimation.GetClip("Pushed");
            basicAnimation.Play(PlayMode.StopAll);
            
            activated = true;
        }
    }
    
    public void DeactivatedRemote()
    {
        if (activated == true)
        {
            GameManager.Instance.LeverDeactivated(gameObject.name, false);

            basicAnimation.clip = basicAnimation.GetClip("UnPushed");
            basicAnimation.Play(PlayMode.StopAll);

            activated = false;
        }
    }
    
}
