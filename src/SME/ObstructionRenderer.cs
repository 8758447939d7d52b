/*
 * Draws a see-through box around an obstruction. On wake it asks the editor singleton whether the
 * game is in edit mode or play mode. If the flag for that mode is set, it builds a child cube
 * scaled to the Obstruction's dimensions. The cube is centred on this object, has its collider
 * removed so it adds no physics, and uses a transparent material tinted with rendererColor.
 */
using UnityEngine;

namespace SME
{
	[RequireComponent (typeof (Obstruction))]
	public class ObstructionRenderer : MonoBehaviour
	{
		public bool isActiveInEditMode = true;
		public bool isActiveInPlayMode;

		/// <summary>
		/// An alpha of 0.5 makes the box half see-through under the transparent shader.
		/// </summary>
		public Color rendererColor = new Color(1, 1, 1, 0.5f);

		GameObject cube;

		// Use this for initialization
		void Awake()
		{
			// create the renderer if we are in edit mode and
			// this renderer is suppose to be active in edit mode
			if(Singleton<SnappyMapEditor>.Instance.IsInEditMode())
			{
				if (isActiveInEditMode)
				{
					CreateRenderer();
				}
				else
				{
					if(cube != null)
					{
						Destroy(cube);
					}
				}
			}
			else if (Singleton<SnappyMapEditor>.Instance.IsInPlayMode())
			{
				// create the renderer if we are in play mode and
				// this renderer is suppose to be active in play mode
				if(isActiveInPlayMode)
				{
					CreateRenderer();
				}
				else
				{
					if(cube != null)
					{
						Destroy(cube);
					}
				}
			}
		}

		void CreateRenderer()
		{
			// Returns early so a second call never stacks another cube on top of the first.
			if(cube != null)
			{
				return;
			}

			// create a cube
			cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			cube.transform.parent = transform;
			cube.transform.localPosition = Vector3.zero;

			// remove the box collider in the cube
			Destroy(cube.GetComponent<BoxCollider>());

			// set the material of this cube
			cube.GetComponent<Renderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
			cube.GetComponent<Renderer>().material.color = rendererColor;

			// adjust the object localscale depending on the cube dimensions
			cube.transform.localScale = GetComponent<Obstruction>().GetDimensions();
		}
	}
}
