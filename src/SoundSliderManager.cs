/*
 * Binds a slider to an audio source's volume and saves the value in PlayerPrefs under
 * mySoundString. On start it restores a saved value into the slider, or else pushes the source's
 * current volume through the same handler, which also drives an optional mixer parameter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SoundSliderManager : MonoBehaviour
{
    public string mySoundString = "";
    Slider _mySlider;

    public AudioSource _myAudioSource;
    public AudioMixer effectMixerGrp;
    private void Start()
    {
        _mySlider = GetComponent<Slider>();

        if (PlayerPrefs.HasKey(mySoundString))      //EĞER DAHA ÖNCE AYARLAMIŞSAKİ
        {
            _mySlider.value = PlayerPrefs.GetFloat(mySoundString);
            SliderValueChanged(_mySlider.value);
        }
        else
        {
            // With no saved key the slider is not moved, but the handler stores the current
            // volume, so later starts take the first branch.
            SliderValueChanged(_myAudioSource.volume);
        }
    }

    public void SliderValueChanged(float myValue)      //EĞER DEĞİŞTİRME YAPDIYSAK
    {
        _myAudioSource.volume = myValue;

        if (effectMixerGrp)
        {
            // Passes the 0..1 value through bdTools.Remap with the ranges 0..1 and -80..0 to set
            // the mixer's effectVolume parameter.
            effectMixerGrp.SetFloat("effectVolume", bdTools.Remap(myValue, 0, 1, -80, 0));
        }


        PlayerPrefs.SetFloat(mySoundString, myValue);
        PlayerPrefs.Save();
    }
}
