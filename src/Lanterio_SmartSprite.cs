/*
 * Picks a tile sprite by checking which of the four neighbouring tiles are StoneBlock tiles. Short
 * raycasts up, down, left and right set the neighbour flags, and the sprite name is built from one
 * letter for each side without a neighbour. ChangeSpriteWithNeighbourData resets the flags and
 * starts CheckAndChangeActual, which waits for the raycasts, builds the name and assigns the
 * sprite in allSpritesArr that has the same name.
 */
using UnityEngine;
using System.Collections;

public class Lanterio_SmartSprite : MonoBehaviour {

    public bool UpN, DownN, LeftN, RightN;

    public Sprite[] allSpritesArr;
    public SpriteRenderer _mySpriteRenderer;

    public Sprite mySprite;

    public string spriteNameGenerate = "n";

    void Start () {
	}
	
	public void ChangeSpriteWithNeighbourData () {

        UpN = false;
        DownN = false;
        LeftN = false;
        RightN = false;

        StartCoroutine(CheckAndChangeActual());
	}

    IEnumerator CastRayToNeighbour() {

        var neighBourPossibilityArr = new bool[4]; //Up Down Left Right

        // Each ray reaches 1 unit from the tile's position, and only a hit tagged StoneBlock
        // counts as a neighbour.
        RaycastHit2D rayHit = Physics2D.Raycast(transform.position, Vector2.up, 1f);

        if (rayHit.collider != null && rayHit.collider.tag == "StoneBlock")
        {
            UpN = neighBourPossibilityArr[0] = true;
        }


        rayHit = Physics2D.Raycast(transform.position, -Vector2.up, 1f);

        if (rayHit.collider != null && rayHit.collider.tag == "StoneBlock")
        {
            DownN = neighBourPossibilityArr[1] = true;
        }



        rayHit = Physics2D.Raycast(transform.position, -Vector2.right, 1f);

        if (rayHit.collider != null && rayHit.collider.tag == "StoneBlock")
        {
            LeftN = neighBourPossibilityArr[2] = true;
        }



        rayHit = Physics2D.Raycast(transform.position, Vector2.right, 1f);

        if (rayHit.collider != null && rayHit.collider.tag == "StoneBlock")
        {
            RightN = neighBourPossibilityArr[3] = true;
        }

        yield break;
    }

    IEnumerator CheckAndChangeActual() {

        // Waits for the raycast coroutine to finish; it never yields before its end, so the flags
        // are set before the name is built.
        yield return StartCoroutine(CastRayToNeighbour());

        // Letters are added in the order l, u, r, d for each side without a neighbour, so missing
        // left and down neighbours give "ld", no neighbours give "lurd", and all four neighbours
        // keep "n".
        spriteNameGenerate = "n";

        if (!LeftN)
        {
            spriteNameGenerate = "l";
        }

        if (!UpN)
        {

            if (spriteNameGenerate != "n")
            {
                spriteNameGenerate += "u";
            }
            else
            {
                spriteNameGenerate = "u";
            }
        }

        if (!RightN)
        {

            if (spriteNameGenerate != "n")
            {
                spriteNameGenerate += "r";
            }
            else
            {
                spriteNameGenerate = "r";
            }
        }

        if (!DownN)
        {

            if (spriteNameGenerate != "n")
            {
                spriteNameGenerate += "d";
            }
            else
            {
                spriteNameGenerate = "d";
            }
        }

        // If no sprite matches, mySprite keeps its previous value; if several sprites share the
        // name, the last one wins.
        for (int i = 0; i < allSpritesArr.Length; i++)
        {

            if (allSpritesArr[i].name == spriteNameGenerate)
            {
                mySprite = allSpritesArr[i];
            }

        }

        _mySpriteRenderer.sprite = mySprite;

    }

}
