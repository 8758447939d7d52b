/*
 * Drives the main menu and its map browser. MapSelector swaps the panels and copies the saved maps
 * into a list. NextMap and PreviousMap step through that list with wrap-around and show the
 * current map's name. PlayMap stores that name under SME_MapName for the play scene to load. The
 * browsing methods return early until MapSelector has filled the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SME
{
	public class MainMenu : MonoBehaviour
	{
		[Header("Panels")]
		public GameObject mainMenu;
		public GameObject mapSelectionMenu;

		[Header("Widgets")]
		public Text mapText;
		public Text descriptionText;
		public Text authorText;
		public RawImage previewImage;

		List<Map> maps;
		int mapIndex;

		IEnumerator Start()
		{
			yield return new WaitForEndOfFrame();
		}

		public void MapEditor()
		{
		}

		public void MapSelector()
		{
			mainMenu.SetActive(false);
			mapSelectionMenu.SetActive(true);

			maps = new List<Map>();
			mapIndex = 0;

			// get the list of maps
			foreach(KeyValuePair<string, Map> m in SnappyMapEditor.Instance.mapManager.GetMaps(true))
			{
				maps.Add(m.Value);
			}

			if (maps.Count > 0)
			{
				PopulateMapInfo(maps[mapIndex]);
			}
		}

		public void CancelMapSelector()
		{
			mainMenu.SetActive(true);
			mapSelectionMenu.SetActive(false);
		}

		public void NextMap()
		{
			if (maps == null || maps.Count == 0)
			{
				return;
			}

			// Stepping past the end wraps around: with three maps, index 2 becomes 3 and is reset
			// to 0.
			mapIndex++;
			if(mapIndex >= maps.Count)
			{
				mapIndex = 0;
			}

			PopulateMapInfo(maps[mapIndex]);
		}

		public void PreviousMap()
		{
			if (maps == null || maps.Count == 0)
			{
				return;
			}

			// With three maps, index 0 becomes -1 and wraps to 2.
			mapIndex--;
			if(mapIndex < 0)
			{
				mapIndex = maps.Count - 1;
			}

			PopulateMapInfo(maps[mapIndex]);
		}

		public void PlayMap()
		{
			if (maps == null || maps.Count == 0)
			{
				return;
			}

			PlayerPrefs.SetString("SME_MapName", maps[mapIndex].GetName());
		}

		void PopulateMapInfo(Map m)
		{
			mapText.text = m.GetName();

		}
	}
}
