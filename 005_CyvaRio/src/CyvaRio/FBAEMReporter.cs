using System.Runtime.Versioning;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio {
	// @interface FBAEMReporter : NSObject
	[BaseType (typeof(NSObject), Name = "FBAEMReporter")]
	interface FBAEMReporter
	{
		// +(void)configureWithNetworker:(FBAEMNetworking * _Nonnull)networker appID:(NSString * _Nonnull)appID;
		[Static]
		[Export ("configureWithNetworker:appID:")]
		void ConfigureWithNetworker (FBAEMNetworking networker, string appID);

		// +(void)configureWithNetworker:(FBAEMNetworking * _Nonnull)networker appID:(NSString * _Nonnull)appID reporter:(id<FBSKAdNetworkReporting> _Nonnull)reporter;
		[Static]
		[Export ("configureWithNetworker:appID:reporter:")]
		void ConfigureWithNetworker (FBAEMNetworking networker, string appID, FBSKAdNetworkReporting reporter);

		// +(void)enable;
		[Static]
		[Export ("enable")]
		void Enable ();

		// +(void)handleURL:(NSURL * _Nonnull)url;
		[Static]
		[Export ("handleURL:")]
		void HandleURL (NSUrl url);

		// +(void)recordAndUpdateEvent:(NSString * _Nonnull)event currency:(NSString * _Nullable)currency value:(NSNumber * _Nonnull)value parameters:(NSDictionary * _Nonnull)parameters;
		[Static]
		[Export ("recordAndUpdateEvent:currency:value:parameters:")]
		void RecordAndUpdateEvent (string @event, [NullAllowed] string currency, NSNumber value, NSDictionary parameters);
	}
}
