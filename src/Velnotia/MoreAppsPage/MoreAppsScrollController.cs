/*
 * Fills a scroll list with app entries by cloning a prefab under the fitter's transform and
 * setting each clone's button, name and icon. It keeps a running count, which ClearList resets
 * when it destroys the children.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia.MoreAppsPage
{
    public class MoreAppsScrollController : MonoBehaviour
    {
        [SerializeField]
        private Image _itemPrefab;

        [SerializeField]
        private ContentSizeFitter _fitter;

        private int _itemCount;

        private void Awake() { }

        public void AddItem(MoreAppsHandler.ItemContainer itemData)
        {
            Image item = Instantiate(_itemPrefab, _fitter.transform);
            // The prefab must carry an ItemView, because its fields are used right away.
            ItemView itemView = item.GetComponent<ItemView>();

            itemView.btn.onClick.AddListener(itemData.btnAction);
            itemView.appName.text = itemData.appName;
            itemView.icon.sprite = itemData.sprite;
            item.transform.localScale = Vector3.one;
            _itemCount++;
        }

        public int ItemCount { get { return _itemCount; } }

        public void ClearList()
        {
            // The count drops to zero at once, but Destroy only removes the children at the end of
            // the frame.
            _itemCount = 0;
            foreach (Transform child in _fitter.transform)
            {
                if (child != _fitter.transform)
                {
                    Destroy(child.gameObject);
                }
            }
        }
    }
}
