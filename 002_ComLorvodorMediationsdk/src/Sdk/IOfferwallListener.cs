/*
 * Lets .NET code implement a Java offerwall callback interface and receive its events through the
 * Android.Runtime JNI bridge. Each Register attribute ties a method to a Java method name and JNI
 * signature. It also names the handler getter in an invoker type that marshals calls across.
 * Extending IJavaObject gives every implementation a Java handle.
 */
using Com.Lorvodor.Mediationsdk.Logger;

using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk.Sdk {

	[Register ("com/ironsource/mediationsdk/sdk/OfferwallListener", "", "Com.Ironsource.Mediationsdk.Sdk.IOfferwallListenerInvoker")]
	public partial interface IOfferwallListener : IJavaObject {

		[Register ("onGetOfferwallCreditsFailed", "(Lcom/ironsource/mediationsdk/logger/IronSourceError;)V", "GetOnGetOfferwallCreditsFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Handler:Com.Ironsource.Mediationsdk.Sdk.IOfferwallListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnGetOfferwallCreditsFailed (IronSourceError p0);

		/// <summary>
		/// The signature (IIZ)Z takes two Java ints and a boolean, and returns a boolean to the
		/// Java caller. The int parameters are not named here, so keep their order matching the
		/// signature.
		/// </summary>
		[Register ("onOfferwallAdCredited", "(IIZ)Z", "GetOnOfferwallAdCredited_IIZHandler:Com.Ironsource.Mediationsdk.Sdk.IOfferwallListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		bool OnOfferwallAdCredited (int p0, int p1, bool p2);

		[Register ("onOfferwallAvailable", "(Z)V", "GetOnOfferwallAvailable_ZHandler:Com.Ironsource.Mediationsdk.Sdk.IOfferwallListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnOfferwallAvailable (bool p0);

		[Register ("onOfferwallClosed", "()V", "GetOnOfferwallClosedHandler:Com.Ironsource.Mediationsdk.Sdk.IOfferwallListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnOfferwallClosed ();

		[Register ("onOfferwallOpened", "()V", "GetOnOfferwallOpenedHandler:Com.Ironsource.Mediationsdk.Sdk.IOfferwallListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnOfferwallOpened ();

		/// <summary>
		/// Show failures arrive as the bound error type, the same type the credits-failure callback
		/// receives.
		/// </summary>
		[Register ("onOfferwallShowFailed", "(Lcom/ironsource/mediationsdk/logger/IronSourceError;)V", "GetOnOfferwallShowFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Handler:Com.Ironsource.Mediationsdk.Sdk.IOfferwallListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnOfferwallShowFailed (IronSourceError p0);
	}
}
