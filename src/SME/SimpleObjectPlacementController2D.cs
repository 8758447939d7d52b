using UnityEngine;

namespace SME
{
	public class SimpleObjectPlacementController2D : SimpleObjectPlacementController
	{
		protected Obstruction2D currentObjectObstruction2D;
		protected PlacementObstruction2D currentPlacementObstruction2D;

		public float defaultZPlane = -1.0f;

		protected override void OnEnable()
		{
			InputManager.selectObjectEvent += HandleLeftClick;
			InputManager.rotateLeftEvent += HandleRotateLeft;
			InputManager.rotateRightEvent += HandleRotateRight;
		}

		protected override void OnDisable()
		{
			InputManager.selectObjectEvent -= HandleLeftClick;
			InputManager.rotateLeftEvent -= HandleRotateLeft;
			InputManager.rotateRightEvent -= HandleRotateRight;

			HideHighlightObject();
			if(currentPlacementObstruction2D != null)
			{
				currentPlacementObstruction2D.Deselect();
			}
		}

		protected override void HandleRotateLeft(InputManager.ButtonStatus status)
		{
			if(status == InputManager.ButtonStatus.Down)
			{
				if(currentState == State.placing)
				{
					if(currentObjectObstruction2D.IsRotationSnapped() == true)
					{
						Rotate(Vector3.forward, -currentObjectObstruction2D.GetRotationSnapAngle());
					}
					else
					{
						Rotate(Vector3.forward, -1);
					}
				}
			}
		}

		protected override void HandleRotateRight(InputManager.ButtonStatus status)
		{
			if(status == InputManager.ButtonStatus.Down)
			{
				if(currentState == State.placing)
				{
					if(currentObjectObstruction2D.IsRotationSnapped() == true)
					{
						Rotate(Vector3.forward, currentObjectObstruction2D.GetRotationSnapAngle());
					}
					else
					{
						Rotate(Vector3.forward, 1);
					}
				}
			}
		}

		public override void CreateObject(string objectName)
		{
			//Get the prefab group from the object name, if there is one
			string prefabGroup = PrefabGroup.GetPrefabGroupFromGameObject(objectName);
			if(prefabGroup == null)
			{
				//If the group is not set, then use the current group
				prefabGroup = SnappyMapEditor.Instance.currentPrefabGroup.name;
			}

			          
			//Grab the map editor prefab
			GameObject mapEditorPrefab = SnappyMapEditor.Instance.prefabManager.GetMapEditorPrefab(prefabGroup, PrefabGroup.GetGameObjectNameWithoutPrefabGroup(objectName));
			if(mapEditorPrefab == null)
			{
				Debug.LogError("Object " + objectName + " does not seem to exist");
				SetState(State.viewing);
				return;
			}

			//Place the current object off of the main grid
			currentObject = mapEditorPrefab.Instantiate(hidePosition, Vector3.zero);

			//Make sure this object's name matches up with the prefab name.  This will be important
			//when saving future objects
			currentObject.name = PrefabGroup.GetGameObjectNameWithPrefabGroup(prefabGroup, currentObject);

			//Stamp the placing obstruction on it
			currentPlacementObstruction2D = currentObject.AddComponent(typeof(PlacementObstruction2D)) as PlacementObstruction2D;
			currentPlacementObstruction2D.Initialize();

			//Get the rotation snap angle from the objects obstruction
			currentObjectObstruction2D = currentObject.GetComponent<Obstruction2D>();

			//Know the current objets name
			currentObjectName = objectName;
			currentPlacementObstruction2D.allowClipping = currentObjectObstruction2D.AllowOverlappingObstructions();

			//Temporarily change the objets layer so that we can use raycasts to snap things together iffe
			currentObject.layer = LayerMask.NameToLayer(SnappyMapEditor.Instance.editingLayer);

			//Say that the player is moving things around and can place something
			currentState = State.placing;
		}

		protected override void Place()
		{
			//Check to see if it is allowed to build the object where it is currently placed
			if(currentPlacementObstruction2D.canBuild)
			{
				//Place it at this location on the map
				currentObject.layer = LayerMask.NameToLayer(SnappyMapEditor.Instance.obstructionLayer);
				currentObject.GetComponent<PlacementObstruction2D>().Deselect();

				//Make sure the object is stored off the main map
				currentObject.transform.parent = SnappyMapEditor.Instance.mapManager.GetMapRoot().transform;

				//Load a new object in
				CreateObject(currentObjectName);

				if(isEditing == true)
				{
					SetState(State.editing);
				}
			}
		}

		protected override void Edit()
		{
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y), Vector2.zero, maxRayLength, LayerMask.GetMask(SnappyMapEditor.Instance.obstructionLayer));
			if(hit.collider != null)
			{
				//Ignore the grid object
				if(hit.transform.gameObject.GetComponent<Grid2D>() != null)
				{
					return;
				}

				isEditing = true;
				CreateObject(hit.transform.gameObject.name);

				currentObject.transform.position = hit.transform.position;
				currentObject.transform.rotation = hit.transform.rotation;

				Destroy(hit.collider.gameObject);

				HideHighlightObject();
			}
		}

		protected override void Delete()
		{
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y), Vector2.zero, maxRayLength, LayerMask.GetMask(SnappyMapEditor.Instance.obstructionLayer));
			if(hit.collider != null)
			{
				//Ignore the grid object
				if(hit.transform.gameObject.GetComponent<Grid2D>() != null)
				{
					return;
				}

				Destroy(hit.collider.gameObject);
				HideHighlightObject();
			}
		}

		protected override void ShowHighlightObject(Color color)
		{
			if(highlightObject == null)
			{
				highlightObject = CreateHighlightObject();
			}

			RaycastHit2D hit = Physics2D.Raycast(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y), Vector2.zero, maxRayLength, LayerMask.GetMask(SnappyMapEditor.Instance.obstructionLayer));
			if(hit.collider != null)
			{
				//Ignore the grid object
				if(hit.transform.gameObject.GetComponent<Grid2D>() != null)
				{
					HideHighlightObject();
					return;
				}

				//Make sure the hit actually has an object before we allow them to delete it
				Obstruction2D obstruction = hit.collider.gameObject.GetComponent<Obstruction2D>();
				if(obstruction != null)
				{
					highlightObject.transform.position = obstruction.transform.position;
					highlightObject.transform.rotation = obstruction.transform.rotation;
					highlightObject.transform.localScale = new Vector3(obstruction.GetDimensions().x, obstruction.GetDimensions().y, (float)0.1) + new Vector3((float)0.1, (float)0.1, (float)0.1);
					highlightObject.GetComponent<Renderer>().material.color = color;
				}
			}
			else
			{
				HideHighlightObject();
			}
		}

		protected override void MoveObject()
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			pos = new Vector3(pos.x, pos.y, defaultZPlane);
			currentObject.transform.position = pos;

			//Snap the object to the grid if its release point is valid
			if(currentObjectObstruction2D.IsSnappedToGrid())
			{
				currentObjectObstruction2D.SnapToGrid();
			}
		}
	}
}
