/*
 * Draws one segment of a light beam and chains further segments at mirrors. Every fixed step, a
 * started ray casts either from its own position along its right axis or its reverse, or from the
 * mirror hit that its parent ray handed it, bent by the mirror's normal. On a Mirror hit it keeps
 * one child ray from the same prefab and refreshes that child's hit and direction each step, and
 * any other outcome destroys the child. The line renderer and the two shine markers are then
 * placed at the segment's ends.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class LightRay : MonoBehaviour
{
    public Transform startPointShine;
    public Transform endPointShine;
    LineRenderer _myLineRenderer;
    Transform _myTrns;
    LightRayGeneratorController _myLrMngr;
    public LayerMask _colliderLayers;
    Vector3 dirVec = Vector3.zero;
    Vector3 originPoint= Vector3.zero;
    Vector3 endPoint = Vector3.zero;
    public bool isGeneratedLight;
    public bool isActivated;
    [HideInInspector]public bool isLeftToRightLight = true;
    public GameObject lightRayPrefab;
    GameObject _myLightRay;
    LightRay _myLightRayMngr;
    public RaycastHit2D _myReflectionHit;
    public Vector3 _myReflectionDirVec;
    public void StartLightRay(bool isLightGenerator)
    {
        isGeneratedLight = isLightGenerator;
        _myLrMngr = GetComponentInParent<LightRayGeneratorController>();
        _myLineRenderer = GetComponent<LineRenderer>();
        _myTrns = transform;
        isActivated = true;
    }
    RaycastHit2D firstHit;
    private void FixedUpdate()
    {
        // Nothing runs until StartLightRay has set the references this method uses.
        if (!isActivated)
            return;

        if (isGeneratedLight)
        {
            originPoint = _myTrns.position;
            if(isLeftToRightLight)
                dirVec = _myTrns.right;
            else
                dirVec = -_myTrns.right;
        }
        else
        {
            originPoint = _myReflectionHit.point;
            // For example, heading (1,0) into a mirror with normal (-0.707,0.707) reflects to
            // about (0,1), straight up.
            dirVec = Vector3.Reflect(_myReflectionDirVec, _myReflectionHit.normal);
            // Leaves from just off the mirror, so the cast does not hit the mirror it starts on.
            originPoint += dirVec.normalized * 0.01f;
        }

        firstHit = Physics2D.Raycast(originPoint, dirVec, 500f, _colliderLayers);
        if (firstHit.collider != null)
        {
            endPoint = firstHit.point;
            if(firstHit.collider.tag == "Mirror")
            {
                if(_myLightRay == null)
                {
                    // The child is parented to this ray and is given the prefab so it can chain
                    // its own reflection. Its hit and direction are written after StartLightRay
                    // and are refreshed every step below.
                    _myLightRay = Instantiate(lightRayPrefab,transform);
                    _myLightRay.transform.localPosition = Vector3.zero;
                    _myLightRayMngr = _myLightRay.GetComponent<LightRay>();
                    _myLightRayMngr.lightRayPrefab = lightRayPrefab;
                    _myLightRayMngr.StartLightRay(false);
                    _myLightRayMngr._myReflectionHit = firstHit;
                    _myLightRayMngr._myReflectionDirVec = dirVec;
                }
                else
                {
                    _myLightRayMngr._myReflectionHit = firstHit;
                    _myLightRayMngr._myReflectionDirVec = dirVec;
                }
            }
            else if(_myLightRay != null)
            {
                Destroy(_myLightRay);
                _myLightRayMngr = null;
                _myLightRay = null;
            }
        }
        else
        {
            // Nothing in the way: the ray runs its whole length and reflects nowhere.
            endPoint = originPoint + dirVec * 500f;
            if (_myLightRay != null)
            {
                Destroy(_myLightRay);
                _myLightRayMngr = null;
                _myLightRay = null;
            }
        }
        // Both ends get the same fixed depth. The 2D cast ignores z, so this only affects drawing.
        originPoint = new Vector3(originPoint.x, originPoint.y, -1.05f);
        endPoint = new Vector3(endPoint.x, endPoint.y, -1.05f);

        startPointShine.position = originPoint;
        endPointShine.position = endPoint;
        _myLineRenderer.SetPosition(0, originPoint);
        _myLineRenderer.SetPosition(1, endPoint);
    }

    private void OnDisable()
    {
        // Removes the child segment whenever this ray is disabled.
        if (_myLightRay != null)
        {
            Destroy(_myLightRay);
            _myLightRayMngr = null;
            _myLightRay = null;
        }
    }
}
