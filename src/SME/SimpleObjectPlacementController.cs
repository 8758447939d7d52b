/*
 * Drives a click-based editor for placing, editing and deleting map objects. The state field picks
 * what Update does each frame: in placing it moves the held object onto the face of the
 * obstruction under the cursor, and in editing and deleting it fits a tinted box over the
 * pointed-at obstruction. InputManager events, subscribed in OnEnable, send button releases to
 * Place, Edit or Delete, or rotate the held object. CreateObject is what enters placing and fills
 * the held-object fields that the move and rotate code read.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SME {

	public class SimpleObjectPlacementController : MonoBehaviour {

		public int maxRayLength = 1000;
		protected State currentState;
		protected GameObject currentObject;
		protected Obstruction currentObjectObstruction;
		protected PlacementObstruction currentPlacementObstruction;
		protected string currentObjectName;
		protected GameObject highlightObject;
		protected bool isEditing;
		/// <summary>
		/// Far-below point where the new held object and the hidden highlight box are parked, so
		/// they stay out of view without being disabled.
		/// </summary>
		protected Vector3 hidePosition = new Vector3(0, -100000, 0);

		public enum State {
			placing,
			editing,
			deleting,
			viewing
		}
		
		protected virtual void Awake () {		
			currentState = State.viewing;
		}

		protected virtual void OnEnable () {
			InputManager.selectObjectEvent += HandleLeftClick;
			InputManager.rotateLeftEvent += HandleRotateLeft;
			InputManager.rotateRightEvent += HandleRotateRight;
			InputManager.rotateUpEvent += HandleRotateUp;
			InputManager.rotateDownEvent += HandleRotateDown;
		}

		protected virtual void OnDisable () {
			InputManager.selectObjectEvent -= HandleLeftClick;
			InputManager.rotateLeftEvent -= HandleRotateLeft;
			InputManager.rotateRightEvent -= HandleRotateRight;
			InputManager.rotateUpEvent -= HandleRotateUp;
			InputManager.rotateDownEvent -= HandleRotateDown;
			HideHighlightObject();
			if (currentPlacementObstruction != null) currentPlacementObstruction.Deselect();
		}

		protected virtual void HandleLeftClick (InputManager.ButtonStatus status) {
			if (status == InputManager.ButtonStatus.Up) {
				// Releases over a UI element are ignored so that clicking editor UI does not also
				// place, edit or delete in the scene behind it.
				if (HitUIObject())
					return;
				if (currentState == State.placing) {
					Place();
					return;
				}
				if (currentState == State.editing) {
					Edit();
					return;
				}
				if (currentState == State.deleting) {
					Delete();
					return;
				}
			}
		}
		
		protected virtual void HandleRotateLeft (InputManager.ButtonStatus status) {
			if (status == InputManager.ButtonStatus.Up && currentState == State.placing) {
				// With rotation snapping the object turns by the snap angle around world up;
				// otherwise by one degree, negative here for left.
				if (currentObjectObstruction.IsRotationSnapped())
					Rotate(Vector3.up, -1 * currentObjectObstruction.GetRotationSnapAngle());
				else
					Rotate(Vector3.up, -1);
			}
		}
		
		protected virtual void HandleRotateRight (InputManager.ButtonStatus status) {
			if (status == InputManager.ButtonStatus.Up && currentState == State.placing) {
				if (currentObjectObstruction.IsRotationSnapped())
					Rotate(Vector3.up, currentObjectObstruction.GetRotationSnapAngle());
				else
					Rotate(Vector3.up, 1);
			}
		}

		protected virtual void HandleRotateUp (InputManager.ButtonStatus status) {
			if (status == InputManager.ButtonStatus.Up && currentState == State.placing) {
				// The ray starts at the camera's horizontal position raised to the object's
				// height, so it travels level toward the object on the editing layer and hits a
				// side face. A normal along x tilts the object about the forward axis, a normal
				// along z tilts it about the right axis. For example, a camera due south of the
				// object hits its south face (normal z about -1) and rotates around Vector3.right.
				// If the ray misses, nothing rotates.
				Vector3 camPosFixedY = new Vector3(
					Camera.main.transform.position.x,
					currentObject.transform.position.y,
					Camera.main.transform.position.z);
				Ray ray = new Ray(camPosFixedY, currentObject.transform.position - camPosFixedY);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, maxRayLength, LayerMask.GetMask(new string[1] { SnappyMapEditor.Instance.editingLayer }))) {
					if (Mathf.RoundToInt(hit.normal.x) != 0) {
						if (currentObjectObstruction.IsRotationSnapped())
							Rotate(Vector3.forward, currentObjectObstruction.GetRotationSnapAngle());
						else
							Rotate(Vector3.forward, 1);
					}
					else if (Mathf.RoundToInt(hit.normal.z) != 0) {
						if (currentObjectObstruction.IsRotationSnapped())
							Rotate(Vector3.right, currentObjectObstruction.GetRotationSnapAngle());
						else
							Rotate(Vector3.right, 1);
					}
				}
			}
		}
		
		protected virtual void HandleRotateDown (InputManager.ButtonStatus status) {
			if (status == InputManager.ButtonStatus.Up && currentState == State.placing) {
				// Same face test as HandleRotateUp, with the angles negated.
				Vector3 camPosFixedY = new Vector3(
					Camera.main.transform.position.x,
					currentObject.transform.position.y,
					Camera.main.transform.position.z);
				Ray ray = new Ray(camPosFixedY, currentObject.transform.position - camPosFixedY);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, maxRayLength, LayerMask.GetMask(new string[1] { SnappyMapEditor.Instance.editingLayer }))) {
					if (Mathf.RoundToInt(hit.normal.x) != 0) {
						if (currentObjectObstruction.IsRotationSnapped())
							Rotate(Vector3.forward, -1 * currentObjectObstruction.GetRotationSnapAngle());
						else
							Rotate(Vector3.forward, -1);
					}
					else if (Mathf.RoundToInt(hit.normal.z) != 0) {
						if (currentObjectObstruction.IsRotationSnapped())
							Rotate(Vector3.right, -1 * currentObjectObstruction.GetRotationSnapAngle());
						else
							Rotate(Vector3.right, -1);
					}
				}
			}
		}

		protected virtual void Update () {
			// Runs each frame, so the highlight box and held object track the cursor continuously.
			if (currentState == State.viewing) {
				HideHighlightObject();
			}
			else if (currentState == State.placing) {
				if (currentObject != null)
					MoveObject();
			}
			else if (currentState == State.editing) {
				// Blue at alpha 0.2 marks the object an edit click would pick up.
				ShowHighlightObject(new Color(0, 0, 1, 0.2f));
			}
			else if (currentState == State.deleting) {
				// Red at alpha 0.2 marks the object a delete click would remove.
				ShowHighlightObject(new Color(1, 0, 0, 0.2f));
			}
		}

		/// <summary>
		/// Cleans up the old state before switching: leaving placing destroys the held object that
		/// was never placed, and leaving editing clears isEditing.
		/// </summary>
		public virtual void SetState (State newState) {
			if (currentState == State.placing) {
				HideHighlightObject();
				Destroy(currentObject);
			}
			if (currentState == State.editing) {
				HideHighlightObject();
				isEditing = false;
			}
			if (currentState == State.deleting) {
				HideHighlightObject();
			}
			currentState = newState;
		}

		public State GetState () {
			return currentState;
		}

		public GameObject GetCurrentObject () {
			return currentObject;
		}

		public virtual void CreateObject (string objectName) {
			// The name may carry a prefab-group prefix; without one, the editor's current group is
			// used.
			string objectPrefabGroup = PrefabGroup.GetPrefabGroupFromGameObject(objectName);
			if (objectPrefabGroup == null) objectPrefabGroup = SnappyMapEditor.Instance.currentPrefabGroup.name;
			GameObject prefab = SnappyMapEditor.Instance.prefabManager.GetMapEditorPrefab(objectPrefabGroup, PrefabGroup.GetGameObjectNameWithoutPrefabGroup(objectName));

			if (prefab == null)
			{
				Debug.LogError("Object " + objectName + " does not seem to exist");
				// An unknown prefab drops the controller back to viewing, with no held object.
				SetState(State.viewing);
				return;
			}
			// Spawned at hidePosition, it stays out of view until MoveObject positions it on the
			// next frame.
			currentObject = prefab.Instantiate(hidePosition, Vector3.zero);
			currentObject.name = PrefabGroup.GetGameObjectNameWithPrefabGroup(objectPrefabGroup, currentObject);
			// Place reads canBuild from this component; clipping is allowed only when the object's
			// Obstruction allows overlapping.
			currentPlacementObstruction = currentObject.AddComponent(typeof(PlacementObstruction)) as PlacementObstruction;
			currentPlacementObstruction.Initialize();
			currentObjectObstruction = currentObject.GetComponent<Obstruction>();
			currentPlacementObstruction.allowClipping = currentObjectObstruction.AllowOverlappingObstructions();
			currentObjectName = objectName;
			// The editing layer keeps the held object out of the obstruction-layer raycasts in
			// MoveObject, so the cursor ray never lands on the object being moved.
			currentObject.layer = LayerMask.NameToLayer(SnappyMapEditor.Instance.editingLayer);
			currentState = State.placing;
		}

		protected virtual void Place () {
			if (currentPlacementObstruction.canBuild) {
				// Moving it to the obstruction layer makes the placed object a target for later
				// placement, edit, delete and highlight raycasts.
				currentObject.layer = LayerMask.NameToLayer(SnappyMapEditor.Instance.obstructionLayer);
				currentObject.GetComponent<PlacementObstruction>().Deselect();
				currentObject.transform.parent = SnappyMapEditor.Instance.mapManager.GetMapRoot().transform;
				// Spawns a fresh copy of the same prefab so placing can continue. In the edit
				// flow, SetState then destroys that copy, clears isEditing and returns to editing.
				CreateObject(currentObjectName);
				// Immediately go back to edit state if we're currently in edit state
				if (isEditing)
					SetState(State.editing);
			}
		}

		protected virtual void Edit () {
			RaycastHit hit;
			Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			int layerMask = LayerMask.GetMask(new string[1] { SnappyMapEditor.Instance.obstructionLayer });
			if (Physics.Raycast(camRay, out hit, maxRayLength, layerMask)) {
				// Objects with a Grid component cannot be picked up; the same check appears in
				// Delete and ShowHighlightObject.
				if (hit.transform.gameObject.GetComponent<Grid>() != null)
					return;
				// Set before CreateObject so that Place knows to return to editing once this
				// object is put down.
				isEditing = true;
				// The hit object's name includes its prefab group (see CreateObject), so the same
				// prefab is found again.
				CreateObject(hit.transform.gameObject.name);
				currentObject.transform.position = hit.transform.position;
				currentObject.transform.rotation = hit.transform.rotation;
				// The original is destroyed only after the new held copy has taken its position
				// and rotation.
				Destroy(hit.collider.gameObject);
				HideHighlightObject();
			}
		}

		protected virtual void Delete () {
			RaycastHit hit;
			Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			int layerMask = LayerMask.GetMask(new string[1] { SnappyMapEditor.Instance.obstructionLayer });
			if (Physics.Raycast(camRay, out hit, maxRayLength, layerMask)) {
				if (hit.transform.gameObject.GetComponent<Grid>() != null)
					return;
				Destroy(hit.collider.gameObject);
				HideHighlightObject();
			}
		}

		protected virtual void ShowHighlightObject (Color color) {
			// The highlight cube is created on first use and then reused.
			if (highlightObject == null)
				highlightObject = CreateHighlightObject();
			RaycastHit hit;
			Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			int layerMask = LayerMask.GetMask(new string[1] { SnappyMapEditor.Instance.obstructionLayer });
			if (Physics.Raycast(camRay, out hit, maxRayLength, layerMask)) {
				if (hit.transform.gameObject.GetComponent<Grid>() != null) {
					HideHighlightObject();
					return;
				}
				Obstruction obstruction = hit.collider.gameObject.GetComponent<Obstruction>();
				// A hit without an Obstruction leaves the box wherever it already was.
				if (obstruction != null) {
					highlightObject.transform.position = obstruction.transform.position;
					highlightObject.transform.rotation = obstruction.transform.rotation;
					// Sized to the obstruction's dimensions plus 0.1 per axis so it sits just
					// outside the object: (1, 2, 1) becomes (1.1, 2.1, 1.1).
					highlightObject.transform.localScale = new Vector3(obstruction.GetDimensions().x, obstruction.GetDimensions().y, obstruction.GetDimensions().z) + new Vector3(0.1f, 0.1f, 0.1f);
					highlightObject.GetComponent<Renderer>().material.color = color;
				}
			}
			else
				HideHighlightObject();
		}

		protected virtual void HideHighlightObject () {
			if (highlightObject != null)
				highlightObject.transform.position = hidePosition;
		}

		/// <summary>
		/// Rests the held object against the face under the cursor. The hit normal is matched to
		/// one of six axis directions within 0.01. On that axis the position is the hit
		/// obstruction's centre plus or minus half of each object's rotated size; the other two
		/// axes follow the hit point. For example, hitting the top of a block at y 0 with height 1
		/// while holding a height-2 object gives y = 0 + 0.5 + 1 = 1.5. A normal matching none of
		/// the six leaves finalPosition at the origin.
		/// </summary>
		protected virtual void MoveObject () {
			RaycastHit hit;
			Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			int layerMask = LayerMask.GetMask(new string[1] { SnappyMapEditor.Instance.obstructionLayer });
			if (Physics.Raycast(camRay, out hit, maxRayLength, layerMask)) {
				if (hit.collider.gameObject.GetComponent<Obstruction>() != null) {
					float posX = hit.collider.transform.position.x;
					float posY = hit.collider.transform.position.y;
					float posZ = hit.collider.transform.position.z;
					Obstruction obstruction = hit.collider.transform.GetComponent<Obstruction>();
					Vector3 xDir = new Vector3(1, 0, 0);
					Vector3 xDirNeg = new Vector3(-1, 0, 0);
					Vector3 yDir = new Vector3(0, 1, 0);
					Vector3 yDirNeg = new Vector3(0, -1, 0);
					Vector3 zDir = new Vector3(0, 0, 1);
					Vector3 zDirNeg = new Vector3(0, 0, -1);
					Vector3 point = hit.point;
					Vector3 finalPosition = Vector3.zero;

					if (Vector3.Distance(hit.normal, xDir) < 0.01f)
						finalPosition = new Vector3(posX + (obstruction.GetDimensionsWithRotation().x / 2) + (currentObjectObstruction.GetDimensionsWithRotation().x / 2), point.y, point.z);
					if (Vector3.Distance(hit.normal, xDirNeg) < 0.01f)
						finalPosition = new Vector3(posX - (obstruction.GetDimensionsWithRotation().x / 2) - (currentObjectObstruction.GetDimensionsWithRotation().x / 2), point.y, point.z);
					if (Vector3.Distance(hit.normal, yDir) < 0.01f)
						finalPosition = new Vector3(point.x, posY + (obstruction.GetDimensionsWithRotation().y / 2) + (currentObjectObstruction.GetDimensionsWithRotation().y / 2), point.z);
					if (Vector3.Distance(hit.normal, yDirNeg) < 0.01f)
						finalPosition = new Vector3(point.x, posY - (obstruction.GetDimensionsWithRotation().y / 2) - (currentObjectObstruction.GetDimensionsWithRotation().y / 2), point.z);
					if (Vector3.Distance(hit.normal, zDir) < 0.01f)
						finalPosition = new Vector3(point.x, point.y, posZ + (obstruction.GetDimensionsWithRotation().z / 2) + (currentObjectObstruction.GetDimensionsWithRotation().z / 2));
					if (Vector3.Distance(hit.normal, zDirNeg) < 0.01f)
						finalPosition = new Vector3(point.x, point.y, posZ - (obstruction.GetDimensionsWithRotation().z / 2) - (currentObjectObstruction.GetDimensionsWithRotation().z / 2));

					currentObject.transform.position = finalPosition;
					// Grid snapping runs after the face placement, so it adjusts the face-aligned
					// position.
					if (currentObjectObstruction.IsSnappedToGrid())
						currentObjectObstruction.SnapToGrid();
				}
			}
		}

		protected virtual void Rotate (Vector3 axis, int angle) {
			// Rotates about world axes rather than the object's local ones, by whole degrees.
			currentObject.transform.Rotate(axis, angle, Space.World);
		}

		protected virtual GameObject CreateHighlightObject () {
			GameObject o = GameObject.CreatePrimitive(PrimitiveType.Cube);
			o.name = "Highlight Object";
			o.transform.position = hidePosition;
			// The collider is disabled so the highlight box can never be hit by the controller's
			// raycasts.
			o.GetComponent<BoxCollider>().enabled = false;
			Material m = new Material(Shader.Find("Transparent/Diffuse"));
			m.color = new Color(0, 0, 1, 0.2f);
			o.GetComponent<Renderer>().material = m;
			return o;
		}

		protected virtual bool HitUIObject()
		{
			// True while the pointer is over an object handled by the current EventSystem.
			return EventSystem.current.IsPointerOverGameObject();
		}
	}
}
