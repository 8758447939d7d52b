// The shop, ads and the remaining menus of the Game scene: purchase overlays wired to the billing
// button, the rewarded video, interstitials, the banner, the volume slider, the more-apps window.
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Velnotia.MoreAppsPage;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// The product id is the enum member's name, so IapType.NoAdsUpgrade asks the store for
    /// "NoAdsUpgrade".
    /// </summary>
    public static string ProductId(IapType type) => type.ToString();

    /// <summary>A shop overlay: covers what it sells until bought; a tap asks the store for its product.</summary>
    static void Shop(IapType type, Transform parent, float x, float y)
    {
        var shop = Ui("Shop " + type, parent, x, y, 230, 80);
        shop.AddComponent<CanvasGroup>();
        // The manager is told its IapType so it knows which purchase it covers.
        var manager = shop.AddComponent<FBWG_IAP_Manager>();
        manager._myIapType = type;
        shop.AddComponent<Button>();
        Label("Label", shop.transform, 0, 0, "Buy " + type, 230, 80);
        var iap = shop.AddComponent<IAPButton>();
        iap.productId = ProductId(type);
        // The success handler is chosen by name: NoAdsUpgrade wires "BoughtNoAdsUpgrade". Each
        // IapType therefore needs a method of exactly that name on FBWG_IAP_Manager.
        iap.onPurchaseComplete.AddPersistentListener(manager, "Bought" + type);
        // Every shop type sends its failures to the same "IAPFail" handler.
        iap.onPurchaseFailed.AddPersistentListener(manager, "IAPFail");
    }

    static void Ads(Transform canvas, MultiplayerHandler mh, Button singleRestart, Button multiRestart)
    {
        Go("AdRewardedVideo").AddComponent<AdRewardedVideo>();
        var ads = Go("IngameAdsManager").AddComponent<IngameAdsManager>();
        ads.loadingAdText = Label("LoadingAd", canvas.Find("HUD"), 0, -320);
        ads.pangleAdsSdkManager = Go("PangleAds").AddComponent<Example>();
        // Both restart buttons, single and multiplayer, tell the same ads manager that a level
        // restart happened.
        singleRestart.onClick.AddPersistentListener(ads, "LevelRestarting");
        multiRestart.onClick.AddPersistentListener(ads, "LevelRestarting");
        Ui("Banner", canvas, 0, -340, 640, 40).AddComponent<AdMobBanner>();

        var menu = canvas.Find("MainMenu");
        var volume = Ui("Effects Volume", menu, -450, 160, 300, 40).AddComponent<Slider>();
        // A new Slider runs from 0 to 1, so 1 starts the effects volume at full.
        volume.value = 1;
        var sound = volume.gameObject.AddComponent<SoundSliderManager>();
        sound.mySoundString = "EffectVolume";
        sound._myAudioSource = mh.GetComponent<AudioSource>();
        sound.effectMixerGrp = new AudioMixer { name = "Effects" };
        // Each slider move calls SliderValueChanged on the manager that holds the "EffectVolume"
        // setting.
        volume.onValueChanged.AddPersistentListener(sound, "SliderValueChanged");

        var window = Panel("MoreGames", canvas, false);
        var content = Ui("MoreAppsContent", window.transform, 0, 0, 600, 500, false);
        content.AddComponent<VerticalLayoutGroup>().spacing = 10;
        var scroll = window.AddComponent<MoreAppsScrollController>();
        Image item;
        using (Engine.AssetScope())
        {
            // The item has no parent because it is a template, not an entry in the visible list.
            var go = Ui("MoreAppsItem", null, 0, 0, 600, 80);
            item = go.GetComponent<Image>();
            var view = go.AddComponent<ItemView>();
            view.btn = go.AddComponent<Button>();
            view.appName = Label("AppName", go.transform, 0, 0);
            view.icon = Ui("Icon", go.transform, -250, 0, 60, 60).GetComponent<Image>();
        }
        // The controller's private fields are set by reflection. If either field is renamed,
        // GetField returns null and SetValue throws.
        const BindingFlags f = BindingFlags.NonPublic | BindingFlags.Instance;
        typeof(MoreAppsScrollController).GetField("_itemPrefab", f).SetValue(scroll, item);
        // The fitter sits on the layout content, so the content's size follows the entries the
        // vertical group stacks.
        typeof(MoreAppsScrollController).GetField("_fitter", f).SetValue(scroll, content.AddComponent<ContentSizeFitter>());
        // Close only deactivates the window, so the startup loader's reference stays valid for
        // showing it again.
        Button("Close More Games", window.transform, 560, 300, 160, 60, "Close", Call(window, "SetActive", false));
        Go("MoreAppsWindowsStartupLoader").AddComponent<MoreAppsWindowsStartupLoader>().moreGamesWindow = window;
    }
}
