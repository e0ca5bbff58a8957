/*
 * Adds three callbacks to the interstitial set: init success, init failure carrying an error
 * object, and a visibility notice with no arguments. Objects of this type are what the adapter
 * API's add, remove, init, load and show methods take.
 */
using Android.Runtime;
using Com.Lorvodor.Mediationsdk.Logger;

namespace Com.Lorvodor.Mediationsdk.Sdk {
	/// <summary>
	/// Binds com/lorvodor/mediationsdk/sdk/InterstitialSmashListener, which extends
	/// IInterstitialListener, so an implementation must handle the inherited callbacks as well.
	/// </summary>
	[global::Android.Runtime.Register ("com/lorvodor/mediationsdk/sdk/InterstitialSmashListener", "", "Com.Lorvodor.Mediationsdk.Sdk.IInterstitialSmashListenerInvoker")]
	public interface IInterstitialSmashListener : global::Android.Runtime.IJavaObject, global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListener {

		[global::Android.Runtime.Register ("onInterstitialAdVisible", "()V", "GetOnInterstitialAdVisibleHandler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialSmashListenerInvoker, LorvoDor")]
		void OnInterstitialAdVisible ();

		/// <summary>
		/// Its handler getter lives on IInterstitialSmashListenerInvoker rather than the base
		/// interface's invoker, since each binding interface registers its own invoker type.
		/// </summary>
		[global::Android.Runtime.Register ("onInterstitialInitFailed", "(Lcom/lorvodor/mediationsdk/logger/LorvoDorError;)V", "GetOnInterstitialInitFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_Handler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialSmashListenerInvoker, LorvoDor")]
		void OnInterstitialInitFailed (LorvoDorError p0);

		[global::Android.Runtime.Register ("onInterstitialInitSuccess", "()V", "GetOnInterstitialInitSuccessHandler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialSmashListenerInvoker, LorvoDor")]
		void OnInterstitialInitSuccess ();
	}
}
