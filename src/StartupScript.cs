/*
 * Applied in Awake, before any Start in the scene runs, and it stays in effect until some code
 * sets the timeout again.
 */
using UnityEngine;

/// <summary>
/// Keeps the screen from going to sleep.
/// </summary>
public class StartupScript : MonoBehaviour
{
    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

}
