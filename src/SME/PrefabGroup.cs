/*
 * Names a set of Resources paths that PrefabManager loads prefabs from. It also builds and splits
 * object names of the form group_name. Splitting happens at the first underscore, so a group name
 * containing one would split wrongly, while object names may contain underscores. For example,
 * 'Walls_Brick_01' gives group 'Walls' and name 'Brick_01'.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SME
{
	[Serializable]
	public class PrefabGroup
	{
		public string name;
		public List<string> paths;
		const string divider = "_";

		public PrefabGroup (string name)
		{
			this.name = name;
			paths = new List<string> ();
			// A new group starts with a single empty path entry.
			paths.Add ("");
		}

		public static string GetGameObjectNameWithPrefabGroup (PrefabGroup prefabGroup, GameObject obj)
		{
			return prefabGroup.name + divider + obj.name;
		}

		public static string GetGameObjectNameWithPrefabGroup (string prefabGroup, GameObject obj)
		{
			return prefabGroup + divider + obj.name;
		}

		public static string GetGameObjectNameWithPrefabGroup (PrefabGroup prefabGroup, string gameObjectName)
		{
			return prefabGroup.name + divider + gameObjectName;
		}

		public static string GetGameObjectNameWithPrefabGroup (string prefabGroup, string gameObjectName)
		{
			return prefabGroup + divider + gameObjectName;
		}

		/// <summary>
		/// Returns null when the name has no divider, meaning the object carries no group prefix.
		/// </summary>
		public static string GetPrefabGroupFromGameObject (GameObject obj)
		{
			if (obj.name.IndexOf (divider) == -1)
				return null;
			return obj.name.Substring (0, obj.name.IndexOf (divider));
		}

		public static string GetPrefabGroupFromGameObject (string gameObjectName)
		{
			if (gameObjectName.IndexOf (divider) == -1)
				return null;
			return gameObjectName.Substring (0, gameObjectName.IndexOf (divider));
		}

		/// <summary>
		/// Without a divider, the whole name is returned unchanged.
		/// </summary>
		public static string GetGameObjectNameWithoutPrefabGroup (GameObject obj)
		{
			if (obj.name.Contains (divider))
				return obj.name.Substring (obj.name.IndexOf (divider) + 1);
			return obj.name;
		}

		public static string GetGameObjectNameWithoutPrefabGroup (string gameObjectName)
		{
			if (gameObjectName.Contains (divider)) {
				return gameObjectName.Substring (gameObjectName.IndexOf (divider) + 1);
			}
			return gameObjectName;
		}
	}
}
