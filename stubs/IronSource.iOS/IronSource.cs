// Stand-in for the ad mediation SDK's iOS binding (namespace IronSource_Mediation) as the game's iOS ad system
// calls it. No ad network is reached here: calls are logged and do nothing, no delegate is ever called (so the
// SDK never reports itself initialized), and no placement is capped because no ad is ever loaded.
using System;
using System.Runtime.CompilerServices;
using Foundation;
using UIKit;

namespace IronSource_Mediation
{
	public static class IronSource
	{
		static void NotSent ([CallerMemberName] string member = null) => Console.WriteLine ("[iOS stand-in] not sent to the ad SDK: " + member);
		public static void InitWithAppKey (string appKey, ISInitializationDelegate initDelegate) => NotSent ();
		public static void SetUserId (string userId) => NotSent ();
		public static void SetSegment (ISSegment segment) => NotSent ();
		public static void SetSegmentDelegate (ISSegmentDelegate segmentDelegate) => NotSent ();
		public static void SetMetaDataWithKey (string key, string value) => NotSent ();
		public static void SetConsent (bool consent) => NotSent ();
		public static void LaunchTestSuite (UIViewController viewController) => NotSent ();
		public static void SetLevelPlayRewardedVideoDelegate (LevelPlayRewardedVideoDelegate rewardedVideoDelegate) => NotSent ();
		public static void SetLevelPlayInterstitialDelegate (LevelPlayInterstitialDelegate interstitialDelegate) => NotSent ();
		public static void ShowRewardedVideoWithViewController (UIViewController viewController, string placementName) => NotSent ();
		public static void ShowInterstitialWithViewController (UIViewController viewController, string placementName) => NotSent ();
		public static void LoadInterstitial () => NotSent ();
		public static bool IsRewardedVideoCappedForPlacement (string placementName) => false;
		public static bool IsInterstitialCappedForPlacement (string placementName) => false;
	}

	public static class ISIntegrationHelper
	{
		/// <summary>
		/// Does nothing, while the real helper logs to the console whether each ad network adapter
		/// is integrated.
		/// </summary>
		public static void ValidateIntegration () { }
	}

	public class ISSegment : NSObject
	{
		public NSDate UserCreationDate { get; set; }
		public int Level { get; set; }
		public bool Paying { get; set; }
		/// <summary>
		/// Ignores both arguments, so no custom segment value is kept.
		/// </summary>
		public void SetCustomValue (string value, string key) { }
	}

	/// <summary>
	/// Every property here is null, while the real SDK fills them in from the ad it served.
	/// </summary>
	public class ISAdInfo : NSObject
	{
		public string AdUnit => null;
		public string AuctionId => null;
		public string AdNetwork => null;
		public string Ab => null;
		public string Country => null;
		public string InstanceId => null;
		public string InstanceName => null;
		public string SegmentName => null;
		public NSNumber Revenue => null;
		public string Precision => null;
		public string EncryptedCPM => null;
		public NSNumber LifetimeRevenue => null;
		public NSNumber ConversionValue => null;
	}

	public class ISPlacementInfo : NSObject
	{
		public string PlacementName { get; }
		public string RewardName { get; }
		public NSNumber RewardAmount { get; }
	}

	public abstract class ISInitializationDelegate : NSObject
	{
		public abstract void InitializationDidComplete ();
	}

	public abstract class ISSegmentDelegate : NSObject
	{
		public abstract void DidReceiveSegement (string segment);
	}

	public abstract class LevelPlayInterstitialDelegate : NSObject
	{
		public abstract void DidLoadWithAdInfo (ISAdInfo adInfo);
		public abstract void DidFailToLoadWithError (NSError error);
		public abstract void DidOpenWithAdInfo (ISAdInfo adInfo);
		public abstract void DidFailToShowWithError (NSError error, ISAdInfo adInfo);
		public abstract void DidClickWithAdInfo (ISAdInfo adInfo);
		public abstract void DidCloseWithAdInfo (ISAdInfo adInfo);
	}

	public abstract class LevelPlayRewardedVideoDelegate : NSObject
	{
		public abstract void HasAvailableAdWithAdInfo (ISAdInfo adInfo);
		public abstract void HasNoAvailableAd ();
		public abstract void DidReceiveRewardForPlacement (ISPlacementInfo placementInfo, ISAdInfo adInfo);
		public abstract void DidFailToShowWithError (NSError error, ISAdInfo adInfo);
		public abstract void DidOpenWithAdInfo (ISAdInfo adInfo);
		public abstract void DidClick (ISPlacementInfo placementInfo, ISAdInfo adInfo);
		public abstract void DidCloseWithAdInfo (ISAdInfo adInfo);
	}
}
