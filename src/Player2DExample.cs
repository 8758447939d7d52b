/*
 * Moves an object one grid unit per key press in play mode, and refuses the step if a linecast
 * toward the target cell hits anything on the blocking layer. Start hides the first camera found
 * on this object or its children while the map editor is in edit mode. Update polls the arrow and
 * WASD keys only in play mode, so the object stays still while the map is being edited.
 */
using UnityEngine;

using SME;

public class Player2DExample : MonoBehaviour
{
	/// <summary>
	/// Only colliders on these layers stop a step; colliders on other layers are passed through.
	/// </summary>
	public LayerMask blockingLayer;								//Layer on which collision will be checked.




	private BoxCollider2D boxCollider; 		//The BoxCollider2D component attached to this object.



	protected void Start ()
	{
		//Get a component reference to this object's BoxCollider2D
		boxCollider = GetComponent <BoxCollider2D> ();

		//hide the camera in the editor
		if(Singleton<SnappyMapEditor>.Instance.IsInEditMode())
		{
			// Only active cameras are returned, searching this object first and then its children,
			// so index 0 is the nearest one in hierarchy order.
			Camera[] cameras = GetComponentsInChildren<Camera>();
			cameras[0].gameObject.SetActive(false);
		}
	}
	
	private void Update()
	{
		//ONLY IF IN PLAY MODE 
		if(Singleton<SnappyMapEditor>.Instance.IsInPlayMode())
		{
			int horizontal = 0;  	//Used to store the horizontal move direction.
			int vertical = 0;		//Used to store the vertical move direction.




			//Get input to determine direction of movement.  Value is -1, 0 or 1.
			if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
				horizontal = -1;
			// The checks run in order, so if left and right are both pressed in one frame right
			// wins, and down wins over up; a combined press sets both axes, e.g. (1, 1) moves
			// diagonally.
			if(Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
				horizontal = 1;
			if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
				vertical = 1;
			if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
				vertical = -1;
			
			//Check if we have a non-zero value for horizontal or vertical
			if(horizontal != 0 || vertical != 0 )
			{
				RaycastHit2D hit;

				// When blocked, Move returns false and leaves the position unchanged, e.g. a wall
				// collider at (3, 0) stops a step right from (2, 0).
				Move(horizontal, vertical, out hit);
			}

		}
	}
	
	//Moves the unit one space in the given direction if nothing on blockingLayer is in the way.
	protected bool Move (int xDir, int yDir, out RaycastHit2D hit)
	{
		//Store start position to move from, based on objects current transform position.
		Vector2 start = transform.position;
		
		// Calculate end position based on the direction parameters passed in when calling Move.
		Vector2 end = start + new Vector2 (xDir, yDir);
		
		//Disable the boxCollider so that linecast doesn't hit this object's own collider.
		boxCollider.enabled = false;
		
		//Cast a line from start point to end point checking collision on blockingLayer.
		hit = Physics2D.Linecast (start, end, blockingLayer);
		
		//Re-enable boxCollider after linecast
		boxCollider.enabled = true;
		
		//Check if anything was hit
		if(hit.transform == null)
		{
			//Due to 2D we need to convert it back into Vector3
			transform.position = new Vector3(end.x, end.y, transform.position.z);

			//Return true to say that Move was successful
			return true;
		}
		
		//If something was hit, return false, Move was unsuccesful.
		return false;
	}
}
