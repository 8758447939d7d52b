/*
 * Marks a mirror with its SliderColor and exposes the transform that the SliderController of the
 * same color rotates.
 */
using UnityEngine;

public class SliderMirrorController : MonoBehaviour
{
    public SliderColor _thisSliderMirrorColor;
    public Transform rotatableMirrorTrns;
}
