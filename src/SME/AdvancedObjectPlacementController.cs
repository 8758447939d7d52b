using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SME
{
    // AdvancedObjectPlacementController
    // Creates and moves objects along the X, Y, or Z axis in the project
    public class AdvancedObjectPlacementController : MonoBehaviour
    {
        // ENUM
        // Possible states object can be in
        public enum State { moving, rotating, deleting, viewing }

        // SERIALIZED
        public GameObject moveGizmoPrefab; // Prefab object for the object placement / move gizmo
        public GameObject rotateGizmoPrefab; // Prefab object for the object movement / rotation gizmo
        public int maxRayLength = 1000; // Maximum length the raycast method can travel
        [Range(0.1f, 1)] public float axisGizmoScale = 0.3f; // Scale of the gizmos when they are placed in the scene
        [Range(0.1f, 5)] public float rotateSpeed = 2; // Speed at which an object rotates

        // PROTECTED
        protected AdvancedObjectPlacementController.State currentState; // Current state the placer is in
        protected GameObject currentObject; // Current object the placer is editing
        protected Obstruction currentObjectObstruction; // Obstruction component of the current object
        protected PlacementObstruction currentPlacementObstruction; // Current object's placement obstruction component
        protected GameObject highlightObject; // Object to highlight when deleting
        protected GameObject moveGizmo; // Move gizmo object
        protected GameObject rotateGizmo; // Rotation gizmo object
        protected Vector3 hidePosition = new Vector3(0, -100000, 0); // Position to hide extra objects (highlight, etc)
        protected Vector3 lastMousePos; // Position of the mouse last frame
        protected Vector3 lastCameraPos = Vector3.zero; // Position of the camera last frame
        protected Vector3 objectScreenPos; // Position of the object on screen
        protected Vector3 objectOffset; // Offset between the object's position and the position of the mouse
        protected AxisComponent.Axis selectedAxis; // Current active axis for the selected object
        protected bool axisSelected; // True if the object's axis has been selected to move along

        // MonoBehaviour
        protected virtual void Awake()
        {
            // Set the current state to idle / empty
            this.currentState = State.viewing;
        }
        protected virtual void OnEnable()
        {
          InputManager.selectObjectEvent += HandleSelectButtonEvent;
        }
        protected virtual void OnDisable()
        {
          InputManager.selectObjectEvent -= HandleSelectButtonEvent;
        }

        protected virtual void HandleSelectButtonEvent(InputManager.ButtonStatus status)
        {
          switch(status)
          {
            case InputManager.ButtonStatus.Down:
              HandleLeftClickDown();
              break;
            case InputManager.ButtonStatus.Hold:
              HandleLeftClickAndHold();
              break;
            case InputManager.ButtonStatus.Up:
              HandleLeftClickUp();
              break;
          }
        }

        protected virtual void HandleLeftClickDown()
        {
            // All UI objects should override this action
            if (HitUIObject()) {
                if (this.currentState == State.moving) {
                    DeselectMoveGizmo();
                    axisSelected = false;
                }
                if (this.currentState == State.rotating) {
                    DeselectRotateGizmo();
                    axisSelected = false;
                }

                return;
            }
            // If the placer is just in viewing state, stop the method
            else if (this.currentState == State.viewing) {
                return;
            }
            // If the placer is in deleting state, delete on left mouse click
            else if (this.currentState == State.deleting) {
                Delete();
                return;
            }

            if (this.currentState == State.moving) {
                DeselectMoveGizmo();
                axisSelected = false;
            }
            if (this.currentState == State.rotating) {
                DeselectRotateGizmo();
                axisSelected = false;
            }

            // If you have already selected an object, just select the axis if you clicked one
            // Otherwise, deselect the current object and select a new one
            if (DidHitAxisGizmos()) {
                SelectAxis();
                axisSelected = true;
                objectScreenPos = Camera.main.WorldToScreenPoint(this.currentObject.transform.position);
                objectOffset = this.currentObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, objectScreenPos.z));
            }
            else {
                DeselectObject();
                SelectObject();
            }
        }
        protected virtual void HandleLeftClickAndHold()
        {
            if (this.currentState == State.moving && axisSelected) {
                MoveObject();
            }

            if (this.currentState == State.rotating && axisSelected) {
                RotateObject();
            }
        }
        protected virtual void HandleLeftClickUp()
        {
            if (this.currentState == State.rotating && axisSelected && this.currentObjectObstruction.IsRotationSnapped()) {
                SnapRotation();
            }

            lastMousePos = this.hidePosition;
        }

        protected virtual void LateUpdate()
        {
            if (this.currentState == State.viewing) {
                HideHighlightObject();
            }

            if (this.currentState == State.moving) {
                if (this.currentObject != null) {
                    ScaleMoveGizmo();
                }
            }
            else if (this.currentState == State.rotating) {
                if (this.currentObject != null) {
                    ScaleRotateGizmo();
                }
            }
            else if (this.currentState == State.deleting) {
                ShowHighlightObject(new Color(1f, 0f, 0f, 0.2f));
            }
        }


        // Public Methods


        // Change the current state of the placer
        public virtual void SetState(State newState)
        {
            if (this.currentState == State.viewing || newState == State.viewing) {
                HideHighlightObject();
                HideRotateGizmo();
                HideMoveGizmo();
                DeselectObject();
            }

            if (this.currentState == State.moving) {
                HideHighlightObject();
                HideRotateGizmo();
                HideMoveGizmo();
            }

            if (this.currentState == State.rotating) {
                HideHighlightObject();
                HideMoveGizmo();
                HideRotateGizmo();
            }

            if (this.currentState == State.deleting) {
                HideHighlightObject();
            }

            if (newState == State.moving &&  this.currentObject != null) {
                ShowMoveGizmo(true);
            }

            if (newState == State.rotating && this.currentObject != null) {
                ShowRotateGizmo(true);
            }

            if (newState == State.deleting) {
                DeselectObject();
            }

            this.currentState = newState;
        }

        // Get the current state of the placer
        public State GetState()
        {
            return this.currentState;
        }

        // Gets the current object
        public GameObject GetCurrentObject()
        {
            return this.currentObject;
        }


        // Protected Methods


        // Continuously changes the scale of the move gizmo so it stays the same size no matter how far away the camera is
        protected virtual void ScaleMoveGizmo()
        {
            // If the camera has moved, update the gizmo's scale
            if (Camera.main.transform.position != this.lastCameraPos)
            {
                if (this.moveGizmo != null)
                {
                    float cameraDistance = Vector3.Distance(Camera.main.transform.position, this.moveGizmo.transform.position);
                    this.moveGizmo.transform.localScale = new Vector3(cameraDistance * this.axisGizmoScale, cameraDistance * this.axisGizmoScale, cameraDistance * this.axisGizmoScale);
                    this.lastCameraPos = Camera.main.transform.position;
                }
            }
        }

        // Continuously changes the scale of the rotate gizmo so it stays the same size no matter how far away the camera is
        protected virtual void ScaleRotateGizmo()
        {
            // If the camera has moved, update the gizmo's scale
            if (Camera.main.transform.position != this.lastCameraPos)
            {
                if (this.rotateGizmo != null)
                {
                    float cameraDistance = Vector3.Distance(Camera.main.transform.position, this.rotateGizmo.transform.position);
                    this.rotateGizmo.transform.localScale = new Vector3(cameraDistance * this.axisGizmoScale, cameraDistance * this.axisGizmoScale, cameraDistance * this.axisGizmoScale);
                    this.lastCameraPos = Camera.main.transform.position;
                }
            }
        }

        // Ray cast from the current mouse position to see if the user selected an axis
        protected virtual bool DidHitAxisGizmos()
        {
            bool hitAxis = false;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, this.maxRayLength, LayerMask.GetMask(SnappyMapEditor.Instance.axisLayer)))
            {
                hitAxis = true;
            }

            return hitAxis;
        }

        // Ray cast from the current mouse position to see if the user selected an axis
        protected virtual void SelectAxis()
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, this.maxRayLength, LayerMask.GetMask(SnappyMapEditor.Instance.axisLayer)))
            {
                AxisComponent axisComponent = hit.collider.transform.gameObject.GetComponent<AxisComponent>();

                if (axisComponent != null) {
                    axisComponent.SelectAxis();
                    this.selectedAxis = axisComponent.axis;
                }
            }
        }

        // Ray cast from the current mouse position to see if the user selected an object and to move that object instead
        protected virtual void SelectObject()
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, this.maxRayLength, LayerMask.GetMask(SnappyMapEditor.Instance.obstructionLayer)))
            {
                if (hit.transform.gameObject.GetComponent<Grid>() != null) {
                    return;
                }

                HideHighlightObject();
                HideMoveGizmo();
                HideRotateGizmo();

                // Set current object
                this.currentObject = hit.collider.transform.gameObject;

                // Set the reference to the object's own Obstruction component
                this.currentObjectObstruction = this.currentObject.GetComponent<Obstruction>();

                // Create a placement obstruction component for the object to determine if it can be placed or not
                if (this.currentObject.GetComponent<PlacementObstruction>() != null) {
                    this.currentPlacementObstruction = this.currentObject.GetComponent<PlacementObstruction>();
                }
                else {
                    this.currentPlacementObstruction = this.currentObject.AddComponent(typeof(PlacementObstruction)) as PlacementObstruction;
                    this.currentPlacementObstruction.Initialize();
                    this.currentPlacementObstruction.allowClipping = currentObjectObstruction.AllowOverlappingObstructions();
                }

                this.currentPlacementObstruction.Select();

                // Change the layer of this object so it does not interfere with any Raycasts
                this.currentObject.layer = LayerMask.NameToLayer(SnappyMapEditor.Instance.editingLayer);

                if (this.currentState == State.moving) {
                    ShowMoveGizmo(true);
                }
                else if (this.currentState == State.rotating) {
                    ShowRotateGizmo(true);
                }
            }
        }

        // Deselect an object that was previously selected
        protected virtual void DeselectObject()
        {
            if (this.currentObject != null) {
                // If an object was already selected, set it back to an editing obstruction
                this.currentObject.layer = LayerMask.NameToLayer(SnappyMapEditor.Instance.obstructionLayer);
                this.currentObject = null;

                this.currentPlacementObstruction.Deselect();
                HideMoveGizmo();
                HideRotateGizmo();
            }
        }

        // Moves an object while the left mouse button is held on an axis gizmo
        protected virtual void MoveObject()
    {
            Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, this.objectScreenPos.z);

            // Get the new desired position for the object based on the user placing the mouse
            Vector3 newPos = Camera.main.ScreenToWorldPoint(mousePos) + this.objectOffset;

            // Only move the object along the axis that was selected
            switch (this.selectedAxis)
            {
                case AxisComponent.Axis.X:
                    this.currentObject.transform.position = new Vector3(newPos.x, this.currentObject.transform.position.y, this.currentObject.transform.position.z);
                    break;

                case AxisComponent.Axis.Y:
                    this.currentObject.transform.position = new Vector3(this.currentObject.transform.position.x, newPos.y, this.currentObject.transform.position.z);
                    break;

                case AxisComponent.Axis.Z:
                    this.currentObject.transform.position = new Vector3(this.currentObject.transform.position.x, this.currentObject.transform.position.y, newPos.z);
                    break;
            }

            if (this.currentObjectObstruction.IsSnappedToGrid()) {
                this.currentObjectObstruction.SnapToGrid();
            }
        }

        protected virtual void RotateObject()
        {
            // Get the change in movement on the X and Y axis
            float x = Input.GetAxis("Mouse X") * -this.rotateSpeed;
            float y = Input.GetAxis("Mouse Y") * -this.rotateSpeed;

            switch (this.selectedAxis) {
                case AxisComponent.Axis.X:
            	       this.currentObject.transform.Rotate(Vector3.right, -(x + y));
                     break;
                case AxisComponent.Axis.Y:
            	       this.currentObject.transform.Rotate(Vector3.up, x + y);
                     break;
                case AxisComponent.Axis.Z:
            	       this.currentObject.transform.Rotate(Vector3.forward, -(x + y));
                     break;
                default: break;
            }
        }

        protected virtual void SnapRotation()
        {
            this.currentObject.transform.eulerAngles = new Vector3(RoundToInterval((int)this.currentObject.transform.eulerAngles.x, this.currentObjectObstruction.GetRotationSnapAngle()), RoundToInterval((int)this.currentObject.transform.eulerAngles.y, this.currentObjectObstruction.GetRotationSnapAngle()), RoundToInterval((int)this.currentObject.transform.eulerAngles.z, this.currentObjectObstruction.GetRotationSnapAngle()));
        }

        protected static int RoundToInterval(int num, int interval) {
            int remainder = num % interval;
            if (remainder < interval / 2) {
                return num - remainder;
            }

            return (num - remainder + interval);
        }

        // Creates the object in the scene
        public virtual void CreateObject(string objectName)
        {
            DeselectObject();
            // Set before the new object is: leaving the viewing state deselects the current object
            this.SetState(AdvancedObjectPlacementController.State.moving);

            string prefabGroup = PrefabGroup.GetPrefabGroupFromGameObject(objectName);
            if (prefabGroup == null) {
              prefabGroup = SnappyMapEditor.Instance.currentPrefabGroup.name;
            }

            // Get the prefab from the correct group
            GameObject mapEditorPrefab = SnappyMapEditor.Instance.prefabManager.GetMapEditorPrefab(prefabGroup, PrefabGroup.GetGameObjectNameWithoutPrefabGroup(objectName));

            // If the prefab does not exist, return early
            if (mapEditorPrefab == null) {
                Debug.LogError("Object " + objectName + " does not seem to exist");
                this.SetState(AdvancedObjectPlacementController.State.viewing);
                return;
            }

            // Create the object at the center of the camera
            Vector3 position = Vector3.zero;

            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ViewportPointToRay(new Vector3(.5f, .5f, 0.5f)), out hit, this.maxRayLength, LayerMask.GetMask(SnappyMapEditor.Instance.obstructionLayer))) {
                position = hit.point;
            }

            this.HideHighlightObject();
            this.HideMoveGizmo();
            this.HideRotateGizmo();

            // Set the current object in the scene so it can be built
            this.currentObject = ExtensionMethods.Instantiate(mapEditorPrefab, position, Vector3.zero);
            this.currentObject.name = PrefabGroup.GetGameObjectNameWithPrefabGroup(prefabGroup, this.currentObject);
            this.currentObjectObstruction = this.currentObject.GetComponent<Obstruction>();
            this.currentPlacementObstruction = this.currentObject.AddComponent(typeof(PlacementObstruction)) as PlacementObstruction;
            this.currentPlacementObstruction.Initialize();
            this.currentPlacementObstruction.allowClipping = currentObjectObstruction.AllowOverlappingObstructions();

            // Change the layer of this object so it does not interfere with any Raycasts
            this.currentObject.layer = LayerMask.NameToLayer(SnappyMapEditor.Instance.editingLayer);

            // Attach the object as a child of the container object
            this.currentObject.transform.parent = SnappyMapEditor.Instance.mapManager.GetMapRoot().transform;

            // If the size of an object is not 1, make it so the object is sitting on top of the point it is being moved by the mouse
            if ((int)this.currentObjectObstruction.GetDimensions().y != 1) {
                this.currentObject.transform.position += new Vector3(0, (this.currentObjectObstruction.GetDimensions().y) / 2, 0);
            }

            this.ShowMoveGizmo(true);
        }

        // Deletes an object from the scene
        protected virtual void Delete()
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // Ray cast to see if you clicked on an object
            if (Physics.Raycast(ray, out hit, this.maxRayLength, LayerMask.GetMask(SnappyMapEditor.Instance.obstructionLayer)))
            {
                if (hit.transform.gameObject.GetComponent<Grid>() != null) {
                    return;
                }

                GameObject.Destroy(hit.collider.gameObject);
                HideHighlightObject();
            }
        }

        // Create a highlight object of a specific color to let the user know what part of the scene they are performing their action on
        protected virtual void ShowHighlightObject(Color color)
        {
            // If the highlight object has not been created yet, create it
            if (this.highlightObject == null) {
                this.highlightObject = CreateHighlightObject();
            }

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // Ray cast to see if you clicked on an object
            if (Physics.Raycast(ray, out hit, this.maxRayLength, LayerMask.GetMask(SnappyMapEditor.Instance.obstructionLayer)))
            {
                if (hit.transform.gameObject.GetComponent<Grid>() != null) {
                    HideHighlightObject();
                    return;
                }

                Obstruction obstrution = hit.collider.gameObject.GetComponent<Obstruction>();

                if (obstrution != null) {
                    this.highlightObject.transform.position = obstrution.transform.position;
                    this.highlightObject.transform.rotation = obstrution.transform.rotation;
                    this.highlightObject.transform.localScale = new Vector3(obstrution.GetDimensions().x, obstrution.GetDimensions().y, obstrution.GetDimensions().z) + new Vector3(0.1f, 0.1f, 0.1f);
                    this.highlightObject.GetComponent<Renderer>().material.color = color;
                }
            }
            else {
                HideHighlightObject();
            }
        }

        // Hides the highlight object
        protected virtual void HideHighlightObject()
        {
            if (this.highlightObject != null) {
                this.highlightObject.transform.position = this.hidePosition;
            }
        }

        // Shows the move gizmo if it is not already shown
        protected virtual void ShowMoveGizmo(bool forceRescale=false)
        {
            // If the gizmo has not been created yet, create it
            if (this.moveGizmo == null) {
                this.moveGizmo = CreateMoveGizmo();
            }

            // Force the gizmo to update its scale
            if (forceRescale) {
                this.lastCameraPos = Vector3.zero;
            }

            this.moveGizmo.transform.parent = this.currentObject.transform;
            this.moveGizmo.transform.localPosition = Vector3.zero;
        }

        // Hides the move gizmo if it is not already hidden
        protected virtual void HideMoveGizmo()
        {
            if (this.moveGizmo != null) {
                this.moveGizmo.transform.parent = null;
                this.moveGizmo.transform.localPosition = hidePosition;
            }
        }

        // Deselects the move gizmo
        protected virtual void DeselectMoveGizmo()
        {
            if (this.moveGizmo != null) {
                this.moveGizmo.BroadcastMessage("DeselectAxis");
            }
        }

        // Shows the rotate gizmo if it is not already shown
        protected virtual void ShowRotateGizmo(bool forceRescale=false)
        {
            // If the gizmo has not been created yet, create it
            if (this.rotateGizmo == null) {
                this.rotateGizmo = CreateRotateGizmo();
            }

            // Force the gizmo to update its scale
            if (forceRescale) {
                this.lastCameraPos = Vector3.zero;
            }

            this.rotateGizmo.transform.parent = this.currentObject.transform;
            this.rotateGizmo.transform.localPosition = Vector3.zero;
            this.rotateGizmo.transform.localEulerAngles = Vector3.zero;
        }

        // Hides the rotate gizmo if it is not already hidden
        protected virtual void HideRotateGizmo()
        {
            if (this.rotateGizmo != null) {
                this.rotateGizmo.transform.parent = null;
                this.rotateGizmo.transform.localPosition = hidePosition;
            }
        }

        // Deselects the rotate gizmo
        protected virtual void DeselectRotateGizmo()
        {
            if (this.rotateGizmo != null) {
                this.rotateGizmo.BroadcastMessage("DeselectAxis");
            }
        }

        protected virtual GameObject CreateHighlightObject()
        {
            GameObject newHighlightObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
            newHighlightObject.name = "Highlight Object";
            newHighlightObject.transform.position = new Vector3(0, -2147483647f, 0);
            newHighlightObject.GetComponent<BoxCollider>().enabled = false;
            Material material = new Material(Shader.Find("Transparent/Diffuse"));
            material.color = new Color(0f, 0f, 1f, 0.2f);
            newHighlightObject.GetComponent<Renderer>().material = material;

            return newHighlightObject;
        }

        protected virtual GameObject CreateMoveGizmo()
        {
            return Instantiate(this.moveGizmoPrefab, new Vector3(0, -2147483647f, 0), Quaternion.identity) as GameObject;
        }

        protected virtual GameObject CreateRotateGizmo()
        {
            return Instantiate(this.rotateGizmoPrefab, new Vector3(0, -2147483647f, 0), Quaternion.identity) as GameObject;
        }

        protected virtual bool HitUIObject()
        {
            return EventSystem.current.IsPointerOverGameObject();
        }
    }
}
