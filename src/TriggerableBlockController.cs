/*
 * Moves a door between its rest (passive) pose and an open (active) pose read from a marker object
 * in the scene. Activate and Deactivate only set flags; Update turns a change into an animation by
 * swapping the child sprite, resetting the timer, and easing toward the target each frame until
 * moveTime passes. It then records the reached state in isLastPositionActivated. shallOpen stops
 * one change from restarting the animation every frame. Blocks with isDoor false only run the
 * animation step.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class TriggerableBlockController : MonoBehaviour
{    
    private Vector3 ActivePosition;
    private Quaternion ActiveRotation;
    private Vector3 PassivePosition;
    private Quaternion PassiveRotation;
    public Sprite activeSprite;
    public Sprite passiveSprite;

    public bool isLastPositionActivated = false;
    public bool isActivated = false;
    private float moveTime = 0.2f;
    public bool mustAnimate = false;
    public bool shallOpen = false;
    public bool isDoor = true;

    private float currMoveTime = 0;

    void Start()
    {
        if (isDoor)
        {
            // The name must have a second "_" segment: "Door_3" gives "3" and looks up
            // "Door_3_Active". GameObject.Find sees only active objects, so the marker must be
            // active at Start; it is hidden once its pose is read.
            string doorNo = gameObject.name.Split('_')[1];
            GameObject ActiveReference = GameObject.Find("Door_" + doorNo + "_Active");

            ActivePosition = ActiveReference.transform.position;
            ActiveRotation = ActiveReference.transform.rotation;
            ActiveReference.SetActive(false);

            float dist = Vector3.Distance(transform.position, ActivePosition);
            // Travel time scales with distance at 0.2 seconds per unit; a door 5 units from its
            // marker takes 1 second.
            moveTime *= dist;

            PassivePosition = gameObject.transform.position;
            PassiveRotation = gameObject.transform.rotation;

            GameManager.Instance.RegisterDoorInstance(gameObject);
        }
    }
    void Update()
    {
        // Door control
        if (isDoor)
        {
            // Opens only when Activate has marked the door as not yet open and no opening is
            // already under way.
            if (!isLastPositionActivated && isActivated && !shallOpen)
            {
                mustAnimate = true;
                shallOpen = true;
                
                // change color
                gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = activeSprite;

                currMoveTime = 0;
            }
            if (isLastPositionActivated && !isActivated && shallOpen)
            {
                mustAnimate = true;
                shallOpen = false;

                // change color
                gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = passiveSprite;

                currMoveTime = 0;
            }           
        }
        // move the thing        
        if (mustAnimate)
        {
            // Each frame lerps from the current pose, not from the start, so the motion eases out.
            // Lerp clamps t at 1, so the last animated frame lands exactly on the target.
            if(currMoveTime < moveTime)
            {
                currMoveTime += Time.deltaTime;

                mustAnimate = true;
                if (shallOpen)
                {
                    DoorActive();
                }
                else
                {
                    DoorPassive();
                }
            }
            else // animation over
            {
                // Holds the timer at the end so t stays at 1 until the next change resets it to 0.
                currMoveTime = moveTime;
                mustAnimate = false;
                
                if (shallOpen)
                {
                    isLastPositionActivated = true;
                }
                else
                {
                    isLastPositionActivated = false;
                }
            }
        }
    }

    public void DoorActive()
    {
        // move by time lerped        
        gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, ActivePosition,currMoveTime / moveTime);
        gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, ActiveRotation,currMoveTime / moveTime);
    }
    public void DoorPassive()
    {
        // move by time lerped
        gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, PassivePosition, currMoveTime / moveTime);
        gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, PassiveRotation,currMoveTime / moveTime);

    }

    public void Activate()
    {
        isActivated = true; 
        // Marking the door as not yet open lets the open condition in Update fire, even in the
        // middle of a closing animation.
        isLastPositionActivated = false;
    }
    public void Deactivate()
    {
        isActivated = false; 
        // Marking the door as open lets the close condition fire, even in the middle of an opening
        // animation.
        isLastPositionActivated = true;
    }
}
