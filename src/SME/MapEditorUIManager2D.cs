using UnityEngine;
using UnityEngine.UI;

namespace SME
{
	public class MapEditorUIManager2D : MapEditorUIManager
	{
		protected override void HandleFocusOnObjectEvent(InputManager.ButtonStatus status)
		{
			if(SnappyMapEditor.Instance.GetPlacementMethod() == SnappyMapEditor.PlacementMethod.Advanced)
			{
				if(SnappyMapEditor.Instance.advancedObjectPlacementController.GetCurrentObject() != null)
				{
					MapEditorCamera2D.Instance.LookAt(SnappyMapEditor.Instance.advancedObjectPlacementController.GetCurrentObject().transform.position);
				}
			}
		}

		//Called when a new map is created
		public override void CreateNewMap()
		{
			//Reveal the grid
			Grid2D.Instance.ShowGrid();

			//Set the grid size
			Grid2D.Instance.SetGridSize((int)widthSlider.value, (int)heightSlider.value);

			//Get rid of any objects currently on the map
			SnappyMapEditor.Instance.mapManager.ClearMap();

			//WHen making a new map, the camera should be locked within the bounds
			//of the new grid size
			MapEditorCamera2D.Instance.UseGridSizeForBounds();

			//Create a new struct to hold the new map attributes
			currentMapAttributes = new MapAttributes();

			//Hte UI should only display the default panel now
			DisableAllPanels();
			EnableDefaultPanels();
		}
	
		//Called when the save button is pushed
		public override void SaveMap()
		{
			//Don't save if the name, author, description or preview is empty
			if(mapNameInput.text == "" || mapAuthorInput.text == "" ||
			   mapDescriptionInput.text == "" || savePreviewImage.texture == null)
			{
				return;
			}

			//Make sure the map is actually valid before saving
			if(SnappyMapEditor.Instance.mapManager.IsMapValid() == true)
			{
				//Save the map attributes
				currentMapAttributes.mapName = mapNameInput.text;
				currentMapAttributes.mapSize = Grid2D.Instance.GetGridSize();

				SnappyMapEditor.Instance.mapManager.SaveMap(currentMapAttributes);

				//The map is fine to save and the UI should revert back to the default
				DisableAllPanels();
				EnableDefaultPanels();
			}

			//Otherwise, tell the player that they cannot save because the object
			//is outside of the map's bounds
			else
			{
				//Focus on an object that is not in a valid position
				MapEditorCamera2D.Instance.LookAt(SnappyMapEditor.Instance.mapManager.GetInvalidObjects()[0].transform.position);

				//Show the warning label
				invalidMapLabel.enabled = true;

				//Turn off the save button until something is changed
				saveMapButton.interactable = false;
			}
		}

		//Called after the map has been loaded
		protected override void OnMapLoaded(bool success, string msg)
		{
			Debug.Log("Map loaded: " + success.ToString() + "   " + msg);

			//Reveal the grid
			Grid2D.Instance.ShowGrid();

			//When making a new map, the camera should be locked within the bounds
			//of the new grid size
			MapEditorCamera2D.Instance.UseGridSizeForBounds();
		}

		//Goes back to the main menu
		public override void MainMenu()
		{
			DisableAllPanels();
			Application.LoadLevel("SME_MainMenu2D");
		}
	}
}
