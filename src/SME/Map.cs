/*
 * Holds one level's raw XML text together with its file paths and the MapAttributes parsed from
 * it. The constructor stores only the XML; the name and size come from attributes set later
 * through SetMapAttribues, which MapManager does after reading the MapInfo section.
 */
using UnityEngine;

namespace SME {
	public class Map {
		protected string XMLData;
		protected string relativePath;
		protected string absolutePath;
		protected MapAttributes attributes;

		public Map(string XMLData) {
			this.XMLData = XMLData;
		}

		public virtual string GetXMLData() {
			return XMLData;
		}

		public virtual Vector2 GetMapSize() {
			return attributes.mapSize;
		}

		public virtual string GetName() {
			return attributes.mapName;
		}

		public virtual string GetRelativePath() {
			return relativePath;
		}

		public virtual void SetRelativePath(string path) {
			this.relativePath = path;
		}

		public virtual string GetAbsolutePath() {
			return absolutePath;
		}

		public virtual void SetAbsolutePath(string path) {
			this.absolutePath = path;
		}

		public virtual MapAttributes GetMapAttributes() {
			return attributes;
		}

		public virtual void SetMapAttribues(MapAttributes ma) {
			attributes = ma;
		}

	}
}
