/*
 * Keeps a movable object's position in step with a peer. Received positions are applied through
 * its Rigidbody2D, and local movement is reported to MultiplayerHandler. Local reports pause for
 * two seconds after each received position.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class MovableObject : MonoBehaviour
{
    bool stopped = true;
    Vector3 lastPosition = Vector3.zero;
    Vector3 lastReceivedPosition = Vector3.zero;
    Vector3 beforePosition = Vector3.zero;
    public bool lastMovementFromPeer;
    float counter = 0f;
    float lastReceivedTime;
    float fixedTimeStep = 0.16f;
    bool waitForControl;
    public int movableObjectXmlId=-1;

    // Start is called before the first frame update
    void Start()
    {
        lastPosition = this.gameObject.transform.position;
        lastReceivedPosition = this.gameObject.transform.position;
        lastReceivedTime = Time.time;
        string idVal = "";
        if (movableObjectXmlId != -1)
            idVal = movableObjectXmlId.ToString();
        // The name becomes the first character of the old name, plus the first digit of |x| and of
        // |y|, plus the optional id. For example, "Crate" at (12.34, -5.6) with id 3 gives "C153".
        this.gameObject.name = this.gameObject.name.Substring(0,1)+ Mathf.Abs(this.gameObject.transform.position.x).ToString("0.00").Substring(0, 1)+ Mathf.Abs(this.gameObject.transform.position.y).ToString("0.00").Substring(0, 1)+idVal;
    }
    public void PeerUpdate(MovingObjectMessage message)
    {
        // This only records the position, and Update applies it on its next run.
        lastMovementFromPeer = true;
        lastReceivedPosition = message.Position;
        beforePosition = transform.position;
        lastReceivedTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (lastMovementFromPeer)
        {
            this.gameObject.GetComponent<Rigidbody2D>().MovePosition(lastReceivedPosition);
            lastMovementFromPeer = false;
            waitForControl = true;
        }
        else if (waitForControl)
        {
            counter += Time.deltaTime;
            // This counts Update time, and after more than two seconds local movement is reported
            // again.
            if (counter > 2)
            {
                counter = 0;
                waitForControl = false;
            }
        }
        else if (Vector3.Distance(this.gameObject.transform.position, lastPosition) > 0.01f)
        {
            stopped = false;
            Moved();
        }
        else if (!stopped)
        {
            stopped = true;
            // Each frame of motion sends an unreliable report, and the single report when motion
            // ends is sent reliable.
            Moved(true);
        }
        lastPosition = this.gameObject.transform.position;
    }

    void Moved(bool sendReliable = false)
    {
        MultiplayerHandler.instance.ObjectMoved(this.gameObject, sendReliable);
    }
}
