/*
 * Eases this object's transform toward the position that puts the target at the centre of the main
 * camera's viewport, using SmoothDamp each frame.
 */
using UnityEngine;

public class CameraSmoothFollow2D : MonoBehaviour {

    public Transform target;
    public float dampTime = 0.15f;
    private Vector3 velocity = Vector3.zero;
    Camera mainCam;

    void Start() {
        mainCam = Camera.main;
    }

    void Update()
    {
        if (target)
        {
            Vector3 point = mainCam.WorldToViewportPoint(target.position);
            // delta is the world offset from the viewport centre, taken at the target's depth, to
            // the target, so adding it to the current position centres the target.
            Vector3 delta = target.position - mainCam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
            Vector3 destination = transform.position + delta;
            transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
        }
    }
}
