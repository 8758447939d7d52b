/*
 * Frames the local player and the remote peer together: each physics step it zooms with their
 * distance, aims at their midpoint plus offsets, smooths toward that point, adds decaying random
 * shake and clamps inside level bounds. Zoom recomputes the clamp limits from the new size before
 * FixedUpdate uses them, so limits always match the current view. Start needs
 * MultiplayerHandler.instance.ThisPlayer to exist. A toggle swaps all of this for a fixed
 * full-level view.
 */
using UnityEngine;
using System;
using MoreMountains.Tools;
using Random = UnityEngine.Random;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this class to a camera and it'll move towards the midpoint between the two players at a set, customizable speed.
	/// It also gets its boundaries from the LevelManager in your level, so you don't have to hardcode them in your scene, 
	/// and can pile your levels everywhere if you so wish, and they'll have a properly bound camera.
	/// </summary>
	[RequireComponent (typeof(Camera))]
	public class CameraController : MonoBehaviour
	{
		[Space(10)]
		[Header("Dimension")]
		/// If true, the camera position is not clamped to the level bounds.
		public bool Camera3D = false;

		/// An offset that you can define to make the camera look not directly at your character but more ahead for example (depends on the game)
		public Vector3 CameraOffset;

        /// <summary>
        /// FixedUpdate overwrites this every step from fullLevelViewZoom, so setting it from
        /// outside has no lasting effect.
        /// </summary>
        public bool FollowsPlayer { get; set; }


        protected Bounds _levelBounds;
		/// <summary>
		/// Allowed range for the camera centre: level bounds shrunk by half the view size on each
		/// side, recomputed in GetLevelBounds.
		/// </summary>
		protected float _xMin;
		protected float _xMax;
		protected float _yMin;
		protected float _yMax;
		protected float _offsetZ;
		protected Vector3 _lastTargetPosition;
		protected Vector3 _currentVelocity;
		protected Vector3 _lookAheadPos;

		/// <summary>
		/// Shake state set by Shake; the duration counts down and also scales the shake amplitude.
		/// </summary>
		protected float _shakeIntensity;
		protected float _shakeDecay;
		protected float _shakeDuration;
		protected float _currentZoom;
		// SmoothDamp's velocity, kept from one zoom update to the next
		protected float _zoomRef;

        protected Camera _camera;

        public bool fullLevelViewZoom;

        private Vector3 CameraStartPos; 


        /// <summary>
        /// On Start, we initialize our camera.
        /// </summary>
        protected virtual void Start ()
		{
            _camera = GetComponent<Camera>();

            // Remembered so the full-level view can return to the starting y and z.
            CameraStartPos = _camera.transform.position; 

			FollowsPlayer = true;

			_currentZoom = MinimumZoom;

			// Without a LevelManager, _levelBounds keeps its default value.
			if (LevelManager.Instance != null)
			{
				_levelBounds = LevelManager.Instance.LevelBounds;	
			}
            
            _lastTargetPosition = MultiplayerHandler.instance.ThisPlayer.transform.position;
            // Keeps the camera's depth relative to the local player, added back into every target
            // position.
            _offsetZ = (transform.position - MultiplayerHandler.instance.ThisPlayer.transform.position).z;
            // Detaching stops the camera inheriting movement from whatever it was parented to.
            transform.parent = null;
            
			
			Zoom ();
		}

        private void Update()
        {
        }

        public float staticCameraZoom;

        public void EnterZoomMode()
        {
            // Toggle only; the next FixedUpdate applies or leaves the full view.
            fullLevelViewZoom = !fullLevelViewZoom;
        }

        /// <summary>
        /// On FixedUpdate, we move the camera and handle the zoom and look ahead
        /// </summary>
        protected virtual void FixedUpdate()
		{
            if (fullLevelViewZoom)
            {
                FollowsPlayer = false;
                // Full-level view: x fixed at 0, y slightly above the start, fixed orthographic
                // size; the return skips zoom, following, shake and clamping.
                transform.position = new Vector3(0, CameraStartPos.y + 1.2f, CameraStartPos.z); 
                CameraOffset.y = 8;
                _camera.orthographicSize = staticCameraZoom;
                return;
            }
            else
            {
                FollowsPlayer = true;
            }


            CameraOffset.y = 2.1f;

            if (FollowsPlayer)
			{
				Zoom ();

                // we compute our next position
				Vector3 targetPosition = MultiplayerHandler.instance.ThisPlayer.gameObject.transform.position - _lastTargetPosition;

				// we check if we've reached the camera lookahead trigger
				if (Mathf.Abs (targetPosition.x) > LookAheadTrigger) 
				{ 
					// Moving more than LookAheadTrigger in one step snaps the look-ahead to
					// HorizontalLookDistance in the movement direction, e.g. +3 right.
					_lookAheadPos = HorizontalLookDistance * Vector3.right * Mathf.Sign (targetPosition.x);
				} 
				else 
				{
					_lookAheadPos = Vector3.MoveTowards (_lookAheadPos, Vector3.zero, Time.deltaTime * ResetSpeed);
				}

                // Real target: midpoint of both players, at the stored depth, shifted by manual
                // look up/down and CameraOffset (y set to 2.1 just above).
                targetPosition = (Vector3.Lerp(MultiplayerHandler.instance.ThisPlayer.gameObject.transform.position, MultiplayerHandler.instance.PeerCorgiMpCntrl.gameObject.transform.position, 0.5f) + Vector3.forward * _offsetZ + _lookDirectionModifier)
				                        + CameraOffset;

                

                // Stored after use so next step's movement delta is measured from here.
                _lastTargetPosition = MultiplayerHandler.instance.ThisPlayer.gameObject.transform.position;


                // we smooth our transform's position towards that target position
				Vector3 newCameraPosition = Vector3.SmoothDamp(transform.position, targetPosition, ref _currentVelocity, CameraSpeed);

                // we add the screenshake if needed
				Vector3 shakeAmount = new Vector3(0,0,0);
				if (_shakeDuration > 0)
				{
					// Random offset of radius up to intensity times remaining duration, so shake
					// fades as duration drops; e.g. intensity 0.5, duration 1, decay 2 ends after
					// 0.5 seconds.
					shakeAmount = Random.insideUnitSphere * _shakeIntensity * _shakeDuration;
					_shakeDuration -= _shakeDecay * Time.deltaTime;
				}

                // we apply our camera shake
				newCameraPosition += shakeAmount;

				if (!Camera3D)
				{
					// and apply our position to our camera
					float newX;
					float newY;
					float newZ=0;
					// Limits come from the GetLevelBounds call inside Zoom earlier this step;
					// depth is left unclamped.
					newX = Mathf.Clamp (newCameraPosition.x, _xMin, _xMax);
					newY = Mathf.Clamp (newCameraPosition.y, _yMin, _yMax);
					newZ = newCameraPosition.z;
					transform.position = new Vector3 (newX, newY, newZ);
				}
				else
				{
					// and apply our position to our camera
					transform.position = newCameraPosition;
				}
			}
		}

        /// <summary>
        /// Determines the zoom level of the camera depending on certain factors
        /// such as the distance between the two Players and the current size of the level
        /// </summary>
		protected virtual void Zoom()
		{
            // Full 3D distance between the two players drives the zoom target.
            float distance = Vector3.Distance(MultiplayerHandler.instance.ThisPlayer.gameObject.transform.position, MultiplayerHandler.instance.PeerCorgiMpCntrl.gameObject.transform.position);

            float player1XMax = MultiplayerHandler.instance.ThisPlayer.gameObject.transform.position.x + 16;
            float player2XMax = MultiplayerHandler.instance.PeerCorgiMpCntrl.gameObject.transform.position.x + 16;

            float xDifferenceMax = Mathf.Abs(player1XMax - player2XMax);
            // The +16 terms cancel, leaving the players' horizontal gap; gaps over 32 raise this
            // and lower the target, smaller gaps raise the target.
            xDifferenceMax = (xDifferenceMax - 32f) / 10f;

			// Target example: distance 10, level width 100, zoom 5 to 10 gives 15/100*5+5 = 5.75;
			// a horizontal gap of 10 gives (10-32)/10 = -2.2, so target 7.95.
			_currentZoom = Mathf.SmoothDamp (_currentZoom, 
				                            (distance + 5f) / Mathf.Abs(_levelBounds.max.x - _levelBounds.min.x)*(MaximumZoom - MinimumZoom) + MinimumZoom - xDifferenceMax,
				                            ref _zoomRef, 
				                            ZoomSpeed);

			_camera.orthographicSize = _currentZoom;
			// Called after the size changes so the clamp range matches the new view.
			GetLevelBounds ();
			
		}

		protected virtual void GetLevelBounds ()
		{
			// Size comes from Camera.main, not _camera; size 5 with aspect 16:9 gives a 10 by
			// 17.78 view, so _xMin sits 8.89 inside the level's left edge.
			float cameraHeight = Camera.main.orthographicSize * 2;
			float cameraWidth = cameraHeight * Camera.main.aspect;
			_xMin = _levelBounds.min.x + cameraWidth / 2;
			_xMax = _levelBounds.max.x - cameraWidth / 2;
			_yMin = _levelBounds.min.y + cameraHeight / 2;
			_yMax = _levelBounds.max.y - cameraHeight / 2;
		}

        /// <summary>
        /// Used to shake the camera.
        /// In the parameters, x : Intensity, y : Duration, z : Decay.
        /// </summary>
        /// <param name="shakeParameters">Shake parameters : x - Intensity, y - Duration, z - Decay.</param>
		public virtual void Shake(Vector3 shakeParameters)
		{
			// Calling again replaces any running shake rather than adding to it.
			_shakeIntensity = shakeParameters.x;
			_shakeDuration = shakeParameters.y;
			_shakeDecay = shakeParameters.z;
		}

        /// <summary>
        /// Looks the camera up manually.
        /// </summary>
		public virtual void LookUp()
		{
			// Stays in effect, added to every target position, until ResetLookUpDown or LookDown
			// replaces it.
			_lookDirectionModifier = new Vector3(0f,ManualUpDownLookDistance,0f);
		}

        /// <summary>
        /// Looks the camera down manually.
        /// </summary>
		public virtual void LookDown()
		{
			_lookDirectionModifier = new Vector3(0f,-ManualUpDownLookDistance,0f);
		}

        /// <summary>
        /// Resets the look up/down : next time the camera is updated, it will center back on the player
        /// </summary>
        public virtual void ResetLookUpDown()
		{
			_lookDirectionModifier = new Vector3(0f,0f,0f);
		}

        /// <summary>
        /// Horizontal distance max to lookahead
        /// </summary>
        [Space(10)]
        [Header("Distances")]
        public float HorizontalLookDistance = 3f;

        /// <summary>
        /// Target must move this distance from last position before looking ahead
        /// </summary>
        public float LookAheadTrigger = 0.1f;

        /// <summary>
        /// Distance when looking up or down
        /// </summary>
        public float ManualUpDownLookDistance = 3f;

        /// <summary>
        /// the speed at which the look ahead returns to center
        /// </summary>
        [Space(10)]
        [Header("Movement Speed")]
        public float ResetSpeed = 0.5f;

        /// <summary>
        /// Speed at which we reposition the camera
        /// </summary>
        public float CameraSpeed = 0.3f;

        /// <summary>
        /// minimum zoom size
        /// </summary>
        [Space(10)]
        [Header("Camera Zoom")]
        [Range(1f,40f)]
        public float MinimumZoom = 5f;

        /// <summary>
        /// maximum zoom size
        /// </summary>
        [Range(1f, 45f)]
        public float MaximumZoom = 10f;

        /// <summary>
        /// the speed at which we zoom in/out
        /// </summary>
        public float ZoomSpeed = 0.4f;

		protected Vector3 _lookDirectionModifier = new Vector3 (0f, 0f, 0f); 

	}
}
