/*
 * Smooths the remote partner between network updates and keeps a name label over it. HandleMessage
 * stores the current and target positions, speed, facing and animator values from each PeerMessage
 * and stamps the arrival time. Update lerps toward the target for _timePerUpdate seconds, then
 * extrapolates with a decaying speed and tilts a Head child by the movement angle. Update does
 * nothing until _hasControllerStarted is set from outside, and only moves the character while
 * MultiplayerHandler reports a connection and a started level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MoreMountains.CorgiEngine;

public class CorgiControllerMultiplayer : MonoBehaviour
{
	public CorgiControllerState State { get; protected set; }
	/// <summary>
	/// Returns the override parameters when they are set, otherwise the Inspector defaults.
	/// </summary>
	public CorgiControllerParameters Parameters { get { return _overrideParameters ?? DefaultParameters; } }
	public Vector2 Speed { get { return _speed; } }

    public CorgiControllerParameters DefaultParameters;

    RectTransform PeerNameRectTransform;
    RectTransform CanvasRectTransform;

	protected CorgiControllerParameters _overrideParameters;
	public Vector2 _speed;
	protected float _fallSlowFactor;
	protected Vector2 _externalForce;
	protected Vector2 _newPosition;
	protected Transform _transform;
	protected GameObject _lastStandingOn;
	protected LayerMask _platformMaskSave;
	protected float _movingPlatformsCurrentGravity;
	protected const float _largeValue = 500000f;
	protected const float _smallValue = 0.0001f;
	protected const float _obstacleHeightTolerance = 0.05f; // the height under which we don't consider an obstacle
	protected const float _movingPlatformsGravity = -150f;
	protected Rect _rayBoundsRectangle;
	protected List<RaycastHit2D> _contactList;

	protected virtual void Awake()
	{
		_transform = transform;
		_contactList = new List<RaycastHit2D> ();
		State = new CorgiControllerState ();

		// Requires a scene object named PeerNameDisplay under a Canvas; Awake fails otherwise.
		PeerNameRectTransform = GameObject.Find("PeerNameDisplay").GetComponent<RectTransform>();
        CanvasRectTransform = PeerNameRectTransform.GetComponentInParent<Canvas>().GetComponent<RectTransform>();

		State.Reset ();
	}

	protected Animator _animator;
    public PeerMessage lastReceivedData;
    public float lastDataTime;

	public Vector3 _beforePos = new Vector3(0, 0);
	public Vector3 _destPos = new Vector3(0, 0);

	private float slowingFactor = 0.05f;

	/// <summary>
	/// Expected seconds between peer messages; this sets how long each interpolation lasts.
	/// </summary>
	private float _timePerUpdate = 0.16f;

	void Start()
	{
		if (GetComponent<Animator> () != null) {
			_animator = GetComponent<Animator> ();
		}

        lastReceivedData = new PeerMessage(SystemMessageIntergerType.PeerMessage);
        lastReceivedData.peerPosition = transform.position;
	}

	public void HandleMessage(PeerMessage message)
	{
		// Interpolation restarts from where the character is now, not from the previous target, so
		// a late message does not snap it back.
		_beforePos = transform.position; 

		_destPos = message.peerPosition;
        _speed = message.peerSpeed;
		// Only X scale comes from the peer; Y and Z keep their local values.
		transform.localScale = new Vector3 (message.peerScaleX, transform.localScale.y, transform.localScale.z);
        lastDataTime = Time.time;

		if (_animator != null) {
			_animator.SetBool("Grounded",message.isPeerGrounded);
			_animator.SetFloat("Speed",Mathf.Abs(_speed.x));
			_animator.SetFloat("vSpeed",_speed.y);

			CorgiTools.UpdateAnimatorBool(_animator,"Grounded",message.isPeerGrounded);
			CorgiTools.UpdateAnimatorFloat(_animator,"Speed",Mathf.Abs(_speed.x));
			CorgiTools.UpdateAnimatorFloat(_animator,"vSpeed",_speed.y);
		} else {
			if (GetComponent<Animator> () != null) {
				_animator = GetComponent<Animator> ();
			}
		}
        
	}
    public bool isConnected;
    public bool isLevelStarted;
    void Update()
    {
        if (!_hasControllerStarted)
        {
            return;
        }
        isConnected = MultiplayerHandler.instance.isConnected;
        isLevelStarted = MultiplayerHandler.instance.hasLevelStarted;
        if (MultiplayerHandler.instance.isConnected && MultiplayerHandler.instance.hasLevelStarted)
        {
            // Fraction of the update interval elapsed since the last message. For example, 0.08 s
            // after arrival gives 0.08 / 0.16 = 0.5, halfway between _beforePos and _destPos.
            float lerpPercentage = (Time.time - lastDataTime) / _timePerUpdate;

            if (lerpPercentage <= 1)
            {
				transform.position = Vector3.Lerp(_beforePos,_destPos,lerpPercentage);
            }
            else
            {
				// Once the interval has passed with no new message, the character keeps moving
				// along the last known speed.
				transform.position += new Vector3(_speed.x,_speed.y) * Time.deltaTime;

				// Each component is brought 0.05 nearer to zero each frame, and stops at zero.
				// For example, x = 0.12 becomes 0.07, then 0.02, then 0; x = -0.12 becomes -0.07.
				if (_speed.x > 0) {
					_speed.x -= slowingFactor;

					if (_speed.x < 0) {
						_speed.x = 0;
					}
				} else if (_speed.x < 0) {
					_speed.x = Mathf.Min(_speed.x + slowingFactor, 0);
				}

				if (_speed.y > 0) {
					_speed.y -= slowingFactor;


					if (_speed.y < 0) {
						_speed.y = 0;
					}
				} else if (_speed.y < 0) {
					_speed.y = Mathf.Min(_speed.y + slowingFactor, 0);
				}
                
            }

            if (gameObject.transform.Find("Head") != null)
            {
                // Below 1 unit of horizontal speed the head resets instead of tilting.
                if (Mathf.Abs(_speed.x) > 1)
                {
                    // Taking the absolute x keeps the angle between -90 and 90 degrees whichever
                    // way the character faces. For example, speed (3, 3) gives 45 degrees.
                    float angle = Mathf.Atan2(_speed.y, Mathf.Abs(_speed.x)) * Mathf.Rad2Deg;
                    gameObject.transform.Find("Head").transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                }
                else
                {
                    gameObject.transform.Find("Head").transform.rotation = Quaternion.identity;
                }
            }

        }
        // The label follows the character even when not connected, as long as the controller has
        // started.
        UpdateGUI();
    }

    private void UpdateGUI()
    {
        Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(gameObject.transform.position);
        // Converts the viewport point (0..1) to canvas-local coordinates centred on the canvas.
        // For example, viewport x 0.75 on an 800-wide canvas gives 600 - 400 = 200.
        Vector2 ScreenPosition = new Vector2(ViewportPosition.x * CanvasRectTransform.sizeDelta.x - (CanvasRectTransform.sizeDelta.x * 0.5f),
                                                ViewportPosition.y * CanvasRectTransform.sizeDelta.y - (CanvasRectTransform.sizeDelta.y * 0.5f));

        // Lifts the label 70 canvas units above the character.
        ScreenPosition.y += 70f;

        PeerNameRectTransform.localPosition = ScreenPosition;
    }

    private float notReceivingSince;

    public bool _hasControllerStarted;
}
