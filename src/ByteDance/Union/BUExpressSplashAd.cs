/*
 * Express splash ad type whose listener setters and Dispose have empty bodies, so calling any of
 * them has no effect.
 */
using UnityEngine;


namespace ByteDance.Union
{
    public sealed class BUExpressSplashAd
    {
        public void SetSplashInteractionListener(ISplashAdInteractionListener listener)
        {
        }

        public void SetDownloadListener(IAppDownloadListener listener)
        {
        }

        public void Dispose()
        {
        }
    }
}
