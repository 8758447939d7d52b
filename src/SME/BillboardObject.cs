using UnityEngine;

namespace SME {

	// This class points attached gameobjects at the main camera
	public class BillboardObject : MonoBehaviour {

		public bool onlyShowInEditMode = true;

		void Start () {
			// Destroys the billboard if we are currently in play mode
			if (SnappyMapEditor.Instance.IsInPlayMode() && onlyShowInEditMode)
				Destroy(gameObject);
		}

		void LateUpdate () {
			if (Camera.main != null)
				transform.rotation = Quaternion.LookRotation(transform.position - Camera.main.transform.position);
		}
	}
}
