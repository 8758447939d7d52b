/*
 * OnEnable has an empty body, so enabling this component has no effect.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class iapMenuAnalytics : MonoBehaviour
{
    void OnEnable()
    {
    }
}
