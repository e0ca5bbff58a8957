/*
 * Declares the rewarded-video callbacks Java raises over a video's life. Opened, started, ended
 * and closed carry no data. Clicked and rewarded carry a Placement from the model namespace,
 * availability changes carry a boolean, and show failure carries an error object. Each callback is
 * tied through Register to a handler getter whose name encodes the argument types, such as the
 * Placement suffix on the clicked handler.
 */
using Android.Runtime;
using Com.Lorvodor.Mediationsdk.Logger;
using Com.Lorvodor.Mediationsdk.Model;

namespace Com.Lorvodor.Mediationsdk.Sdk {
	/// <summary>
	/// Binds com/lorvodor/mediationsdk/sdk/RewardedVideoListener; Java calls each method through the
	/// invoker type named in Register.
	/// </summary>
	[global::Android.Runtime.Register ("com/lorvodor/mediationsdk/sdk/RewardedVideoListener", "", "Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerInvoker")]
	public interface IRewardedVideoListener : global::Android.Runtime.IJavaObject {

		/// <summary>
		/// The argument is marshalled from com/lorvodor/mediationsdk/model/Placement, so the C#
		/// Placement binding must register that same Java class for the argument to arrive typed.
		/// </summary>
		[global::Android.Runtime.Register ("onRewardedVideoAdClicked", "(Lcom/lorvodor/mediationsdk/model/Placement;)V", "GetOnRewardedVideoAdClicked_Lcom_lorvodor_mediationsdk_model_Placement_Handler:Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, LorvoDor")]
		void OnRewardedVideoAdClicked (Placement p0);

		[global::Android.Runtime.Register ("onRewardedVideoAdClosed", "()V", "GetOnRewardedVideoAdClosedHandler:Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, LorvoDor")]
		void OnRewardedVideoAdClosed ();

		[global::Android.Runtime.Register ("onRewardedVideoAdEnded", "()V", "GetOnRewardedVideoAdEndedHandler:Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, LorvoDor")]
		void OnRewardedVideoAdEnded ();

		[global::Android.Runtime.Register ("onRewardedVideoAdOpened", "()V", "GetOnRewardedVideoAdOpenedHandler:Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, LorvoDor")]
		void OnRewardedVideoAdOpened ();

		/// <summary>
		/// The rewarded callback shares the clicked callback's signature, so the two differ only in
		/// the Java method name and the handler getter.
		/// </summary>
		[global::Android.Runtime.Register ("onRewardedVideoAdRewarded", "(Lcom/lorvodor/mediationsdk/model/Placement;)V", "GetOnRewardedVideoAdRewarded_Lcom_lorvodor_mediationsdk_model_Placement_Handler:Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, LorvoDor")]
		void OnRewardedVideoAdRewarded (Placement p0);

		/// <summary>
		/// Show failure carries a LorvoDorError instead of a Placement.
		/// </summary>
		[global::Android.Runtime.Register ("onRewardedVideoAdShowFailed", "(Lcom/lorvodor/mediationsdk/logger/LorvoDorError;)V", "GetOnRewardedVideoAdShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_Handler:Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, LorvoDor")]
		void OnRewardedVideoAdShowFailed (LorvoDorError p0);

		[global::Android.Runtime.Register ("onRewardedVideoAdStarted", "()V", "GetOnRewardedVideoAdStartedHandler:Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, LorvoDor")]
		void OnRewardedVideoAdStarted ();

		/// <summary>
		/// The signature (Z)V passes one Java boolean, which arrives as a C# bool, and returns
		/// nothing to Java.
		/// </summary>
		[global::Android.Runtime.Register ("onRewardedVideoAvailabilityChanged", "(Z)V", "GetOnRewardedVideoAvailabilityChanged_ZHandler:Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, LorvoDor")]
		void OnRewardedVideoAvailabilityChanged (bool p0);
	}
}
