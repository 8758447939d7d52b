/*
 * Plays a flip-book animation through spriteArr on a UI Image if one is present, otherwise on a
 * SpriteRenderer. OnEnable picks the target and starts the matching coroutine, and OnDisable
 * clears isPlaying, which ends the loop at its next check. Looping animations start at a random
 * frame, so several copies end up out of step, while one-shot animations start at 0 and stop after
 * their last frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Lanterio_SpriteAnimator : MonoBehaviour {

    Image _myImg;
    SpriteRenderer _mySprRenderer;

    int currFrame;
    public bool isLoop = true;
    public Sprite[] spriteArr;

    public bool isPlaying;

	void Start () {
	
	}

    void OnEnable()
    {
        _myImg = GetComponent<Image>();
        _mySprRenderer = GetComponent<SpriteRenderer>();

        if (isLoop == true)
        {
            // Gives 0 to Length-1, because the int overload of Random.Range excludes its upper
            // bound.
            currFrame = Random.Range(0, spriteArr.Length);
        }
        else { 
            
            currFrame = 0;
        
        }

        // The Image is used if both components exist; with neither, nothing plays.
        if (_myImg)
        {
            isPlaying = true;
            StartCoroutine("PlayAnimationImg");
        }
        else if (_mySprRenderer)
        {
            isPlaying = true;
            StartCoroutine("PlayAnimationSpr");
        }
    }

    void OnDisable() {
        isPlaying = false;
    }
    
    IEnumerator PlayAnimationImg()
    {
        while (isPlaying)
        {

            // Fetches the Image again if it is gone, and waits a frame before using it.
            if (!_myImg)
            {
                _myImg = GetComponent<Image>();
                yield return null;
            }
            _myImg.sprite = spriteArr[currFrame];

            currFrame++;
            // A one-shot animation leaves its last frame on screen and ends the coroutine; with 4
            // frames it shows 0, 1, 2, 3, and then currFrame reaches 4 and the coroutine stops.
            if (currFrame >= spriteArr.Length)
            {
                if (isLoop)
                {
                    currFrame = 0;
                }
                else {
                    yield break;
                }
            }

            // Each frame is held for 0.03 s plus one extra rendered frame, so the real rate
            // depends on the frame rate.
            yield return new WaitForSeconds(0.03f);

            yield return null;
        }
    }

    /// <summary>
    /// Same stepping as PlayAnimationImg, applied to the SpriteRenderer.
    /// </summary>
    IEnumerator PlayAnimationSpr()
    {
        while (isPlaying)
        {

            if (!_mySprRenderer)
            {
                _mySprRenderer = GetComponent<SpriteRenderer>();
                yield return null;
            }
            _mySprRenderer.sprite = spriteArr[currFrame];

            currFrame++;
            if (currFrame >= spriteArr.Length)
            {
                if (isLoop)
                {
                    currFrame = 0;
                }
                else {
                    yield break;
                }

            }

            yield return new WaitForSeconds(0.03f);

            yield return null;
        }
    }
}
