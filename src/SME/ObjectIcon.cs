/*
 * The button ObjectList makes for each prefab of the current group: it shows the prefab's icon,
 * keeps its name, and a click asks the editor to start placing that object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SME {
    public class ObjectIcon : MonoBehaviour {

        string objectName;

        void Awake() {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        public void SetInfo(Sprite sprite, string objectName) {
            GetComponent<Image>().sprite = sprite;
            this.objectName = objectName;
            gameObject.name = objectName;
        }

        void OnClick() {
            MapEditorUIManager.Instance.HandleObjectSelection(objectName);
        }
    }
}
