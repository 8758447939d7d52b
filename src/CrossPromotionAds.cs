/*
 * Holds an ad unit id and two game-start counts, with no methods of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using Random = System.Random;

public class CrossPromotionAds : MonoBehaviour
{

    string adUnitId = "none";
    int startedGameCount = 1;
    int showAdsPerGameStart = 2;
}
