/*
 * Builds the bundle download alert on the alert layer: Try Again only closes it, and Support opens
 * support only when the social-features check on Toolbox returns true.
 */
using Lime;
using CyvaRio;
using TravelMatch.Types;

namespace Match
{
	public class BundleDownloadAlertDialog : Dialog
	{
		public BundleDownloadAlertDialog() : base("Shell/BundleDownloadAlert", "Show", Layer.Alert, false, DataTracking.PurchaseLocation.None)
		{
			var btnTryAgain = Root["BtnTryAgain"];
			btnTryAgain.Clicked += Close;

			var btnSupport = Root["BtnSupport"];
			btnSupport.Clicked += () =>
			{
				if (Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
				{
					bfgManager.ShowSupport();
				}
			};
		}
	}
}
