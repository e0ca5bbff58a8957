/*
 * Connects the game's ad interfaces to the IronSource SDK on iOS. Init builds a user segment from
 * player progress, creates the rewarded and interstitial delegates, and then starts the SDK, whose
 * initialization delegate later sets IsInitialized. Before showing, each subsystem hands the
 * caller's AdvertisementPendingResult to its delegate. That delegate's SDK callbacks then move the
 * result through Shown, Completed or Error and set Rewarded. The delegates also track ad
 * availability, which the subsystems expose as ReadyToShow.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using CyvaRio;
using Foundation;
using IronSource_Mediation;
using Lime;
using UIKit;

namespace Match.Advertisement.Systems
{
	public class IosAdvertisementSystem : IAdvertisementSystem
	{
		readonly IosRewardedVideoSubSystem iosRewardedVideoSubSystem = new IosRewardedVideoSubSystem();
		readonly IosInterstitialsSubSystem iosInterstitialsSubSystem = new IosInterstitialsSubSystem();
		public IAdvertisementSubSystem RewardedVideoSubSystem => iosRewardedVideoSubSystem;
		public IAdvertisementSubSystem InterstitialSubSystem => iosInterstitialsSubSystem;
		/// <summary>
		/// Set to true only by IronSourceInitializationDelegate once the SDK reports completion,
		/// not by Init itself.
		/// </summary>
		public bool IsInitialized { get; set; }

		public bool CheckDeviceCompatibility() => true;

		public void Dispose()
		{ }

		/// <summary>
		/// The subsystems' Initialize calls register their delegates before InitWithAppKey, so
		/// availability and load callbacks that follow init have a listener.
		/// </summary>
		public void Init()
		{
			string appKey = "YOUR_IRONSOURCE_APP_KEY";
			string testAppKey = "YOUR_IRONSOURCE_TEST_APP_KEY";
			string executeKey = AdvertisementManager.UseGummyDropTestAppkey ? testAppKey : appKey;
			Logger.Write("VideoAdManager Init setting user ID: {0}", Toolbox.GetRaveID());
			IronSource.SetSegmentDelegate(new IronSourceSegmentDelegate());
			ISSegment segment = new ISSegment();
			segment.UserCreationDate = (NSDate)The.Progress.GetUserCreationTime();
			// Level is one past the completed count, e.g. 12 levels completed gives segment level
			// 13.
			segment.Level = The.Progress.CalcTotalLevelsCompletedInFlow(null) + 1;
			segment.Paying = The.Progress.IsPayer();
			segment.SetCustomValue(The.Progress.NumTransactions.ToString() ?? "", "totaltransactions");
			if (segment.Paying)
			{
				// The custom value reads like "tier2" for payer tier 2, and it is sent only for
				// paying users.
				segment.SetCustomValue($"tier{The.Progress.GetPayerTier()}", "payertier");
			}
			// SpecifyKind relabels the stored time as UTC without shifting it, so the Unix
			// conversion reads it as UTC.
			DateTime firstPurchaseTime = DateTime.SpecifyKind(The.Progress.FirstPurchaseTime, DateTimeKind.Utc);
			// MinValue means no first purchase is recorded, and in that case the key is left out
			// of the segment.
			if (firstPurchaseTime != DateTime.MinValue)
			{
				segment.SetCustomValue(Toolbox.DateTimeToUnixTimeMilliseconds(firstPurchaseTime).ToString(), "firstpurchasetime");
			}
			IronSource.SetSegment(segment);
			IronSource.SetUserId(Toolbox.GetRaveID());
			iosRewardedVideoSubSystem.Initialize();
			iosInterstitialsSubSystem.Initialize();
			// Test suite metadata is set before InitWithAppKey, and only in the QA environment.
			if (Toolbox.QAEnvironment())
			{
				IronSource.SetMetaDataWithKey("is_test_suite", "enable");
			}
			IronSource.InitWithAppKey(executeKey, new IronSourceInitializationDelegate(this));
			if (Toolbox.QAEnvironment())
			{
				ValidateIntegration();
			}
		}

		public void DoLaunchTestSuite()
		{
			IronSource.LaunchTestSuite(The.World.Window.UIViewController);
		}

		public void ValidateIntegration()
		{
			ISIntegrationHelper.ValidateIntegration();
		}

		public void SetUserId(string id)
		{
			Logger.Write("IronsSource - SetUserId: " + id);
			IronSource.SetUserId(id);
		}

		/// <summary>
		/// Rewarded-video side: availability comes only from the delegate's SDK callbacks, so
		/// LoadAdvertisement does nothing and IsLoading is always false.
		/// </summary>
		private class IosRewardedVideoSubSystem : IAdvertisementSubSystem
		{
			IronSourceRewardVideoDelegate rewardVideoDelegate;

			/// <summary>
			/// Dereferences the delegate, so Initialize must have run first; ReadyToShow stays
			/// false until it has.
			/// </summary>
			public void ShowAdvertisement(string id, AdvertisementPendingResult result)
			{
				// The result is bound before the show call so that the delegate's open, close and
				// reward callbacks update this request.
				rewardVideoDelegate.UsePendingResult(result);
				IronSource.ShowRewardedVideoWithViewController(The.World.Window.UIViewController, id);
			}

			public bool ReadyToShow => rewardVideoDelegate != null && rewardVideoDelegate.AdAvailable;
			public bool IsLoading => false;
			public bool IsAdvertisementCapped(string id) => IronSource.IsRewardedVideoCappedForPlacement(id);

			public void Initialize()
			{
				rewardVideoDelegate = new IronSourceRewardVideoDelegate();
				IronSource.SetLevelPlayRewardedVideoDelegate(rewardVideoDelegate);
			}

			public void LoadAdvertisement() { }
		}

		/// <summary>
		/// Interstitial side: unlike rewarded video it loads on request, and its delegate clears
		/// AdAvailable when an ad opens or fails to show, so each interstitial needs a new
		/// LoadAdvertisement.
		/// </summary>
		private class IosInterstitialsSubSystem : IAdvertisementSubSystem
		{
			IronSourceInterstitialDelegate rewardVideoDelegate;

			public void ShowAdvertisement(string id, AdvertisementPendingResult result)
			{
				rewardVideoDelegate.UsePendingResult(result);
				IronSource.ShowInterstitialWithViewController(The.World.Window.UIViewController, id);
			}

			public bool ReadyToShow => rewardVideoDelegate != null && rewardVideoDelegate.AdAvailable;
			public bool IsLoading => rewardVideoDelegate != null && rewardVideoDelegate.IsLoading;
			public bool IsAdvertisementCapped(string id) => IronSource.IsInterstitialCappedForPlacement(id);

			public void Initialize()
			{
				rewardVideoDelegate = new IronSourceInterstitialDelegate();
				IronSource.SetLevelPlayInterstitialDelegate(rewardVideoDelegate);
			}

			public void LoadAdvertisement()
			{
				// IsLoading is set before the SDK call, so repeated calls make one request until
				// DidLoadWithAdInfo or DidFailToLoadWithError clears it.
				if (!rewardVideoDelegate.AdAvailable && !rewardVideoDelegate.IsLoading)
				{
					rewardVideoDelegate.IsLoading = true;
					IronSource.LoadInterstitial();
				}
			}
		}
	}

	/// <summary>
	/// Receives the SDK's init-complete callback and sets the owning system's IsInitialized flag.
	/// </summary>
	public class IronSourceInitializationDelegate : ISInitializationDelegate
	{
		readonly IosAdvertisementSystem system;

		public IronSourceInitializationDelegate(IosAdvertisementSystem system)
		{
			this.system = system;
		}

		public override void InitializationDidComplete()
		{
			Logger.Write("IronSource - initialization did complete");
			system.IsInitialized = true;
		}
	}

	/// <summary>
	/// Relays interstitial SDK callbacks: load callbacks update AdAvailable and IsLoading, and show
	/// callbacks update the most recently bound pending result.
	/// </summary>
	public class IronSourceInterstitialDelegate : LevelPlayInterstitialDelegate
	{
		public bool AdAvailable { get; private set; }
		/// <summary>
		/// Holds the last result passed to UsePendingResult; callbacks use null-conditional calls,
		/// so events before any show only log.
		/// </summary>
		AdvertisementPendingResult result;
		public bool IsLoading;

		/// <summary>
		/// Builds one line per AdInfo field; null info gives a fixed placeholder text.
		/// </summary>
		static string AdInfoToString(ISAdInfo info)
		{
			if (info == null)
			{
				return "No Ad info";
			}
			StringBuilder sb = new StringBuilder();
			sb.Append("AdUnit: "); sb.AppendLine(info.AdUnit);
			sb.Append("AuctionId: "); sb.AppendLine(info.AuctionId);
			sb.Append("AdNetwork: "); sb.AppendLine(info.AdNetwork);
			sb.Append("Ab: "); sb.AppendLine(info.Ab);
			sb.Append("Country: "); sb.AppendLine(info.Country);
			sb.Append("InstanceId: "); sb.AppendLine(info.InstanceId);
			sb.Append("InstanceName: "); sb.AppendLine(info.InstanceName);
			sb.Append("SegmentName: "); sb.AppendLine(info.SegmentName);
			sb.Append("Revenue: "); sb.AppendLine(info.Revenue.ToString());
			sb.Append("Precision: "); sb.AppendLine(info.Precision);
			sb.Append("EncryptedCPM: "); sb.AppendLine(info.EncryptedCPM);
			sb.Append("LifetimeRevenue: "); sb.AppendLine(info.LifetimeRevenue.ToString());
			sb.Append("ConversionValue: "); sb.AppendLine(info.ConversionValue.ToString());
			return sb.ToString();
		}

		/// <summary>
		/// Errors while formatting are logged instead of thrown, so a bad AdInfo cannot break the
		/// callback that dumps it.
		/// </summary>
		static void DumpAdInfo(ISAdInfo info)
		{
			try
			{
				Logger.Write(AdInfoToString(info));
			}
			catch (Exception e)
			{
				Logger.Error($"Failed to dump AdInfo: {e}");
			}
		}

		public void UsePendingResult(AdvertisementPendingResult result)
		{
			this.result = result;
		}

		public override void DidLoadWithAdInfo(ISAdInfo adInfo)
		{
			AdAvailable = true;
			IsLoading = false;
			Logger.Write("IronSource - video availability changed to true");
			DumpAdInfo(adInfo);
		}

		public override void DidFailToLoadWithError(NSError error)
		{
			AdAvailable = false;
			IsLoading = false;
			Logger.Write("IronSource - Failed to load because " + error?.Description);
		}

		public override void DidFailToShowWithError(NSError error, ISAdInfo adInfo)
		{
			result?.SetStatus(AdvertisementStatus.Error);
			Logger.Write("IronSource - Failed to show because " + error?.Description);
			DumpAdInfo(adInfo);
			// Cleared so that ReadyToShow turns false and a new load is needed.
			AdAvailable = false;
		}

		public override void DidOpenWithAdInfo(ISAdInfo adInfo)
		{
			result?.SetStatus(AdvertisementStatus.Shown);
			Logger.Write("IronSource - Video Open");
			DumpAdInfo(adInfo);
			// An opened ad is used up, so the next show needs a fresh load.
			AdAvailable = false;
		}

		public override void DidCloseWithAdInfo(ISAdInfo adInfo)
		{
			result?.SetStatus(AdvertisementStatus.Completed);
			Logger.Write("IronSource - Video Closed");
			DumpAdInfo(adInfo);
			// On the main thread, reads GameController's private activeTouches array by reflection
			// and cancels every non-null touch in it on the view controller. Touches held when the
			// ad appeared therefore do not stay active after it closes.
			Application.InvokeOnMainThread(() =>
			{
				var activeTouches = typeof(GameController)
					.GetField("activeTouches", BindingFlags.NonPublic | BindingFlags.Instance)
					.GetValue(The.Window.UIViewController) as UITouch[];
				NSSet touches = NSSet.MakeNSObjectSet(activeTouches.Where(a => a != null).ToArray());
				The.Window.UIViewController.TouchesCancelled(touches, null);
			});
		}

		public override void DidClickWithAdInfo(ISAdInfo adInfo)
		{
			Logger.Write("IronSource - did click");
			DumpAdInfo(adInfo);
		}
	}

	/// <summary>
	/// Relays rewarded-video SDK callbacks. Availability comes from HasAvailableAdWithAdInfo and
	/// HasNoAvailableAd, while the show callbacks and the reward callback update the bound pending
	/// result.
	/// </summary>
	public class IronSourceRewardVideoDelegate : LevelPlayRewardedVideoDelegate
	{
		public bool AdAvailable { get; private set; }
		AdvertisementPendingResult result;

		static string AdInfoToString(ISAdInfo info)
		{
			if (info == null)
			{
				return "No Ad info";
			}
			StringBuilder sb = new StringBuilder();
			sb.Append("AdUnit: "); sb.AppendLine(info.AdUnit);
			sb.Append("AuctionId: "); sb.AppendLine(info.AuctionId);
			sb.Append("AdNetwork: "); sb.AppendLine(info.AdNetwork);
			sb.Append("Ab: "); sb.AppendLine(info.Ab);
			sb.Append("Country: "); sb.AppendLine(info.Country);
			sb.Append("InstanceId: "); sb.AppendLine(info.InstanceId);
			sb.Append("InstanceName: "); sb.AppendLine(info.InstanceName);
			sb.Append("SegmentName: "); sb.AppendLine(info.SegmentName);
			sb.Append("Revenue: "); sb.AppendLine(info.Revenue.ToString());
			sb.Append("Precision: "); sb.AppendLine(info.Precision);
			sb.Append("EncryptedCPM: "); sb.AppendLine(info.EncryptedCPM);
			sb.Append("LifetimeRevenue: "); sb.AppendLine(info.LifetimeRevenue.ToString());
			sb.Append("ConversionValue: "); sb.AppendLine(info.ConversionValue.ToString());
			return sb.ToString();
		}

		static void DumpAdInfo(ISAdInfo info)
		{
			try
			{
				Logger.Write(AdInfoToString(info));
			}
			catch (Exception e)
			{
				Logger.Error($"Failed to dump AdInfo: {e}");
			}
		}

		public void UsePendingResult(AdvertisementPendingResult result)
		{
			this.result = result;
		}

		/// <summary>
		/// The reward may come before or after the close callback, and WaitTillEnd waits briefly
		/// for it after Completed. If no result was ever bound, the reward is only logged and
		/// reported.
		/// </summary>
		public override void DidReceiveRewardForPlacement(ISPlacementInfo placementInfo, ISAdInfo adInfo)
		{
			if (result == null)
			{
				Logger.Write("IronSource - DidReceiveRewardForPlacement - pending result is not set");
			}
			else
			{
				result.Rewarded = true;
			}
			Logger.Write($"IronSource - Recieved reward {placementInfo?.RewardName}({placementInfo?.RewardAmount}) for {placementInfo?.PlacementName}");
			DumpAdInfo(adInfo);
			// Reports the view with the provider string and placement name, even when no pending
			// result is bound.
			bfgGameReporting.LogRewardedVideoSeenWithProvider("ironsource", placementInfo?.PlacementName);
		}

		public override void DidFailToShowWithError(NSError error, ISAdInfo adInfo)
		{
			result?.SetStatus(AdvertisementStatus.Error);
			Logger.Write("IronSource - Failed to show because " + error?.Description);
			DumpAdInfo(adInfo);
		}

		public override void DidOpenWithAdInfo(ISAdInfo adInfo)
		{
			result?.SetStatus(AdvertisementStatus.Shown);
			Logger.Write("IronSource - Video Open");
			DumpAdInfo(adInfo);
		}

		public override void DidCloseWithAdInfo(ISAdInfo adInfo)
		{
			// The same touch cancelling as the interstitial close, run after the result is marked
			// Completed.
			result?.SetStatus(AdvertisementStatus.Completed);
			Logger.Write("IronSource - Video Closed");
			DumpAdInfo(adInfo);
			Application.InvokeOnMainThread(() =>
			{
				var activeTouches = typeof(GameController)
					.GetField("activeTouches", BindingFlags.NonPublic | BindingFlags.Instance)
					.GetValue(The.Window.UIViewController) as UITouch[];
				NSSet touches = NSSet.MakeNSObjectSet(activeTouches.Where(a => a != null).ToArray());
				The.Window.UIViewController.TouchesCancelled(touches, null);
			});
		}

		public override void DidClick(ISPlacementInfo placementInfo, ISAdInfo adInfo)
		{
			Logger.Write("IronSource - did click");
			DumpAdInfo(adInfo);
		}

		public override void HasAvailableAdWithAdInfo(ISAdInfo adInfo)
		{
			AdAvailable = true;
			Logger.Write("IronSource - video availability changed to true");
			DumpAdInfo(adInfo);
		}

		public override void HasNoAvailableAd()
		{
			AdAvailable = false;
			Logger.Write("IronSource - video availability changed to false");
		}
	}

	/// <summary>
	/// Only logs the segment name that the SDK reports back.
	/// </summary>
	public class IronSourceSegmentDelegate : ISSegmentDelegate
	{
		public override void DidReceiveSegement(string segment)
		{
			Logger.Write("IronSource - OnSegmentReceived: {0}", segment);
		}
	}
}
