/*
 * Draws a centred IMGUI box with an animated "Connecting" label and Photon's detailed connection
 * state. Once the client is in a room, the component disables itself, which stops OnGUI from
 * drawing again.
 */
using UnityEngine;

public class ShowStatusWhenConnecting : MonoBehaviour
{
  public GUISkin Skin;

  private void OnGUI()
  {
    if (Skin != null)
      GUI.skin = Skin;
    float width = 400f;
    float height = 100f;
    GUILayout.BeginArea(new Rect((Screen.width - width) / 2f, (Screen.height - height) / 2f, width, height), GUI.skin.box);
    // Indexes customStyles[0], so the active skin must define at least one custom style.
    GUILayout.Label("Connecting" + GetConnectingDots(), GUI.skin.customStyles[0]);
    GUILayout.Label("Status: " + PhotonNetwork.connectionStateDetailed);
    GUILayout.EndArea();
    if (!PhotonNetwork.inRoom)
      return;
    enabled = false;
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
