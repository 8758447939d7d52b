/*
 * Extension method that converts the orientation enum to the integer code passed to the Android
 * SDK. Vertical becomes 1, Horizontal becomes 2, and any other value throws NotSupportedException.
 */
using System;

namespace ByteDance.Union
{
    internal static class AdOrientationAndroid
    {
        public static int ToAndroid(this AdOrientation orientation)
        {
            switch (orientation)
            {
                case AdOrientation.Vertical: return 1;
                case AdOrientation.Horizontal: return 2;
                default: throw new NotSupportedException($"Unknown {nameof(AdOrientation)}:{orientation}");
            }
        }
    }
}
