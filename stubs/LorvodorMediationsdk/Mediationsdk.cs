// Stand-in for the pieces of the mediation SDK binding (Com.Lorvodor.Mediationsdk) that 012 names but does not hold.
// Compiled into 012's own project: the implementors implement 012's listener interfaces. No Java VM runs here,
// so nothing calls the listener methods and they do nothing.
using System;
using Android.Runtime;
using Com.Lorvodor.Mediationsdk.Logger;
using Com.Lorvodor.Mediationsdk.Model;

namespace Com.Lorvodor.Mediationsdk
{
	public abstract class LorvoDor : Java.Lang.Object
	{
		protected LorvoDor (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	public class BannerSmash : Java.Lang.Object { }
	public class EBannerSize : Java.Lang.Object { }
	public class IronSourceBannerLayout : Java.Lang.Object { }
	public class IronSourceSegment : Java.Lang.Object { }
}

namespace Com.Lorvodor.Mediationsdk.Model
{
	public class PlacementAvailabilitySettings : Java.Lang.Object { }
}

namespace Com.Lorvodor.Mediationsdk.Logger
{
	public class LorvoDorError : Java.Lang.Object
	{
		/// <summary>
		/// Never assigned, so it is always null here; the binding reads the message from the Java
		/// error object.
		/// </summary>
		public string ErrorMessage { get; }
	}
	public class IronSourceError : Java.Lang.Object { }
	public class LogEventArgs : EventArgs { }

	internal sealed class ILogListenerImplementor : Java.Lang.Object, ILogListener
	{
		/// <summary>
		/// The sender is dropped here. The binding's implementor keeps it and passes it to the
		/// handlers as the event source.
		/// </summary>
		public ILogListenerImplementor (object sender) { }
		public EventHandler<LogEventArgs> Handler;
		public void OnLog (IronSourceLogger.IronSourceTag p0, string p1, int p2) { }
		internal static bool __IsEmpty (ILogListenerImplementor value) => value.Handler == null;
	}
}

namespace Com.Lorvodor.Mediationsdk.Sdk
{
	/// <summary>
	/// These event-argument classes carry no values. The binding's generated ones hold the listener
	/// method's arguments as properties, so a handler here could not read an error or a placement.
	/// </summary>
	public class InterstitialAdLoadFailedEventArgs : EventArgs { }
	public class InterstitialAdShowFailedEventArgs : EventArgs { }
	public class GetOfferwallCreditsFailedEventArgs : EventArgs { }
	public class OfferwallAdCreditedEventArgs : EventArgs { }
	public class OfferwallAvailableEventArgs : EventArgs { }
	public class OfferwallShowFailedEventArgs : EventArgs { }
	public class RewardedVideoAdClickedEventArgs : EventArgs { }
	public class RewardedVideoAdRewardedEventArgs : EventArgs { }
	public class RewardedVideoAdShowFailedEventArgs : EventArgs { }
	public class RewardedVideoAvailabilityChangedEventArgs : EventArgs { }
	public class SegmentEventArgs : EventArgs { }

	internal sealed class IInterstitialListenerImplementor : Java.Lang.Object, IInterstitialListener
	{
		public IInterstitialListenerImplementor (object sender) { }
		public EventHandler OnInterstitialAdClickedHandler, OnInterstitialAdClosedHandler, OnInterstitialAdOpenedHandler, OnInterstitialAdReadyHandler, OnInterstitialAdShowSucceededHandler;
		public EventHandler<InterstitialAdLoadFailedEventArgs> OnInterstitialAdLoadFailedHandler;
		public EventHandler<InterstitialAdShowFailedEventArgs> OnInterstitialAdShowFailedHandler;
		public void OnInterstitialAdClicked () { }
		public void OnInterstitialAdClosed () { }
		public void OnInterstitialAdLoadFailed (LorvoDorError p0) { }
		public void OnInterstitialAdOpened () { }
		public void OnInterstitialAdReady () { }
		public void OnInterstitialAdShowFailed (LorvoDorError p0) { }
		public void OnInterstitialAdShowSucceeded () { }
		internal static bool __IsEmpty (IInterstitialListenerImplementor value) =>
			value.OnInterstitialAdClickedHandler == null && value.OnInterstitialAdClosedHandler == null && value.OnInterstitialAdOpenedHandler == null
			&& value.OnInterstitialAdReadyHandler == null && value.OnInterstitialAdShowSucceededHandler == null
			&& value.OnInterstitialAdLoadFailedHandler == null && value.OnInterstitialAdShowFailedHandler == null;
	}

	internal sealed class IOfferwallListenerImplementor : Java.Lang.Object, IOfferwallListener
	{
		public IOfferwallListenerImplementor (object sender) { }
		public EventHandler OnOfferwallClosedHandler, OnOfferwallOpenedHandler;
		public EventHandler<GetOfferwallCreditsFailedEventArgs> OnGetOfferwallCreditsFailedHandler;
		public EventHandler<OfferwallAdCreditedEventArgs> OnOfferwallAdCreditedHandler;
		public EventHandler<OfferwallAvailableEventArgs> OnOfferwallAvailableHandler;
		public EventHandler<OfferwallShowFailedEventArgs> OnOfferwallShowFailedHandler;
		public void OnGetOfferwallCreditsFailed (LorvoDorError p0) { }
		/// <summary>
		/// Returns false whether or not a handler is set. The binding's implementor returns the
		/// Handled value that a handler sets on its event arguments.
		/// </summary>
		public bool OnOfferwallAdCredited (int p0, int p1, bool p2) => false;
		public void OnOfferwallAvailable (bool p0) { }
		public void OnOfferwallClosed () { }
		public void OnOfferwallOpened () { }
		public void OnOfferwallShowFailed (LorvoDorError p0) { }
		internal static bool __IsEmpty (IOfferwallListenerImplementor value) =>
			value.OnOfferwallClosedHandler == null && value.OnOfferwallOpenedHandler == null && value.OnGetOfferwallCreditsFailedHandler == null
			&& value.OnOfferwallAdCreditedHandler == null && value.OnOfferwallAvailableHandler == null && value.OnOfferwallShowFailedHandler == null;
	}

	internal sealed class IRewardedInterstitialListenerImplementor : Java.Lang.Object, IRewardedInterstitialListener
	{
		public IRewardedInterstitialListenerImplementor (object sender) { }
		public EventHandler Handler;
		public void OnInterstitialAdRewarded () { }
		internal static bool __IsEmpty (IRewardedInterstitialListenerImplementor value) => value.Handler == null;
	}

	internal sealed class IRewardedVideoListenerImplementor : Java.Lang.Object, IRewardedVideoListener
	{
		public IRewardedVideoListenerImplementor (object sender) { }
		public EventHandler OnRewardedVideoAdClosedHandler, OnRewardedVideoAdEndedHandler, OnRewardedVideoAdOpenedHandler, OnRewardedVideoAdStartedHandler;
		public EventHandler<RewardedVideoAdClickedEventArgs> OnRewardedVideoAdClickedHandler;
		public EventHandler<RewardedVideoAdRewardedEventArgs> OnRewardedVideoAdRewardedHandler;
		public EventHandler<RewardedVideoAdShowFailedEventArgs> OnRewardedVideoAdShowFailedHandler;
		public EventHandler<RewardedVideoAvailabilityChangedEventArgs> OnRewardedVideoAvailabilityChangedHandler;
		public void OnRewardedVideoAdClicked (Placement p0) { }
		public void OnRewardedVideoAdClosed () { }
		public void OnRewardedVideoAdEnded () { }
		public void OnRewardedVideoAdOpened () { }
		public void OnRewardedVideoAdRewarded (Placement p0) { }
		public void OnRewardedVideoAdShowFailed (LorvoDorError p0) { }
		public void OnRewardedVideoAdStarted () { }
		public void OnRewardedVideoAvailabilityChanged (bool p0) { }
		internal static bool __IsEmpty (IRewardedVideoListenerImplementor value) =>
			value.OnRewardedVideoAdClosedHandler == null && value.OnRewardedVideoAdEndedHandler == null && value.OnRewardedVideoAdOpenedHandler == null
			&& value.OnRewardedVideoAdStartedHandler == null && value.OnRewardedVideoAdClickedHandler == null && value.OnRewardedVideoAdRewardedHandler == null
			&& value.OnRewardedVideoAdShowFailedHandler == null && value.OnRewardedVideoAvailabilityChangedHandler == null;
	}

	internal sealed class ISegmentListenerImplementor : Java.Lang.Object, ISegmentListener
	{
		public ISegmentListenerImplementor (object sender) { }
		public EventHandler<SegmentEventArgs> Handler;
		public void OnSegmentReceived (string p0) { }
		internal static bool __IsEmpty (ISegmentListenerImplementor value) => value.Handler == null;
	}
}
