/*
 * Owns the player's identity and the Photon connection and room calls used by the menus. Start
 * registers the instance, starts social sign-in, and gives the player a random five-letter UserId
 * and a name from PlayerPrefs or a new random one. Rooms carry the level id under the "l"
 * property. Joining an open or private room, or creating a private one, first hands the level's
 * tile to MultiplayerHandler.PlayFriendLevel, then calls PhotonNetwork. ConnectToPhotonServer uses
 * the region stored by ServerRegionManager.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using UnityEngine.SocialPlatforms;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonRunner : MonoBehaviour {
	/// <summary>
	/// Sent as the game version with every connect call.
	/// </summary>
	public static string ApplicationVersion = "1.5.6";
	
	public static PhotonRunner instance;
	
	public static event Action OnSocialAuthentication = delegate { };
	
	//debg
	public Text connectionText;
	
	void Start()
	{
		// The first instance to start is kept; a later one only logs an error and goes on running
		// Start.
		if (instance == null)
			instance = this;
		else if(instance != this)
			Debug.LogError("singletON!!!!!!");
		
		
		Social.localUser.Authenticate(ProcessAuthentication);
		
		PhotonNetwork.player.UserId = instance.GenerateRandomWord(5);
		
		if(PlayerPrefs.HasKey("PlayerNameInput"))
		{
			PhotonNetwork.playerName = PlayerPrefs.GetString("PlayerNameInput");
		}
		else
		{
			// Random.Range with ints excludes the upper bound, so new names run from Player5000 to
			// Player8999, and they are saved for later sessions.
			ChangePlayerName("Player"+ UnityEngine.Random.Range(5000,9000));
		}
		
		
		
	}

	public void ChangePlayerName(string nameInput)
    {
        PlayerPrefs.SetString("PlayerNameInput", nameInput);
        PlayerPrefs.Save();
        PhotonNetwork.playerName = nameInput;
    }
	
	public void ConnectToPhotonServer()
	{
		//use a persisten serverReing and connect to that
		CloudRegionCode persistentRegion = ServerRegionManager.instance.GetRegionCodeFromPersistent();
		
		if (persistentRegion == CloudRegionCode.none)
            PhotonNetwork.ConnectToBestCloudServer(ApplicationVersion);
        else
            PhotonNetwork.ConnectToRegion(persistentRegion, ApplicationVersion);
	}
	
	public bool JoinRandomRoom(int level)
	{
		
		Hashtable customRoomProperties = new Hashtable();
		customRoomProperties.Add("l", level);
		// Only rooms whose "l" equals level and that hold at most two players match.
		return PhotonNetwork.JoinRandomRoom(customRoomProperties, 2);
		
	}
	
	public bool JoinOpenRoom(RoomInfo roomToJoin)
	{
		
		string level = "-1213";
		
		foreach (DictionaryEntry  de in roomToJoin.CustomProperties  )
        {
            string currentValue = de.Key.ToString();

            if (currentValue== "l")
            {
                level = de.Value.ToString();
                
            }
        }
        
        int levelInt =1;
        // If the room has no "l" entry, the default string parses to a negative id that no tile
        // has, since tile ids come from digits only; the lookup then falls back to the last
        // created tile.
        int.TryParse(level, out levelInt);

        MultiplayerHandler.instance.PlayFriendLevel(LevelController.Instance.GetLevelButtonWithLevelName(levelInt));

		return PhotonNetwork.JoinRoom(roomToJoin.Name);
	}
	
	public bool JoinPrivateRoom(RoomInfo roomToJoin, string enteredPassword)
	{
		//get custom properties from room
		string password = "-1213";
		string level = "-1213";
		
		foreach (DictionaryEntry  de in roomToJoin.CustomProperties  )
        {
            string currentValue = de.Key.ToString();

            if (currentValue == "pw")
            {
                password = de.Value.ToString();
                
            }
            
            if (currentValue == "l")
            {
                level = de.Value.ToString();
                
            }
        }
        
        //at this stage just join
        
        int levelInt =1;
        int.TryParse(level, out levelInt);

        // Only an exact match joins; otherwise nothing is sent, PlayFriendLevel is not called, and
        // false comes back.
        if(enteredPassword == password)
        {
       		MultiplayerHandler.instance.PlayFriendLevel(LevelController.Instance.GetLevelButtonWithLevelName(levelInt));
	       	return PhotonNetwork.JoinRoom(roomToJoin.Name);
        }
        else
        {
        	return false;
        }
        
        
        
		
		
	}
	
	public bool CreateRoom(int level)
	{
		 RoomOptions roomOptions = new RoomOptions { MaxPlayers = 2, IsVisible = true };
	        roomOptions.CustomRoomProperties = new Hashtable { { "l", level } };
	        roomOptions.CustomRoomProperties.Add("hostPlayerName", PhotonNetwork.playerName);
	        
	        // Only "l" is listed for the lobby, so room listings carry the level but not the host
	        // name.
	        roomOptions.CustomRoomPropertiesForLobby = new string[]{"l"};

        	return PhotonNetwork.CreateRoom("", roomOptions, TypedLobby.Default);
	    
	}
	
	public bool CreatePrivateRoom(string roomName, string roomPassword, LevelButton thisLevelButton)
	{
		// The room name is eight random letters; the name the player typed travels as "rn", and
		// "l", "rn" and "pw" are listed for the lobby so JoinPrivateRoom can read them from a
		// listing.
		string uniqueRoomName = GenerateRandomWord(8);
		RoomOptions roomOptions = new RoomOptions { MaxPlayers = 2, IsVisible = true };
	        roomOptions.CustomRoomProperties = new Hashtable { { "l", thisLevelButton.levelId } };
	        roomOptions.CustomRoomProperties.Add("hostPlayerName", PhotonNetwork.playerName);
	        roomOptions.CustomRoomProperties.Add("rn", roomName);
	        roomOptions.CustomRoomProperties.Add("pw", roomPassword);
	        
	        roomOptions.CustomRoomPropertiesForLobby = new string[]{"l", "rn","pw"};
	        
	        MultiplayerHandler.instance.PlayFriendLevel(thisLevelButton);

        	return PhotonNetwork.CreateRoom(uniqueRoomName, roomOptions, TypedLobby.Default);
	    

	}
	
	#region Social back end
    
    void ProcessAuthentication(bool success)
    {
        if(success && OnSocialAuthentication != null)
        {
        
        	// A successful sign-in replaces the name from PlayerPrefs for this session only; it is
        	// not saved.
        	PhotonNetwork.playerName = Social.localUser.userName;
        		
            OnSocialAuthentication.Invoke();
            
        }
    }
    
    #endregion

	void Update()
	{
		// Refreshed every frame with the connection state and region.
		connectionText.text = PhotonNetwork.connectionState.ToString() + " region :  "+ PhotonNetwork.CloudRegion.ToString();
	}
	
	
	public void Reconnect()
	{
		if(PhotonNetwork.inRoom) 
   			PhotonNetwork.LeaveRoom(true);
   		
   		PhotonNetwork.Disconnect();
	}
	
	public void Disconnect(bool isDisconnectFromServer)
	{
		if(PhotonNetwork.inRoom) 
   			PhotonNetwork.LeaveRoom(true);
   		
   		// With false the player only leaves the room and stays connected.
   		if(isDisconnectFromServer)
	   		PhotonNetwork.Disconnect();
	}
	
   
   public string GenerateRandomWord(int letterCount = 4)
   {
   	string wordL="";
   	
      // Each letter is upper or lower case with even odds; the ranges are ASCII A to Z (65 to 90)
      // and a to z (97 to 122), since the upper bound is excluded.
      for(int i=1; i<=letterCount ; i++)
      {
	  	int ranNum = 1;
	  	
	  	bool upperCaseL = UnityEngine.Random.Range(0,2)==1;
	  	
	  	if(upperCaseL)
	  		ranNum =UnityEngine.Random.Range(65,91);
	  	else
	  		ranNum =UnityEngine.Random.Range(97,123);
      		
      	wordL = wordL +((char)ranNum).ToString();
      	
      }
      
      Debug.Log(wordL);
      
      return wordL;
   }
   
	
}
