/*
 * Gives a map object a footprint in whole grid units and keeps a BoxCollider of that size.
 * SnapToGrid moves the object so that its footprint lines up with unit cells. It uses
 * GetDimensionsWithRotation, so a quarter-turned object snaps by its turned extents. The other
 * members expose placement flags and rotation-snap settings for other editor code to read and set.
 * GetBounds needs the collider to exist, which happens in Awake or SetDimensions.
 */
using System;
using UnityEngine;

namespace SME
{
	[Serializable]
	public class Obstruction : MonoBehaviour
	{

		[SerializeField]
		protected int sizeX = 1;

		[SerializeField]
		protected int sizeY = 1;

		[SerializeField]
		protected int sizeZ = 1;

		[SerializeField]
		[Tooltip ("Snaps the obstruction to the grid")]
		protected bool snapToGrid = true;

		[SerializeField]
		[Tooltip ("Allows the obstruction to intersect with other obstructions")]
		protected bool allowOverlappingObstructions;

		/// <summary>
		/// PlacementObstruction.IsColliderValid ignores colliders whose obstruction has this set,
		/// so such an obstruction never marks another object as invalid.
		/// </summary>
		[SerializeField]
		[Tooltip ("Allows this obstruction to not invalidate other obstructions that it intersects with")]
		protected bool doNotDisturbOtherObstructions;

		[SerializeField]
		protected bool rotationSnap = true;

		[Range (1, 360)]
		[SerializeField]
		protected int snapAngle = 90;

		/// <summary>
		/// Created in Awake or SetDimensions, it is sized to the footprint, and GetBounds returns
		/// its bounds.
		/// </summary>
		BoxCollider boxCollider;

		protected virtual void Awake ()
		{
			if (boxCollider == null) {
				boxCollider = gameObject.AddComponent (typeof(BoxCollider))as BoxCollider;
				boxCollider.size = new Vector3 (sizeX, sizeY, sizeZ);
			}
		}

		public virtual void SnapToGrid ()
		{
			float x = 0;
			float y = 0;
			float z = 0;

			// An even extent snaps the centre to a whole number, so the faces also land on whole
			// numbers. An odd extent needs its centre on a half. For size 1 at x 3.2, the doubled
			// value 6.4 rounds to 6, and the result 3.0 is whole, so x becomes 3.5.
			if ((int) GetDimensionsWithRotation ().x % 2 == 0) {
				x = Mathf.Round (transform.position.x);
			} else {
				x = transform.position.x * 2f;
				x = Convert.ToSingle (Math.Round (x, MidpointRounding.AwayFromZero)) / 2f;

				if ((x % 1) == 0)
					x += .5f;
			}

			if ((int) GetDimensionsWithRotation ().y % 2 == 0) {
				y = Mathf.Round (transform.position.y);
			} else {
				y = transform.position.y * 2f;

				y = Convert.ToSingle (Math.Round (y, MidpointRounding.AwayFromZero)) / 2f;

				if ((y % 1) == 0)
					y += .5f;
			}

			if ((int) GetDimensionsWithRotation ().z % 2 == 0) {
				z = Mathf.Round (transform.position.z);
			} else {
				z = transform.position.z * 2f;

				z = Convert.ToSingle (Math.Round (z, MidpointRounding.AwayFromZero)) / 2f;

				if ((z % 1) == 0)
					z += .5f;
			}
			transform.position = new Vector3 (x, y, z);
		}

		/// <summary>
		/// Resizes the collider as well, and creates one if none exists yet, so the footprint and
		/// the collider stay equal.
		/// </summary>
		public void SetDimensions (int x, int y, int z)
		{
			sizeX = x;
			sizeY = y;
			sizeZ = z;
			if (boxCollider == null) {
				boxCollider = gameObject.AddComponent (typeof(BoxCollider))as BoxCollider;
			}
			boxCollider.size = new Vector3 (sizeX, sizeY, sizeZ);
		}

		public Vector3 GetDimensions ()
		{
			return new Vector3 (sizeX, sizeY, sizeZ);
		}

		/// <summary>
		/// Swaps sizes for right-angle turns and matches rounded Euler angles only at exactly 0,
		/// 90, 180 or 270 on each axis. Any other combination returns the unturned size. For
		/// example, size (1,2,3) turned 90 on Y gives (3,2,1).
		/// </summary>
		public virtual Vector3 GetDimensionsWithRotation ()
		{	
			int x = this.sizeX;
			int y = this.sizeY;
			int z = this.sizeZ;
			// Rounding to whole degrees lets a value such as 89.9999 still match the 90 cases.
			int rotX = Mathf.RoundToInt (transform.rotation.eulerAngles.x);
			int rotY = Mathf.RoundToInt (transform.rotation.eulerAngles.y);
			int rotZ = Mathf.RoundToInt (transform.rotation.eulerAngles.z);

			if (((rotX == 90 || rotX == 270) && (rotY == 0 || rotY == 180) && (rotZ == 0 || rotZ == 180))) {//flip y and z
				y = this.sizeZ;
				z = this.sizeY;
			} else if (((rotX == 0 || rotX == 180) && (rotY == 90 || rotY == 270) && (rotZ == 0 || rotZ == 180))) {	//flip x and z
				x = this.sizeZ;
				z = this.sizeX;
			} else if ((rotX == 0 || rotX == 180) && (rotY == 0 || rotY == 180) && (rotZ == 90 || rotZ == 270)) {	//flip x and y
				x = this.sizeY;
				y = this.sizeX;
			} else if ((rotX == 90 || rotX == 270) && (rotY == 90 || rotY == 270) && (rotZ == 0 || rotZ == 180)) {	//flip y and z, then flip x and z
				x = this.sizeY;
				y = this.sizeZ;
				z = this.sizeX;
			} else if ((rotX == 90 || rotX == 270) && (rotY == 0 || rotY == 180) && (rotZ == 90 || rotZ == 270)) {
				x = this.sizeY;
				y = this.sizeZ;
				z = this.sizeX;

			} else if ((rotX == 0 || rotX == 180) && (rotY == 90 || rotY == 270) && (rotZ == 90 || rotZ == 270)) {
				x = this.sizeZ;
				y = this.sizeX;
				z = this.sizeY;
			} else if ((rotX == 90 || rotX == 270) && (rotY == 90 || rotY == 270) && (rotZ == 90 || rotZ == 270)) {
				y = this.sizeZ;
				z = this.sizeY;
			}			
			return new Vector3 (x, y, z);
		}

		public Bounds GetBounds ()
		{
			return boxCollider.bounds;
		}

		public bool IsSnappedToGrid ()
		{
			return snapToGrid;
		}

		public bool AllowOverlappingObstructions ()
		{
			return allowOverlappingObstructions;
		}

		public bool DoNotDisturbOtherObstructions ()
		{
			return doNotDisturbOtherObstructions;
		}

		public void ToggleRotationSnap (bool isEnabled)
		{
			this.rotationSnap = isEnabled;
		}
	
		public void SetRotationSnapAngle (int angle)
		{
			this.snapAngle = angle;
		}

		public bool IsRotationSnapped ()
		{
			return rotationSnap;
		}

		public int GetRotationSnapAngle ()
		{
			return snapAngle;
		}
	}
}
