/*
 * Keeps the list of saved levels and moves levels between disk and the scene. LoadMaps rebuilds a
 * name-keyed dictionary from every matching file in the build map directory, registering each one
 * through MapAttributesLoaded. LoadMap rereads that list and starts LoadMapObjects, which resizes
 * the Grid and instantiates saved prefabs under the shared MapRoot. SaveMapToXML writes MapRoot's
 * children back out, so objects outside MapRoot are neither saved nor cleared.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using System.Globalization;
using UnityEngine;
using System.Collections;

namespace SME {
	/// <summary>
	/// ExecuteInEditMode makes Start run outside Play mode too, so the grid is also created in the
	/// editor, while maps are only loaded when Application.isPlaying is true.
	/// </summary>
	[ExecuteInEditMode]
	public class MapManager : MonoBehaviour {
		[Tooltip("Loads maps from the resources.assets file post build.  This should be checked for editor testing.")]
		public bool loadMapsFromResourcesAssets = true;
		public bool loadMapsFromBuildDirectory = true;
		public GameObject gridPrefab;

		private Dictionary<string, Map> maps;
		protected GameObject gridInstance;
		/// <summary>
		/// This is the parent of every placed level object; saving, clearing and loading all reach
		/// it through GetMapRoot.
		/// </summary>
		private GameObject mapRoot;

		//Will show up as this object when attempting to load a prefab that is missing from the prefab catalog.
		public GameObject missingPrefabGo;

		protected virtual void Start() {
			if (gridPrefab != null && Grid.Instance == null) {
				gridInstance = gridPrefab.Instantiate(Vector3.zero, Quaternion.identity);
				gridInstance.transform.parent = transform;
				gridInstance.GetComponent<Grid>().HideGrid();
			}
			if (Application.isPlaying) {
				LoadMaps();
			}
		}

		/// <summary>
		/// With the default argument, each call rereads the disk into a fresh dictionary, so a
		/// dictionary returned earlier no longer reflects later loads.
		/// </summary>
		public Dictionary<string, Map> GetMaps(bool reloadFromDisk = true) {
			if (reloadFromDisk) {
				LoadMaps();
			}
			return maps;
		}

		public Map GetMap(string mapName) {
			if (maps.ContainsKey(mapName)) {
				return maps[mapName];
			}
			return null;
		}

		/// <summary>
		/// A map is valid when no PlacementObstruction in the scene has canBuild false; a scene
		/// with none counts as valid.
		/// </summary>
		public virtual bool IsMapValid() {
			foreach (PlacementObstruction po in GameObject.FindObjectsOfType<PlacementObstruction>()) {
				if (po.canBuild != true) {
					return false;
				}
			}
			return true;
		}

		public virtual GameObject[] GetInvalidObjects() {
			List<GameObject> list = new List<GameObject>();
			foreach (PlacementObstruction po in GameObject.FindObjectsOfType<PlacementObstruction>()) {
				if (po.canBuild != true) {
					list.Add(po.gameObject);
				}
			}
			return list.ToArray();
		}

		protected virtual void LoadMaps() {
			maps = new Dictionary<string, Map>();
			if (loadMapsFromBuildDirectory) {
				LoadMapsFromBuildDirectory();
			}
		}

		protected virtual void LoadMapsFromResources() {
		}

		public virtual void LoadMapsFromBuildDirectory() {
			maps.Clear();
			DirectoryInfo mapsDirectory = new DirectoryInfo(SnappyMapEditor.Instance.GetmapDirectoryBuild());
			// A missing directory leaves the map list empty rather than throwing.
			if (!mapsDirectory.Exists) {
				return;
			}

			foreach (FileInfo file in mapsDirectory.GetFiles()) {
				// FileInfo.Extension keeps its leading dot and is lowercased here, so
				// mapFileExtension must be lowercase and include the dot to match.
				if (file.Extension.ToLower().Equals(SnappyMapEditor.Instance.mapFileExtension)) {
					using (StreamReader reader = file.OpenText()) {
						string mapXmlString = reader.ReadToEnd();
						reader.Close();
						Map m = new Map(mapXmlString);
						// The file name, extension included, is passed as the map's name.
						// LoadMapAttributes calls MapAttributesLoaded synchronously, so each map
						// is registered before the next file is read.
						LoadMapAttributes(m, file.Name, MapAttributesLoaded, MapAttributesLoadError);
					}
				}
			}
		}

		protected virtual void MapAttributesLoaded(Map m) {
			// When two files yield the same name, the first one read is kept and later ones are
			// skipped with a warning.
			if(maps.ContainsKey(m.GetName())) {
				Debug.LogWarning("Map: " + m.GetName() + " will not be loaded because a map already exists with the same name");
				return;
			}
			maps.Add(m.GetName(), m);
		}

		protected virtual void MapAttributesLoadError(string errorMsg) {
			Debug.LogError(errorMsg);
		}

		public virtual void SaveMap(MapAttributes attributes) {
			Debug.Log("Saving map: " + attributes.mapName);
			SaveMapToXML(attributes);
		}

		/// <summary>
		/// Unity's overloaded null check is also true for a destroyed object, so a destroyed root
		/// is replaced by a new, empty MapRoot.
		/// </summary>
		public GameObject GetMapRoot() {
			if (mapRoot == null) {
				mapRoot = new GameObject("MapRoot");
			}
			return mapRoot;
		}

		public virtual void LoadMap(string mapName, bool useLoadBalancing = false, Action<bool, string> mapLoadedCallback = null) {
			// TryGetValue below overwrites this placeholder and sets it to null when the name is
			// missing.
			Map m = new Map(null);//create a dummy map

			if(maps == null) {
				Debug.Log("maps == null : " + SnappyMapEditor.Instance.GetmapDirectoryBuild());
				LoadMaps();
			}
			LoadMaps();
			if (maps.TryGetValue(mapName, out m)) {
				Debug.Log("Loading map: " + mapName + "  " + m.GetName() + "...");
			} else {
				Debug.LogError("Unable to load map: " + mapName);
				if (mapLoadedCallback != null) {
					mapLoadedCallback(false, "Unable to find map with name: " + mapName);
				}
				return;
			}

			// Loading finishes in the coroutine, so LoadMap returns before any object exists.
			// Success or failure reaches the caller only through mapLoadedCallback.
			StartCoroutine(LoadMapObjects(m, useLoadBalancing, mapLoadedCallback));
		}

		public void ClearMap() {
			// Destroy is deferred to the end of the frame, so childCount does not shrink during
			// the loop and every index is visited. The children remain present until then.
			for (int i = 0; i < GetMapRoot().transform.childCount; i++) {
				GameObject.Destroy(GetMapRoot().transform.GetChild(i).gameObject);
			}
		}

		public virtual void TakeMapPreviewImage(Action<Texture2D> textureCallback) {

			Texture2D tex = new Texture2D(SnappyMapEditor.Instance.mapPreviewImageWidth, SnappyMapEditor.Instance.mapPreviewImageHeight);
			StartCoroutine(TakeScreenshotCoroutine(textureCallback, tex));
		}

		protected virtual IEnumerator TakeScreenshotCoroutine(Action<Texture2D> resultTexture, Texture2D tex) {
			// ReadPixels copies from the frame being rendered, so it waits until rendering for the
			// frame has finished.
			yield return new WaitForEndOfFrame();
			// The capture rectangle is centred: on a 1920×1080 screen with a 256×144 preview it
			// starts at (960−128, 540−72) = (832, 468).
			tex.ReadPixels(new Rect(Screen.width / 2 - SnappyMapEditor.Instance.mapPreviewImageWidth / 2, Screen.height / 2 - SnappyMapEditor.Instance.mapPreviewImageHeight / 2, SnappyMapEditor.Instance.mapPreviewImageWidth, SnappyMapEditor.Instance.mapPreviewImageHeight), 0, 0);
			tex.Apply();
			// Each pixel's alpha is forced to 1 so the preview is fully opaque, whatever alpha the
			// back buffer held. The second Apply uploads these changes.
			for (int x = 0; x < SnappyMapEditor.Instance.mapPreviewImageWidth; x++) {
				for (int y = 0; y < SnappyMapEditor.Instance.mapPreviewImageHeight; y++) {
					tex.SetPixel(x, y, new Color(tex.GetPixel(x, y).r, tex.GetPixel(x, y).g, tex.GetPixel(x, y).b, 1f));
				}
			}
			tex.Apply();

			//return texture
			resultTexture(tex);
		}

		/// <summary>
		/// Writes one Prefab element (Name, Pos X/Y/Z, Rot X/Y/Z) for each MapRoot child after the
		/// MapInfo block, overwriting any existing file with the same name.
		/// </summary>
		protected virtual void SaveMapToXML(MapAttributes attributes) {

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.NewLineOnAttributes = true;
			settings.Indent = true;
			XmlWriter writer;
			if (Application.isEditor) {
				// In the editor, the first six characters of mapDirectoryEditor are dropped before
				// it is appended to Application.dataPath, and the trimmed map name becomes the
				// file name.
				writer = XmlWriter.Create(Application.dataPath + SnappyMapEditor.Instance.mapDirectoryEditor.Substring(6) + "/" + attributes.mapName.Trim() + SnappyMapEditor.Instance.mapFileExtension, settings);
			}
			else {
				if (!Directory.Exists(SnappyMapEditor.Instance.GetmapDirectoryBuild())) { //be safe and create folder if it does not exist
					Directory.CreateDirectory(SnappyMapEditor.Instance.GetmapDirectoryBuild());
				}
				writer = XmlWriter.Create(SnappyMapEditor.Instance.GetmapDirectoryBuild() + "/" + attributes.mapName.Trim() + SnappyMapEditor.Instance.mapFileExtension, settings);
			}
			writer.WriteStartDocument();

			writer.WriteStartElement("Map");

			writer.WriteStartElement("MapInfo");
			writer.WriteStartElement("MapName");
			writer.WriteString(attributes.mapName.Trim());
			writer.WriteEndElement();
			writer.WriteStartElement("Size");
			writer.WriteStartElement("Width");
			// Width and Height must be whole numbers, because LoadMapAttributes reads them back
			// with int.Parse.
			writer.WriteValue(attributes.mapSize.x);
			writer.WriteEndElement();
			writer.WriteStartElement("Height");
			writer.WriteValue(attributes.mapSize.y);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteStartElement("PreviewImage");
			writer.WriteStartElement("Width");
			writer.WriteValue(SnappyMapEditor.Instance.mapPreviewImageWidth);
			writer.WriteEndElement();
			writer.WriteStartElement("Height");
			writer.WriteValue(SnappyMapEditor.Instance.mapPreviewImageHeight);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();

			writer.WriteStartElement("GameObjects");
			for (int i = 0; i < GetMapRoot().transform.childCount; i++) {
				GameObject nextLevelObject = GetMapRoot().transform.GetChild(i).gameObject;
				writer.WriteStartElement("Prefab");
				writer.WriteStartElement("Name");
				writer.WriteString(nextLevelObject.name);
				writer.WriteEndElement();
				writer.WriteStartElement("Pos");
				writer.WriteStartElement("X");
				writer.WriteValue(nextLevelObject.transform.position.x);
				writer.WriteEndElement();
				writer.WriteStartElement("Y");
				writer.WriteValue(nextLevelObject.transform.position.y);
				writer.WriteEndElement();
				writer.WriteStartElement("Z");
				writer.WriteValue(nextLevelObject.transform.position.z);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteStartElement("Rot");
				writer.WriteStartElement("X");
				// Rotations are cut to whole degrees of eulerAngles (0 to 360), so 89.7 is saved
				// as 89, while positions keep their float values.
				writer.WriteValue((int)nextLevelObject.transform.eulerAngles.x);
				writer.WriteEndElement();
				writer.WriteStartElement("Y");
				writer.WriteValue((int)nextLevelObject.transform.eulerAngles.y);
				writer.WriteEndElement();
				writer.WriteStartElement("Z");
				writer.WriteValue((int)nextLevelObject.transform.eulerAngles.z);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();

			}
			writer.WriteEndElement();//close GameObjects

			writer.WriteEndDocument();
			writer.Close();
		}

		/// <summary>
		/// Reads MapInfo/Size with int.Parse and stores it with the passed-in name, not the MapName
		/// element, then hands the map to success. A missing element or non-integer text throws.
		/// </summary>
		protected virtual void LoadMapAttributes(Map map, string name = null, Action<Map> success = null, Action<string> error = null) {
			XmlDocument xmlLevelSettings = new XmlDocument();
			xmlLevelSettings.LoadXml(map.GetXMLData());
			XmlNode rootNodeMapInfo = xmlLevelSettings.SelectSingleNode("Map/MapInfo");

			string mapName = name;

			XmlNode mapSizeNode = xmlLevelSettings.SelectSingleNode("Map/MapInfo/Size");
			Vector2 mapSize = new Vector2(int.Parse(mapSizeNode.SelectSingleNode("Width").InnerText), int.Parse(mapSizeNode.SelectSingleNode("Height").InnerText));

			XmlNode mapPreviewImageNode = xmlLevelSettings.SelectSingleNode("Map/MapInfo/PreviewImage");
			int mapPreviewImageWidth = int.Parse(mapPreviewImageNode.SelectSingleNode("Width").InnerText);
			int mapPreviewImageHeight = int.Parse(mapPreviewImageNode.SelectSingleNode("Height").InnerText);

			//create an attributes object from this data
			MapAttributes mapAttributes = new MapAttributes();
			mapAttributes.mapName = mapName;
			mapAttributes.mapSize = mapSize;
			map.SetMapAttribues(mapAttributes);
			success(map);
		}

		protected virtual IEnumerator LoadMapObjects(Map map, bool useLoadBalancing, Action<bool, string> mapLoadedCallback) {
			if (Grid.Instance != null) {
				Grid.Instance.SetGridSize((int)map.GetMapSize().x, (int)map.GetMapSize().y);
			}
			XmlDocument xmlLevelSettings = new XmlDocument();
			xmlLevelSettings.LoadXml(map.GetXMLData());
			XmlNodeList prefabNodeList = xmlLevelSettings.SelectNodes("Map/GameObjects/Prefab");

			bool error = false;
			float startTime = Time.realtimeSinceStartup;
			float currentLoadTime = Time.realtimeSinceStartup;
			foreach (XmlNode prefab in prefabNodeList) {
				// With load balancing, the loop yields once more than loadingMaxFrameTime
				// milliseconds have passed since the last yield: a value of 16 is checked against
				// 0.016 seconds, and the timer restarts after each yield.
				if (useLoadBalancing && Time.realtimeSinceStartup - currentLoadTime > ((float)SnappyMapEditor.Instance.loadingMaxFrameTime / 1000)) {
					yield return new WaitForEndOfFrame();
					currentLoadTime = Time.realtimeSinceStartup;
				}
				string name = prefab.SelectSingleNode("Name").InnerText;

				XmlNode position = prefab.SelectSingleNode("Pos");
				float posX;
				// A parse failure with a callback reports the object's name and stops the loop,
				// and the error flag then suppresses the success callback.
				if (!float.TryParse(position.SelectSingleNode("X").InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out posX)) {
					if (mapLoadedCallback != null) {
						mapLoadedCallback(false, "Invalid position value, " + name);
						error = true;
						break;
					}
				}

				float posY;
				if (!float.TryParse(position.SelectSingleNode("Y").InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out posY)) {
					if (mapLoadedCallback != null) {
						mapLoadedCallback(false, "Invalid position value, " + name);
						error = true;
						break;
					}
				}

				float posZ = 0;
				if (!float.TryParse(position.SelectSingleNode("Z").InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out posZ)) {
					if (mapLoadedCallback != null) {
						mapLoadedCallback(false, "Invalid position value, " + name);
						error = true;
						break;
					}
				}

				XmlNode rotation = prefab.SelectSingleNode("Rot");
				float rotX;
				if (!float.TryParse(rotation.SelectSingleNode("X").InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out rotX)) {
					if (mapLoadedCallback != null) {
						mapLoadedCallback(false, "Invalid rotation value, " + name);
						error = true;
						break;
					}
				}

				float rotY;
				if (!float.TryParse(rotation.SelectSingleNode("Y").InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out rotY)) {
					if (mapLoadedCallback != null) {
						mapLoadedCallback(false, "Invalid rotation value, " + name);
						error = true;
						break;
					}
				}

				float rotZ = 0;
				if (!float.TryParse(rotation.SelectSingleNode("Z").InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out rotZ)) {
					if (mapLoadedCallback != null) {
						mapLoadedCallback(false, "Invalid rotation value, " + name);
						error = true;
						break;
					}
				}

				// PrefabGroup splits the saved name into a group and a bare name to look up the
				// prefab. An unknown prefab is replaced by missingPrefabGo at the same position
				// and rotation.
				var loadedPrefab = SnappyMapEditor.Instance.prefabManager.GetMapEditorPrefab(PrefabGroup.GetPrefabGroupFromGameObject(name), PrefabGroup.GetGameObjectNameWithoutPrefabGroup(name));

				if (loadedPrefab == null) {
					Debug.Log("!Warning !!! : Missing prefab in the xml. Name :   " + name);
					loadedPrefab = missingPrefabGo;
				}

				GameObject go = loadedPrefab.Instantiate(new Vector3(posX, posY, posZ), new Vector3(rotX, rotY, rotZ));
				// The instance is renamed to its group-qualified name, so a later save writes a
				// name this loader can split again.
				go.name = PrefabGroup.GetGameObjectNameWithPrefabGroup(PrefabGroup.GetPrefabGroupFromGameObject(name), go.name);

				// Parenting under MapRoot is what makes the object part of the level for saving
				// and for ClearMap.
				go.transform.parent = GetMapRoot().transform;
			}
			if (mapLoadedCallback != null && !error) {
				mapLoadedCallback(true, "Load time " + (Time.realtimeSinceStartup - startTime) + " seconds");
			}
		}
	}
}
