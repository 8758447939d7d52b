/*
 * Copies the Photon player name into this object's Text every time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerNameText : MonoBehaviour
{
  private Text _myText;

  private void OnEnable()
  {
    // Needs a Text component on the same object.
    _myText = GetComponent<Text>();
    _myText.text = PhotonNetwork.playerName;
  }
}
