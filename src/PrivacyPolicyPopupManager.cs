/*
 * After a three-second wait, shows the policy popup unless an agreement key is already stored in
 * PlayerPrefs. Agreeing saves that key. Declining quits the application two seconds later.
 */
using System.Collections;
using UnityEngine;

#nullable disable
public class PrivacyPolicyPopupManager : MonoBehaviour
{
  public GameObject policyPopupPanelGo;

  private IEnumerator Start()
  {
    yield return (object) new WaitForSeconds(3f);
    // Only the key's presence is checked; the stored value is never read.
    if (PlayerPrefs.HasKey("PolicyAgreed"))
      this.policyPopupPanelGo.SetActive(false);
    else
      this.policyPopupPanelGo.SetActive(true);
    PlayerPrefs.Save();
  }

  public void AgreeButtonClicked()
  {
    PlayerPrefs.SetInt("PolicyAgreed", 1);
    PlayerPrefs.Save();
  }

  public void DoNotAgreeButtonClicked() => this.StartCoroutine(this.disagreeAct());

  private IEnumerator disagreeAct()
  {
    yield return (object) new WaitForSeconds(2f);
    Application.Quit();
  }
}
