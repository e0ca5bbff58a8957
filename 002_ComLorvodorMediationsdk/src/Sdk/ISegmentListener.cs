/*
 * Binds a one-method Java callback interface. Per its JNI signature, the method receives a
 * java.lang.String, which reaches implementers as a .NET string.
 */
using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk.Sdk {

	[Register ("com/ironsource/mediationsdk/sdk/SegmentListener", "", "Com.Ironsource.Mediationsdk.Sdk.ISegmentListenerInvoker")]
	public partial interface ISegmentListener : IJavaObject {

		[Register ("onSegmentReceived", "(Ljava/lang/String;)V", "GetOnSegmentReceived_Ljava_lang_String_Handler:Com.Ironsource.Mediationsdk.Sdk.ISegmentListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnSegmentReceived (string p0);
	}
}
