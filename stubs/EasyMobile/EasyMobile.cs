// Stand-in for Easy Mobile (EasyMobile): ads and in-app purchasing are not rebuilt. Ads are always loaded and a
// shown ad completes, as if watched, on the next frame. Billing answers every purchase as failed (unpaid) on the next
// frame; only a test's own call (InAppPurchasing.ApproveNextPurchaseForTest) may make the next one succeed. The product
// catalogue is the project's IAP settings: Resources/EasyMobile/Products.json, a list of product names.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyMobile
{
    public enum RewardedAdNetwork { AdMob }
    public enum InterstitialAdNetwork { AdMob }

    public sealed class AdPlacement
    {
        AdPlacement(string name) { Name = name; }
        public string Name { get; }
        public static readonly AdPlacement Default = new AdPlacement("Default");
        public override string ToString() => Name;
    }

    public static class RuntimeManager
    {
        static bool initialized;
        public static void Init() { initialized = true; Debug.Log("EasyMobile initialized"); }
        public static bool IsInitialized() => initialized;
    }

    public static class Advertising
    {
        public static event Action<InterstitialAdNetwork, AdPlacement> InterstitialAdCompleted;
        public static event Action<RewardedAdNetwork, AdPlacement> RewardedAdCompleted;
        public static event Action<RewardedAdNetwork, AdPlacement> RewardedAdSkipped;

        public static void LoadInterstitialAd() { }
        public static void LoadRewardedAd() { }
        public static bool IsInterstitialAdReady() => true;
        public static bool IsRewardedAdReady() => true;

        public static void ShowInterstitialAd()
        {
            Debug.Log("Advertising: interstitial ad shown");
            Host.NextFrame(() => InterstitialAdCompleted?.Invoke(InterstitialAdNetwork.AdMob, AdPlacement.Default));
        }

        public static void ShowRewardedAd()
        {
            Debug.Log("Advertising: rewarded ad shown and watched");
            Host.NextFrame(() => RewardedAdCompleted?.Invoke(RewardedAdNetwork.AdMob, AdPlacement.Default));
        }
    }

    public class IAPProduct
    {
        public IAPProduct(string name) { Name = name; Id = name; }
        public string Name { get; }
        public string Id { get; }
    }

    public static class InAppPurchasing
    {
        public static event Action<IAPProduct> PurchaseCompleted;
        public static event Action<IAPProduct> PurchaseFailed;
        public static event Action RestoreCompleted;
        static bool approveNext;
        static InAppPurchasing() { Host.ResetStatics += () => approveNext = false; }

        static List<string> Catalogue()
        {
            var file = Resources.Load<TextAsset>("EasyMobile/Products");
            return file == null ? new List<string>() : System.Text.Json.JsonSerializer.Deserialize<List<string>>(file.text);
        }
        public static IAPProduct GetIAPProductByName(string productName) =>
            Catalogue().Contains(productName) ? new IAPProduct(productName) : null;

        /// <summary>For tests only: the next purchase is answered as paid.</summary>
        public static void ApproveNextPurchaseForTest() => approveNext = true;

        public static void Purchase(string productName)
        {
            var product = GetIAPProductByName(productName);
            bool paid = approveNext && product != null;
            approveNext = false;
            Debug.Log("InAppPurchasing: purchase of " + productName + (paid ? " completed" : " failed (unpaid)"));
            Host.NextFrame(() => { if (paid) PurchaseCompleted?.Invoke(product); else PurchaseFailed?.Invoke(product); });
        }
    }
}
