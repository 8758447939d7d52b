/*
 * Declares fields for a two-player camera, but its only action is to set the app's target frame
 * rate to 30 in Start.
 */
using MoreMountains.Tools;
using UnityEngine;

public class Lanterio_cameraZoomController : MonoBehaviour {

    public Transform Ch_Fireboy,Ch_Watergirl;
    Camera _myCam;

    const float DISTANCE_MARGIN = 1f;

    Vector3 middlePoint;
    float distanceFromMiddlePoint;
    float distanceBetweenPlayers,cameraDistance,aspectRatio,fov,tanFov;

    void Start () {

        // An application-wide setting that stays in effect after this object is gone.
        Application.targetFrameRate =   30;

	}
	
}
