/*
 * Runs the play scene. On start it switches the editor to play mode, then loads the map whose name
 * MainMenu.PlayMap stored under the SME_MapName preference. The loading screen is hidden once the
 * map manager calls back. Escape shows or hides the pause panel, and Resume hides it.
 */
using UnityEngine;

namespace SME
{
	public class PlayScene : MonoBehaviour
	{
		public GameObject loadingScreen;
		public GameObject pausePanel;

		// Use this for initialization
		void Start ()
		{
			SnappyMapEditor.Instance.SwitchToPlayMode();

			if (PlayerPrefs.HasKey("SME_MapName"))
			{
				LoadMap(PlayerPrefs.GetString("SME_MapName"));
			}
			else
			{
				Debug.LogWarning("Did you specify a map before loading this scene?");
			}
		}

		void Update ()
		{
			// press escape, ipause
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(pausePanel.activeInHierarchy)
				{
					pausePanel.SetActive(false);
				}
				else
				{
					pausePanel.SetActive(true);
				}
			}
		}

		void LoadMap(string mapName)
		{
			SnappyMapEditor.Instance.mapManager.LoadMap(mapName, true, OnDoneLoading);
		}

		void OnDoneLoading(bool success, string msg)
		{
			Debug.Log("Map loaded: " + success + "   " + msg);
			// The loading screen is hidden whether the load succeeded or failed.
			loadingScreen.SetActive(false);
		}

		// Main Menu button
		public void MainMenu()
		{
		}

		// Resume button
		public void Resume()
		{
			pausePanel.SetActive(false);
		}
	}
}
