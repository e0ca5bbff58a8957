/*
 * Receives the ad SDK's callbacks for rewarded videos, interstitials and MoreApps, and logs each
 * one. Rewarded-video complete, dismiss and close events are also passed to optional subscriber
 * actions on the shared Instance. Interstitial display, click and close events also fire a
 * Kontagent event tagged "cornercross" with the location. Rewarded videos are always allowed to
 * show, while interstitials and MoreApps are checked against the application's ad handler through
 * ShouldDisplayAds.
 */
using System;
using Java.Lang;
using Com.Renratec.Sdk.Model;
using Lime;
using Com.Renratec.Sdk;

namespace Match
{
	/// <summary>
	/// Singleton-style Renratec callback sink: forwards rewarded-video outcomes to optional
	/// subscribers and gates interstitials and MoreApps on the application's ad policy.
	/// </summary>
	public class WorldSagaRenratecDelegate : RenratecDelegate
	{
		/// <summary>
		/// Created once when the type is first used; subscribers must set the actions below on this
		/// object for them to be called.
		/// </summary>
		public static WorldSagaRenratecDelegate Instance = new WorldSagaRenratecDelegate();

		/// <summary>
		/// Receives the location and the reward amount unchanged from the SDK; null means nobody is
		/// listening.
		/// </summary>
		public Action<string,int> OnCompleteRewardedVideo;
		public Action<string> OnDismissRewardedVideo;
		public Action<string> OnCloseRewardedVideo;

		/// <summary>
		/// Rewarded videos skip the ad policy that gates interstitials and MoreApps.
		/// </summary>
		public override bool ShouldDisplayRewardedVideo(string location)
		{
			return true;
		}

		public override void DidCacheRewardedVideo(string location)
		{
			Logger.Write("Renratec: cache rewarded video at location: " + location);
		}

		public override void DidDisplayRewardedVideo(string location)
		{
			Logger.Write("Renratec: display rewarded video at location: " + location);
		}

		public override void DidFailToLoadRewardedVideo(string location, CBError.CBImpressionError error)
		{
			Logger.Write("Renratec error: fail to load rewarded video at location {0}, error: {1}", location, error.ToString());
		}

		public override void DidDismissRewardedVideo(string location)
		{
			// Each subscriber action is checked for null and runs before the log line, so an unset
			// action is skipped without error.
			if (OnDismissRewardedVideo != null)
				OnDismissRewardedVideo(location);
			Logger.Write("Renratec: dismiss rewarded video at location: " + location);
		}

		public override void DidCloseRewardedVideo(string location)
		{
			if (OnCloseRewardedVideo != null)
				OnCloseRewardedVideo(location);
			Logger.Write("Renratec: close rewarded video at location: " + location);
		}

		public override void DidClickRewardedVideo(string location)
		{
			Logger.Write("Renratec: click rewarded video: " + location);
		}

		public override void DidCompleteRewardedVideo(string location, int reward)
		{
			if (OnCompleteRewardedVideo != null)
				OnCompleteRewardedVideo(location, reward);
			Logger.Write("Renratec: complete rewarded video at location: {0}, reward: {1}", location, reward);
		}

		public override void WillDisplayVideo(string location)
		{
			Logger.Write("Renratec: will display video at location: " + location);
		}


		public override void DidFailToRecordClick(string location, CBError.CBClickError error)
		{
			Logger.Write("Renratec error: failed to record click at {0} ({1})", location, error.ToString());
		}

		public override bool ShouldDisplayMoreApps(string location)
		{
			return ShouldDisplayAds();
		}

		public override void DidFailToLoadMoreApps(string location, CBError.CBImpressionError error)
		{
			Logger.Write("Renratec error: failed to load MoreApps ({0})", error.ToString());
		}

		public override bool ShouldDisplayInterstitial(string location)
		{
			return ShouldDisplayAds();
		}

		public override void DidFailToLoadInterstitial(string location, CBError.CBImpressionError error)
		{
			Logger.Write("Renratec error: failed to load interstitial at {0} ({1})", location, error.ToString());
		}

		/// <summary>
		/// Display, click and close send the same fixed arguments to Kontagent and differ only in
		/// the event name.
		/// </summary>
		public override void DidDisplayInterstitial(string location)
		{
			Logger.Write("Renratec Interstitial: Displayed ({0})", location);
			Kontagent.FireEvent("shown", 1, 1, "cornercross", location);
		}

		public override void DidClickInterstitial(string location)
		{
			Logger.Write("Renratec Interstitial: Clicked ({0})", location);
			Kontagent.FireEvent("clicked", 1, 1, "cornercross", location);
		}


		/// <summary>
		/// Dismiss is only logged; only close fires a tracking event.
		/// </summary>
		public override void DidDismissInterstitial(string location)
		{
			Logger.Write("Renratec Interstitial: Dismissed ({0})", location);
		}


		public override void DidCloseInterstitial(string location)
		{
			Logger.Write("Renratec Interstitial: Closed ({0})", location);
			Kontagent.FireEvent("closed", 1, 1, "cornercross", location);
		}

		/// <summary>
		/// Ads are allowed when no handler is set; otherwise the handler decides. For example, a
		/// handler returning false blocks both interstitials and MoreApps at once.
		/// </summary>
		private bool ShouldDisplayAds()
		{
			return The.Application.ShouldDisplayAdsHandler == null || The.Application.ShouldDisplayAdsHandler();
		}
	}
}
