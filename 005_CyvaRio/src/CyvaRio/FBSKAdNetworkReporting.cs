using System.Runtime.Versioning;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio {
	// @protocol FBSKAdNetworkReporting <NSObject>
	[Protocol (), Model (), BaseType (typeof(NSObject), Name = "ApiDefinition__CyvaRio_FBSKAdNetworkReporting")]
	interface FBSKAdNetworkReporting
	{
		// @required -(BOOL)isReportingEvent:(NSString * _Nonnull)event __attribute__((warn_unused_result("")));
		[Abstract]
		[Export ("isReportingEvent:")]
		bool IsReportingEvent (string @event);

		// @required @property (nonatomic, readonly) BOOL shouldCutoff;
		[Abstract]
		[Export ("shouldCutoff")]
		bool ShouldCutoff { get; }
	}
}
