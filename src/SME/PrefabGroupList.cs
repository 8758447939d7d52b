/*
 * Lists every prefab group name as a toggle in one shared toggle group, one per row, and keeps the
 * toggles so the confirm button can find the one that is on. The list is built once in Awake.
 * Confirming sets the editor's current prefab group from the chosen toggle's label and then closes
 * the panel through MapEditorUIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


namespace SME {
    public class PrefabGroupList : MonoBehaviour {

        public float xPosition;
        public float startingYPosition; // Typically negative.
        public float buttonHeight;
        public GameObject prefabGroupButton;
        public RectTransform content;
        public ToggleGroup toggleGroup;

        /// <summary>
        /// Toggles in creation order. ConfirmButton reads their labels to find the chosen group
        /// name.
        /// </summary>
        private List<Toggle> options;


        void Awake() {
            options = new List<Toggle>();
            ClearList();
            DisplayPrefabGroupList();
        }

        public void DisplayPrefabGroupList() {

            int rowNumber = 0;
            foreach(string name in Singleton<SnappyMapEditor>.Instance.prefabManager.GetPrefabGroupNames()) {
                GameObject newButton = Instantiate(prefabGroupButton);
                newButton.GetComponent<Toggle>().group = toggleGroup;
                options.Add(newButton.GetComponent<Toggle>());
                newButton.GetComponentInChildren<Text>().text = name;
                newButton.transform.SetParent(content.transform, false);
                newButton.transform.localScale = Vector3.one;
                newButton.transform.localPosition = new Vector3(xPosition, startingYPosition - (buttonHeight * rowNumber), 0);
                rowNumber++;
            }
            // The height fits the rows plus one spare row and the top offset. For example, 3
            // groups with buttonHeight 40 and startingYPosition −20 give 4 × 40 + 20 = 180.
            content.sizeDelta = new Vector2(content.sizeDelta.x, ((rowNumber + 1) * buttonHeight) + Mathf.Abs(startingYPosition));
        }

        public void ClearList() {
            for (int i = 0; i < content.transform.childCount; i++) {
                Destroy(content.transform.GetChild(i).gameObject);
            }
        }

        public void ConfirmButton() {
            string chosenPrefabGroupName = null;
            // The first toggle that is on wins. If none is on, the current prefab group stays as
            // it was.
            foreach(Toggle option in options) {
                if (option.isOn) {
                    chosenPrefabGroupName = option.GetComponentInChildren<Text>().text;
                    break;
                }
            }
            if (chosenPrefabGroupName != null) {
                Singleton<SnappyMapEditor>.Instance.currentPrefabGroup = Singleton<SnappyMapEditor>.Instance.prefabManager.GetPrefabGroupByName(chosenPrefabGroupName);
            }
            // The panel is always closed, even when no group was chosen.
            Singleton<MapEditorUIManager>.Instance.ConfirmPrefabGroup();
        }

    }
}
