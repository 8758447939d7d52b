using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

namespace SME
{
	public class MainMenu2D : MonoBehaviour
	{
		[Header ("Panels")]
		public GameObject mainMenu;
		public GameObject mapSelectionMenu;

		[Header ("Widgets")]
		public Text mapText;
		public Text descriptionText;
		public Text authorText;
		public RawImage previewImage;

		private List<Map> maps;
		private int mapIndex;

		IEnumerator Start() {
			yield return new WaitForEndOfFrame();
		}

		//Called when the creator button is pressed
		public void MapEditor()
		{
			Application.LoadLevel("SME_MapEditor2D");
		}

		//Loads all of the current maps
		public void MapSelector()
		{
			mainMenu.SetActive(false);
			mapSelectionMenu.SetActive(true);

			//Get all of the maps
			maps = new List<Map>();
			foreach(KeyValuePair<string, Map> pair in SnappyMapEditor.Instance.mapManager.GetMaps(true))
			{
				maps.Add(pair.Value);
			}

			//If there is at least one map, display its info
			mapIndex = 0;
			if(maps.Count > 0)
			{
				PopulateMapInfo(maps[mapIndex]);
			}
		}

		//Called when the cancel map choosing button is pressed
		public void CancelMapSelector()
		{
			mainMenu.SetActive(true);
			mapSelectionMenu.SetActive(false);
		}

		//Cycles through maps
		public void NextMap()
		{
			if(maps == null || maps.Count == 0)
			{
				return;
			}

			mapIndex++;
			if(mapIndex >= maps.Count)
			{
				mapIndex = 0;
			}
			PopulateMapInfo(maps[mapIndex]);
		}

		//Cycles through maps
		public void PreviousMap()
		{
			if(maps == null || maps.Count == 0)
			{
				return;
			}

			mapIndex--;
			if(mapIndex < 0)
			{
				mapIndex = maps.Count - 1;
			}
			PopulateMapInfo(maps[mapIndex]);
		}

		//Fills in one map's attributes to the current information
		private void PopulateMapInfo(Map m)
		{
			mapText.text = m.GetName();
		}

		//Loads the game scene with the current map that is selected
		public void PlayMap()
		{
			if(maps == null || maps.Count == 0)
			{
				return;
			}

			PlayerPrefs.SetString("SME_MapName", maps[mapIndex].GetName());
			Application.LoadLevel("SME_PlayScene2D");
		}
	}
}
