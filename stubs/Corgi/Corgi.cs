// Stand-in for the parts of the Corgi Engine package (MoreMountains.Tools, MoreMountains.CorgiEngine)
// that the game's scripts call: the singletons, the inspector note attribute, CorgiController (raises
// Tick every physics step from its transform and Rigidbody2D), its parameters and state,
// CharacterBehavior, LevelManager, GUIManager and CorgiTools.
using System;
using UnityEngine;
using MoreMountains.CorgiEngine;

namespace MoreMountains.Tools
{
    /// <summary>One instance, kept across scene loads; a second one destroys itself.</summary>
    public class PersistentSingleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null) _instance = FindObjectOfType<T>();
                return _instance;
            }
        }
        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = this as T;
                if (transform.parent == null) DontDestroyOnLoad(gameObject);
            }
            else if (_instance != this)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>One instance per scene, found on first use.</summary>
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null) _instance = FindObjectOfType<T>();
                return _instance;
            }
        }
        protected virtual void Awake() { _instance = this as T; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class InformationAttribute : PropertyAttribute
    {
        public enum InformationType { Error, Info, None, Warning }
        public InformationAttribute(string message, InformationType type, bool messageAfterProperty) { }
    }
}

namespace MoreMountains.CorgiEngine
{
    [Serializable]
    public class CorgiControllerParameters
    {
        public float Gravity = -15;
    }

    public class CorgiControllerState
    {
        public void Reset() { }
    }

    /// <summary>The character's controller: each physics step it reports where the character is and how fast it goes.</summary>
    public class CorgiController : MonoBehaviour
    {
        public delegate void TickHandler(Vector3 position, Vector2 speed, float scaleX, CorgiControllerState state);
        public event TickHandler Tick;
        public CorgiControllerParameters DefaultParameters = new CorgiControllerParameters();
        public CorgiControllerParameters Parameters => DefaultParameters;
        public CorgiControllerState State { get; } = new CorgiControllerState();
        public Vector2 Speed => _rigidbody != null ? _rigidbody.velocity : Vector2.zero;
        Rigidbody2D _rigidbody;

        protected virtual void Awake() { _rigidbody = GetComponent<Rigidbody2D>(); }

        protected virtual void FixedUpdate()
        {
            Tick?.Invoke(transform.position, Speed, transform.localScale.x, State);
        }
    }

    /// <summary>The character's life: Kill marks it dead and stops its controls.</summary>
    public class CharacterBehavior : MonoBehaviour
    {
        public bool IsDead { get; private set; }
        public virtual void Kill()
        {
            IsDead = true;
            foreach (var b in GetComponents<MonoBehaviour>()) if (b != this) b.enabled = false;
        }
    }

    /// <summary>The level's bounds and the death of the player character: the game's level fails, as for any death.</summary>
    public class LevelManager : MoreMountains.Tools.Singleton<LevelManager>
    {
        public Bounds LevelBounds = new Bounds(Vector3.zero, new Vector3(40, 24, 0));

        public virtual void KillPlayer()
        {
            CharacterBehavior player = GameManager.Instance.Player;
            if (player == null || player.IsDead) return;
            player.Kill();
            MultiplayerHandler.instance.IAmDead();
        }
    }

    /// <summary>The in-game overlay: the pause screen.</summary>
    public class GUIManager : MoreMountains.Tools.Singleton<GUIManager>
    {
        public GameObject PauseScreen;

        public virtual void SetPause(bool state)
        {
            if (PauseScreen != null) PauseScreen.SetActive(state);
        }
    }

    public static class CorgiTools
    {
        public static void UpdateAnimatorBool(Animator animator, string parameterName, bool value) { if (animator != null) animator.SetBool(parameterName, value); }
        public static void UpdateAnimatorFloat(Animator animator, string parameterName, float value) { if (animator != null) animator.SetFloat(parameterName, value); }
    }
}
