/*
 * Drives a mirror from a slider: it finds the SliderMirrorController with the same SliderColor and
 * sets that mirror's z angle from the handle's local x. The x range −6 to 6 maps linearly, without
 * clamping, to −135 to 135 degrees, added to the mirror's starting angle. The rotation is set only
 * when x changes; with no matching mirror it searches and logs a warning every frame.
 */
using UnityEngine;

public class SliderController : MonoBehaviour
{
    public SliderColor _thisSliderColor;
    public Transform sliderHandleTrns;
    public Transform rotatableMirrorTrns;

    /// <summary>
    /// The far-off start value makes the first frame with a mirror apply the rotation.
    /// </summary>
    private float prevLocPosX = -9999;

    private float currAngle = 0;
    private float startingRotAngle = 0;

    void Start()
    {
        FindThisSliderMirror();
        if (rotatableMirrorTrns != null)
        {
            // If the mirror is found only later, in Update, startingRotAngle stays 0 and the
            // mapped angle is used as is.
            startingRotAngle = rotatableMirrorTrns.eulerAngles.z;
        }
    }

    void Update()
    {
        if (rotatableMirrorTrns == null)
        {
            FindThisSliderMirror();
            Debug.Log("Warning! . Slider mirror is missing Check Scene for the Mirror in this color : " + _thisSliderColor.ToString());
            return;
        }

        float newLocPosX = sliderHandleTrns.localPosition.x;
      
        if (newLocPosX != prevLocPosX)
        {
            // value, from1, to1, from2, to2
            currAngle = bdTools.Remap(newLocPosX, -6f, 6f, -135f, 135f);

            // rotate reflector 
            rotatableMirrorTrns.eulerAngles = new Vector3 (0,0, startingRotAngle + currAngle);

            prevLocPosX = newLocPosX;
        }
    }


    private void FindThisSliderMirror()
    {
        SliderMirrorController[] sliderMirrors = FindObjectsOfType<SliderMirrorController>();
        for (int i = 0; i < sliderMirrors.Length; i++)
        {
            // If several mirrors share the color, the last one found wins.
            if (sliderMirrors[i]._thisSliderMirrorColor == _thisSliderColor)
            {
                rotatableMirrorTrns = sliderMirrors[i].rotatableMirrorTrns;
            }
        }
    }
}
