/*
 * Finds the Lanterio_SmartSprite components under this object and has each one recompute its
 * sprite from its neighbours.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lanterio_SmartSpriteManager : MonoBehaviour {

    List<Lanterio_SmartSprite> mapSmartSpritesLst = new List<Lanterio_SmartSprite>();
    public Lanterio_SmartSprite[] mapSmartSpritesArr;

    void Start () {
	
	}

    public void CollectAllSmartSprites()
    {
        mapSmartSpritesLst.Clear();

        mapSmartSpritesArr = null;

        // GetComponentsInChildren without arguments skips inactive objects and includes this
        // object itself.
        mapSmartSpritesArr = GetComponentsInChildren<Lanterio_SmartSprite>();

        if (mapSmartSpritesArr.Length > 0)
        {

            for (int i = 0; i < mapSmartSpritesArr.Length; i++)
            {
                mapSmartSpritesArr[i].ChangeSpriteWithNeighbourData();
            }
        }
    }
}
