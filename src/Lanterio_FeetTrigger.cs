/*
 * Parents the character root to a MovingPlatform-tagged collider while the feet trigger touches
 * it, so the character rides along. Touching anything else while unparented clears the parent.
 * isParentedAlready latches the first platform, so later contacts are ignored until a platform
 * exit resets it. In a multiplayer game the peer copy skips all of this handling, while in single
 * player every copy runs it.
 */
using UnityEngine;
using MoreMountains.Tools;

public class Lanterio_FeetTrigger : MonoBehaviour {

    bool isMultiplayerGame;
    public bool isPeer;
    public Transform _myRootTrns;
    public bool isParentedAlready;

    private void Start()
    {
        // Read once in Start; a later change to MultiplayerHandler's mode isn't seen.
        isMultiplayerGame = !MultiplayerHandler.instance._isSinglePlayer;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (isPeer && isMultiplayerGame){
            return;
        }
        
        if (isParentedAlready)
        {
            return;
        }

        if (coll.tag == "MovingPlatform")
        {
            _myRootTrns.parent = coll.transform;
            isParentedAlready = true;
        }
        else {
            // The latch is clear here, so a non-platform contact detaches the root from any parent
            // it has.
            _myRootTrns.parent = null;
            isParentedAlready = false;

        }
    }
    
    /// <summary>
    /// Stay repeats the Enter logic, so a platform that is still touching when the latch clears is
    /// picked up on the next physics step.
    /// </summary>
    private void OnTriggerStay2D(Collider2D coll)
    {
        if (isPeer && isMultiplayerGame){
            return;
        }

        if (isParentedAlready)
        {
            return;
        }

        if (coll.tag == "MovingPlatform")
        {
            _myRootTrns.parent = coll.transform;
            isParentedAlready = true;

        }
        else {
            _myRootTrns.parent = null;
            isParentedAlready = false;

        }
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if (isPeer && isMultiplayerGame){
            return;
        }
        
        // Leaving any MovingPlatform-tagged collider clears the parent, even if it isn't the
        // collider the root is parented to.
        if (coll.tag == "MovingPlatform")
        {
            _myRootTrns.parent = null;
            isParentedAlready = false;
        }
    }
    
}
