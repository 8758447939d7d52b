/*
 * Moves the local character with a Rigidbody2D from on-screen button events or keyboard input, and
 * feeds its Animator. Button events only set held flags. Each physics step, FixedUpdate reads
 * those flags and the Input axes to apply height-limited jump force, run force with an extra push
 * along slopes, and speed caps. UpdateVisualRgb then sets animation and facing. isGrounded and
 * isOnSlopeGround are written from outside by the feet trigger. When isMultiplayerPeer is set, no
 * events are subscribed and FixedUpdate only records the velocity magnitude.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMovementController : MonoBehaviour
{
    public bool isMultiplayerPeer;
    public static Vector2 playerMainMovementVec = Vector2.zero;
    public static Vector2 unityInputMainMovementVec = Vector2.zero;
    public float runSpeed;
    public float slopeRunSpeed;
    public float jumpSpeed;

    Rigidbody2D _myRgb2D;

    public float runInputVal;
    public float jumpInputVal;
    public bool isGrounded = true;

    public float maxRunSpeed;
    public float maxJumpSpeed;
    public float maxJumpHeight = 5f;   // Maximum height that the player can jump
    public float jumpForceSpeed = 10f;   // Value to vary speed of jump of player
    /// <summary>
    /// Multiplier on jump force that grows with the height still left to climb. It is reset to 1
    /// whenever the jump ends or is not held.
    /// </summary>
    float additionalJumpSpeed = 1f;

    bool isFalling;

    bool isHorizontalMovementActive;
    Vector2 slopeAddonVec = Vector2.zero;

    public float horizontalVelocity;
    public float verticalVelocity;

    public float velocityMagn;

    public SpriteRenderer[] characterFlipableSpriteArr;
    public Animator _myAnimator;
    public float currentSpeedOfCharacter;
    public bool isOnSlopeGround;
    Transform _myTrns;
    public bool isJumping;
    bool isRunLeft;
    bool isRunRight;

    public LayerMask groundLayers;
    void Start () 
	{
        _myAnimator.SetBool("Grounded", false);

        _myRgb2D = GetComponent<Rigidbody2D>();
        _myAnimator = GetComponent<Animator>();

        _myTrns = transform;
    }

    public bool canJump;
    float jumpStartHeight;
    /// <summary>
    /// Subscriptions are paired with OnDisable, so a disabled character stops receiving button
    /// events. isMultiplayerPeer must not change while enabled, or the matching unsubscribe is
    /// skipped.
    /// </summary>
    void OnEnable()
    {
        if (!isMultiplayerPeer){
        Lanterio_gameEvents.leftButtonPressed += LeftInputActive;
        Lanterio_gameEvents.rightButtonPressed += RightInputActive;
        Lanterio_gameEvents.jumpButtonPressed += JumpInputActive;

        Lanterio_gameEvents.leftButtonStopped += LeftInputStop;
        Lanterio_gameEvents.rightButtonStopped += RightInputStop;
        Lanterio_gameEvents.jumpButtonStopped += JumpInputStop;
        }
    }
    void OnDisable()
    {
        if (!isMultiplayerPeer){
        Lanterio_gameEvents.leftButtonPressed -= LeftInputActive;
        Lanterio_gameEvents.rightButtonPressed -= RightInputActive;
        Lanterio_gameEvents.jumpButtonPressed -= JumpInputActive;

        Lanterio_gameEvents.leftButtonStopped -= LeftInputStop;
        Lanterio_gameEvents.rightButtonStopped -= RightInputStop;
        Lanterio_gameEvents.jumpButtonStopped -= JumpInputStop;
        }
    }

    void LeftInputActive()
    {
        isRunLeft = true;
    }

    void RightInputActive()
    {
        isRunRight = true;
    }

    void JumpInputActive()
    {
        isJumping = true;
    }

    void LeftInputStop()
    {
        isRunLeft = false;
    }

    void RightInputStop()
    {
        isRunRight = false;
    }

    void JumpInputStop()
    {
        isJumping = false;
    }

    void FixedUpdate()
    {
        velocityMagn = _myRgb2D.velocity.magnitude;
        if (!isMultiplayerPeer){
        // Touching ground re-arms the jump every step.
        if (isGrounded)
        {
            canJump = true;
            additionalJumpSpeed = 1f;
        }
        if (canJump)
        {
            if (isJumping || Input.GetKey(KeyCode.Space))
            {
                // The start height is re-recorded every step while grounded, so the climb is
                // measured from the last grounded position.
                if (isGrounded)
                {
                    jumpStartHeight = _myTrns.position.y;
                    additionalJumpSpeed = 1f;
                }    
                // Force is applied while the climb is under maxJumpHeight. Releasing the button
                // leaves canJump true, so pressing again in the air continues from the same
                // jumpStartHeight until the cap.
                if ((_myTrns.position.y - jumpStartHeight) < maxJumpHeight)
                {
                    jumpInputVal = jumpSpeed;
                    // For example, with maxJumpHeight 5 and 1 unit climbed, this gives 1 + 4 = 5.
                    additionalJumpSpeed = 1f + (maxJumpHeight - (_myTrns.position.y - jumpStartHeight));
                }
                else
                {
                    // Reaching the cap disarms jumping until the feet report ground again.
                    canJump = false;
                    jumpInputVal = 0f;
                    additionalJumpSpeed = 1f;
                }
            }
            else
            {
                jumpInputVal = 0f;
                additionalJumpSpeed = 1f;
            }
        }
        else
        {
            jumpInputVal = 0f;
            additionalJumpSpeed = 1f;
        }
        
        // The multiplier is halved, then clamped to 1..100, so it only boosts the early part of
        // the jump. For example, 5 gives 2.5, while anything under 2 gives 1. The force equals
        // jumpInputVal × jumpForceSpeed × that factor.
        _myRgb2D.AddForce(new Vector2(0f, jumpInputVal * jumpForceSpeed * Mathf.Clamp((additionalJumpSpeed * 0.5f), 1f, 100f)));

        // Button flags win over the keyboard: left first, then right, then the Horizontal axis.
        if (isRunLeft || isRunRight || Input.GetAxis("Horizontal") != 0)
        {
            isHorizontalMovementActive = true;
            if (isRunLeft)
            {
                // A 0.5-unit ray toward the run direction looks for a SlopeBlock ahead. When one
                // is found, slopeAddonVec is set and kept until horizontal input stops.
                RaycastHit2D hit = Physics2D.Raycast(_myTrns.position, _myTrns.right * (-1), 0.5f, groundLayers);
                if (hit)
                {
                    if (hit.collider.tag == "SlopeBlock")
                    {
                        Debug.DrawLine(_myTrns.position, hit.point, Color.green);
                        // Reflecting normal (nx, ny) across up gives (nx, -ny); negating gives
                        // (-nx, ny), which points up the slope. For example, normal (-0.71, 0.71)
                        // on a slope rising right gives (0.71, 0.71).
                        slopeAddonVec = -Vector2.Reflect(hit.normal, Vector2.up);
                        Debug.DrawRay(hit.point , slopeAddonVec, Color.blue);
                    }
                }
                runInputVal = -1f;
            }
            else if (isRunRight)
            {
                RaycastHit2D hit = Physics2D.Raycast(_myTrns.position, _myTrns.right, 0.5f, groundLayers);
                if (hit)
                {
                    if (hit.collider.tag == "SlopeBlock")
                    {
                        Debug.DrawLine(_myTrns.position, hit.point, Color.red);
                        slopeAddonVec = -Vector2.Reflect(hit.normal, Vector2.up);
                        Debug.DrawRay(hit.point, slopeAddonVec, Color.yellow);
                    }
                }
                runInputVal = 1f;
            }
            else if (Input.GetAxis("Horizontal") != 0)
            {
                RaycastHit2D hit = Physics2D.Raycast(_myTrns.position, Input.GetAxis("Horizontal") * _myTrns.right, 0.5f, groundLayers);
                if (hit)
                {
                    if (hit.collider.tag == "SlopeBlock")
                    {
                        Debug.DrawLine(_myTrns.position, hit.point, Color.red);
                        slopeAddonVec = -Vector2.Reflect(hit.normal, Vector2.up);
                        Debug.DrawRay(hit.point, slopeAddonVec, Color.yellow);
                    }
                }
                // The axis value scales run force, so partial keyboard input pushes more weakly
                // than a button.
                runInputVal = Input.GetAxis("Horizontal");
            }
        }
        else
        {
            runInputVal = 0f;
            isHorizontalMovementActive = false;   // For player animation
            slopeAddonVec = Vector2.zero;
        }

        // Speed along the input direction. For example, input -1 with velocity.x -3 gives 3, and
        // moving against the input gives a negative value.
        currentSpeedOfCharacter = runInputVal * _myRgb2D.velocity.x;
        // Force is added only while below maxRunSpeed in the input direction, so turning around
        // always receives force.
        if (currentSpeedOfCharacter < maxRunSpeed)
        {
            
            _myRgb2D.AddForce(slopeAddonVec * slopeRunSpeed);
            _myRgb2D.AddForce(Vector2.right* runInputVal * runSpeed);
        }
        // Both velocity components are clamped to their maximum, keeping their sign.
        if (Mathf.Abs(_myRgb2D.velocity.x) > maxRunSpeed)
        {
            _myRgb2D.velocity = new Vector2(Mathf.Sign(_myRgb2D.velocity.x) * maxRunSpeed, _myRgb2D.velocity.y);
        }

        if (Mathf.Abs(_myRgb2D.velocity.y) > maxJumpSpeed)
        {
            _myRgb2D.velocity = new Vector2(_myRgb2D.velocity.x, Mathf.Sign(_myRgb2D.velocity.y) * maxJumpSpeed);
        }

        // Without horizontal input the body stops horizontally at once instead of sliding.
        if (runInputVal == 0)
        {
            _myRgb2D.velocity = new Vector2(0f, _myRgb2D.velocity.y);
        }

        UpdateVisualRgb();
        }
    }

    void UpdateVisualRgb()
    {
        horizontalVelocity = _myRgb2D.velocity.x;
        verticalVelocity = _myRgb2D.velocity.y;

        // Running follows input, not actual velocity.
        _myAnimator.SetBool("Running", isHorizontalMovementActive);

        if ((isHorizontalMovementActive))
        {
            foreach (SpriteRenderer child in characterFlipableSpriteArr)
            {
                // While input is held, facing follows actual velocity, so the sprite can face
                // backward until a reversed push overcomes momentum.
                child.flipX = horizontalVelocity < 0;
            }
        }

        // An exact zero vertical velocity counts as neither jumping nor falling.
        if (verticalVelocity == 0)
        {
            _myAnimator.SetBool("Jumping", false);
            _myAnimator.SetBool("Falling", false);
        }
        else if(verticalVelocity < 0)
        {
            _myAnimator.SetBool("Falling", true);
            _myAnimator.SetBool("Jumping", false);
        }
        else
        {
            _myAnimator.SetBool("Falling", false);
            _myAnimator.SetBool("Jumping", true);
        }

        _myAnimator.SetBool("Grounded", isGrounded);
    }
}
