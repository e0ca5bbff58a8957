using System;
using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk.Sdk {
	/// <summary>
	/// Binds com/lorvodor/mediationsdk/sdk/SegmentListener; the segment arrives as a Java String
	/// mapped to a C# string.
	/// </summary>
	[global::Android.Runtime.Register ("com/lorvodor/mediationsdk/sdk/SegmentListener", "", "Com.Lorvodor.Mediationsdk.Sdk.ISegmentListenerInvoker")]
	public interface ISegmentListener : global::Android.Runtime.IJavaObject {

		[global::Android.Runtime.Register ("onSegmentReceived", "(Ljava/lang/String;)V", "GetOnSegmentReceived_Ljava_lang_String_Handler:Com.Lorvodor.Mediationsdk.Sdk.ISegmentListenerInvoker, LorvoDor")]
		void OnSegmentReceived (string p0);
	}
}
