/*
 * Describes an object's grid footprint in whole cells, along with its snapping and overlap
 * settings. It owns a BoxCollider2D of that size, which is added on Awake or on SetDimensions and
 * destroyed with the component. SnapToGrid places an object so its footprint lines up with grid
 * cells, using the footprint after any quarter turn.
 */
using UnityEngine;

namespace SME
{
    [System.Serializable]
    public class Obstruction2D : MonoBehaviour
    {
        [SerializeField]
        protected int sizeX = 1;
        [SerializeField]
        protected int sizeY = 1;
        [SerializeField]
        [Tooltip("Snaps the obstruction to the grid")] 
        protected bool snapToGrid = true;
        [SerializeField]
        [Tooltip("Allows the obstruction to intersect with other obstructions")]
        protected bool allowOverlappingObstructions;
        [SerializeField]
        [Tooltip("Allows this obstruction to not invalidate other obstructions that it intersects with")]
        protected bool doNotDisturbOtherObstructions;
        [SerializeField]
        protected bool rotationSnap = true;
        [SerializeField]
        [Range(1, 360f)]
        protected int snapAngle = 90;

        BoxCollider2D boxCollider;

        protected virtual void Awake()
        {
            if (boxCollider == null)
            {
                boxCollider = gameObject.AddComponent(typeof(BoxCollider2D)) as BoxCollider2D;
                boxCollider.size = new Vector2(sizeX, sizeY);
            }
        }

        protected virtual void OnDestroy()
        {
            Destroy(boxCollider);
        }

        public virtual void SnapToGrid()
        {
            float x = 0;
            float y = 0;

            // Even widths snap the centre to whole numbers, while odd widths snap it to
            // half-integers, which are cell centres. For example, with width 1, x = 0.3 doubles to
            // 0.6, rounds to 1, and halves to 0.5.
            if (GetDimensionsWithRotation().x % 2 == 0)
            {
                x = Mathf.Round(transform.position.x);
            }
            else
            {
                x = transform.position.x * 2;
                // Rounding the doubled value can land on a whole number, which the next step moves
                // to a cell centre.
                x = (float)System.Math.Round(x, System.MidpointRounding.AwayFromZero) / 2;

                if (x % 1 == 0)
                {
                    // to the nearer cell centre: 0.9 goes to 0.5, 1.2 to 1.5
                    x += transform.position.x < x ? -0.5f : 0.5f;
                }
            }

            if (GetDimensionsWithRotation().y % 2 == 0)
            {
                y = Mathf.Round(transform.position.y);
            }
            else
            {
                y = transform.position.y * 2;
                y = (float)System.Math.Round(y, System.MidpointRounding.AwayFromZero) / 2;
                if (y % 1 == 0)
                {
                    y += transform.position.y < y ? -0.5f : 0.5f;
                }
            }

            transform.position = new Vector3(x, y, transform.position.z);
        }

        public void SetDimensions(int x, int y)
        {
            sizeX = x;
            sizeY = y;
            if (boxCollider == null)
            {
                boxCollider = gameObject.AddComponent(typeof(BoxCollider2D)) as BoxCollider2D;
            }
            boxCollider.size = new Vector2(sizeX, sizeY);
        }

        public Vector2 GetDimensions()
        {
            return new Vector2(sizeX, sizeY);
        }

        public virtual Vector2 GetDimensionsWithRotation()
        {
            int xDimen = sizeX;
            int yDimen = sizeY;

            // Only quarter turns, after rounding to whole degrees, swap width and height. Any
            // other angle keeps the unrotated size.
            int zRot = Mathf.RoundToInt(transform.rotation.eulerAngles.z);
            if (zRot == 0 || zRot == 180)
            {
                xDimen = sizeX;
                yDimen = sizeY;
            }
            else if (zRot == 90 || zRot == 270)
            {
                xDimen = sizeY;
                yDimen = sizeX;
            }

            return new Vector2(xDimen, yDimen);
        }

        public Bounds GetBounds()
        {
            // Depends on the collider added in Awake or SetDimensions.
            return boxCollider.bounds;
        }

        public bool IsSnappedToGrid()
        {
            return snapToGrid;
        }

        public bool AllowOverlappingObstructions()
        {
            return allowOverlappingObstructions;
        }

        public bool DoNotDisturbOtherObstructions()
        {
            return doNotDisturbOtherObstructions;
        }

        public void ToggleRotationSnap(bool isEnabled)
        {
            rotationSnap = isEnabled;
        }

        public void SetRotationSnapAngle(int angle)
        {
            snapAngle = angle;
        }

        public bool IsRotationSnapped()
        {
            return rotationSnap;
        }

        public int GetRotationSnapAngle()
        {
            return snapAngle;
        }
    }
}
