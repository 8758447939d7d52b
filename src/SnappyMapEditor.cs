/*
 * Central singleton for the grid map editor. It holds the paths, size limits, layer names and
 * prefab groups the editor uses, tracks whether the editor is in edit or play mode, and chooses
 * which of two object placement controllers is active. Awake points both map directories at an
 * Output folder under the persistent data path, and Start then applies the serialized placement
 * method. Mode and placement switches raise events so other components can react, while play
 * objects such as the example player poll IsInPlayMode every frame.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System;
using SME;

//Note: Map is used as shorthand for level. We use map instead of level to avoid confusion with objects' position (i.e. level as height), and to be closer to the older P2D SME.
public class SnappyMapEditor:Singleton<SnappyMapEditor>
{
	public string mapDirectoryBuild;
	
	public string mapDirectoryEditor = "Assets/MapEditor/SampleAssets/Resources/Maps";
	
	public string mapFileExtension = ".xml";
	public string resourcesDirectory = "Assets/MapEditor/SampleAssets/Resources";
	
	
	
	public int mapMaxSize = 500;
	public int mapMinSize;
	
	//Native size of preview images
	public int mapPreviewImageWidth = 512;
	public int mapPreviewImageHeight = 512;
	
	//When loading a map, this is the maximum amount of time to take up each frame.
	//If too large, will freeze up other processes, too small and loading map will be slow.
	public int loadingMaxFrameTime = 1000; //in milliseconds
	
	
	//Every string has to corerspond to a defined layer
	public string obstructionLayer = "SME_Obstruction";
	public string editingLayer = "SME_Editing";
	public string axisLayer = "SME_Axis";

	public List<PrefabGroup> prefabGroups;
	public PrefabGroup currentPrefabGroup;

	
	/// <summary>
	/// Raised after every mode switch call, even when the mode was already the requested one.
	/// </summary>
	public event System.Action OnModeChanged;
	
	public enum Mode
	{
		edit,
		play
	}
	
	public enum PlacementMethod
	{
		Simple,
		Advanced
	}
	
	//this serialized field shows up in the editor menu
	[SerializeField]
	PlacementMethod placementMethod;
	

	

	
	public MapManager mapManager;
	
	public PrefabManager prefabManager;

	
	
	public SimpleObjectPlacementController simpleObjectPlacementController;
	
	public AdvancedObjectPlacementController advancedObjectPlacementController;
	
	
	
	
	
	/// <summary>
	/// Starts as edit, the first enum value, until one of the switch methods is called.
	/// </summary>
	Mode currentMode;
	
	


	/// <summary>
	/// Builds the same path as Awake and overwrites both directory fields, replacing any inspector
	/// values; for a persistent data path P the result is P/Assets/Resources/levels/Output with the
	/// platform separator.
	/// </summary>
	public string GetmapDirectoryBuild()
	{
		string levelsPath = Path.Combine("Resources", "levels");
		levelsPath = Path.Combine("Assets", levelsPath);
		levelsPath = Path.Combine(levelsPath, "Output");
		mapDirectoryEditor = mapDirectoryBuild = Path.Combine(Application.persistentDataPath, levelsPath);
		return mapDirectoryBuild;
	}

	private void Awake()
	{
		string levelsPath = Path.Combine("Resources", "levels");
		levelsPath = Path.Combine("Assets", levelsPath);
		levelsPath = Path.Combine(levelsPath, "Output");
		mapDirectoryEditor = mapDirectoryBuild = Path.Combine(Application.persistentDataPath, levelsPath);
	}

	void Start()
	{
		// Applies the inspector's choice at startup, so only one placement controller is enabled
		// before the first Update.
		SetPlacementMethod(placementMethod);
	}



	public event System.Action OnSwitchPlacementMethod;
	
	//because it's virtual, you can override this in your own class that inherits SME
	public virtual void SetPlacementMethod(PlacementMethod pm)
	{
		placementMethod = pm;
		
		//force them to switch state before enabling/disabling
		simpleObjectPlacementController.SetState(SimpleObjectPlacementController.State.viewing);
		advancedObjectPlacementController.SetState(AdvancedObjectPlacementController.State.viewing);
		
		// A value other than Simple or Advanced enables neither controller, but the event below is
		// still raised.
		switch(pm)
		{
			case PlacementMethod.Simple:
				advancedObjectPlacementController.enabled = false;
				simpleObjectPlacementController.enabled = true;
				break;
				
			case PlacementMethod.Advanced:
				simpleObjectPlacementController.enabled = false;
				advancedObjectPlacementController.enabled = true;
				break;
		}
		
		if(OnSwitchPlacementMethod != null)
			OnSwitchPlacementMethod();
	}
	
	public PlacementMethod GetPlacementMethod()
	{
		return placementMethod;
	}
	
	public void SwitchToPlayMode()
	{
		currentMode = Mode.play;
		
		if(OnModeChanged != null)
			OnModeChanged();
	}
	
	public void SwitchToEditMode()
	{
		currentMode = Mode.edit;
		
		if(OnModeChanged != null)
			OnModeChanged();
	}
	
	public bool IsInEditMode()
	{
		if(currentMode == Mode.edit)
			return true;
		else
			return false;
	}
	
	public bool IsInPlayMode()
	{
		if(currentMode == Mode.play)
			return true;
		else
			return false;
	}
	
}
