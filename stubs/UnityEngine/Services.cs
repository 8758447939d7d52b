// Stand-ins for the platform services the engine ships with: Social (no sign-in: Authenticate
// answers false), Unity Ads (ready once initialized; Show reports Finished unless a test asks for
// another result), Unity IAP (a purchase always fails as unpaid; only test code may set it to paid)
// and the Android bridge (records the calls made to it).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { bool authenticated { get; } string userName { get; } string id { get; } void Authenticate(Action<bool> callback); }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated => false;
            public string userName => "";
            public string id => "";
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        }
        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();
    }

    /// <summary>The Android bridge: records each call (method and arguments).</summary>
    public class AndroidJavaObject : IDisposable
    {
        public readonly List<(string method, object[] args)> Calls = new List<(string, object[])>();
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string method, params object[] args) => Calls.Add((method, args));
        public void Dispose() { }
    }
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        /// <summary>The result the next Show reports; only tests change it.</summary>
        internal static ShowResult NextResult { get; set; } = ShowResult.Finished;
        public static readonly List<string> Shown = new List<string>();
        public static void Initialize(string gameId) => Initialize(gameId, false);
        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }
        public static bool IsReady() => isInitialized;
        public static bool IsReady(string placementId) => isInitialized;
        public static void Show() => Show(null, null);
        public static void Show(string placementId) => Show(placementId, null);
        public static void Show(string placementId, ShowOptions options)
        {
            if (!isInitialized) { options?.resultCallback?.Invoke(ShowResult.Failed); return; }
            Shown.Add(placementId ?? "");
            var r = NextResult; NextResult = ShowResult.Finished;
            options?.resultCallback?.Invoke(r);
        }
        internal static void Reset() { isInitialized = false; NextResult = ShowResult.Finished; Shown.Clear(); }
    }
}

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public class Product { }
    [Serializable] public class PurchaseCompleteEvent : UnityEvent<Product> { }
    [Serializable] public class PurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

    /// <summary>The codeless purchase button: a click asks the store for its product; the scene wires the handlers.</summary>
    public class IAPButton : MonoBehaviour
    {
        public string productId = "";
        public PurchaseCompleteEvent onPurchaseComplete = new PurchaseCompleteEvent();
        public PurchaseFailedEvent onPurchaseFailed = new PurchaseFailedEvent();
        void Start() { GetComponent<UI.Button>()?.onClick.AddListener(Purchase); }
        public void Purchase() => Store.Purchase(productId);
    }

    /// <summary>The billing service: nothing is ever paid here. A purchase fails as declined, unless a test sets Paid.</summary>
    public static class Store
    {
        internal static bool Paid { get; set; }
        public static readonly List<string> Requests = new List<string>();
        public static void Purchase(string productId)
        {
            Requests.Add(productId);
            var product = new Product();
            foreach (var b in Object.FindObjectsOfType<IAPButton>().Where(b => b.productId == productId).ToList())
            {
                if (Paid) b.onPurchaseComplete.Invoke(product);
                else b.onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
        internal static void Reset() { Paid = false; Requests.Clear(); }
    }
}
