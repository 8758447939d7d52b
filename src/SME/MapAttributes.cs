/*
 * Serializable map name and size, plus a helper that encodes a texture as Base64 PNG text.
 */
using System;
using UnityEngine;

namespace SME
{
	[Serializable]
	public class MapAttributes
	{

		public string mapName = "";
		public Vector2 mapSize = Vector2.one;

		public static string ConvertImageToString (Texture2D tex)
		{
			return Convert.ToBase64String (tex.EncodeToPNG ());
		}
	}
}
