/*
 * Decides whether an object being placed in the editor may be built where it stands, and shows the
 * answer as a translucent green or red cube around it. Initialize must run before the first
 * Update, because it sets up a frozen Rigidbody, the trigger collider, the preview cube and the
 * overlap list. Trigger callbacks track overlapping obstructions, and Update and PositionChanged
 * recheck the grid bounds after moves. The result is held in canBuild. Select shows the cube;
 * while deselected, the trigger callbacks show or hide it as overlaps begin and end.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SME
{
	[RequireComponent (typeof(Obstruction))]
	public class PlacementObstruction : MonoBehaviour
	{
		public bool canBuild = true;

		public bool allowClipping = false;

		BoxCollider boxCollider;

		Material canBuildMaterial;

		GameObject canBuildCube;

		/// <summary>
		/// True between Deselect and Select. While it is set, trigger callbacks show the cube only
		/// while an overlap makes the spot invalid.
		/// </summary>
		bool deselected = false;

		/// <summary>
		/// Obstructions currently inside the trigger. Update prunes destroyed ones so that a
		/// deleted neighbour no longer blocks building.
		/// </summary>
		private List<Collider> activeColliders;

		/// <summary>
		/// Stays true until a trigger event fires, which lets PositionChanged alone mark the spot
		/// valid. It is set true again when the object leaves the grid.
		/// </summary>
		private bool noTriggerEvents = true;
		private Vector3 lastPosition = Vector3.zero;

		public void Initialize ()
		{
			if (GetComponent<Rigidbody> () == null) {
				gameObject.AddComponent (typeof(Rigidbody));
			}
			// Trigger callbacks need a Rigidbody, and freezing it keeps physics from moving the
			// object.
			GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
			boxCollider = GetComponent<BoxCollider> ();
			boxCollider.isTrigger = true;
			// The slight shrink keeps an object that only shares a face with a neighbour from
			// counting as overlapping.
			boxCollider.size = boxCollider.size - new Vector3 (0.01f, 0.01f, 0.01f);
			canBuildMaterial = new Material (Shader.Find ("Transparent/Diffuse"));
			ShowValidColor ();
			canBuildCube = GameObject.CreatePrimitive (PrimitiveType.Cube);
			canBuildCube.transform.parent = transform;
			// The cube's own collider is removed so that the cube raises no triggers.
			Destroy (canBuildCube.GetComponent<BoxCollider> ());
			canBuildCube.transform.localScale = boxCollider.size + new Vector3 (.1f, .1f, .1f); //Tiny bit larger than object to make it show up
			canBuildCube.GetComponent<Renderer> ().material = canBuildMaterial;
			// GetComponentsInChildren includes this object's own collider, which this loop may
			// disable. That is why it is enabled again after the loop.
			Collider [] childColliders = GetComponentsInChildren<Collider> ();
			foreach (Collider c in childColliders) {
				if (c.gameObject.layer != LayerMask.NameToLayer (SnappyMapEditor.Instance.axisLayer))
					c.enabled = false;
			}
			boxCollider.enabled = true;
			activeColliders = new List<Collider> ();
		
		}

		void Update ()
		{
			canBuildCube.transform.localPosition = Vector3.zero;
			canBuildCube.transform.localRotation = Quaternion.identity;

			// Only a move of more than 0.01 units reruns the grid and validity check.
			if (Vector3.Distance (lastPosition, transform.position) > 0.01f) {
				PositionChanged ();
			}
			lastPosition = transform.position;
			activeColliders.RemoveAll (item => item == null);
			// Restores validity once no overlapping neighbours remain, including destroyed ones
			// pruned just above, provided the object is inside the grid.
			if (activeColliders.Count == 0 && !canBuild && IsContainedInGrid ()) {
				canBuild = true;
				HideCube ();
			}
		
		}

		void PositionChanged ()
		{
			// Leaving the grid makes the spot invalid even when clipping is allowed.
			if (!IsContainedInGrid ()) {
				canBuild = false;
				ShowInvalidColor ();
				noTriggerEvents = true;
				return;
			}
			if (allowClipping) {
				canBuild = true;
				ShowValidColor ();
				return;
			}
			if (noTriggerEvents) {
				//so future checks do not need to take into account clipping (its good to be here)
				canBuild = true;
				ShowValidColor ();
			}

		}

		void OnTriggerEnter (Collider c)
		{
			if (!IsColliderValid (c)) {
				return;
			}
			// With clipping allowed, overlaps never change canBuild.
			if (!allowClipping) {
				activeColliders.Add (c);
				canBuild = false;
				ShowInvalidColor ();
				noTriggerEvents = false;
				if (deselected) {
					ShowCube ();
				}
			}
		}

		void OnTriggerStay (Collider c)
		{
			if (!IsColliderValid (c)) {
				return;
			}
			if (!allowClipping) {

				canBuild = false;
				ShowInvalidColor ();
				noTriggerEvents = false;
				if (deselected) {
					ShowCube ();
				}
			}
		}

		void OnTriggerExit (Collider c)
		{
			if (!IsColliderValid (c)) {
				return;
			}
			if (!allowClipping) {
				// Exit marks the spot valid at once. A neighbour that still overlaps sets it
				// invalid again on its next OnTriggerStay.
				activeColliders.Remove (c);
				canBuild = true;
				ShowValidColor ();
				noTriggerEvents = false;
				if (deselected) {
					HideCube ();
				}
			}
		}

		bool IsColliderValid (Collider c)
		{
			// Counts only other obstructions on the obstruction or editing layer, and only if
			// their own DoNotDisturbOtherObstructions flag is off.
			if (c.gameObject.layer == LayerMask.NameToLayer (SnappyMapEditor.Instance.obstructionLayer) || c.gameObject.layer == LayerMask.NameToLayer (SnappyMapEditor.Instance.editingLayer)) {
				if ((c.gameObject.GetComponent<Obstruction> () != null) && (c.gameObject.GetComponent<Obstruction> ().DoNotDisturbOtherObstructions () == false)) {
					return true;
				}
			}
			return false;
		}

		public virtual void Select ()
		{
			deselected = false;
			ShowCube ();
		}

		public virtual void Deselect ()
		{
			deselected = true;
			if (canBuild) {
				HideCube ();
			} else {
				ShowInvalidColor ();
			}
			// A valid object dropped below y 0 is destroyed instead of being placed.
			if (transform.position.y < 0 && canBuild) {
				Destroy (gameObject);
			}
		}

		void ShowValidColor ()
		{
			canBuildMaterial.color = new Color (0, 1, 0, .1f);
		}

		void ShowInvalidColor ()
		{
			canBuildMaterial.color = new Color (1, 0, 0, .1f);

		}

		protected virtual void HideCube ()
		{
			canBuildCube.SetActive (false);
		}

		protected virtual void ShowCube ()
		{
			canBuildCube.SetActive (true);
		}


		private bool IsContainedInGrid ()
		{
			Bounds gridBounds = Grid.Instance.GetBounds ();
			// The grid bounds are offset by the grid's position and padded by 0.1, so an object
			// flush with an edge still counts as inside.
			return boxCollider.FitsInCube (gridBounds.center + Grid.Instance.transform.position, gridBounds.size + new Vector3 (.1f, .1f, .1f));
		}
	}
}
