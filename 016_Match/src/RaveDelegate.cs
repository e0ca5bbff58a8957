/*
 * Receives callbacks from the BfgRave reporting library and acts only on a successful login,
 * finishing the Android social manager's setup; every other callback is left empty.
 */
using static Com.Dalrivel.Belvadex.Bfgreporting.BfgRave;
using Java.Lang;

namespace Match
{
	public class RaveDelegate : Java.Lang.Object, Com.Dalrivel.Belvadex.Bfgreporting.BfgRave.IBfgRaveDelegate
	{
		public void BfgRaveChangeDisplayNameDidFailWithError (Exception p0)
		{ }
		public void BfgRaveChangeDisplayNameDidSucceed ()
		{ }
		public void BfgRaveProfileCanceled ()
		{ }
		public void BfgRaveProfileFailedWithError (Exception p0)
		{ }
		public void BfgRaveProfileSucceeded ()
		{ }
		public void BfgRaveSignInCancelled ()
		{ }
		public void BfgRaveSignInCOPPAResult (bool p0)
		{ }
		public void BfgRaveSignInFailedWithError (Exception p0)
		{ }
		public void BfgRaveSignInSucceeded ()
		{ }
		public void BfgRaveUserDidLogin (LoginDetails p0)
		{
            // The setup runs on the main thread rather than on whatever thread delivers this
            // callback.
            Lime.Application.InvokeOnMainThread(() => {
                // Any exception is swallowed, including the null dereference when the current
                // manager is not an AndroidSocialManager, so a failed setup goes unreported.
                try
                {
                    (Match.SocialManager.CommonSocialManager.Instance as Match.SocialManager.AndroidSocialManager).InitilizeManagerAfterRaveInit();
                }
                catch
                {
                }
            });
		}
		public void BfgRaveUserDidLogout ()
		{ }
		public void BfgRaveUserLoginError (Exception p0)
		{ }
	}
}
