/*
 * Hands a deferred deep link to DeepLinkManager when no error is reported, and otherwise only logs
 * the error's description; the provider and launch time are unused.
 */
using CyvaRio;
using Foundation;

namespace Match
{
    public class BFGDefferedDeeplinkHandler : bfgDeferredDeepLinkDelegate
    {
        public override void DidReceiveDeferredDeepLink(string deepLinkString, NSError error, bfgUATrackerId provider, double timeSinceLaunch)
        {
            if (error == null)
            {
                DeepLinkManager.Instance.HandleDeepLink(deepLinkString);
            }
            else
            {
                Logger.Write(string.Format("Deeplink - Deferred Error {0}", error.LocalizedDescription));
            }
        }
    }
}
