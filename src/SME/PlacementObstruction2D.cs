using UnityEngine;
using System.Collections.Generic;

namespace SME
{
	[RequireComponent (typeof (Obstruction2D))]
	public class PlacementObstruction2D : MonoBehaviour
	{
		public bool allowClipping = false;
		public bool canBuild = true;

		private BoxCollider2D boxCollider;
		private Material canBuildMaterial;
		private GameObject canBuildCube;
		private bool deselected = false;
		private bool noTriggerEvents = true;
		private List<Collider2D> activeColliders;

		private Vector3 lastPosition = Vector3.zero;

		//Called when it is attached to an object as the component
		public void Initialize()
		{
			//Add a rigidbody if one does not exist
			if(GetComponent<Rigidbody2D>() == null)
			{
				gameObject.AddComponent(typeof(Rigidbody2D));
			}

			//Set some needed properties in the rigidbody
			GetComponent<Rigidbody2D>().isKinematic = true;
			GetComponent<Rigidbody2D>().fixedAngle = true;
	
			//Get the boxcollider and make it a trigger collider
			boxCollider = GetComponent<BoxCollider2D>();
			boxCollider.isTrigger = true;
			boxCollider.size -= new Vector2((float)0.1, (float)0.1);

			//Create the material for the material so it can go from
			//being green/dark-green and red/dark-red
			canBuildMaterial = new Material(Shader.Find("Transparent/Diffuse"));
			ShowValidColor();

			//Create the cube that will hold the new material
			canBuildCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			canBuildCube.transform.parent = this.transform;
			Destroy(canBuildCube.GetComponent<BoxCollider>());
			canBuildCube.transform.localScale = new Vector3(boxCollider.size.x, boxCollider.size.y, (float)0.1) + new Vector3((float)0.1, (float)0.1, (float)0.1);
			canBuildCube.GetComponent<Renderer>().material = canBuildMaterial;

			//Disable all colliders so that the ones that are clipping can be detected
			foreach(Collider2D col in GetComponentsInChildren<Collider2D>())
			{
				if(col.gameObject.layer != LayerMask.NameToLayer(SnappyMapEditor.Instance.axisLayer))
				{
					col.enabled = false;
				}
			}

			//Being the placement phase, there should be no forces being applied to any rigidbodies
			foreach(Rigidbody2D rig in GetComponentsInChildren<Rigidbody2D>())
			{
				rig.isKinematic = true;
			}
			boxCollider.enabled = true;

			//Populate the list
			activeColliders = new List<Collider2D>();
		}

		void Update()
		{
			//Update the position and rotation of the cube to match
			//the location and rotation of the colliders
			canBuildCube.transform.localPosition = Vector3.zero;
			canBuildCube.transform.localRotation = Quaternion.identity;

			//Check to see if the position has changed
			if(Vector3.Distance(lastPosition, transform.position) > 0.01f)
			{
				PositionChanged();
				lastPosition = transform.position;
			}

			//Remove any null values from the list (this could happen if an object specifically is destroyed)
			activeColliders.RemoveAll(item => item == null);

			//Get ready to build if there are no collisions currently happening
			//and the object is contained within the grid
			if(IsContainedInGrid() && activeColliders.Count == 0 && canBuild == false)
			{
				canBuild = true;
				HideCube();
			}
		}

		//This is called when the objet has been moved
		private void PositionChanged()
		{
			//If the object is egregiously placed outside of the grid, then
			//it cannot be built, nor should it listen for triggers.  Also, it should be
			//shown in the invalid color
			if(IsContainedInGrid() == false)
			{
				canBuild = false;
				ShowInvalidColor();
				noTriggerEvents = true;
				return;
			}

			//If clipping is allowed, then once the position has changed, there should
			//be no way to be in an invalid position at this point
			if(allowClipping == true)
			{
				canBuild = true;
				ShowValidColor();
				return;
			}

			//If there has been no trigger events since the position changed, then
			//we are guaranteed that nothing is overlapping
			if(noTriggerEvents == true)
			{
				canBuild = true;
				ShowValidColor();
			}
		}

		public virtual void Select()
		{
			deselected = false;
			ShowCube();
		}

		public virtual void Deselect()
		{
			//Revert to the original position
			transform.position = lastPosition;

			deselected = true;
			if(canBuild == true)
			{
				HideCube();
			}
			else
			{
				ShowInvalidColor();
			}
		}

		//Called when a trigger enters this object's collider
		void OnTriggerEnter2D(Collider2D c)
		{
			//Skip if the collider is invalid
			if(IsColliderValid(c) == false)
			{
				return;
			}

			//Only mark this as an availble trigger if clipping is not allowed for the object
			if(allowClipping == false)
			{
				//Mark this as an unresolved trigger
				activeColliders.Add(c);

				//Turn on the invalid color
				canBuild = false;
				ShowInvalidColor();

				noTriggerEvents = false;

				//Show the cube if the playerr has let go of the
				//object, but it cannot be built
				if(deselected == true)
				{
					ShowCube();
				}
			}
		}

		//Called when a trigger is inside of this object's collider
		void OnTriggerStay2D(Collider2D c)
		{
			//Skip if the collider is invalid
			if(IsColliderValid(c) == false)
			{
				return;
			}

			//Only mark this as an availble trigger if clipping is not allowed for the object
			if(allowClipping == false)
			{
				//Turn on the invalid color
				canBuild = false;
				ShowInvalidColor();

				noTriggerEvents = false;

				//Show the cube if the playerr has let go of the
				//object, but it cannot be built
				if(deselected == true)
				{
					ShowCube();
				}
			}
		}

		//Called when a trigger exits this object's collider
		void OnTriggerExit2D(Collider2D c)
		{
			//Skip if the collider is invalid
			if(IsColliderValid(c) == false)
			{
				return;
			}

			//Only mark this as an availble trigger if clipping is not allowed for the object
			if(IsContainedInGrid() && allowClipping == false)
			{
				//Remove this from the list of unresolved triggers
				activeColliders.Remove(c);

				//Turn on the valid color
				canBuild = true;
				ShowValidColor();

				noTriggerEvents = false;

				//Hide the cube if the playerr has let go of the
				//object, but it cannot be built
				if(deselected == true)
				{
					HideCube();
				}
			}
		}

		//Check to see if this collider should be checked to see
		//if this object is in a legal position to place
		private bool IsColliderValid(Collider2D c)
		{
			//Skip the grid since it is contained
			if(c.gameObject.GetComponent<Grid2D>() != null)
			{
				return false;
			}

			//Make sure this object is part of the obstructions or the new object that is being edited
			if((c.gameObject.layer == LayerMask.NameToLayer(SnappyMapEditor.Instance.obstructionLayer) ||
				c.gameObject.layer == LayerMask.NameToLayer(SnappyMapEditor.Instance.editingLayer)) &&
				c.gameObject.GetComponent<Obstruction2D>() != null &&
				c.gameObject.GetComponent<Obstruction2D>().DoNotDisturbOtherObstructions() == false)
			{
				return true;
			}

			return false;
		}

		private void ShowValidColor()
		{
			canBuildMaterial.color = new Color(0.0f, 1.0f, 0.0f, 0.2f);
		}

		private void ShowInvalidColor()
		{
			canBuildMaterial.color = new Color(1.0f, 0.0f, 0.0f, 0.2f);
		}

		protected virtual void HideCube()
		{
			canBuildCube.SetActive(false);
		}

		protected virtual void ShowCube()
		{
			canBuildCube.SetActive(true);
		}

		private bool IsContainedInGrid()
		{
			//Bounds of the grid, used to define constraints of the
			//map that things can be built in
			Bounds gridBounds = Grid2D.Instance.GetBounds();

			//Extend the grid by a specfici amount to account for
			//the fact that the object may be snapped to the edges
			return boxCollider.FitsInCube(gridBounds.center + Grid2D.Instance.transform.position, gridBounds.size + new Vector3((float)0.1, (float)0.1, (float)0.1));
		}
	}
}
