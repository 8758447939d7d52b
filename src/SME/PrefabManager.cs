/*
 * Loads the prefabs listed by the editor's PrefabGroups from Resources into a cache keyed by group
 * name, then by prefab name. Lookups of prefabs, groups and preview icons are answered from it.
 * The cache is built in Start, or on the first GetMapEditorPrefab call if that comes earlier.
 * GetPrefabsInPrefabGroup reads the cache directly, so it relies on Start having run. When group
 * names repeat, or prefab names repeat within a group, the first one is kept and later ones are
 * skipped with a warning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SME
{
	public class PrefabManager : MonoBehaviour
	{
		public Texture2D missingIcon;
		protected Dictionary<string, Dictionary<string, GameObject>> mapEditorObjects;
		public static string previewImageFolderName = "PrefabIcons";

		protected virtual void Start ()
		{
			mapEditorObjects = GetMapEditorPrefabs ();
		}

		protected virtual Dictionary<string, Dictionary<string, GameObject>> GetMapEditorPrefabs ()
		{
			Dictionary<string, Dictionary<string, GameObject>> objs = new Dictionary<string, Dictionary<string, GameObject>> ();
			foreach (PrefabGroup pg in Singleton<SnappyMapEditor>.Instance.prefabGroups) {

				if (objs.ContainsKey (pg.name)) {	
					Debug.LogWarning ("PrefabGroup: " + pg.name + " will not be loaded since there is already a prefab group with that name");
					continue;
				} else {
					objs.Add (pg.name, new Dictionary<string, GameObject> ());
				}
				foreach (string path in pg.paths) {
					// Removing 'Resources/' lets paths be written with or without that prefix,
					// since Resources.LoadAll takes paths relative to a Resources folder.
					UnityEngine.Object[] gos = Resources.LoadAll (path.Replace ("Resources/", ""), typeof(GameObject));
					foreach (GameObject go in gos) {
						if (objs[pg.name].ContainsKey (go.name)) {
							Debug.LogWarning ("Prefab: " + go.name + " will not be loaded because another prefab with that name already exists in this prefab group");
						} else {
							objs[pg.name].Add (go.name, go);
						}
					}
				}

			}
			return objs;

		}

		public virtual GameObject GetMapEditorPrefab (string prefabGroup, string prefabName)
		{
			if (mapEditorObjects == null) {
				mapEditorObjects = GetMapEditorPrefabs ();
			}

			GameObject prefab;
			// An unknown group and an unknown prefab both return null.
			if (mapEditorObjects.ContainsKey (prefabGroup) && mapEditorObjects[prefabGroup].TryGetValue (prefabName, out prefab)) {
				return prefab;
			} 
			return null;
			}

		public virtual GameObject[] GetPrefabsInPrefabGroup (string prefabGroup)
		{
			List<GameObject> pg = new List<GameObject> ();
			if (mapEditorObjects.ContainsKey (prefabGroup)) {
				foreach (KeyValuePair<string, GameObject> kvp in mapEditorObjects[prefabGroup]) {
					pg.Add (kvp.Value);
				}

			}
			return pg.ToArray ();
		}

		public virtual PrefabGroup GetPrefabGroupByName (string name)
		{
			foreach (PrefabGroup pg in SnappyMapEditor.Instance.prefabGroups) {
				// A linear search that returns the first group with that name, the same one the
				// cache kept.
				if (pg.name.Equals (name))
					return pg;
			}
			return null;
		}

		public virtual string[] GetPrefabGroupNames ()
		{
			List<string> names = new List<string> ();
			foreach (PrefabGroup pg in SnappyMapEditor.Instance.prefabGroups) {
				names.Add (pg.name);
			}
			return names.ToArray ();
		}

		/// <summary>
		/// Looks for the icon in a PrefabIcons subfolder of the first path holding the prefab. For
		/// example, path 'Props' and name 'Crate' give 'Props/PrefabIcons/Crate'. A missing prefab
		/// or a missing icon gives missingIcon.
		/// </summary>
		public virtual Texture2D GetPrefabIcon (string prefabGroupName, string objName)
		{
			// Passing this check means the group name came from the same list, so
			// GetPrefabGroupByName below finds it.
			if (GetMapEditorPrefab (prefabGroupName, objName) == null) {
				return missingIcon;
			}
			PrefabGroup pg = GetPrefabGroupByName (prefabGroupName);
			string path;
			foreach (string p in pg.paths) {
				path = p.Replace ("Resources/", "");
				if (Resources.Load (path + "/" + objName) != null) {
					Texture2D obj = Resources.Load<Texture2D> (path + "/" + previewImageFolderName + "/" + objName);
					if (obj != null) {	
						return obj;
					} else {
						return missingIcon;
					}
				}
			}
			return missingIcon;
		}
	}
}
