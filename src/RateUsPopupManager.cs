using UnityEngine;

/// <summary>
/// Holds references to the rating and more-games popups plus run-count fields. Start,
/// ShowRateUsPopup and every button handler have empty bodies.
/// </summary>
public class RateUsPopupManager : MonoBehaviour
{
  public GameObject ratePopupPanelGo;
  public GameObject moreGamesPopupPanelGo;
  private bool ratedAlready;
  private int runCount = 1;
  private int askAfterCount = 10;

  private void Start()
  {
  }

  private void ShowRateUsPopup()
  {
  }

  public void RateButtonClicked()
  {
  }

  public void AskLaterButtonClicked()
  {
  }

  public void DontLikeButtonClicked()
  {
  }
}
