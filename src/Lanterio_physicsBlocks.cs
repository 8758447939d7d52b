/*
 * Keeps a physics block frozen until the level starts. Awake disables its collider and rigidbody
 * simulation, and the OnLevelActualStarted event turns both back on. Subscriptions follow enable
 * and disable, so a disabled block ignores level starts.
 */
using UnityEngine;

public class Lanterio_physicsBlocks : MonoBehaviour {

    Rigidbody2D _myRgb2D;
    Transform _myTrns;

    Collider2D _myCollider;

    void Awake()
    {
        // GetComponentInChildren also checks this object, and a missing Rigidbody2D falls back to
        // this object's own.
        _myCollider = GetComponentInChildren<Collider2D>();
        _myRgb2D = GetComponentInChildren<Rigidbody2D>();

        if (_myRgb2D == null)
        {
            _myRgb2D = GetComponent<Rigidbody2D>();
        }

        //blocks stay still until the level actually starts.
        _myCollider.enabled = _myRgb2D.simulated = false;

        _myTrns = transform;
    }


    void OnEnable () {

        Lanterio_gameEvents.OnLevelActualStarted += GameStartedActual;
        Lanterio_gameEvents.OnLevelActualEnded += GameEndedActual;

    }
	
	void OnDisable () {
        
        Lanterio_gameEvents.OnLevelActualStarted -= GameStartedActual;
        Lanterio_gameEvents.OnLevelActualEnded -= GameEndedActual;
	}


    void GameStartedActual(levelEndType endType) {

        // Fetched again, so components added or replaced since Awake are used; if either one is
        // missing, the only result is a log message.
        _myCollider = GetComponentInChildren<Collider2D>();
        _myRgb2D = GetComponentInChildren<Rigidbody2D>();

        if (_myRgb2D != null && _myCollider != null)
        {
            _myCollider.enabled = _myRgb2D.simulated = true;
        }
        else
        {
            Debug.Log("!! No rgb found. Check! !");
        }
    }

    /// <summary>
    /// A level end changes nothing, so the block keeps simulating.
    /// </summary>
    void GameEndedActual(levelEndType endType)
    {

    }
}
