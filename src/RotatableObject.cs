/*
 * Keeps an object's z rotation in step between peers. Each frame it compares the angle with the
 * last frame's; while it changes it reports through MultiplayerHandler.ObjectRotated unreliably,
 * and once reliably when it stops. A peer update is applied on the next frame and then local
 * reporting pauses for 2 seconds. lastZAngle is refreshed every frame, so an applied peer angle is
 * not seen as a local change.
 */
using UnityEngine;
using MoreMountains.Tools;

public class RotatableObject : MonoBehaviour {
    float lastZAngle;
    public bool lastMovementFromPeer;
    bool stopped = true;
    private float counter;
    private float fixedTimeStep = 0.16f;
    private float lastReceivedZAngle;
    private float beforeZAngle;
    private float lastReceivedTime;
    private bool waitForControl;

    // Start is called before the first frame update
    void Start() {
        lastZAngle = gameObject.transform.rotation.eulerAngles.z;
        lastReceivedZAngle = gameObject.transform.rotation.eulerAngles.z;
        lastReceivedTime = Time.time;

        // Example: name "Rot" with z 45.3 formats as "45.30", takes "4" and becomes "R4"; only the
        // first character of each part is kept.
        this.gameObject.name = this.gameObject.name.Substring(0, 1) + Mathf.Abs(gameObject.transform.rotation.eulerAngles.z).ToString("0.00").Substring(0, 1);
    }


    /// <summary>
    /// Only records the target angle; the object turns in Update, on the main loop.
    /// </summary>
    public void PeerUpdate(RotatingObjectMessage message) {
        lastMovementFromPeer = true;        
        lastReceivedZAngle = message.zRotation;
        beforeZAngle = transform.rotation.eulerAngles.z;
        lastReceivedTime = Time.time;
    }

    // Update is called once per frame
    void Update() {        
        if(lastMovementFromPeer) {
            gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.eulerAngles.x, gameObject.transform.rotation.eulerAngles.y, lastReceivedZAngle);
            lastMovementFromPeer = false;
            waitForControl = true;
        } else {
            if(waitForControl) {
                counter += Time.deltaTime;
                // A further peer update during the pause does not reset counter, so the pause
                // still ends 2 seconds after it began.
                if(counter > 2) {
                    counter = 0;
                    waitForControl = false;
                }
            } else {
                // Euler angles wrap within 0 to 360, so a turn across 0 shows as a jump of nearly
                // 360 and still counts as movement.
                if(Mathf.Abs(gameObject.transform.rotation.eulerAngles.z - lastZAngle) > 0.01f) {
                    stopped = false;
                    Rotated();
                } else if(!stopped) {
                    stopped = true;
                    Rotated(true);
                }       
            }
        }
        this.lastZAngle = gameObject.transform.rotation.eulerAngles.z;
    }



    void Rotated(bool sendReliable = false) {
        MultiplayerHandler.instance.ObjectRotated(gameObject, sendReliable);
    }
}
