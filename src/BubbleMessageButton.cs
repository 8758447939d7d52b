/*
 * Labels a UI button with its message type and, when the button is clicked, passes that type to
 * PretextChatManager.instance.SendMessage.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

public class BubbleMessageButton : MonoBehaviour {

    public BubbleMessageType _myMessageType;

    public Text _myText;

    void Start() {
        
        string objAndTextNameString = _myMessageType.ToString();
        this.gameObject.name = "BubbleButton_"+ objAndTextNameString;

        // Underscores become spaces only in the label, so an enum value A_B names the object
        // BubbleButton_A_B but shows the text "A B".
        objAndTextNameString = objAndTextNameString.Replace('_', ' ');

        _myText.text = objAndTextNameString;

        GetComponent<Button>().onClick.AddListener(SendMessageClicked);
    }

    void SendMessageClicked() {
        PretextChatManager.instance.SendMessage(_myMessageType);
    }


}
