/*
 * Hands each received deep link to DeepLinkManager. If the link string is blank, it first builds
 * one from the scheme, host and path entries of the conversion data.
 */
using Foundation;
using CyvaRio;

namespace Match
{
    public class BFGDeeplinkHandler : bfgDeepLinkListener
    {
        public override void OnDeepLinkReceived(string deepLinkString, NSDictionary<NSString, NSString> conversionData, NSError error)
        {
            if (deepLinkString.IsNullOrWhiteSpace() && conversionData != null && conversionData.ContainsKey((NSString)"scheme") && conversionData.ContainsKey((NSString)"host") && conversionData.ContainsKey((NSString)"path")) 
            {
                //put together full uri
                deepLinkString = (string)(conversionData[(NSString)"scheme"] as NSString) + "://" + (string)(conversionData[(NSString)"host"] as NSString) + (string)(conversionData[(NSString)"path"] as NSString);
            }

            if (error == null && !deepLinkString.IsNullOrWhiteSpace())
            {
                DeepLinkManager.Instance.HandleDeepLink (deepLinkString);
            }
        }   
    }
}
