/*
 * Polls Unity's legacy Input once per frame and turns each configured mouse button and key into
 * static events that carry a ButtonStatus. Listeners such as the editor camera subscribe to the
 * static events directly, so they never need a reference to the InputManager instance. The events
 * only fire while an enabled InputManager is running Update. Each binding raises Down on its press
 * frame, Hold on every frame it is held (the press frame included) and Up on its release frame, so
 * one press normally yields Down and Hold in the same frame.
 */
using UnityEngine;
using System;
namespace SME {
	public class InputManager : Singleton<InputManager> {

		// Settings
		[Header("Mouse Controls")]
		public MouseButtons selectObject = MouseButtons.LeftMouse;
		public MouseButtons rotateCamera = MouseButtons.RightMouse;
		public MouseButtons panCamera = MouseButtons.MiddleMouse;

		/// <summary>
		/// The mode keys have no default, so they hold KeyCode.None, the enum's zero value, until
		/// they are assigned in the Inspector.
		/// </summary>
		[Header("Placement Modes")]
		public KeyCode viewMode;
		public KeyCode editMode;
		public KeyCode deleteMode;
		public KeyCode moveMode;
		public KeyCode rotateMode;

		[Header("Rotation Keys")]
		public KeyCode rotateLeft = KeyCode.LeftArrow;
		public KeyCode rotateRight = KeyCode.RightArrow;
		public KeyCode rotateUp = KeyCode.UpArrow;
		public KeyCode rotateDown = KeyCode.DownArrow;

		[Header("UI Controls")]
		public KeyCode settingsMenuToggle = KeyCode.Escape;
		public KeyCode focusOnObject = KeyCode.F;

		// Events
		public static event Action<ButtonStatus> selectObjectEvent;
		/// <summary>
		/// Being static, these events keep a reference to every subscribed handler, so subscribers
		/// must remove their handlers when they go away, as the camera does in OnDisable.
		/// </summary>
		public static event Action<ButtonStatus> rotateCameraEvent;
		public static event Action<ButtonStatus> panCameraEvent;
		public static event Action<ButtonStatus> viewModeEvent;
		public static event Action<ButtonStatus> editModeEvent;
		public static event Action<ButtonStatus> deleteModeEvent;
		public static event Action<ButtonStatus> moveModeEvent;
		public static event Action<ButtonStatus> rotateModeEvent;
		public static event Action<ButtonStatus> rotateLeftEvent;
		public static event Action<ButtonStatus> rotateRightEvent;
		public static event Action<ButtonStatus> rotateUpEvent;
		public static event Action<ButtonStatus> rotateDownEvent;
		public static event Action<ButtonStatus> settingsMenuToggleEvent;
		public static event Action<ButtonStatus> focusOnObjectEvent;

		/// <summary>
		/// Hold overlaps with Down on the press frame, because GetMouseButton and GetKey already
		/// report true on that frame.
		/// </summary>
		public enum ButtonStatus {
			Down,
			Up,
			Hold
		}

		/// <summary>
		/// Values are cast straight to int for Input.GetMouseButton*, so the order LeftMouse=0,
		/// RightMouse=1, MiddleMouse=2 must keep matching Unity's mouse button indices.
		/// </summary>
		public enum MouseButtons {
			LeftMouse,
			RightMouse,
			MiddleMouse
		}

		/// <summary>
		/// Every check is a separate if statement, so several events and statuses can fire in one
		/// frame. Each null check is needed because raising an event with no subscribers would
		/// throw a NullReferenceException.
		/// </summary>
		void Update() {
			// Mouse bindings fire in the order Down, Hold, Up within a frame.
			if (Input.GetMouseButtonDown((int)selectObject)) {
				if (selectObjectEvent != null) {
					selectObjectEvent(ButtonStatus.Down);
				}
			} if (Input.GetMouseButton((int)selectObject)) {
				if (selectObjectEvent != null) {
					selectObjectEvent(ButtonStatus.Hold);
				}
			} if (Input.GetMouseButtonUp((int)selectObject)) {
				if (selectObjectEvent != null) {
					selectObjectEvent(ButtonStatus.Up);
				}
			} if (Input.GetMouseButtonDown((int)rotateCamera)) {
				if (rotateCameraEvent != null) {
					rotateCameraEvent(ButtonStatus.Down);
				}
			} if (Input.GetMouseButton((int)rotateCamera)) {
				if (rotateCameraEvent != null) {
					rotateCameraEvent(ButtonStatus.Hold);
				}
			} if (Input.GetMouseButtonUp((int)rotateCamera)) {
				if (rotateCameraEvent != null) {
					rotateCameraEvent(ButtonStatus.Up);
				}
			} if (Input.GetMouseButtonDown((int)panCamera)) {
				if (panCameraEvent != null) {
					panCameraEvent(ButtonStatus.Down);
				}
			} if (Input.GetMouseButton((int)panCamera)) {
				if (panCameraEvent != null) {
					panCameraEvent(ButtonStatus.Hold);
				}
			} if (Input.GetMouseButtonUp((int)panCamera)) {
				if (panCameraEvent != null) {
					panCameraEvent(ButtonStatus.Up);
				}
			} if (Input.GetKeyDown(viewMode)) {
				if (viewModeEvent != null) {
					viewModeEvent(ButtonStatus.Down);
				}
			} if (Input.GetKeyUp(viewMode)) {
				if (viewModeEvent != null) {
					viewModeEvent(ButtonStatus.Up);
				}
			} if (Input.GetKey(viewMode)) {
				if (viewModeEvent != null) {
					viewModeEvent(ButtonStatus.Hold);
				}
			} if (Input.GetKeyDown(editMode)) {
				if (editModeEvent != null) {
					editModeEvent(ButtonStatus.Down);
				}
			} if (Input.GetKeyUp(editMode)) {
				if (editModeEvent != null) {
					editModeEvent(ButtonStatus.Up);
				}
			} if (Input.GetKey(editMode)) {
				if (editModeEvent != null) {
					editModeEvent(ButtonStatus.Hold);
				}
			} if (Input.GetKeyDown(deleteMode)) {
				if (deleteModeEvent != null) {
					deleteModeEvent(ButtonStatus.Down);
				}
			} if (Input.GetKeyUp(deleteMode)) {
				if (deleteModeEvent != null) {
					deleteModeEvent(ButtonStatus.Up);
				}
			} if (Input.GetKey(deleteMode)) {
				if (deleteModeEvent != null) {
					deleteModeEvent(ButtonStatus.Hold);
				}
			} if (Input.GetKeyDown(moveMode)) {
				if (moveModeEvent != null) {
					moveModeEvent(ButtonStatus.Down);
				}
			} if (Input.GetKeyUp(moveMode)) {
				if (moveModeEvent != null) {
					moveModeEvent(ButtonStatus.Up);
				}
			} if (Input.GetKey(moveMode)) {
				if (moveModeEvent != null) {
					moveModeEvent(ButtonStatus.Hold);
				}
			} if (Input.GetKeyDown(rotateMode)) {
				if (rotateModeEvent != null) {
					rotateModeEvent(ButtonStatus.Down);
				}
			} if (Input.GetKeyUp(rotateMode)) {
				if (rotateModeEvent != null) {
					rotateModeEvent(ButtonStatus.Up);
				}
			} if (Input.GetKey(rotateMode)) {
				if (rotateModeEvent != null) {
					rotateModeEvent(ButtonStatus.Hold);
				}
			} if (Input.GetKeyDown(rotateLeft)) {
				if (rotateLeftEvent != null) {
					rotateLeftEvent(ButtonStatus.Down);
				}
			} if (Input.GetKeyUp(rotateLeft)) {
				if (rotateLeftEvent != null) {
					rotateLeftEvent(ButtonStatus.Up);
				}
			} if (Input.GetKey(rotateLeft)) {
				if (rotateLeftEvent != null) {
					rotateLeftEvent(ButtonStatus.Hold);
				}
			} if (Input.GetKeyDown(rotateRight)) {
				if (rotateRightEvent != null) {
					rotateRightEvent(ButtonStatus.Down);
				}
			} if (Input.GetKeyUp(rotateRight)) {
				if (rotateRightEvent != null) {
					rotateRightEvent(ButtonStatus.Up);
				}
			} if (Input.GetKey(rotateRight)) {
				if (rotateRightEvent != null) {
					rotateRightEvent(ButtonStatus.Hold);
				}
			} if (Input.GetKeyDown(rotateUp)) {
				if (rotateUpEvent != null) {
					rotateUpEvent(ButtonStatus.Down);
				}
			} if (Input.GetKeyUp(rotateUp)) {
				if (rotateUpEvent != null) {
					rotateUpEvent(ButtonStatus.Up);
				}
			} if (Input.GetKey(rotateUp)) {
				if (rotateUpEvent != null) {
					rotateUpEvent(ButtonStatus.Hold);
				}
			} if (Input.GetKeyDown(rotateDown)) {
				if (rotateDownEvent != null) {
					rotateDownEvent(ButtonStatus.Down);
				}
			} if (Input.GetKeyUp(rotateDown)) {
				if (rotateDownEvent != null) {
					rotateDownEvent(ButtonStatus.Up);
				}
			} if (Input.GetKey(rotateDown)) {
				if (rotateDownEvent != null) {
					rotateDownEvent(ButtonStatus.Hold);
				}
			} if (Input.GetKeyDown(settingsMenuToggle)) {
				if (settingsMenuToggleEvent != null) {
					settingsMenuToggleEvent(ButtonStatus.Down);
				}
			} if (Input.GetKeyUp(settingsMenuToggle)) {
				if (settingsMenuToggleEvent != null) {
					settingsMenuToggleEvent(ButtonStatus.Up);
				}
			} if (Input.GetKey(settingsMenuToggle)) {
				if (settingsMenuToggleEvent != null) {
					settingsMenuToggleEvent(ButtonStatus.Hold);
				}
			} if (Input.GetKeyDown(focusOnObject)) {
				if (focusOnObjectEvent != null) {
					focusOnObjectEvent(ButtonStatus.Down);
				}
			} if (Input.GetKeyUp(focusOnObject)) {
				if (focusOnObjectEvent != null) {
					focusOnObjectEvent(ButtonStatus.Up);
				}
			} if (Input.GetKey(focusOnObject)) {
				if (focusOnObjectEvent != null) {
					focusOnObjectEvent(ButtonStatus.Hold);
				}
			}
		}

	}
}
