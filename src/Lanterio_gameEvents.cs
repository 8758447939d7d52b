/*
 * Static event hub. Input buttons and game-flow code call the static raiser methods, and listeners
 * subscribe to the static events without holding a reference to whoever raises them. The global
 * using static makes levelEndType and these members usable unqualified across the project, as in
 * Lanterio_physicsBlocks. Each raiser does nothing when no handler is subscribed.
 */
global using static Lanterio_gameEvents;
using MoreMountains.Tools;
using UnityEngine;

public class Lanterio_gameEvents : MonoBehaviour {

    /// <summary>
    /// Passed to every game-flow event, so callers of the start, menu and session raisers also
    /// supply a value.
    /// </summary>
    public enum levelEndType { noWinner, localPlayerWonGame, localPlayerLostGame, multiplayerWonGame, multiplayerLostGame }

    
    #region INPUT EVENTS

    /// <summary>
    /// Parameterless handler type shared by the six input events, one pressed and one stopped for
    /// each of jump, left and right.
    /// </summary>
    public delegate void InputAction();
    public static event InputAction jumpButtonPressed;
    public static event InputAction leftButtonPressed;
    public static event InputAction rightButtonPressed;

    public static event InputAction jumpButtonStopped;
    public static event InputAction leftButtonStopped;
    public static event InputAction rightButtonStopped;
    #endregion

    #region INPUT Invoker
    public static void EventInputJump()
    {
        // Raising a null event would throw, so an event with no subscribers is skipped.
        if (jumpButtonPressed != null)
        {
            jumpButtonPressed();
        }
    }

    public static void EventInputLeft()
    {
        if (leftButtonPressed != null)
        {
            leftButtonPressed();
        }
    }

    public static void EventInputRight()
    {
        if (rightButtonPressed != null)
        {
            rightButtonPressed();
        }
    }


    public static void EventInputStopJump()
    {
        if (jumpButtonStopped != null)
        {
            jumpButtonStopped();
        }
    }
            
    public static void EventInputStopLeft()
    {
        if (leftButtonStopped != null)
        {
            leftButtonStopped();
        }
    }

    public static void EventInputStopRight()
    {
        if (rightButtonStopped != null)
        {
            rightButtonStopped();
        }
    }

    #endregion





    #region GAME FLOW EVENTS
    /// <summary>
    /// Game-flow handler type; each handler receives the levelEndType given to the raiser.
    /// </summary>
    public delegate void GameAction (levelEndType endType);
    public static event GameAction OnLevelActualStarted;
    public static event GameAction OnLevelActualEnded;
    public static event GameAction OnOpenMainMenu;
    public static event GameAction OnNewMultiplayerSessionStarted;


    /// <summary>
    /// Lanterio_physicsBlocks turns on its collider and simulation when this event is raised.
    /// </summary>
    public static void LanterioEventStartGameLevel(levelEndType endType) {

        if (OnLevelActualStarted != null)
        {
            OnLevelActualStarted(endType);
        }
    }

    /// <summary>
    /// Raised when a level ends, with its outcome as endType.
    /// </summary>
    public static void LanterioEventEndGameLevel(levelEndType endType)
    {

        if (OnLevelActualEnded != null)
        {
            OnLevelActualEnded(endType);
        }
    }

    /// <summary>
    /// Notifies subscribers that the main menu was opened.
    /// </summary>
    public static void LanterioEventMainMenuOpened(levelEndType endType)
    {

        if (OnOpenMainMenu != null)
        {
            OnOpenMainMenu(endType);
        }
    }

    /// <summary>
    /// Notifies subscribers that a new multiplayer session started.
    /// </summary>
    public static void LanterioEventStartNewMultiplayerSession(levelEndType endType)
    {

        if (OnNewMultiplayerSessionStarted != null)
        {
            OnNewMultiplayerSessionStarted(endType);
        }
    }

    #endregion

}
