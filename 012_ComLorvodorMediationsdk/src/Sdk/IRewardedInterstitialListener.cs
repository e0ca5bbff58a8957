/*
 * Declares the single callback Java raises for a rewarded interstitial, bound to a getter on this
 * listener's own invoker type.
 */
using Android.Runtime;
using Com.Lorvodor.Mediationsdk.Logger;

namespace Com.Lorvodor.Mediationsdk.Sdk {
	/// <summary>
	/// Binds com/lorvodor/mediationsdk/sdk/RewardedInterstitialListener; its single callback takes
	/// no arguments.
	/// </summary>
	[global::Android.Runtime.Register ("com/lorvodor/mediationsdk/sdk/RewardedInterstitialListener", "", "Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialListenerInvoker")]
	public interface IRewardedInterstitialListener : global::Android.Runtime.IJavaObject {

		/// <summary>
		/// The ()V signature means no reward details cross JNI, and only the event itself is
		/// signalled.
		/// </summary>
		[global::Android.Runtime.Register ("onInterstitialAdRewarded", "()V", "GetOnInterstitialAdRewardedHandler:Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialListenerInvoker, LorvoDor")]
		void OnInterstitialAdRewarded ();
	}
}
