/*
 * Declares the callbacks Java fires over an interstitial's lifecycle. The ready, opened,
 * show-succeeded, clicked and closed callbacks take no arguments, while the load and show failures
 * each deliver an error object. Every method's Register connector names a static handler getter on
 * the invoker type, so the getter names and JNI signatures must stay in step with the Java
 * interface.
 */
using Android.Runtime;
using Com.Lorvodor.Mediationsdk.Logger;

namespace Com.Lorvodor.Mediationsdk.Sdk {
	/// <summary>
	/// Binds com/lorvodor/mediationsdk/sdk/InterstitialListener; a C# implementation is called back
	/// from Java through the handlers named in each Register attribute.
	/// </summary>
	[global::Android.Runtime.Register ("com/lorvodor/mediationsdk/sdk/InterstitialListener", "", "Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerInvoker")]
	public interface IInterstitialListener : global::Android.Runtime.IJavaObject {

		/// <summary>
		/// The handler name follows the pattern of the Java method name plus its argument types.
		/// For a ()V method nothing is appended, which gives GetOnInterstitialAdClickedHandler.
		/// </summary>
		[global::Android.Runtime.Register ("onInterstitialAdClicked", "()V", "GetOnInterstitialAdClickedHandler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerInvoker, LorvoDor")]
		void OnInterstitialAdClicked ();

		[global::Android.Runtime.Register ("onInterstitialAdClosed", "()V", "GetOnInterstitialAdClosedHandler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerInvoker, LorvoDor")]
		void OnInterstitialAdClosed ();

		/// <summary>
		/// Failure callbacks carry a LorvoDorError from the logger namespace; success callbacks take
		/// no arguments ()V.
		/// </summary>
		[global::Android.Runtime.Register ("onInterstitialAdLoadFailed", "(Lcom/lorvodor/mediationsdk/logger/LorvoDorError;)V", "GetOnInterstitialAdLoadFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_Handler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerInvoker, LorvoDor")]
		void OnInterstitialAdLoadFailed (LorvoDorError p0);

		[global::Android.Runtime.Register ("onInterstitialAdOpened", "()V", "GetOnInterstitialAdOpenedHandler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerInvoker, LorvoDor")]
		void OnInterstitialAdOpened ();

		[global::Android.Runtime.Register ("onInterstitialAdReady", "()V", "GetOnInterstitialAdReadyHandler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerInvoker, LorvoDor")]
		void OnInterstitialAdReady ();

		/// <summary>
		/// Show failure uses the same error type and signature as load failure, and only the Java
		/// method name and handler getter differ. Copying one to make the other therefore needs
		/// both strings changed.
		/// </summary>
		[global::Android.Runtime.Register ("onInterstitialAdShowFailed", "(Lcom/lorvodor/mediationsdk/logger/LorvoDorError;)V", "GetOnInterstitialAdShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_Handler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerInvoker, LorvoDor")]
		void OnInterstitialAdShowFailed (LorvoDorError p0);

		[global::Android.Runtime.Register ("onInterstitialAdShowSucceeded", "()V", "GetOnInterstitialAdShowSucceededHandler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialListenerInvoker, LorvoDor")]
		void OnInterstitialAdShowSucceeded ();
	}
}
