/*
 * Data for one entry of the more-apps list: the action of its button, the app's name and icon.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Velnotia.MoreAppsPage
{
    public class MoreAppsHandler : MonoBehaviour
    {
        public class ItemContainer
        {
            public UnityAction btnAction;
            public string appName;
            public Sprite sprite;
        }
    }
}
