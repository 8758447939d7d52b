/*
 * Checks small helpers: the file-name part of a URL, linear remapping between ranges, and the
 * Android integer codes for ad slot types and orientations, including that values without a code
 * throw NotSupportedException.
 */
using System;
using ByteDance.Union;
using Xunit;

public class HelperTests
{
    [Fact]
    public void UriHelperGivesTheLastPathSegment() => Assert.Equal("c.png", UriHelper.GetFileName("https://example.org/a/b/c.png?x=1"));

    [Fact]
    public void RemapMapsBetweenRanges()
    {
        // 3 lies three quarters of the way from -6 to 6, and three quarters of the way from -135
        // to 135 is 67.5.
        Assert.Equal(67.5f, bdTools.Remap(3f, -6f, 6f, -135f, 135f));
        // Outside its source range the value is extrapolated, not clamped: 4 is twice the span 0
        // to 2, so it maps to twice 10, giving 20.
        Assert.Equal(20, bdTools.Remap(4, 0, 2, 0, 10));
        Assert.Equal(5, bdTools.Remap(1, 0, 2, 0, 10)); // inside the range: scaled, not cut to its start
    }

    [Fact]
    public void AdSlotTypesGiveTheAndroidCodes()
    {
        Assert.Equal(1, AdSlotType.Banner.ToAndroid());
        Assert.Equal(2, AdSlotType.InteractionAd.ToAndroid());
        Assert.Equal(3, AdSlotType.Splash.ToAndroid());
        Assert.Equal(4, AdSlotType.CachedSplash.ToAndroid());
        Assert.Equal(5, AdSlotType.Feed.ToAndroid());
        Assert.Equal(7, AdSlotType.RewardVideo.ToAndroid());
        Assert.Equal(8, AdSlotType.FullScreenVideo.ToAndroid());
        Assert.Equal(9, AdSlotType.DrawFeed.ToAndroid());
        Assert.Throws<NotSupportedException>(() => ((AdSlotType)6).ToAndroid());
    }

    [Fact]
    public void OrientationsGiveTheAndroidCodes()
    {
        Assert.Equal(1, AdOrientation.Vertical.ToAndroid());
        Assert.Equal(2, AdOrientation.Horizontal.ToAndroid());
        Assert.Throws<NotSupportedException>(() => ((AdOrientation)0).ToAndroid());
    }
}
