/*
 * Shows preset chat bubbles above the two players. StartMessagingSystem reveals the chat canvas
 * and caches both player transforms from MultiplayerHandler. SendMessage broadcasts a
 * BubbleMessageType as its integer id through a Photon RPC routed via the server. ShowMessage then
 * runs on every client, spawning a bubble prefab that follows the player who sent it.
 * StopMessagingSystem hides the canvas and destroys the spawned bubbles one second later. Awake
 * sets the static instance, so other code must not use it before then.
 */
using System.Collections.Generic;
using UnityEngine;

public class PretextChatManager : Photon.MonoBehaviour
{
  public static PretextChatManager instance;
  public GameObject bubblePrefabGo;
  public GameObject pretextChatMEssageGrid;
  private MessageTextEntry bubbleMsgEntry;
  private Transform localPlayerTrns;
  private Transform remotePlayerTrns;
  private CanvasGroup _myCg;
  public Transform bubbleRootTrns;
  private List<GameObject> messageBubbleLst = new List<GameObject>();
  private Transform followTrns;

  private void Awake()
  {
    instance = this;
    _myCg = GetComponent<CanvasGroup>();
  }

  public void StartMessagingSystem()
  {
    // The message choice grid starts hidden each time the system starts.
    pretextChatMEssageGrid.SetActive(false);
    _myCg.alpha = 1f;
    _myCg.interactable = true;
    _myCg.blocksRaycasts = true;
    localPlayerTrns = MultiplayerHandler.instance.ThisPlayer.gameObject.transform;
    remotePlayerTrns = MultiplayerHandler.instance.PeerCorgiMpCntrl.gameObject.transform;
  }

  public void StopMessagingSystem()
  {
    _myCg.alpha = 0.0f;
    _myCg.interactable = false;
    _myCg.blocksRaycasts = false;
    foreach (GameObject messageBubble in messageBubbleLst)
    {
      // Bubbles that were already destroyed elsewhere test false and are skipped.
      if (messageBubble)
        Destroy(messageBubble, 1f);
    }
    messageBubbleLst.Clear();
  }

  public void SendMessage(BubbleMessageType currMessage)
  {
    int messageId = (int) currMessage;
    Debug.Log("Msg sending.. id : " + messageId.ToString());
    // AllViaServer sends the sender's own message through the server as well, so both clients show
    // bubbles in the same order.
    photonView.RPC("ShowMessage", PhotonTargets.AllViaServer, messageId);
  }

  [PunRPC]
  public void ShowMessage(int messageId, PhotonMessageInfo msgInfo)
  {
    // The transforms are fetched again for every message, so a bubble uses the current player
    // objects even if StartMessagingSystem has not run on this client.
    localPlayerTrns = MultiplayerHandler.instance.ThisPlayer.gameObject.transform;
    remotePlayerTrns = MultiplayerHandler.instance.PeerCorgiMpCntrl.gameObject.transform;
    Debug.Log("Msg rcvd.. id : " + messageId.ToString() + "   " + msgInfo.sender.IsLocal.ToString());
    // The sender's local flag decides the target: on the sending client the bubble follows this
    // player, and on the other client it follows the peer.
    if (msgInfo.sender.IsLocal)
      followTrns = localPlayerTrns;
    else
      followTrns = remotePlayerTrns;
    GameObject bubbleGo = Instantiate(bubblePrefabGo, Vector3.zero, Quaternion.identity, bubbleRootTrns);
    bubbleMsgEntry = bubbleGo.GetComponent<MessageTextEntry>();
    bubbleGo.SetActive(true);
    // An id with no matching member still casts, and ToString then yields the number as text.
    BubbleMessageType messageType = (BubbleMessageType) messageId;
    messageBubbleLst.Add(bubbleGo);
    // The enum member name becomes the text, with underscores turned into spaces: a member named
    // Good_Job would read "Good Job".
    string messageText = messageType.ToString().Replace('_', ' ');
    bubbleMsgEntry.StartBubbleActual(messageText, followTrns);
  }
}
