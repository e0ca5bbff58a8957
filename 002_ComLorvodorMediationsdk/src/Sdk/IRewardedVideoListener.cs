/*
 * Binds a Java rewarded-video callback interface for .NET implementers, in the same way the
 * offerwall listener does. The Register attributes map each method to its Java name and signature
 * through the named invoker type. Only the availability callback takes a primitive; the others
 * take nothing, a bound placement or a bound error.
 */
using Com.Lorvodor.Mediationsdk.Logger;
using Com.Lorvodor.Mediationsdk.Model;

using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk.Sdk {

	[Register ("com/ironsource/mediationsdk/sdk/RewardedVideoListener", "", "Com.Ironsource.Mediationsdk.Sdk.IRewardedVideoListenerInvoker")]
	public partial interface IRewardedVideoListener : IJavaObject {

		/// <summary>
		/// The Java placement object arrives wrapped as the bound Placement type, as the
		/// L...Placement; signature states.
		/// </summary>
		[Register ("onRewardedVideoAdClicked", "(Lcom/ironsource/mediationsdk/model/Placement;)V", "GetOnRewardedVideoAdClicked_Lcom_ironsource_mediationsdk_model_Placement_Handler:Com.Ironsource.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnRewardedVideoAdClicked (Placement p0);

		[Register ("onRewardedVideoAdClosed", "()V", "GetOnRewardedVideoAdClosedHandler:Com.Ironsource.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnRewardedVideoAdClosed ();

		[Register ("onRewardedVideoAdEnded", "()V", "GetOnRewardedVideoAdEndedHandler:Com.Ironsource.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnRewardedVideoAdEnded ();

		[Register ("onRewardedVideoAdOpened", "()V", "GetOnRewardedVideoAdOpenedHandler:Com.Ironsource.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnRewardedVideoAdOpened ();

		/// <summary>
		/// The reward callback gets the same Placement type as the click callback. The parameter
		/// type must stay Placement, or the JNI signature no longer matches.
		/// </summary>
		[Register ("onRewardedVideoAdRewarded", "(Lcom/ironsource/mediationsdk/model/Placement;)V", "GetOnRewardedVideoAdRewarded_Lcom_ironsource_mediationsdk_model_Placement_Handler:Com.Ironsource.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnRewardedVideoAdRewarded (Placement p0);

		/// <summary>
		/// The signature ()V-style methods above carry no data. This one receives the bound error
		/// object instead of a placement.
		/// </summary>
		[Register ("onRewardedVideoAdShowFailed", "(Lcom/ironsource/mediationsdk/logger/IronSourceError;)V", "GetOnRewardedVideoAdShowFailed_Lcom_ironsource_mediationsdk_logger_IronSourceError_Handler:Com.Ironsource.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnRewardedVideoAdShowFailed (IronSourceError p0);

		[Register ("onRewardedVideoAdStarted", "()V", "GetOnRewardedVideoAdStartedHandler:Com.Ironsource.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnRewardedVideoAdStarted ();

		/// <summary>
		/// Signature (Z)V carries one Java boolean, which arrives as a C# bool, and the method
		/// returns nothing.
		/// </summary>
		[Register ("onRewardedVideoAvailabilityChanged", "(Z)V", "GetOnRewardedVideoAvailabilityChanged_ZHandler:Com.Ironsource.Mediationsdk.Sdk.IRewardedVideoListenerInvoker, Binding_com_ironsource_sdk_mediationsdk_7_0_3_1")]
		void OnRewardedVideoAvailabilityChanged (bool p0);
	}
}
