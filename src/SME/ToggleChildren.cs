/*
 * Hides every direct child while the editor is in edit mode and shows them all in play mode; in
 * any other mode the children keep their current state.
 */
using UnityEngine;

namespace SME
{
	public class ToggleChildren : MonoBehaviour
	{
		// Use this for initialization
		void Awake ()
		{
			if(Singleton<SnappyMapEditor>.Instance.IsInEditMode())
			{
				DeactivateChildren();
			}
			else if(Singleton<SnappyMapEditor>.Instance.IsInPlayMode())
			{
				ActivateChildren();
			}
		}

		void ActivateChildren()
		{
			for(int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(true);
			}
		}

		void DeactivateChildren()
		{
			for(int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}
}
