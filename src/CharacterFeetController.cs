/*
 * Tracks whether the character's feet trigger touches a ground layer. It writes isGrounded, and
 * for the local player also isOnSlopeGround, into whichever movement controllers sit on parent
 * objects. Enter and Stay set the flags, and Exit clears them.
 */
using UnityEngine;

public class CharacterFeetController : MonoBehaviour
{
    private PlayerMovementController _myPlayerCntrl;
    private PeerMovementController _myMpCorgiController;
    public LayerMask groundCollLayers;

    /// <summary>
    /// Either controller may be absent; each one is null-checked before use.
    /// </summary>
    void Start()
    {
        _myPlayerCntrl = GetComponentInParent<PlayerMovementController>();
        _myMpCorgiController = GetComponentInParent<PeerMovementController>();
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Layer test: OR-ing the collider's layer bit into the mask leaves the mask unchanged only
        // if that bit is already set. For example, layer 8 passes when bit 256 is set in
        // groundCollLayers.
        if (groundCollLayers == (groundCollLayers | (1 << coll.gameObject.layer)))
        {
            if (_myPlayerCntrl != null)
            {
                _myPlayerCntrl.isGrounded = true;
                // Slope footing is decided per collider, so touching a flat collider after a slope
                // one resets it to false.
                if (coll.tag == "SlopeBlock")
                {
                    _myPlayerCntrl.isOnSlopeGround = true;
                }
                else
                {
                    _myPlayerCntrl.isOnSlopeGround = false;
                }
            }
            if (_myMpCorgiController != null)
            {
                _myMpCorgiController.isGrounded = true;
            }
        }
    }

    /// <summary>
    /// Stay runs for every overlapping collider each physics step, so flags cleared by one
    /// collider's Exit are set again while another ground collider is still touched.
    /// </summary>
    void OnTriggerStay2D(Collider2D coll)
    {
        if (groundCollLayers == (groundCollLayers | (1 << coll.gameObject.layer)))
        {
            if (_myPlayerCntrl != null)
            {
                _myPlayerCntrl.isGrounded = true;
                if (coll.tag == "SlopeBlock")
                {
                    _myPlayerCntrl.isOnSlopeGround = true;
                }
                else
                {
                    _myPlayerCntrl.isOnSlopeGround = false;
                }
            }
            if (_myMpCorgiController != null)
            {
                _myMpCorgiController.isGrounded = true;
            }
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (groundCollLayers == (groundCollLayers | (1 << coll.gameObject.layer)))
        {
            if (_myPlayerCntrl != null)
            {
                // Leaving any single ground collider clears both flags, even if another ground
                // collider is still touched.
                _myPlayerCntrl.isGrounded = false;
                _myPlayerCntrl.isOnSlopeGround = false;
            }
            if (_myMpCorgiController != null)
            {
                _myMpCorgiController.isGrounded = false;
            }
        }
    }
}
