/*
 * One toggle per cloud region in the region panel: turning it on records its region with
 * ServerRegionManager as the one to connect to next.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerRegionEntry : Photon.MonoBehaviour
{
    public CloudRegionCode _myRegionCode;
    Toggle _myToggle;

    void Awake()
    {
        _myToggle = GetComponent<Toggle>();
        _myToggle.onValueChanged.AddListener((a) => { SetMyRegionAsCurrentRegion(_myToggle); });
    }

    public void StartEntry(CloudRegionCode CurrRegion)
    {
        if (CurrRegion == _myRegionCode)
        {
            // Setting isOn fires onValueChanged when the value changes, so marking the current
            // region also records it as the new region.
            _myToggle.isOn = true;
        }
        else
        {
            _myToggle.isOn = false;
        }
    }

    public void SetMyRegionAsCurrentRegion(Toggle toggle)
    {
        if (toggle.isOn)
        {
            ServerRegionManager.instance.RecordNewRegionToConnect(_myRegionCode);
        }

    }
}
