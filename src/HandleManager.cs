/*
 * Caches the SliderController found on this object or one of its parents when Start runs.
 */
using UnityEngine;

public class HandleManager : MonoBehaviour
{
    SliderController _mySliderController;

    private void Start() {
        _mySliderController = GetComponentInParent<SliderController>();
    }
}
