/*
 * The parts of one more-apps entry that MoreAppsScrollController fills.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia.MoreAppsPage
{
    public class ItemView : MonoBehaviour
    {
        public Button btn;
        public Text appName;
        public Image icon;
    }
}
