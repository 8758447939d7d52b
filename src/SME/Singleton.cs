/*
 * Gives each subclass T a static Instance, found by scene search whenever it is null. Awake can
 * destroy duplicate objects and keep the object across scene loads.
 */
using UnityEngine;

namespace SME {
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

		private static T instance;
		public bool destroyExtraInstances;
		public bool persistant;

		public static T Instance {
			get {
				if (instance == null)
					instance = FindObjectOfType<T>();
				return instance;
			}
			private set {
				instance = value;
			}
		}

		protected virtual void Awake () {
			if (Instance == null)
				Debug.LogError("Null instance of " + typeof(T));
			if (destroyExtraInstances && Instance != this)
				Destroy(gameObject);
			if (persistant)
				DontDestroyOnLoad(gameObject);
		}
	}
}
