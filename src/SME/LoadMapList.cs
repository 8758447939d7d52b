/*
 * Builds a scrollable list of saved maps, with one toggle button per map, all stacked under
 * content in one toggle group. Awake clears any old buttons and then builds the list. Each frame,
 * Update reports the toggled-on map to the UI manager, but only when the choice changes.
 * ConfirmButton passes the chosen name on to be loaded. Map names are read back from each button's
 * label, so the label text serves as the key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SME
{
	public class LoadMapList : MonoBehaviour
	{
		public float xPosition;
		public float startingYPosition;
		public float buttonHeight;

		public GameObject mapOptionButton;
		public RectTransform content;
		public ToggleGroup toggleGroup;

		List<Toggle> options;
		/// <summary>
		/// The last toggle reported to the UI manager; it keeps SelectMap from being called every
		/// frame for the same choice.
		/// </summary>
		Toggle lastOption;

		// Use this for initialization
		void Awake ()
		{
			// initialize the options
			options = new List<Toggle>();

			// first, making sure that the list is empty
			ClearList();

			// generate the prefab group list
			DisplayPrefabGroupList();
		}

		public void DisplayPrefabGroupList()
		{
			// go through each prefab category and display it
			Dictionary<string, Map> maps = SnappyMapEditor.Instance.mapManager.GetMaps(true);

			int i = 0;

			foreach (KeyValuePair<string, Map> m in maps)
			{
				GameObject newMapOption = Instantiate(mapOptionButton) as GameObject;
				newMapOption.GetComponent<Toggle>().group = toggleGroup;
				options.Add(newMapOption.GetComponent<Toggle>());
				newMapOption.GetComponentInChildren<Text>().text = m.Value.GetName();
				newMapOption.transform.SetParent(content.transform, false);
				newMapOption.transform.localScale = Vector3.one;
				// Buttons stack downward by buttonHeight. With startingYPosition -20 and
				// buttonHeight 30, the first three sit at -20, -50 and -80, and the content height
				// becomes (3 + 1) * 30 + 20 = 140.
				newMapOption.transform.localPosition = new Vector3(xPosition, startingYPosition - (buttonHeight * i), 0);
				i++;
			}

			// adjust the size of the content
			content.sizeDelta = new Vector2(content.sizeDelta.x, ((i + 1) * buttonHeight) + (Mathf.Abs(startingYPosition)));

			// if there are any options at all, just make sure that one of them is selected
			if(options.Count > 0)
			{
				// Turning on the first option makes the next Update report it as the current
				// selection.
				options[0].Select();
				options[0].isOn = true;
			}
		}

		public void ClearList()
		{
			// delete all the children of the content game object
			for(int i = 0; i < content.transform.childCount; i++)
			{
				Destroy(content.transform.GetChild(i).gameObject);
			}
		}
	
		// Update is called once per frame
		void Update ()
		{
			foreach (Toggle t in options)
			{
				if(t.isOn)
				{
					if(lastOption == t)
					{
						break;
					}

					lastOption = t;

					// sets the current map selection to the newly selected option
					MapEditorUIManager.Instance.SelectMap(t.GetComponentInChildren<Text>().text);

					break;
				}
			}
		}

		public void ConfirmButton()
		{
			// find out which toggle is selected
			string selectedMapName = null;

			foreach (Toggle t in options)
			{
				if(t.isOn)
				{
					selectedMapName = t.GetComponentInChildren<Text>().text;
					break;
				}
			}

			if(selectedMapName != null)
			{
				// Nothing is loaded when no toggle is on.
				MapEditorUIManager.Instance.ConfirmLoadMap(selectedMapName);
			}
		}
		
	}
}
