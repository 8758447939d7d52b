/*
 * Provides the 2D placement editing for the map editor: it picks, moves, rotates, snaps, spawns,
 * deletes and highlights objects through Physics2D point raycasts at the mouse. Every raycast is
 * masked to the editor's obstruction layer and skips anything carrying a Grid2D. The selected
 * object is held in currentObject, its Obstruction2D and its PlacementObstruction2D. Selection
 * moves it to the editing layer and deselection moves it back. While selected, the object is
 * therefore invisible to these raycasts. Gizmo sizes follow the camera's orthographic size, so the
 * gizmos keep a steady size on screen as the user zooms.
 */
using UnityEngine;

namespace SME
{
    public class AdvancedObjectPlacementController2D : AdvancedObjectPlacementController
    {
        public float defaultZPlane = -1;
        protected Obstruction2D currentObjectObstruction2D;
        protected PlacementObstruction2D currentPlacementObstruction2D;
        protected float lastOrthographicSize;

        /// <summary>
        /// Rescales only when the camera has moved or zoomed since the cached values. The cache
        /// (lastCameraPos, lastOrthographicSize) is shared with ScaleRotateGizmo and is updated
        /// only when a gizmo exists.
        /// </summary>
        protected override void ScaleMoveGizmo()
        {
            if (Camera.main.transform.position != lastCameraPos || Camera.main.orthographicSize != lastOrthographicSize)
            {
                if (moveGizmo != null)
                {
                    // In an orthographic view the visible half-height equals orthographicSize, so
                    // scaling by it keeps the gizmo's screen size fixed. For example, size 5 with
                    // axisGizmoScale 0.2 gives scale 1, and zooming out to size 10 gives 2.
                    float camDistance = Camera.main.orthographicSize;
                    moveGizmo.transform.localScale = new Vector3(camDistance * axisGizmoScale, camDistance * axisGizmoScale, camDistance * axisGizmoScale);
                    lastCameraPos = Camera.main.transform.position;
                    lastOrthographicSize = Camera.main.orthographicSize;
                }
            }
        }

        protected override void ScaleRotateGizmo()
        {
            // Same test and shared cache as ScaleMoveGizmo.
            if (Camera.main.transform.position != lastCameraPos || Camera.main.orthographicSize != lastOrthographicSize)
            {
                if (rotateGizmo != null)
                {
                    float camDistance = Camera.main.orthographicSize;
                    rotateGizmo.transform.localScale = new Vector3(camDistance * axisGizmoScale, camDistance * axisGizmoScale, camDistance * axisGizmoScale);
                    lastCameraPos = Camera.main.transform.position;
                    lastOrthographicSize = Camera.main.orthographicSize;
                }
            }
        }

        protected override void SelectObject()
        {
            // With a zero direction the raycast acts as a point test at the mouse's world
            // position, returning the collider under the cursor.
            RaycastHit2D ray = Physics2D.Raycast(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y), Vector2.zero, maxRayLength, LayerMask.GetMask(Singleton<SnappyMapEditor>.Instance.obstructionLayer));

            if (ray.collider != null)
            {
                // The grid has its own collider. A click on it selects nothing and leaves the
                // current selection as it was, because this returns before anything is hidden.
                if (ray.collider.gameObject.GetComponent<Grid2D>() != null)
                {
                    return;
                }
                HideHighlightObject();
                HideMoveGizmo();
                HideRotateGizmo();
                currentObject = ray.collider.transform.gameObject;
                currentObjectObstruction2D = currentObject.GetComponent<Obstruction2D>();

                // A PlacementObstruction2D is added only once per object and reused on later
                // selections. A new one is initialized and copies the obstruction's overlap
                // setting into allowClipping.
                if (currentObject.GetComponent<PlacementObstruction2D>() != null)
                {
                    currentPlacementObstruction2D = currentObject.GetComponent<PlacementObstruction2D>();
                }
                else
                {
                    currentPlacementObstruction2D = currentObject.AddComponent(typeof(PlacementObstruction2D)) as PlacementObstruction2D;
                    currentPlacementObstruction2D.Initialize();
                    currentPlacementObstruction2D.allowClipping = currentObjectObstruction2D.AllowOverlappingObstructions();
                }
                currentPlacementObstruction2D.Select();

                // Leaves the obstruction layer, so the selection, delete and highlight raycasts no
                // longer hit this object until DeselectObject puts it back.
                currentObject.layer = LayerMask.NameToLayer(Singleton<SnappyMapEditor>.Instance.editingLayer);
                if (currentState == State.moving)
                {
                    ShowMoveGizmo(true);
                }
                else if (currentState == State.rotating)
                {
                    ShowRotateGizmo(true);
                }
            }
        }

        protected override void MoveObject()
        {
            // Projects the mouse at the object's own screen depth, then adds the inherited grab
            // offset so the object doesn't jump to the cursor.
            Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, objectScreenPos.z);
            Vector3 newLocation = Camera.main.ScreenToWorldPoint(mousePos);
            newLocation += objectOffset;

            // Only the grabbed gizmo axis is written. With any other axis value the position is
            // left alone, though grid snapping below still runs.
            switch (selectedAxis)
            {
                case AxisComponent.Axis.X:
                    currentObject.transform.position = new Vector3(newLocation.x, currentObject.transform.position.y, currentObject.transform.position.z);
                    break;
                case AxisComponent.Axis.Y:
                    currentObject.transform.position = new Vector3(currentObject.transform.position.x, newLocation.y, currentObject.transform.position.z);
                    break;
            }

            if (currentObjectObstruction2D.IsSnappedToGrid())
            {
                currentObjectObstruction2D.SnapToGrid();
            }
        }

        protected override void RotateObject()
        {
            // The two negated inputs are summed and negated again. With rotateSpeed 5, a mouse
            // movement of 1 to the right gives rotationX -5, which turns the object by +5 degrees
            // about Z.
            float rotationX = Input.GetAxis("Mouse X") * -rotateSpeed;
            float rotationY = Input.GetAxis("Mouse Y") * -rotateSpeed;
            currentObject.transform.Rotate(Vector3.forward, -(rotationX + rotationY));
        }

        protected override void SnapRotation()
        {
            // The Z angle is truncated to an int before rounding to the obstruction's snap angle,
            // and X and Y are forced to 0.
            currentObject.transform.eulerAngles = new Vector3(0, 0, RoundToInterval((int)currentObject.transform.eulerAngles.z, currentObjectObstruction2D.GetRotationSnapAngle()));
            // Re-snapping is needed because a quarter turn swaps the footprint. A 1×2 object
            // turned 90° becomes 2×1, so its X must move from a half-integer to an integer.
            if (currentObjectObstruction2D.IsSnappedToGrid())
            {
                currentObjectObstruction2D.SnapToGrid();
            }
        }

        public override void CreateObject(string objectName)
        {
            DeselectObject();
            // Set before the new object is: leaving the viewing state deselects the current object
            SetState(State.moving);

            // Names with no recognizable prefab group fall back to the editor's current group.
            string prefabGroupName = PrefabGroup.GetPrefabGroupFromGameObject(objectName);
            if (prefabGroupName == null)
            {
                prefabGroupName = Singleton<SnappyMapEditor>.Instance.currentPrefabGroup.name;
            }
            GameObject obj = Singleton<SnappyMapEditor>.Instance.prefabManager.GetMapEditorPrefab(prefabGroupName, PrefabGroup.GetGameObjectNameWithoutPrefabGroup(objectName));

            if (obj == null)
            {
                Debug.LogError("Object " + objectName + " does not seem to exist");
                // Returns to viewing so the editor isn't left in moving state with nothing
                // selected.
                SetState(State.viewing);
                return;
            }

            Vector3 spawnLocation = Vector3.zero;
            // Casts upward from the world point at the screen centre. The hit point becomes the
            // spawn location, and with no hit the object spawns at the origin.
            RaycastHit2D ray = Physics2D.Raycast(new Vector2(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, defaultZPlane)).x, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, defaultZPlane)).y), Vector2.up, maxRayLength, LayerMask.GetMask(Singleton<SnappyMapEditor>.Instance.obstructionLayer));
            if (ray.collider != null)
            {
                spawnLocation = ray.point;
            }

            HideHighlightObject();
            HideMoveGizmo();
            HideRotateGizmo();
            currentObject = obj.Instantiate(spawnLocation, Vector3.zero);
            currentObject.name = PrefabGroup.GetGameObjectNameWithPrefabGroup(prefabGroupName, currentObject);
            currentObjectObstruction2D = currentObject.GetComponent<Obstruction2D>();
            currentPlacementObstruction2D = currentObject.AddComponent(typeof(PlacementObstruction2D)) as PlacementObstruction2D;
            currentPlacementObstruction2D.Initialize();
            currentPlacementObstruction2D.allowClipping = currentObjectObstruction2D.AllowOverlappingObstructions();
            currentObject.layer = LayerMask.NameToLayer(Singleton<SnappyMapEditor>.Instance.editingLayer);
            currentObject.transform.parent = Singleton<SnappyMapEditor>.Instance.mapManager.GetMapRoot().transform;

            // Objects taller than one cell are raised by half their height. For example, a height
            // of 3 moves the object up 1.5.
            if ((int)currentObjectObstruction2D.GetDimensions().y != 1)
            {
                currentObject.transform.position += new Vector3(0, (currentObjectObstruction2D.GetDimensions().y) / 2, 0);
            }

            if (currentObjectObstruction2D.IsSnappedToGrid())
            {
                currentObjectObstruction2D.SnapToGrid();
            }

            // Z is fixed to defaultZPlane last, after any offset or snapping.
            currentObject.transform.position = new Vector3(currentObject.transform.position.x, currentObject.transform.position.y, defaultZPlane);
            ShowMoveGizmo(true);
        }

        protected override void Delete()
        {
            // Point test at the mouse, as in SelectObject. The grid is never deleted.
            RaycastHit2D ray = Physics2D.Raycast(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y), Vector2.zero, maxRayLength, LayerMask.GetMask(Singleton<SnappyMapEditor>.Instance.obstructionLayer));

            if (ray.collider != null)
            {
                if (ray.transform.gameObject.GetComponent<Grid2D>() != null)
                {
                    return;
                }

                Destroy(ray.collider.gameObject);
                HideHighlightObject();
            }
        }

        protected override void DeselectObject()
        {
                if (currentObject != null)
                {
                    // Restores the obstruction layer so the raycasts can hit the object again.
                    currentObject.layer = LayerMask.NameToLayer(Singleton<SnappyMapEditor>.Instance.obstructionLayer);
                    currentObject = null;
                    currentPlacementObstruction2D.Deselect();
                    HideMoveGizmo();
                    HideRotateGizmo();
                }
        }

        protected override void HandleLeftClickUp()
        {
            // Rotation snapping happens on mouse release, and only while rotating with a gizmo
            // axis held and snapping enabled on the object.
            if (currentState == State.rotating && axisSelected && currentObjectObstruction2D.IsRotationSnapped())
            {
                SnapRotation();
            }
            lastMousePos = hidePosition;
        }

        protected override void ShowHighlightObject(Color color)
        {
            // The highlight object is created on first use and then reused.
            if (highlightObject == null)
            {
                highlightObject = CreateHighlightObject();
            }

            RaycastHit2D ray = Physics2D.Raycast(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y), Vector2.zero, maxRayLength, LayerMask.GetMask(Singleton<SnappyMapEditor>.Instance.obstructionLayer));

            if (ray.collider != null)
            {
                if (ray.transform.gameObject.GetComponent<Grid2D>() != null)
                {
                    HideHighlightObject();
                    return;
                }

                Obstruction2D obstruction = ray.collider.gameObject.GetComponent<Obstruction2D>();
                if (obstruction != null)
                {
                    highlightObject.transform.position = obstruction.transform.position;
                    highlightObject.transform.rotation = obstruction.transform.rotation;
                    // Covers the hovered obstruction's unrotated footprint plus a 0.1 margin. For
                    // example, a 2×1 obstruction gives a scale of 2.1, 1.1, 0.2.
                    highlightObject.transform.localScale = new Vector3(obstruction.GetDimensions().x, obstruction.GetDimensions().y, 0.1f) + new Vector3(0.1f, 0.1f, 0.1f);
                    highlightObject.GetComponent<Renderer>().material.color = color;
                }
            }
            else
            {
                HideHighlightObject();
            }
        }
    }
}
