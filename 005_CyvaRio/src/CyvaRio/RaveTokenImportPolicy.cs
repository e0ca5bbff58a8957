using ObjCRuntime;
using Foundation;
using UIKit;

namespace CyvaRio
{
	// @protocol RaveTokenImportPolicy <NSObject>
	[Protocol]
	[Model]
	[BaseType (typeof(NSObject), Name = "ApiDefinition__CyvaRio_RaveTokenImportPolicy")]
	interface RaveTokenImportPolicy
	{
		// @required -(BOOL)shouldImportToken:(NSString * _Nonnull)pluginKeyName;
		[Export ("shouldImportToken:")]
		[Abstract]
		bool ShouldImportToken (string pluginKeyName);

		// @required -(void)performPostImportAction:(NSString * _Nonnull)pluginKeyName callback:(NIDRaveCompletionCallback _Nonnull)callback;
		[Export ("performPostImportAction:callback:")]
		[Abstract]
		void PerformPostImportAction (string pluginKeyName, RaveCompletionCallback callback);
	}
}
