/*
 * Turns an on-screen button's press and release into the matching static input events in
 * Lanterio_gameEvents, chosen by the ButtonInputType set on the component. ThisButtonInputActive
 * raises the pressed event and ThisButtonInputStop raises the stopped event for the same type.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Lanterio_ButtonEvents : MonoBehaviour {

    public ButtonInputType myButtonType;
    
    public void ThisButtonInputActive()
    {
        // Any ButtonInputType value not listed here falls through and raises nothing.
        switch (myButtonType)
        {
            case ButtonInputType.JumpButton:
                Lanterio_gameEvents.EventInputJump();
                break;
            case ButtonInputType.LeftButton:
                Lanterio_gameEvents.EventInputLeft();
                break;
            case ButtonInputType.RightButton:
                Lanterio_gameEvents.EventInputRight();
                break;
        }
    }

    /// <summary>
    /// Raises the stopped counterpart of the event that ThisButtonInputActive raises for the same
    /// type.
    /// </summary>
    public void ThisButtonInputStop()
    {
        switch (myButtonType)
        {
            case ButtonInputType.JumpButton:
                Lanterio_gameEvents.EventInputStopJump();
                break;
            case ButtonInputType.LeftButton:
                Lanterio_gameEvents.EventInputStopLeft();
                break;
            case ButtonInputType.RightButton:
                Lanterio_gameEvents.EventInputStopRight();
                break;
        }
    }
}
