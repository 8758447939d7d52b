/*
 * Switches the linked lever off when a body with a CorgiController enters this trigger while to
 * the left of it, and a skip flag limits each stay to one try.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;


public class LeverPassive : MonoBehaviour
{
    public LeverController leverController;

    private bool skip;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.GetComponent<CorgiController>() != null)
        {
            if (leverController && !skip && !leverController.isAnimating)
            {
                if (other.transform.position.x < this.gameObject.transform.position.x)
                    leverController.DeactivateLever();
                // This stays set until any collider exits, even if the side check failed, so the
                // body must leave before it can try again.
                skip = true;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        skip = false;
    }
}
