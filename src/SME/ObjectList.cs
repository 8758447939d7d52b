/*
 * Fills a scrollable two-column grid with one icon button for each prefab in the editor's current
 * prefab group. On every enable, it first falls back to the first group if none is set, then
 * destroys the old buttons and builds new ones. The content rect's height is resized to fit the
 * rows.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SME {
    public class ObjectList : MonoBehaviour {

    	public float column1XPosition;
    	public float column2XPosition;
    	/// <summary>
    	/// The first row sits at this Y, and each later row is one buttonHeight lower.
    	/// </summary>
    	public float startingYPosition; // Typically negative
    	public float buttonHeight;
    	public ObjectIcon prefabButton;
    	public RectTransform content;


    	void OnEnable() {
    		SetDefaultPrefabGroup();
            ClearList();
    		DisplayObjectList();
    	}

        void SetDefaultPrefabGroup() {
            // A group with an empty name counts as unset and is replaced by prefabGroups[0].
            if (Singleton<SnappyMapEditor>.Instance.currentPrefabGroup.name == "") {
                Singleton<SnappyMapEditor>.Instance.currentPrefabGroup = Singleton<SnappyMapEditor>.Instance.prefabGroups[0];
            }
        }

    	public void DisplayObjectList () {

            int colNumber = 1;
            int rowNumber = 0;

            GameObject[] prefabsInCurrentPrefabGroup = Singleton<SnappyMapEditor>.Instance.prefabManager.GetPrefabsInPrefabGroup(Singleton<SnappyMapEditor>.Instance.currentPrefabGroup.name);
            foreach(GameObject p in prefabsInCurrentPrefabGroup) {
                ObjectIcon newIcon = Instantiate(prefabButton);
                Texture2D iconTex = Singleton<SnappyMapEditor>.Instance.prefabManager.GetPrefabIcon(Singleton<SnappyMapEditor>.Instance.currentPrefabGroup.name, p.name);
                // Builds a sprite covering the whole icon texture, with its pivot at the center.
                Sprite icon = Sprite.Create(iconTex, new Rect(0, 0, iconTex.width, iconTex.height), new Vector2(0.5f, 0.5f));
                newIcon.SetInfo(icon, p.name);
                newIcon.transform.SetParent(content.transform, false);
                newIcon.transform.localScale = Vector3.one;

                // Buttons alternate between the columns, and a row ends after the second column.
                // Five prefabs land at rows 0, 0, 1, 1, 2, leaving rowNumber at 2.
                if (colNumber == 1) {
                    newIcon.transform.localPosition = new Vector3(column1XPosition, startingYPosition - (buttonHeight * rowNumber), 0);
                    colNumber = 2;
                }
                else {
                    newIcon.transform.localPosition = new Vector3(column2XPosition, startingYPosition - (buttonHeight * rowNumber), 0);
                    colNumber = 1;
                    rowNumber++;
                }
            }
            // The height is (rowNumber + 1) rows plus the top offset. With rowNumber 2,
            // buttonHeight 50 and startingYPosition −20, that gives 3 × 50 + 20 = 170.
            content.sizeDelta = new Vector2(content.sizeDelta.x, ((rowNumber + 1) * buttonHeight) + Mathf.Abs(startingYPosition));

    	}

    	public void ClearList() {
    		for (int i = 0; i < content.transform.childCount; i++) {
                Destroy(content.transform.GetChild(i).gameObject);
            }
    	}

    }
}
