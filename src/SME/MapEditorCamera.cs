/*
 * Moves the editor camera. Held rotate or pan events turn or slide it with the mouse, the scroll
 * wheel zooms it along its forward axis, and LookAt glides it toward a point. xDeg and yDeg hold
 * the accumulated yaw and pitch, and LateUpdate clamps the position to bounds taken from the
 * Grid's size by default.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SME {
	public class MapEditorCamera : Singleton<MapEditorCamera> {

		public bool useGridSizeForBounds = true;
		// Settings
		public float xRotateSpeed = 200f;
		public float yRotateSpeed = 200f;
		public int zoomSpeed = 40;
		public float panSpeed = 0.3f;
		public float focusTargetDistance = 10;

		// Bounds
		private float xMin = float.MinValue;
		private float xMax = float.MaxValue;
		private float yMin = float.MinValue;
		private float yMax = float.MaxValue;
		private float zMin = float.MinValue;
		private float zMax = float.MaxValue;

		private float xDeg = 0.0f;
		private float yDeg = 0.0f;

		IEnumerator Start() {
			xDeg = Vector3.Angle(Vector3.right, transform.right);
			yDeg = Vector3.Angle(Vector3.up, transform.up);
			if (useGridSizeForBounds) {
				while (Grid.Instance == null) {
					yield return new WaitForEndOfFrame();
				}
				UseGridSizeForBounds();
			}
		}

		void OnEnable() {
			InputManager.rotateCameraEvent += RotateCamera;
			InputManager.panCameraEvent += PanCamera;
		}

		void OnDisable() {
			InputManager.rotateCameraEvent -= RotateCamera;
			InputManager.panCameraEvent -= PanCamera;
		}

		private void RotateCamera(InputManager.ButtonStatus status) {
			if (status == InputManager.ButtonStatus.Hold) {
				// Example: a Mouse X of 0.5 with xRotateSpeed 200 adds 0.5 × 200 × 0.02 = 2
				// degrees of yaw. Mouse Y is subtracted so that moving the mouse up tilts the view
				// up.
				xDeg += Input.GetAxis("Mouse X") * xRotateSpeed * 0.02f;
				yDeg -= Input.GetAxis("Mouse Y") * yRotateSpeed * 0.02f;
				transform.rotation = Quaternion.Euler(yDeg, xDeg, 0);
			}
		}

		private void PanCamera(InputManager.ButtonStatus status) {
			if (status == InputManager.ButtonStatus.Hold) {
				transform.position += transform.right * -Input.GetAxis("Mouse X") * panSpeed;
				transform.position += transform.up * -Input.GetAxis("Mouse Y") * panSpeed;
			}
		}

		void LateUpdate() {
			if (Input.GetAxis("Mouse ScrollWheel") != 0) {
				transform.position += transform.forward * Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;
			}
			// Clamping runs in LateUpdate, after the Update-time pan events and coroutine steps,
			// so every move made in the frame is held inside the bounds.
			transform.position = new Vector3(
				Mathf.Clamp(transform.position.x, xMin, xMax),
				Mathf.Clamp(transform.position.y, yMin, yMax),
				Mathf.Clamp(transform.position.z, zMin, zMax)
			);
		}

		public void LookAt(Vector3 position) {
			StartCoroutine(SmoothLookAt(position));
		}

		protected virtual IEnumerator SmoothLookAt(Vector3 target) {
			float t = 0.0f;
			Vector3 startingPos = transform.position;
			// Lerp clamps t at 1, so within about a second the camera arrives and the loop ends
			// once it is within focusTargetDistance. If it starts that close, it does not move at
			// all.
			while (Vector3.Distance(transform.position, target) > focusTargetDistance) {
				t += Time.deltaTime;
				transform.position = Vector3.Lerp(startingPos, target, t);
				Quaternion lookAt = Quaternion.LookRotation(target - transform.position);
				transform.rotation = Quaternion.Lerp(transform.rotation, lookAt, t * 0.2f);
				yield return 0;
			}
			// Storing the final yaw and pitch lets the next mouse rotation continue from where the
			// glide left the camera, instead of snapping back.
			xDeg = transform.eulerAngles.y;
			yDeg = transform.eulerAngles.x;
		}

		public void SetBounds(int xMin, int xMax, int yMin, int yMax, int zMin, int zMax) {
			this.xMin = xMin;
			this.xMax = xMax;
			this.yMin = yMin;
			this.yMax = yMax;
			this.zMin = zMin;
			this.zMax = zMax;
		}

		public void UseGridSizeForBounds() {
			Vector2 gridSize = Grid.Instance.GetGridSize();
			// Example: a 20×10 grid gives x −10..10, z −5..5 and y 2..7, since ((20+10)/2)/2 =
			// 15/2 = 7 with integer division.
			SetBounds(0 - ((int)gridSize.x / 2), (((int)gridSize.x) / 2), 2, (((int)gridSize.x + (int)gridSize.y) / 2) / 2, 0 - ((int)gridSize.y / 2), (((int)gridSize.y) / 2));
		}

	}
}
