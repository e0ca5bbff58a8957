/*
 * Exposes a Java interstitial adapter to C#, with calls to add or remove a listener and calls to
 * init, load, check readiness and show that each pass a JSONObject into Java. Init takes an
 * Activity, two strings, a JSONObject and a smash listener. Load and show take a JSONObject plus
 * the listener. The readiness check takes only the JSONObject and returns a Java boolean.
 */
using System;
using Android.Runtime;
using Org.Json;

namespace Com.Lorvodor.Mediationsdk.Sdk {
	/// <summary>
	/// Binds com/lorvodor/mediationsdk/sdk/InterstitialAdapterApi; calls from C# go through the
	/// named invoker type.
	/// </summary>
	[global::Android.Runtime.Register ("com/lorvodor/mediationsdk/sdk/InterstitialAdapterApi", "", "Com.Lorvodor.Mediationsdk.Sdk.IInterstitialAdapterApiInvoker")]
	public interface IInterstitialAdapterApi : global::Android.Runtime.IJavaObject {

		/// <summary>
		/// Listener parameters are typed as IInterstitialSmashListener, which extends
		/// IInterstitialListener, so any object passed here must implement both callback sets.
		/// </summary>
		[global::Android.Runtime.Register ("addInterstitialListener", "(Lcom/lorvodor/mediationsdk/sdk/InterstitialSmashListener;)V", "GetAddInterstitialListener_Lcom_lorvodor_mediationsdk_sdk_InterstitialSmashListener_Handler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialAdapterApiInvoker, LorvoDor")]
		void AddInterstitialListener (global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialSmashListener p0);
		/// <summary>
		/// The JNI signature lists five parameters in order: Activity, String, String, JSONObject
		/// and InterstitialSmashListener. C# strings marshal to java.lang.String, and JSONObject is
		/// the Org.Json binding of org.json.JSONObject.
		/// </summary>
		[global::Android.Runtime.Register ("initInterstitial", "(Landroid/app/Activity;Ljava/lang/String;Ljava/lang/String;Lorg/json/JSONObject;Lcom/lorvodor/mediationsdk/sdk/InterstitialSmashListener;)V", "GetInitInterstitial_Landroid_app_Activity_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Lcom_lorvodor_mediationsdk_sdk_InterstitialSmashListener_Handler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialAdapterApiInvoker, LorvoDor")]
		void InitInterstitial (global::Android.App.Activity p0, string p1, string p2, JSONObject p3, IInterstitialSmashListener p4);
		/// <summary>
		/// The signature (Lorg/json/JSONObject;)Z returns a Java boolean, marshalled as a C# bool.
		/// No listener is passed, so the answer comes back directly rather than through a callback.
		/// </summary>
		[global::Android.Runtime.Register ("isInterstitialReady", "(Lorg/json/JSONObject;)Z", "GetIsInterstitialReady_Lorg_json_JSONObject_Handler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialAdapterApiInvoker, LorvoDor")]
		bool IsInterstitialReady (JSONObject p0);
		[global::Android.Runtime.Register ("loadInterstitial", "(Lorg/json/JSONObject;Lcom/lorvodor/mediationsdk/sdk/InterstitialSmashListener;)V", "GetLoadInterstitial_Lorg_json_JSONObject_Lcom_lorvodor_mediationsdk_sdk_InterstitialSmashListener_Handler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialAdapterApiInvoker, LorvoDor")]
		void LoadInterstitial (JSONObject p0, IInterstitialSmashListener p1);
		[global::Android.Runtime.Register ("removeInterstitialListener", "(Lcom/lorvodor/mediationsdk/sdk/InterstitialSmashListener;)V", "GetRemoveInterstitialListener_Lcom_lorvodor_mediationsdk_sdk_InterstitialSmashListener_Handler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialAdapterApiInvoker, LorvoDor")]
		void RemoveInterstitialListener (global::Com.Lorvodor.Mediationsdk.Sdk.IInterstitialSmashListener p0);
		[global::Android.Runtime.Register ("showInterstitial", "(Lorg/json/JSONObject;Lcom/lorvodor/mediationsdk/sdk/InterstitialSmashListener;)V", "GetShowInterstitial_Lorg_json_JSONObject_Lcom_lorvodor_mediationsdk_sdk_InterstitialSmashListener_Handler:Com.Lorvodor.Mediationsdk.Sdk.IInterstitialAdapterApiInvoker, LorvoDor")]
		void ShowInterstitial (JSONObject p0, IInterstitialSmashListener p1);
	}
}
