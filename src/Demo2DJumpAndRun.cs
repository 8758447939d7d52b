/*
 * When a room is joined, only the master client spawns six networked "Physics Box" scene objects
 * in two mirrored stacks; every other client returns straight away.
 */
using UnityEngine;


public class Demo2DJumpAndRun : MonoBehaviour
{
    void OnJoinedRoom()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return; // do nothing, because only masterClient instantiates
        }

        // Left stack at x = -4.5, with boxes one unit apart at y 5.5, 4.5 and 3.5, in group 0 and
        // with no instantiation data.
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 5.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 4.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 3.5f, 0), Quaternion.identity, 0, null);

        // Right stack mirrors the left at x = 4.5 with the same heights.
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 5.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 4.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 3.5f, 0), Quaternion.identity, 0, null);
    }
}
