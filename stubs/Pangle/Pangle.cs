// Stand-in for the Pangle ad SDK (ByteDance.Union) and its sample manager class Example: the types
// the game names, and a full-screen video ad that LoadFullScreenVideoAd makes ready and
// ShowFullScreenVideoAd shows and uses up.
using UnityEngine;

namespace ByteDance.Union
{
    public enum AdSlotType { Banner = 1, InteractionAd = 2, Splash = 3, CachedSplash = 4, Feed = 5, RewardVideo = 7, FullScreenVideo = 8, DrawFeed = 9 }
    public enum AdOrientation { Vertical = 1, Horizontal = 2 }

    public interface ISplashAdInteractionListener { }
    public interface IAppDownloadListener { }
    public interface IDislikeInteractionListener { }

    /// <summary>Hands the dislike listener to Java, as the SDK's proxy does.</summary>
    public sealed class DislikeInteractionCallback : AndroidJavaProxy
    {
        public DislikeInteractionCallback(IDislikeInteractionListener listener) : base(nameof(DislikeInteractionCallback)) { }
    }
}

/// <summary>The SDK's sample ad manager that the scene holds: one full-screen video ad at a time.</summary>
public class Example : MonoBehaviour
{
    bool adLoaded;
    public int LoadCount { get; private set; }
    public int ShowCount { get; private set; }

    public bool isVideoAdReady() => adLoaded;

    public void LoadFullScreenVideoAd()
    {
        LoadCount++;
        adLoaded = true;
    }

    public void ShowFullScreenVideoAd()
    {
        if (!adLoaded) return;
        adLoaded = false;
        ShowCount++;
        Debug.Log("Pangle: full screen video ad shown");
    }
}
