/*
 * Drives the editor's UI. Each button or input event either shows a panel, changes a placement
 * state or acts on the map. Most panel switches call DisableAllPanels first and then turn on a
 * single panel or call EnableDefaultPanels. Mode commands go to the simple or advanced placement
 * controller of the SnappyMapEditor singleton, chosen by its placement method, and Update repaints
 * the mode toggles every frame from that controller's state. Save, load and new-map work is handed
 * to the map manager, Grid and MapEditorCamera, with currentMapAttributes carrying the map name
 * and size between them. The preview screenshot takes two steps: SetMapPreviewImage arms
 * isTakingMapPreview, and a later Space press in Update starts the capture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SME{
    public class MapEditorUIManager : Singleton<MapEditorUIManager> {

        [Header("Panels")]
        public GameObject objectsPanel;
        public GameObject prefabGroupsPanel;
		public GameObject optionsPanelSimple;
        public GameObject optionsPanelAdvanced;
        public GameObject settingsPanel;
        public GameObject saveMapPanel;
        public GameObject loadMapPanel;
        public GameObject newMapPanel;
        public GameObject mapPreviewImagePanel;
        public GameObject settingsButton;
        public GameObject controlsPanel;

        [Header("New Map Widgets")]
        public InputField widthValueLabel;
        public Slider widthSlider;
        public InputField heightValueLabel;
        public Slider heightSlider;

        [Header("Save Map Widgets")]
        public InputField mapNameInput;
        public InputField mapDescriptionInput;
        public InputField mapAuthorInput;
        public Text invalidMapLabel;
        public RawImage savePreviewImage;
        public Button saveMapButton;
        public RectTransform topBorder;
        public RectTransform bottomBorder;
        public RectTransform leftBorder;
        public RectTransform rightBorder;

        [Header("Load Map Widgets")]
        public RawImage loadPreviewImage;
        public Text loadMapName;
        public Text loadMapAuthor;
        public Text loadMapDescription;

        [Header("Settings Widgets")]
        public Toggle simpleMode;
        public Toggle advancedMode;

        [Header("Simple Options Widgets")]
        public Toggle viewButton;
        public Toggle editButton;
        public Toggle deleteButton;

        [Header("Advanced Options Widgets")]
        public Toggle view;
        public Toggle move;
        public Toggle rotate;
        public Toggle delete;

        /// <summary>
        /// Unmodified color blocks captured in Start. Update restores these whenever a mode is not
        /// active, so they must hold the look from before any highlighting.
        /// </summary>
        protected ColorBlock viewButtonColorBlock;
        protected ColorBlock editButtonColorBlock;
        protected ColorBlock deleteButtonColorBlock;

        protected ColorBlock viewColorBlock;
        protected ColorBlock moveColorBlock;
        protected ColorBlock rotateColorBlock;
        protected ColorBlock deleteColorBlock;

        /// <summary>
        /// Scratch copy reused by Update. Because ColorBlock is a struct, changing its normalColor
        /// never alters the stored originals it was copied from.
        /// </summary>
        protected ColorBlock selectedColorBlock;

        /// <summary>
        /// Map chosen in the load panel. An empty string means nothing is pending, and LoadMap
        /// resets it to empty after each load.
        /// </summary>
        protected string selectedMapName = "";
        /// <summary>
        /// True between SetMapPreviewImage and the capture callback, and cleared by
        /// ToggleSettingsPanel. While it is true, Space in Update takes the screenshot.
        /// </summary>
        protected bool isTakingMapPreview;
        /// <summary>
        /// Attributes of the map being edited. They are replaced on new map and on load, and
        /// SaveMap fills in the name and size before saving.
        /// </summary>
        protected MapAttributes currentMapAttributes;


        // Use this for initialization
        protected virtual void Start () {
            // Opening the settings panel first disables every other panel, so the editor starts on
            // settings.
            Settings();
            currentMapAttributes = new MapAttributes();
            
            // The colors are read here, before Update first runs, so the originals are kept before
            // any highlight is applied.
            viewButtonColorBlock = viewButton.colors;
            editButtonColorBlock = editButton.colors;
            deleteButtonColorBlock = deleteButton.colors;

            viewColorBlock = view.colors;
            moveColorBlock = move.colors;
            rotateColorBlock = rotate.colors;
            deleteColorBlock = delete.colors;

            
            // Gives UI selection to the settings toggle that matches the editor's current
            // placement method. If the method is neither Simple nor Advanced, neither toggle is
            // selected.
            if (Singleton<SnappyMapEditor>.Instance.GetPlacementMethod() == SnappyMapEditor.PlacementMethod.Simple) {
                simpleMode.Select();
            } else if (Singleton<SnappyMapEditor>.Instance.GetPlacementMethod() == SnappyMapEditor.PlacementMethod.Advanced) {
                advancedMode.Select();
            }
        }


        protected virtual void OnEnable() {

            // Every handler added here is removed in OnDisable. The InputManager events are
            // static, so the two lists must stay matched or a disabled manager would keep
            // receiving input.
            InputManager.settingsMenuToggleEvent += ToggleSettingsPanel;
            InputManager.viewModeEvent += HandleViewModeEvent;
            InputManager.editModeEvent += HandleEditModeEvent;
            InputManager.deleteModeEvent += HandleDeleteModeEvent;

            InputManager.moveModeEvent += HandleMoveModeEvent;
            InputManager.rotateModeEvent += HandleRotateModeEvent;
            
            InputManager.focusOnObjectEvent += HandleFocusOnObjectEvent;
            
        }

        protected virtual void OnDisable() {

            InputManager.settingsMenuToggleEvent -= ToggleSettingsPanel;
            InputManager.viewModeEvent -= HandleViewModeEvent;
            InputManager.editModeEvent -= HandleEditModeEvent;
            InputManager.deleteModeEvent -= HandleDeleteModeEvent;

            InputManager.moveModeEvent -= HandleMoveModeEvent;
            InputManager.rotateModeEvent -= HandleRotateModeEvent;

            InputManager.focusOnObjectEvent -= HandleFocusOnObjectEvent;
            
        }


        // Update is called once per frame
        protected virtual void Update () {

            // keeps the size inputs and sliders of the new map panel in sync
            if (newMapPanel.activeInHierarchy) {
                // While a size field has focus, its typed value drives the slider; otherwise the
                // slider drives the text. For example, with limits of 10 and 100, typing 250 moves
                // the slider to 100, and once focus leaves, the field is rewritten to "100". Text
                // that does not parse as an int leaves the slider unchanged.
                if (widthValueLabel.isFocused) {
                    int width;
                    if (int.TryParse(widthValueLabel.text, out width)) {
                        widthSlider.value = Mathf.Clamp(width, Singleton<SnappyMapEditor>.Instance.mapMinSize, Singleton<SnappyMapEditor>.Instance.mapMaxSize);
                    }
                }
                else {
                    widthValueLabel.text = ((int)widthSlider.value).ToString();
                }
                if (heightValueLabel.isFocused) {
                    int height;
                    if (int.TryParse(heightValueLabel.text, out height)) {
                        heightSlider.value = Mathf.Clamp(height, Singleton<SnappyMapEditor>.Instance.mapMinSize, Singleton<SnappyMapEditor>.Instance.mapMaxSize);
                    }
                }
                else {
                    heightValueLabel.text = ((int)heightSlider.value).ToString();
                }
            }


            // handles the seleceted color for the simple options panel
            if (optionsPanelSimple.activeInHierarchy) {

    			// Each toggle whose mode matches the controller state gets a copy of its own
    			// colors with normalColor replaced by highlightedColor, so the active mode looks
    			// highlighted even when not hovered. Every other toggle gets its original colors
    			// back. Editing and placing both light up the edit button.
    			if (Singleton<SnappyMapEditor>.Instance.simpleObjectPlacementController.GetState() == SimpleObjectPlacementController.State.viewing) {
                    selectedColorBlock = viewButtonColorBlock;
                    selectedColorBlock.normalColor = viewButtonColorBlock.highlightedColor;
                    viewButton.colors = selectedColorBlock;
    			} else {
                    viewButton.colors = viewButtonColorBlock;
                }
				if (Singleton<SnappyMapEditor>.Instance.simpleObjectPlacementController.GetState() == SimpleObjectPlacementController.State.deleting) {
                    selectedColorBlock = deleteButtonColorBlock;
                    selectedColorBlock.normalColor = deleteButtonColorBlock.highlightedColor;
                    deleteButton.colors = selectedColorBlock;
    			} else {
                    deleteButton.colors = deleteButtonColorBlock;
                }
                if (Singleton<SnappyMapEditor>.Instance.simpleObjectPlacementController.GetState() == SimpleObjectPlacementController.State.editing || Singleton<SnappyMapEditor>.Instance.simpleObjectPlacementController.GetState() == SimpleObjectPlacementController.State.placing) {
                    selectedColorBlock = editButtonColorBlock;
                    selectedColorBlock.normalColor = editButtonColorBlock.highlightedColor;
                    editButton.colors = selectedColorBlock;
    			} else {
                    editButton.colors = editButtonColorBlock;
                }
    		}


            // handles the seleceted color for the advanced options panel
    		if (optionsPanelAdvanced.activeInHierarchy) {

    			// The same highlighting applies for the advanced controller, with four toggles and
    			// one state each.
    			if (Singleton<SnappyMapEditor>.Instance.advancedObjectPlacementController.GetState() == AdvancedObjectPlacementController.State.viewing) {
                    selectedColorBlock = viewColorBlock;
                    selectedColorBlock.normalColor = viewColorBlock.highlightedColor;
                    view.colors = selectedColorBlock;
    			} else {
                    view.colors = viewColorBlock;
                }
				if (Singleton<SnappyMapEditor>.Instance.advancedObjectPlacementController.GetState() == AdvancedObjectPlacementController.State.deleting) {
                    selectedColorBlock = deleteColorBlock;
                    selectedColorBlock.normalColor = deleteColorBlock.highlightedColor;
                    delete.colors = selectedColorBlock;
    			} else {
                    delete.colors = deleteColorBlock;
                }
				if (Singleton<SnappyMapEditor>.Instance.advancedObjectPlacementController.GetState() == AdvancedObjectPlacementController.State.moving) {
                    selectedColorBlock = moveColorBlock;
                    selectedColorBlock.normalColor = moveColorBlock.highlightedColor;
                    move.colors = selectedColorBlock;
    			} else {
                    move.colors = moveColorBlock;
                }
				if (Singleton<SnappyMapEditor>.Instance.advancedObjectPlacementController.GetState() == AdvancedObjectPlacementController.State.rotating) {
                    selectedColorBlock = rotateColorBlock;
                    selectedColorBlock.normalColor = rotateColorBlock.highlightedColor;
                    rotate.colors = selectedColorBlock;
    			} else {
                    rotate.colors = rotateColorBlock;
                }
                
			}

            

            // handles map preview image screen shot event
            if (Input.GetKeyDown(KeyCode.Space) && isTakingMapPreview) {
                Debug.Log("Map Preview Image Set!");
                mapPreviewImagePanel.SetActive(false);
                Singleton<SnappyMapEditor>.Instance.mapManager.TakeMapPreviewImage(AssignMapPreviewImage);
            }
            
        }
        


        /// <summary>
        /// Hides every panel and the settings button. controlsPanel is not touched here and is only
        /// shown or hidden by ShowControls and HideControls.
        /// </summary>
        protected virtual void DisableAllPanels() {
            objectsPanel.SetActive(false);
            prefabGroupsPanel.SetActive(false);
            optionsPanelSimple.SetActive(false);
            optionsPanelAdvanced.SetActive(false);
            settingsPanel.SetActive(false);
            saveMapPanel.SetActive(false);
            loadMapPanel.SetActive(false);
            newMapPanel.SetActive(false);
            mapPreviewImagePanel.SetActive(false);
            settingsButton.SetActive(false);
		}


        protected virtual void EnableDefaultPanels() {
            objectsPanel.SetActive(true);
            // Any placement method other than Simple gets the advanced options panel.
            if (Singleton<SnappyMapEditor>.Instance.GetPlacementMethod() == SnappyMapEditor.PlacementMethod.Simple) {
                optionsPanelSimple.SetActive(true);
            } else {
                optionsPanelAdvanced.SetActive(true);
            }
            settingsButton.SetActive(true);
        }


        protected virtual void HandleViewModeEvent(InputManager.ButtonStatus status) {
            // The mode handlers react only to the down status, so each press changes the mode
            // once.
            if (status == InputManager.ButtonStatus.Down) {
                ViewMode();
            }
        }

        protected virtual void HandleEditModeEvent(InputManager.ButtonStatus status) {
            if(status == InputManager.ButtonStatus.Down) {
                EditMode();
            }
        }

        protected virtual void HandleDeleteModeEvent(InputManager.ButtonStatus status) {
            if(status == InputManager.ButtonStatus.Down) {
                DeleteMode();
            }
        }

        protected virtual void HandleMoveModeEvent(InputManager.ButtonStatus status) {
            if(status == InputManager.ButtonStatus.Down) {
                MoveMode();
            }
        }

        protected virtual void HandleRotateModeEvent(InputManager.ButtonStatus status) {
            if(status == InputManager.ButtonStatus.Down) {
                RotateMode();
            }
        }

        protected virtual void HandleFocusOnObjectEvent(InputManager.ButtonStatus status) {

            // Only the advanced controller is asked for a current object. The camera is moved only
            // when that controller has one.
            if (Singleton<SnappyMapEditor>.Instance.GetPlacementMethod() == SnappyMapEditor.PlacementMethod.Advanced) {
                if (Singleton<SnappyMapEditor>.Instance.advancedObjectPlacementController.GetCurrentObject() != null) {
                    Singleton<MapEditorCamera>.Instance.LookAt(Singleton<SnappyMapEditor>.Instance.advancedObjectPlacementController.GetCurrentObject().transform.position);
                }
            }

        }

        /// <summary>
        /// If delete mode is active, turn it off, then place mode is on
        /// If neither are active, place mode is on.
        /// </summary>
        public virtual void HandleObjectSelection(string objectName) {
            // Sets the controller's state first (placing for Simple, moving for Advanced) and then
            // asks it to create the named object. Nothing happens for any other placement method.
            if(Singleton<SnappyMapEditor>.Instance.GetPlacementMethod() == SnappyMapEditor.PlacementMethod.Simple) {
                Singleton<SnappyMapEditor>.Instance.simpleObjectPlacementController.SetState(SimpleObjectPlacementController.State.placing);
                Singleton<SnappyMapEditor>.Instance.simpleObjectPlacementController.CreateObject(objectName);
            } else if(Singleton<SnappyMapEditor>.Instance.GetPlacementMethod() == SnappyMapEditor.PlacementMethod.Advanced) {   
                Singleton<SnappyMapEditor>.Instance.advancedObjectPlacementController.SetState(AdvancedObjectPlacementController.State.moving);
                Singleton<SnappyMapEditor>.Instance.advancedObjectPlacementController.CreateObject(objectName);
            }
        }

        public virtual void ViewMode() {
            if(Singleton<SnappyMapEditor>.Instance.GetPlacementMethod() == SnappyMapEditor.PlacementMethod.Simple) {
                Singleton<SnappyMapEditor>.Instance.simpleObjectPlacementController.SetState(SimpleObjectPlacementController.State.viewing);
            } else if(Singleton<SnappyMapEditor>.Instance.GetPlacementMethod() == SnappyMapEditor.PlacementMethod.Advanced) {   
                Singleton<SnappyMapEditor>.Instance.advancedObjectPlacementController.SetState(AdvancedObjectPlacementController.State.viewing);
            }
        }

        public virtual void EditMode() {
            // Always goes to the simple controller, whatever the placement method is.
            Singleton<SnappyMapEditor>.Instance.simpleObjectPlacementController.SetState(SimpleObjectPlacementController.State.editing);
        }

        public virtual void DeleteMode() {
            if(Singleton<SnappyMapEditor>.Instance.GetPlacementMethod() == SnappyMapEditor.PlacementMethod.Simple) {
                Singleton<SnappyMapEditor>.Instance.simpleObjectPlacementController.SetState(SimpleObjectPlacementController.State.deleting);
            } else if(Singleton<SnappyMapEditor>.Instance.GetPlacementMethod() == SnappyMapEditor.PlacementMethod.Advanced) {   
                Singleton<SnappyMapEditor>.Instance.advancedObjectPlacementController.SetState(AdvancedObjectPlacementController.State.deleting);
            }
        }

        public virtual void MoveMode() {
            // MoveMode and RotateMode always go to the advanced controller, whatever the placement
            // method is.
            Singleton<SnappyMapEditor>.Instance.advancedObjectPlacementController.SetState(AdvancedObjectPlacementController.State.moving);
        }

        public virtual void RotateMode() {
            Singleton<SnappyMapEditor>.Instance.advancedObjectPlacementController.SetState(AdvancedObjectPlacementController.State.rotating);
        }

        public virtual void SwitchToSimpleMode() {
            Singleton<SnappyMapEditor>.Instance.SetPlacementMethod(SnappyMapEditor.PlacementMethod.Simple);
        }

        public virtual void SwitchToAdvancedMode() {
            Singleton<SnappyMapEditor>.Instance.SetPlacementMethod(SnappyMapEditor.PlacementMethod.Advanced);
        }


        public virtual void PrefabGroupsPanel() {
            // Switching to viewing before a menu panel opens keeps the controller out of placing,
            // moving or deleting while the menu is up. The other panel openers below do the same.
            ViewMode();
            DisableAllPanels();
            prefabGroupsPanel.SetActive(true);
        }

        public virtual void CancelPrefabGroup() {
            DisableAllPanels();
            EnableDefaultPanels();
        }

        public virtual void ConfirmPrefabGroup() {
            DisableAllPanels();
            EnableDefaultPanels();
        }


        public virtual void NewMapPanel() {
            ViewMode();
            DisableAllPanels();

            // Slider bounds are refreshed from the editor each time the panel opens, so the slider
            // range matches the clamp that Update applies to typed values.
            widthSlider.minValue = Singleton<SnappyMapEditor>.Instance.mapMinSize;
            widthSlider.maxValue = Singleton<SnappyMapEditor>.Instance.mapMaxSize;

            heightSlider.minValue = Singleton<SnappyMapEditor>.Instance.mapMinSize;
            heightSlider.maxValue = Singleton<SnappyMapEditor>.Instance.mapMaxSize;

            newMapPanel.SetActive(true);
        }

        public virtual void SaveMapPanel() {
            // Prefills the name only when the current map already has one. The invalid-map label
            // and the button state are reset because a failed SaveMap hides the button and shows
            // the label.
            if(currentMapAttributes.mapName != "") {
                mapNameInput.text = currentMapAttributes.mapName;
            }
            invalidMapLabel.enabled = false;
            saveMapButton.interactable = true;
            ViewMode();
            DisableAllPanels();
            saveMapPanel.SetActive(true);
        }

        public virtual void LoadMapPanel() {
            ViewMode();
            DisableAllPanels();
            loadMapPanel.SetActive(true);
        }


        public virtual void CreateNewMap() {
            // The grid size is set before UseGridSizeForBounds so the camera bounds come from the
            // new width and height, both taken as the slider values truncated to int.
            Singleton<Grid>.Instance.SetGridSize((int)widthSlider.value, (int)heightSlider.value);
            Singleton<Grid>.Instance.ShowGrid();
            Singleton<SnappyMapEditor>.Instance.mapManager.ClearMap();
            Singleton<MapEditorCamera>.Instance.UseGridSizeForBounds();

            // Fresh attributes, so the next save panel does not prefill the previous map's name.
            currentMapAttributes = new MapAttributes();

            DisableAllPanels();
            EnableDefaultPanels();
        }

        public virtual void CancelNewMap() {
            // Returns to the settings panel, not to the default editing panels.
            newMapPanel.SetActive(false);
            settingsPanel.SetActive(true);
        }

        public virtual void SaveMap() {
            // Returns without any feedback when the name, author or description is empty or no
            // preview texture is set.
            if (mapNameInput.text == "" || 
                mapAuthorInput.text == "" || 
                mapDescriptionInput.text == "" || 
                savePreviewImage.texture == null) {
                return;
            }
            bool mapIsValid = Singleton<SnappyMapEditor>.Instance.mapManager.IsMapValid();
            if (mapIsValid) {
                // The map name and current grid size are copied into the attributes before the map
                // manager saves them.
                currentMapAttributes.mapName = mapNameInput.text;
                currentMapAttributes.mapSize = Singleton<Grid>.Instance.GetGridSize();
                Singleton<SnappyMapEditor>.Instance.mapManager.SaveMap(currentMapAttributes);

                DisableAllPanels();
                EnableDefaultPanels();
            } else {
                // Frames the first object the map manager reports as invalid, shows the invalid
                // label and disables saving until SaveMapPanel re-enables it.
                Singleton<MapEditorCamera>.Instance.LookAt(Singleton<SnappyMapEditor>.Instance.mapManager.GetInvalidObjects()[0].transform.position);
                invalidMapLabel.enabled = true;
                saveMapButton.interactable = false;
            }
        }
		
		public virtual void CancelSaveMap() {
			DisableAllPanels();
            EnableDefaultPanels();
		}


        public virtual void SetMapPreviewImage() {
            DisableAllPanels();
            mapPreviewImagePanel.SetActive(true);

            // handles resizing the white screen borders
            topBorder.sizeDelta = new Vector2(9000, (Screen.height/2) - (Singleton<SnappyMapEditor>.Instance.mapPreviewImageHeight/2));
            bottomBorder.sizeDelta = new Vector2(9000, (Screen.height/2) - (Singleton<SnappyMapEditor>.Instance.mapPreviewImageHeight/2));
            leftBorder.sizeDelta = new Vector2((Screen.width/2) - (Singleton<SnappyMapEditor>.Instance.mapPreviewImageWidth/2), 9000);
            rightBorder.sizeDelta = new Vector2((Screen.width/2) - (Singleton<SnappyMapEditor>.Instance.mapPreviewImageWidth/2), 9000);

            // Arms the Space capture in Update.
            isTakingMapPreview = true;
        }

        /// <summary>
        /// Shows the captured texture as the save panel's preview and reopens the panel.
        /// </summary>
        protected virtual void AssignMapPreviewImage(Texture2D tex) {
            savePreviewImage.texture = tex;
            SaveMapPanel();
            isTakingMapPreview = false;
        }

        public virtual void LoadMap() {
            // With no pending map name, nothing happens and the panel stays open.
            if( !selectedMapName.Equals("") ) {
                Singleton<SnappyMapEditor>.Instance.mapManager.ClearMap();
                // Loading reports back through OnMapLoaded. The attributes are read from the map
                // manager's entry right away, and the pending name is cleared so a later call does
                // not reload the same map.
                Singleton<SnappyMapEditor>.Instance.mapManager.LoadMap(selectedMapName, true, OnMapLoaded);
                currentMapAttributes = Singleton<SnappyMapEditor>.Instance.mapManager.GetMap(selectedMapName).GetMapAttributes();
                selectedMapName = "";

                DisableAllPanels();
                EnableDefaultPanels();
            }
		}

        protected virtual void OnMapLoaded(bool success, string msg) {
            Debug.Log("Map loaded: " + success.ToString() + "   " + msg);
            // The grid and camera bounds are updated here, after the load reports back, rather
            // than in LoadMap.
            Singleton<Grid>.Instance.ShowGrid();
            Singleton<MapEditorCamera>.Instance.UseGridSizeForBounds();
        }

		public virtual void CancelLoadMap() {
			DisableAllPanels();
            EnableDefaultPanels();
		}

		public virtual void SelectMap(string mapName) {
            // Only the name label of the load panel is filled from the map's attributes.
            MapAttributes mapAttributes = Singleton<SnappyMapEditor>.Instance.mapManager.GetMap(mapName).GetMapAttributes();
            loadMapName.text = mapAttributes.mapName;
		}

		public virtual void ConfirmLoadMap(string mapName) {
			// Stores the choice and loads at once, so the selection never lingers in
			// selectedMapName.
			selectedMapName = mapName;
			LoadMap();
		}



        public virtual void Settings() {
            DisableAllPanels();
            settingsPanel.SetActive(true);
        }

		public virtual void MainMenu() {
			DisableAllPanels();
            // Leaves the editor scene for the named main menu scene after hiding all panels.
            Application.LoadLevel("SME_MainMenu");
		}

		public virtual void CancelSettings() {
			DisableAllPanels();
			EnableDefaultPanels();
		}

        public virtual void ToggleSettingsPanel(InputManager.ButtonStatus status) {
            // The preview capture is disarmed on every call, before the status is checked.
            isTakingMapPreview = false;

            if(status == InputManager.ButtonStatus.Down) {
                // A press closes the settings panel and restores the defaults if it is open;
                // otherwise it switches to viewing and shows settings alone.
                if(settingsPanel.activeInHierarchy) {
                    DisableAllPanels();
                    EnableDefaultPanels();
                } else {
                    ViewMode();
                    DisableAllPanels();
                    settingsPanel.SetActive(true);
                }
            }
        }


        public virtual void ShowControls() {
            controlsPanel.SetActive(true);
        }

        public virtual void HideControls() {
            controlsPanel.SetActive(false);
        }

	}
}
