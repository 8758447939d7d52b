/*
 * Quits the application on the frame Escape is pressed, which Unity also reports for the Android
 * back button.
 */
using UnityEngine;

public class QuitOnEscapeOrBack : MonoBehaviour
{
  private void Update()
  {
    if (!Input.GetKeyDown(KeyCode.Escape))
      return;
    Application.Quit();
  }
}
