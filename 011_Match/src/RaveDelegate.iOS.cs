using CyvaRio;
using Foundation;

namespace Match
{
	/// <summary>
	/// The iOS start's Rave delegate. Login is followed through the current-user observer, so every callback is
	/// empty; they are overridden because the binding's bases must not be called.
	/// </summary>
	public class RaveDelegate : bfgRaveDelegate
	{
		public override void BfgRaveProfileFailedWithError(NSError error) { }
		public override void BfgRaveProfileSucceeded() { }
		public override void BfgRaveProfileCancelled() { }
		public override void BfgRaveSignInCOPPAResult(bool passedCOPPA) { }
		public override void BfgRaveSignInSucceeded() { }
		public override void BfgRaveSignInCancelled() { }
		public override void BfgRaveSignInFailedWithError(NSError error) { }
		public override void BfgRaveUserDidLogin() { }
		public override void BfgRaveUserDidLogout() { }
		public override void BfgRaveUserLoginError(NSError loginError) { }
		public override void BfgRaveChangeDisplayNameDidFailWithError(NSError error) { }
		public override void BfgRaveChangeDisplayNameDidSucceed() { }
	}
}
