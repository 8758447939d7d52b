/*
 * Drives the orthographic editor camera: panning on input events, scroll-wheel zoom, clamping the
 * position each frame, and a smooth focus on a point. A gizmo camera is kept at the same
 * orthographic size. The pan bounds start unlimited and, when useGridSizeForBounds is set, are
 * taken from the grid once it exists.
 */
using System.Collections;
using UnityEngine;

namespace SME
{
    [RequireComponent(typeof(Camera))]
    public class MapEditorCamera2D : Singleton<MapEditorCamera2D>
    {
        public bool useGridSizeForBounds = true;
        public float zoomSpeed = 0.3f;
        public float panSpeed = 0.3f;
        public float minZoomLevel = 1;
        public float focusTargetDistance = 10;
        public Camera gizmoCamera;

        float xMin = float.MinValue;
        float xMax = float.MaxValue;
        float yMin = float.MinValue;
        float yMax = float.MaxValue;

        Camera _camera;

        IEnumerator Start()
        {
            _camera = GetComponent<Camera>();
            if (!_camera.orthographic)
            {
                Debug.LogWarning("MapEditorCamera2D should use orthographic projection");
            }
            _camera.orthographic = true;

            if (useGridSizeForBounds)
            {
                // The grid may be created after this camera, so this waits frame by frame until
                // the Grid2D instance appears.
                while (Singleton<Grid2D>.Instance == null)
                {
                    yield return new WaitForEndOfFrame();
                }
                UseGridSizeForBounds();
            }
        }

        void OnEnable()
        {
            // Both the rotate and pan events pan the camera. Subscribing in OnEnable and
            // unsubscribing in OnDisable keeps the static events from calling a disabled camera.
            InputManager.rotateCameraEvent += PanCamera;
            InputManager.panCameraEvent += PanCamera;
        }

        void OnDisable()
        {
            InputManager.rotateCameraEvent -= PanCamera;
            InputManager.panCameraEvent -= PanCamera;
        }

        void PanCamera(InputManager.ButtonStatus status)
        {
            if (status == InputManager.ButtonStatus.Hold)
            {
                // Moves opposite to the mouse, so the view appears to be dragged.
                transform.position += transform.right * -Input.GetAxis("Mouse X") * panSpeed;
                transform.position += transform.up * -Input.GetAxis("Mouse Y") * panSpeed;
            }
        }

        void LateUpdate()
        {
            if (Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                // Scrolling forward gives a positive axis value, which shrinks the orthographic
                // size and zooms in. The size is clamped from below at minZoomLevel.
                _camera.orthographicSize -= Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;

                if (_camera.orthographicSize < minZoomLevel)
                {
                    _camera.orthographicSize = minZoomLevel;
                }

                gizmoCamera.orthographicSize = _camera.orthographicSize;
            }

            // Runs every frame, so a pan or focus that overshoots the bounds is pulled back within
            // the same frame.
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, xMin, xMax), Mathf.Clamp(transform.position.y, yMin, yMax), transform.position.z);
        }

        public void LookAt(Vector3 position)
        {
            StartCoroutine(SmoothLookAt(new Vector2(position.x, position.y)));
        }


        protected virtual IEnumerator SmoothLookAt(Vector2 target)
        {
            float t = 0;
            float startingOrthoSize = _camera.orthographicSize;
            Vector2 startingPos = new Vector2(transform.position.x, transform.position.y);
            while (Mathf.Abs(_camera.orthographicSize - focusTargetDistance) > 0.1f || Vector2.Distance(new Vector2(transform.position.x, transform.position.y), target) > 0.1f)
            {
                // Because t grows by real seconds, the zoom and move reach their targets after
                // about one second. Lerp clamps t at 1, so the loop then ends. For example, from
                // size 5 toward 10, at t = 0.5 the size is 7.5.
                t += Time.deltaTime;
                _camera.orthographicSize = Mathf.Lerp(startingOrthoSize, focusTargetDistance, t);
                gizmoCamera.orthographicSize = _camera.orthographicSize;
                transform.position = new Vector3(Vector2.Lerp(startingPos, target, t).x, Vector2.Lerp(startingPos, target, t).y, transform.position.z);
                yield return 0;
            }
        }

        public void SetBounds(int xMin, int xMax, int yMin, int yMax)
        {
            this.xMin = xMin;
            this.xMax = xMax;
            this.yMin = yMin;
            this.yMax = yMax;
        }

        public void UseGridSizeForBounds()
        {
            Vector2 gridSize = Singleton<Grid2D>.Instance.GetGridSize();
            // Centres the bounds on the origin using integer halves. A 10×6 grid gives x from -5
            // to 5 and y from -3 to 3, and a width of 7 gives -3 to 3.
            SetBounds(0 - (int)gridSize.x / 2, (int)gridSize.x / 2, 0 - (int)gridSize.y / 2, (int)gridSize.y / 2);
        }
    }
}
