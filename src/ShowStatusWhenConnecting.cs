/*
 * Draws a centred IMGUI box with an animated "Connecting" label and Photon's detailed connection
 * state. Once the client is in a room, the component disables itself, which stops OnGUI from
 * drawing again.
 */
using UnityEngine;

#nullable disable
public class ShowStatusWhenConnecting : MonoBehaviour
{
  public GUISkin Skin;

  private void OnGUI()
  {
    if ((Object) this.Skin != (Object) null)
      GUI.skin = this.Skin;
    float num1 = 400f;
    float num2 = 100f;
    GUILayout.BeginArea(new Rect(((float) Screen.width - num1) / 2f, ((float) Screen.height - num2) / 2f, num1, num2), GUI.skin.box);
    // Indexes customStyles[0], so the active skin must define at least one custom style.
    GUILayout.Label("Connecting" + this.GetConnectingDots(), GUI.skin.customStyles[0]);
    GUILayout.Label("Status: " + (object) PhotonNetwork.connectionStateDetailed);
    GUILayout.EndArea();
    if (!PhotonNetwork.inRoom)
      return;
    this.enabled = false;
  }

  private string GetConnectingDots()
  {
    string connectingDots = "";
    // Gives 0 to 3 dots, cycling three steps a second: at 1.0 s, 3 mod 4 is 3 dots; at 1.5 s, 4.5
    // mod 4 is 0.5, floored to 0.
    int dotCount = Mathf.FloorToInt(Time.timeSinceLevelLoad * 3f % 4f);
    for (int index = 0; index < dotCount; ++index)
      connectingDots += " .";
    return connectingDots;
  }
}
