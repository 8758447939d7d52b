/*
 * Runs the region picker: it shows which Photon cloud region is in use, takes the region chosen in
 * a ServerRegionEntry and, on ConnectActual, stores it as an integer id in PlayerPrefs and
 * disconnects. PhotonRunner.ConnectToPhotonServer reads that id back through
 * GetRegionCodeFromPersistent, so the choice holds across sessions. The two switch methods map
 * regions to ids and back, and RegionName gives the label shown in the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerRegionManager : Photon.MonoBehaviour
{
    public static ServerRegionManager instance;
    public CloudRegionCode currentRegionConnected;
    public CloudRegionCode newRegionToConnect;
    public Text currentRegionLabelTxt;
    public Text selectedEntryRegionLabelTxt;
    public ServerRegionEntry[] regionEntriesArr;
    public GameObject dropDownLstGo;
    public GameObject regionSelectPanelGo;
    public CloudRegionCode curentSelectedRegionCode;

    void Awake()
    {
        // The latest Awake wins the static reference; PhotonRunner and each entry call through it.
        instance = this;
        OnDropDownOpen(false);
    }

    public void OpenServerRegionPanel(bool isOpen)
    {
        if (isOpen)
        {
            regionSelectPanelGo.SetActive(true);
            OnDropDownOpen(false);
            // Each entry is set from the region currently connected, which also records that
            // region as newRegionToConnect when its toggle turns on.
            currentRegionConnected = PhotonNetwork.CloudRegion;
            foreach (ServerRegionEntry item in regionEntriesArr)
            {
                item.StartEntry(currentRegionConnected);
            }
            // The label shows the connected region, or "Auto" for none or any code not named in
            // RegionName.
            selectedEntryRegionLabelTxt.text = RegionName(PhotonNetwork.CloudRegion);
        }
        else
        {
            regionSelectPanelGo.SetActive(false);
            currentRegionConnected = PhotonNetwork.CloudRegion;
        }
    }

    public void OnDropDownOpen(bool open)
    {
        // Only opening reads the connected region; closing does nothing.
        if (open)
        {
            currentRegionConnected = PhotonNetwork.CloudRegion;
        }
    }

    public CloudRegionCode GetRegionCodeFromPersistent()
    {
        CloudRegionCode _myRegCode = CloudRegionCode.none;

        // Without a stored id the result is none, and PhotonRunner then connects to the best cloud
        // server.
        if (PlayerPrefs.HasKey("CurrentSelectedRegionId"))
        {
            _myRegCode = RegionIdToCode(PlayerPrefs.GetInt("CurrentSelectedRegionId"));
        }

        return _myRegCode;
    }

    void Update()
    {
    }

    public int CodeToRegionId(CloudRegionCode region)
    {
        // Codes not listed here stay at 0, the same id as none. Id 4 is never produced, and ids
        // round-trip: CodeToRegionId(eu) gives 5, and RegionIdToCode(5) gives eu.
        int regId = 0;
        switch (region)
        {
            case CloudRegionCode.asia:
                regId = 1;
                break;

            case CloudRegionCode.au:
                regId = 2;
                break;

            case CloudRegionCode.cae:
                regId = 3;
                break;

            case CloudRegionCode.eu:
                regId = 5;
                break;

            case CloudRegionCode.@in:
                regId = 6;
                break;

            case CloudRegionCode.jp:
                regId = 7;
                break;

            case CloudRegionCode.ru:
                regId = 8;
                break;

            case CloudRegionCode.rue:
                regId = 9;
                break;

            case CloudRegionCode.sa:
                regId = 10;
                break;

            case CloudRegionCode.kr:
                regId = 11;
                break;

            case CloudRegionCode.us:
                regId = 12;
                break;


            case CloudRegionCode.usw:
                regId = 13;
                break;


            case CloudRegionCode.none:
                regId = 0;
                break;
        }
        return regId;
    }

    public CloudRegionCode RegionIdToCode(int regionCode)
    {
        // Any id without a case, 4 included, reads back as none, which makes the next connect pick
        // the best cloud server.
        CloudRegionCode _myRegCode = CloudRegionCode.none;

        switch (regionCode)
        {
            case 1:
                _myRegCode = CloudRegionCode.asia;
                break;

            case 2:
                _myRegCode = CloudRegionCode.au;
                break;

            case 3:
                _myRegCode = CloudRegionCode.cae;
                break;

            case 5:
                _myRegCode = CloudRegionCode.eu;
                break;

            case 6:
                _myRegCode = CloudRegionCode.@in;
                break;

            case 7:
                _myRegCode = CloudRegionCode.jp;
                break;

            case 8:
                _myRegCode = CloudRegionCode.ru;
                break;

            case 9:
                _myRegCode = CloudRegionCode.rue;
                break;

            case 10:
                _myRegCode = CloudRegionCode.sa;
                break;

            case 11:
                _myRegCode = CloudRegionCode.kr;
                break;

            case 12:
                _myRegCode = CloudRegionCode.us;
                break;


            case 13:
                _myRegCode = CloudRegionCode.usw;
                break;


            case 0:
                _myRegCode = CloudRegionCode.none;
                break;

        }
        return _myRegCode;
    }

    private string RegionName(CloudRegionCode region)
    {
        string regionName = "Auto";
        switch (region)
        {
            case CloudRegionCode.asia:
                regionName = "Asia";
                break;

            case CloudRegionCode.au:
                regionName = "Australia";
                break;

            case CloudRegionCode.cae:
                regionName = "Canada";
                break;

            case CloudRegionCode.eu:
                regionName = "Europe";
                break;

            case CloudRegionCode.@in:
                regionName = "India";
                break;

            case CloudRegionCode.jp:
                regionName = "Japan";
                break;

            case CloudRegionCode.ru:
                regionName = "Russia";
                break;

            case CloudRegionCode.rue:
                regionName = "Russia East";
                break;

            case CloudRegionCode.sa:
                regionName = "South America";
                break;

            case CloudRegionCode.kr:
                regionName = "South Korea";
                break;

            case CloudRegionCode.us:
                regionName = "USA East";
                break;


            case CloudRegionCode.usw:
                regionName = "USA West";
                break;


            case CloudRegionCode.none:
                regionName = "Auto";
                break;
        }
        return regionName;
    }

    //new entries code
    public void RecordNewRegionToConnect(CloudRegionCode regToConnect)
    {
        // Both fields get the choice; only newRegionToConnect is read by ConnectActual.
        curentSelectedRegionCode = regToConnect;
        newRegionToConnect = regToConnect;

        OnDropDownOpen(false);
    }

    public void ConnectActual()
    {
        // The choice is saved before disconnecting, so the next ConnectToPhotonServer uses it;
        // disconnecting also leaves any room.
        PlayerPrefs.SetInt("CurrentSelectedRegionId", CodeToRegionId(newRegionToConnect));
        PlayerPrefs.Save();
        PhotonRunner.instance.Disconnect(true);
    }

}
