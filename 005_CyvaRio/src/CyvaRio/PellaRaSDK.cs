using ObjCRuntime;
using Foundation;
using UIKit;

namespace CyvaRio
{
	// @interface bfgNetwork : NSObject
	[BaseType(typeof(NSObject))]
	interface bfgNetwork
	{
		// -(BOOL)isHostReachable:(NSString *)remoteHost;
		[Export("isHostReachable:")]
		bool IsHostReachable(string remoteHost);

		// -(BOOL)isReachable;
		[Export("isReachable")]
		bool IsReachable { get; }

		// -(BOOL)isWIFI;
		[Export("isWIFI")]
		bool IsWIFI { get; }

		// +(void)initialize;
		[Static]
		[Export("initialize")]
		void Initialize();

		// -(BOOL)addRemoteHost:(NSString *)remoteHost;
		[Export("addRemoteHost:")]
		bool AddRemoteHost(string remoteHost);

		// +(bfgNetwork *)sharedInstance;
		[Static]
		[Export("sharedInstance")]
		bfgNetwork SharedInstance { get; }
	}

	// @protocol bfgPlacementDelegate
	[Protocol, Model]
	[BaseType(typeof(NSObject))]
	interface bfgPlacementDelegate
	{
		// -(BOOL)bfgPlacementStartPurchase:(NSString * _Nonnull)placementKey productId:(NSString * _Nonnull)productId productQuantity:(NSNumber * _Nonnull)productQuantity;
		[Export("bfgPlacementStartPurchase:productId:productQuantity:")]
		bool BfgPlacementStartPurchase([NullAllowed] string placementKey, string productId, [NullAllowed] NSNumber productQuantity);

		// -(BOOL)bfgPlacementDidReceiveDataString:(NSString *)dataString scenarioId:(NSString *)scenarioId;
		[Export("bfgPlacementDidReceiveDataString:scenarioId:")]
		bool BfgPlacementDidReceiveDataString([NullAllowed] string dataString, [NullAllowed] string scenarioId);

		// -(void)bfgPlacementRewardReceived:(NSString * _Nonnull)placementKey rewardName:(NSString * _Nonnull)rewardName rewardQuantity:(NSNumber * _Nonnull)rewardQuantity;
		[Export("bfgPlacementRewardReceived:rewardName:rewardQuantity:")]
		void BfgPlacementRewardReceived([NullAllowed] string placementKey, string rewardName, [NullAllowed] NSNumber rewardQuantity);

		// -(void)bfgPlacementContentError:(NSString * _Nonnull)contentName error:(NSError * _Nullable)error;
		[Export("bfgPlacementContentError:error:")]
		void BfgPlacementContentError([NullAllowed] string contentName, [NullAllowed] NSError error);

		// -(void)bfgPlacementContentWillDismiss:(NSString * _Nonnull)placementKey;
		[Export("bfgPlacementContentWillDismiss:")]
		void BfgPlacementContentWillDismiss([NullAllowed] string placementKey);
	}
}
