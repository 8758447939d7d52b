/*
 * Spawns the first, generator-driven light ray as a child at start. It also tracks an activated
 * flag, which calls with comingFromTrigger false pin through activatedByPeer.
 */
using UnityEngine;

public class LightRayGeneratorController : MonoBehaviour
{
    private bool activated;
    private bool activatedByPeer;
    public GameObject lightRayPrefab;
    GameObject _myLightRay;
    public bool isLeftToRightLight = true;
    // Start is called before the first frame update
    void Start()
    {
        _myLightRay = Instantiate(lightRayPrefab,transform);
        _myLightRay.transform.localPosition = Vector3.zero;
        LightRay _myLightRayMngr = _myLightRay.GetComponent<LightRay>();
        _myLightRayMngr.lightRayPrefab = lightRayPrefab;
        // The direction is copied before StartLightRay, so the ray's first fixed step already uses
        // the chosen direction.
        _myLightRayMngr.isLeftToRightLight = isLeftToRightLight;
        _myLightRayMngr.StartLightRay(true);
    }

    // Update is called once per frame
    void Update()
    {
        // Without a peer hold, both checks pass in the same frame, so activated ends each such
        // frame false. With activatedByPeer set, neither check passes and Update changes nothing.
        if(!activated && !activatedByPeer)
            Activated(true);

        if (activated && !activatedByPeer)
            Deactivated(true);
    }

    public void Activated(bool SendData, bool comingFromTrigger = true)
    {
        if (!activated)
        {
            activated = true;
        }

        if (!comingFromTrigger)
            activatedByPeer = true;
    }

    public void Deactivated(bool SendData, bool comingFromTrigger = true)
    {
        if (activated)
        {
            activated = false;
        }
        if (!comingFromTrigger)
            activatedByPeer = false;
    }

    int deactivateCounter = 0;
    
}
