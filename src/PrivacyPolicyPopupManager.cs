/*
 * After a three-second wait, shows the policy popup unless an agreement key is already stored in
 * PlayerPrefs. Agreeing saves that key. Declining quits the application two seconds later.
 */
using System.Collections;
using UnityEngine;

public class PrivacyPolicyPopupManager : MonoBehaviour
{
  public GameObject policyPopupPanelGo;

  private IEnumerator Start()
  {
    yield return new WaitForSeconds(3f);
    // Only the key's presence is checked; the stored value is never read.
    if (PlayerPrefs.HasKey("PolicyAgreed"))
      policyPopupPanelGo.SetActive(false);
    else
      policyPopupPanelGo.SetActive(true);
    PlayerPrefs.Save();
  }

  public void AgreeButtonClicked()
  {
    PlayerPrefs.SetInt("PolicyAgreed", 1);
    PlayerPrefs.Save();
  }

  public void DoNotAgreeButtonClicked() => StartCoroutine(disagreeAct());

  private IEnumerator disagreeAct()
  {
    yield return new WaitForSeconds(2f);
    Application.Quit();
  }
}
