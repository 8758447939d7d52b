/*
 * Extension method that converts a slot type to the integer code passed to the Android SDK.
 */
using System;

namespace ByteDance.Union
{
    internal static class AdSlotTypeAndroid
    {
        public static int ToAndroid(this AdSlotType type)
        {
            switch (type)
            {
                case AdSlotType.Banner: return 1;
                case AdSlotType.InteractionAd: return 2;
                case AdSlotType.Splash: return 3;
                case AdSlotType.CachedSplash: return 4;
                case AdSlotType.Feed: return 5;
                // The codes are not contiguous: 6 is never returned, and RewardVideo maps to 7.
                case AdSlotType.RewardVideo: return 7;
                case AdSlotType.FullScreenVideo: return 8;
                case AdSlotType.DrawFeed: return 9;
                // Any value without a case, including an integer cast to the enum, throws instead
                // of passing an unknown code on.
                default: throw new NotSupportedException($"Unknown {nameof(AdSlotType)}: {type}");
            }
        }
    }
}
