/*
 * Declares the offerwall callbacks Java raises: opened and closed with no data, availability
 * changes with one boolean, a credit notice, and failures to show or to get credits, each failure
 * carrying an error object. Every Register string pairs the Java name and JNI signature with a
 * handler getter on the invoker type.
 */
using Android.Runtime;
using Com.Lorvodor.Mediationsdk.Logger;

namespace Com.Lorvodor.Mediationsdk.Sdk {
	/// <summary>
	/// Binds com/lorvodor/mediationsdk/sdk/OfferwallListener; Java invokes these callbacks through
	/// the named invoker type.
	/// </summary>
	[global::Android.Runtime.Register ("com/lorvodor/mediationsdk/sdk/OfferwallListener", "", "Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerInvoker")]
	public interface IOfferwallListener : global::Android.Runtime.IJavaObject {
		[global::Android.Runtime.Register ("onGetOfferwallCreditsFailed", "(Lcom/lorvodor/mediationsdk/logger/LorvoDorError;)V", "GetOnGetOfferwallCreditsFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_Handler:Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerInvoker, LorvoDor")]
		void OnGetOfferwallCreditsFailed (LorvoDorError p0);
		/// <summary>
		/// The signature (IIZ)Z means two Java ints and a boolean go in and a boolean comes out.
		/// This is the only callback here whose return value flows back to Java, so an
		/// implementation must return a value and not just react.
		/// </summary>
		[global::Android.Runtime.Register ("onOfferwallAdCredited", "(IIZ)Z", "GetOnOfferwallAdCredited_IIZHandler:Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerInvoker, LorvoDor")]
		bool OnOfferwallAdCredited (int p0, int p1, bool p2);
		[global::Android.Runtime.Register ("onOfferwallAvailable", "(Z)V", "GetOnOfferwallAvailable_ZHandler:Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerInvoker, LorvoDor")]
		void OnOfferwallAvailable (bool p0);
		[global::Android.Runtime.Register ("onOfferwallClosed", "()V", "GetOnOfferwallClosedHandler:Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerInvoker, LorvoDor")]
		void OnOfferwallClosed ();
		[global::Android.Runtime.Register ("onOfferwallOpened", "()V", "GetOnOfferwallOpenedHandler:Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerInvoker, LorvoDor")]
		void OnOfferwallOpened ();
		[global::Android.Runtime.Register ("onOfferwallShowFailed", "(Lcom/lorvodor/mediationsdk/logger/LorvoDorError;)V", "GetOnOfferwallShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_Handler:Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerInvoker, LorvoDor")]
		void OnOfferwallShowFailed (LorvoDorError p0);
	}
}
