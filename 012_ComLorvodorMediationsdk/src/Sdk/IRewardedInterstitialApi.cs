/*
 * Lets C# hand a rewarded-interstitial listener to the Java object through one setter. Its JNI
 * signature takes the listener and returns void.
 */
using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk.Sdk {
	/// <summary>
	/// Binds com/lorvodor/mediationsdk/sdk/RewardedInterstitialApi; it exposes only a single
	/// listener setter.
	/// </summary>
	[global::Android.Runtime.Register ("com/lorvodor/mediationsdk/sdk/RewardedInterstitialApi", "", "Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialApiInvoker")]
	public interface IRewardedInterstitialApi : global::Android.Runtime.IJavaObject {

		/// <summary>
		/// The parameter must be an IRewardedInterstitialListener binding so that it can be
		/// marshalled across JNI as the Java listener type.
		/// </summary>
		[global::Android.Runtime.Register ("setRewardedInterstitialListener", "(Lcom/lorvodor/mediationsdk/sdk/RewardedInterstitialListener;)V", "GetSetRewardedInterstitialListener_Lcom_lorvodor_mediationsdk_sdk_RewardedInterstitialListener_Handler:Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialApiInvoker, LorvoDor")]
		void SetRewardedInterstitialListener (global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedInterstitialListener p0);
	}
}
