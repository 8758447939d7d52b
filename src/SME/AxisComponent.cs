using UnityEngine;

namespace SME
{
    [RequireComponent (typeof (Renderer))]
    public class AxisComponent : MonoBehaviour
    {
        // ENUM
        // Possible axes a gizmo handle can control
        public enum Axis { X, Y, Z }

        // SERIALIZED
        public Axis axis;

        // PRIVATE
        private Material originalMaterial;

        // MonoBehaviour
        protected virtual void Start()
        {
            // Store the material on the object
            this.originalMaterial = this.GetComponent<Renderer>().material;
        }

        // Selects the currently attached axis
        public virtual void SelectAxis()
        {
            Material selectMaterial = new Material(this.GetComponent<Renderer>().material);
            selectMaterial.color = Color.yellow;
            this.GetComponent<Renderer>().material = selectMaterial;
        }

        // Deselects the currently attached axis
        public virtual void DeselectAxis()
        {
            this.GetComponent<Renderer>().material = this.originalMaterial;
        }
    }
}
