/*
 * Runs a two-state lever. A switch call plays the matching animation clip and blocks further
 * switching through isAnimating. Half a second later it swaps which of the activator and
 * deactivator objects is shown, then reports the change to the GameManager singleton under this
 * object's name.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeverController : MonoBehaviour
{
    public bool isActive;
    public bool isAnimating;
    public GameObject activator;
    public GameObject deactivator;
    Animation animator;
    // Start is called before the first frame update
    void Start()
    {
        animator = this.gameObject.GetComponent<Animation>();
        // At start only one of the two objects is shown, chosen by isActive. The Animation
        // component looked up above is what both switch methods play clips on.
        activator.SetActive(!isActive);
        deactivator.SetActive(isActive);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ActivateLever(bool sendData = true)
    {
        if (!isAnimating)
        {
            isAnimating = true;
            animator.Play("Lever_PassiveToActive", PlayMode.StopAll);
            StartCoroutine(ActivateFinish(sendData));
        }
    }

    IEnumerator ActivateFinish(bool sendData)
    {
        yield return new WaitForSeconds(0.5f);
        activator.SetActive(false);
        deactivator.SetActive(true);
        isAnimating = false;
        // sendData comes unchanged from ActivateLever, and the trigger zones rely on its default
        // of true.
        PersistentSingleton<GameManager>.Instance.LeverActivated(this.gameObject.name, sendData);
    }

    IEnumerator DeActivateFinish(bool sendData)
    {
        yield return new WaitForSeconds(0.5f);
        activator.SetActive(true);
        deactivator.SetActive(false);
        isAnimating = false;
        PersistentSingleton<GameManager>.Instance.LeverDeactivated(this.gameObject.name, sendData);
    }

    public void DeactivateLever(bool sendData = true)
    {
        if (!isAnimating)
        {
            isAnimating = true;
            animator.Play("Lever_ActiveToPassive", PlayMode.StopAll);
            StartCoroutine(DeActivateFinish(sendData));
        }
    }
}
