/*
 * Declares the C# side of a Java interface with five void methods. Two take the current Activity,
 * and three pass a single int or string into Java. Each Register attribute pairs the Java method
 * name and JNI signature with a connector naming a handler getter on the invoker type and the
 * assembly that holds it, so these strings must match the Java side exactly.
 */
using System;
using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk.Sdk {
	/// <summary>
	/// Binds the Java interface com/lorvodor/mediationsdk/sdk/BaseApi; the third Register argument
	/// names the invoker type that wraps Java instances, so renaming that type breaks the binding.
	/// </summary>
	[global::Android.Runtime.Register ("com/lorvodor/mediationsdk/sdk/BaseApi", "", "Com.Lorvodor.Mediationsdk.Sdk.IBaseApiInvoker")]
	public interface IBaseApi : global::Android.Runtime.IJavaObject {
		/// <summary>
		/// The JNI signature (Landroid/app/Activity;)V means one android.app.Activity argument and
		/// a void return; OnResume below uses the same signature.
		/// </summary>
		[global::Android.Runtime.Register ("onPause", "(Landroid/app/Activity;)V", "GetOnPause_Landroid_app_Activity_Handler:Com.Lorvodor.Mediationsdk.Sdk.IBaseApiInvoker, LorvoDor")]
		void OnPause (global::Android.App.Activity p0);
		[global::Android.Runtime.Register ("onResume", "(Landroid/app/Activity;)V", "GetOnResume_Landroid_app_Activity_Handler:Com.Lorvodor.Mediationsdk.Sdk.IBaseApiInvoker, LorvoDor")]
		void OnResume (global::Android.App.Activity p0);
		/// <summary>
		/// The JNI signature (I)V maps the parameter to a Java int, so any C# int value passes
		/// through without narrowing.
		/// </summary>
		[global::Android.Runtime.Register ("setAge", "(I)V", "GetSetAge_IHandler:Com.Lorvodor.Mediationsdk.Sdk.IBaseApiInvoker, LorvoDor")]
		void SetAge (int p0);
		[global::Android.Runtime.Register ("setGender", "(Ljava/lang/String;)V", "GetSetGender_Ljava_lang_String_Handler:Com.Lorvodor.Mediationsdk.Sdk.IBaseApiInvoker, LorvoDor")]
		void SetGender (string p0);
		[global::Android.Runtime.Register ("setMediationSegment", "(Ljava/lang/String;)V", "GetSetMediationSegment_Ljava_lang_String_Handler:Com.Lorvodor.Mediationsdk.Sdk.IBaseApiInvoker, LorvoDor")]
		void SetMediationSegment (string p0);
	}
}
