using ObjCRuntime;
using CoreFoundation;
using Foundation;
using UIKit;

namespace Facebook.CoreKit {
	// @interface FBSDKAppLink : NSObject
	[DisableDefaultCtor]
	[BaseType (typeof(NSObject), Name="FBSDKAppLink")]
	interface FBSDKAppLink {
		// +(FBSDKAppLink * _Nonnull)appLinkWithSourceURL:(NSURL * _Nullable)sourceURL targets:(NSArray<FBSDKAppLinkTarget *> * _Nonnull)targets webURL:(NSURL * _Nullable)webURL;
		[Static]
		[Export ("appLinkWithSourceURL:targets:webURL:")]
		FBSDKAppLink AppLinkWithSourceURL ([NullAllowed] NSUrl sourceURL, FBSDKAppLinkTarget[] targets, [NullAllowed] NSUrl webURL);

		// @property (nonatomic, strong, readonly) NSURL * _Nonnull sourceURL;
		[Export ("sourceURL", ArgumentSemantic.Strong)]
		NSUrl SourceURL { get; }

		// @property (nonatomic, copy, readonly) NSArray<FBSDKAppLinkTarget *> * _Nullable targets;
		[NullAllowed, Export ("targets", ArgumentSemantic.Copy)]
		FBSDKAppLinkTarget[] Targets { get; }

		// @property (nonatomic, strong, readonly) NSURL * _Nonnull webURL;
		[Export ("webURL", ArgumentSemantic.Strong)]
		NSUrl WebURL { get; }

		// extern const NSString * _Nonnull FBSDKAppLinkVersion;
		[Field ("FBSDKAppLinkVersion", "__Internal")]
		NSString FBSDKAppLinkVersion { get; }
	}
	// @interface FBSDKAppLinkNavigation : NSObject
	[DisableDefaultCtor]
	[BaseType (typeof(NSObject), Name="FBSDKAppLinkNavigation")]
	interface FBSDKAppLinkNavigation {
		// +(NSDictionary<NSString *,NSDictionary<NSString *,NSString *> *> _Null_unspecified)callbackAppLinkDataForAppWithName:(NSString * _Nonnull)appName url:(NSString * _Nonnull)url;
		[Static]
		[Export ("callbackAppLinkDataForAppWithName:url:")]
		NSDictionary<NSString, NSDictionary<NSString, NSString>> CallbackAppLinkDataForAppWithName (string appName, string url);

		// -(FBSDKAppLinkNavigationType)navigate:(NSError * _Nullable * _Nullable)error;
		[Export ("navigate:")]
		FBSDKAppLinkNavigationType Navigate (out NSError error);

		// +(FBSDKAppLinkNavigationType)navigateToAppLink:(FBSDKAppLink * _Nonnull)link error:(NSError * _Nullable * _Nullable)error;
		[Static]
		[Export ("navigateToAppLink:error:")]
		FBSDKAppLinkNavigationType NavigateToAppLink (FBSDKAppLink link, out NSError error);

		// +(void)navigateToURL:(NSURL * _Nonnull)destination handler:(FBSDKAppLinkNavigationBlock _Nonnull)handler;
		[Static]
		[Export ("navigateToURL:handler:")]
		void NavigateToURL (NSUrl destination, FBSDKAppLinkNavigationBlock handler);

		// +(void)navigateToURL:(NSURL * _Nonnull)destination resolver:(id<FBSDKAppLinkResolving> _Nonnull)resolver handler:(FBSDKAppLinkNavigationBlock _Nonnull)handler;
		[Static]
		[Export ("navigateToURL:resolver:handler:")]
		void NavigateToURL (NSUrl destination, FBSDKAppLinkResolving resolver, FBSDKAppLinkNavigationBlock handler);

		// +(FBSDKAppLinkNavigationType)navigationTypeForLink:(FBSDKAppLink * _Nonnull)link;
		[Static]
		[Export ("navigationTypeForLink:")]
		FBSDKAppLinkNavigationType NavigationTypeForLink (FBSDKAppLink link);

		// +(FBSDKAppLinkNavigation * _Nonnull)navigationWithAppLink:(FBSDKAppLink * _Nonnull)appLink extras:(NSDictionary<NSString *,id> * _Nonnull)extras appLinkData:(NSDictionary<NSString *,id> * _Nonnull)appLinkData;
		[Static]
		[Export ("navigationWithAppLink:extras:appLinkData:")]
		FBSDKAppLinkNavigation NavigationWithAppLink (FBSDKAppLink appLink, NSDictionary<NSString, NSObject> extras, NSDictionary<NSString, NSObject> appLinkData);

		// +(void)resolveAppLink:(NSURL * _Nonnull)destination handler:(FBSDKAppLinkBlock _Nonnull)handler;
		[Static]
		[Export ("resolveAppLink:handler:")]
		void ResolveAppLink (NSUrl destination, FBSDKAppLinkBlock handler);

		// +(void)resolveAppLink:(NSURL * _Nonnull)destination resolver:(id<FBSDKAppLinkResolving> _Nonnull)resolver handler:(FBSDKAppLinkBlock _Nonnull)handler;
		[Static]
		[Export ("resolveAppLink:resolver:handler:")]
		void ResolveAppLink (NSUrl destination, FBSDKAppLinkResolving resolver, FBSDKAppLinkBlock handler);

		// @property (readonly, nonatomic, strong, null_resettable) FBSDKAppLink * _Nonnull appLink;
		[Export ("appLink", ArgumentSemantic.Strong)]
		FBSDKAppLink AppLink { get; }

		// @property (readonly, nonatomic, copy, null_resettable) NSDictionary<NSString *,id> * _Nonnull appLinkData;
		[Export ("appLinkData", ArgumentSemantic.Copy)]
		NSDictionary<NSString, NSObject> AppLinkData { get; }

		// @property (class, nonatomic, strong) id<FBSDKAppLinkResolving> _Nonnull defaultResolver;
		[Static]
		[Export ("defaultResolver", ArgumentSemantic.Strong)]
		FBSDKAppLinkResolving DefaultResolver { get; set; }

		// @property (readonly, nonatomic, copy) NSDictionary<NSString *,id> * _Nullable extras;
		[NullAllowed, Export ("extras", ArgumentSemantic.Copy)]
		NSDictionary<NSString, NSObject> Extras { get; }

		// @property (readonly, nonatomic) FBSDKAppLinkNavigationType navigationType;
		[Export ("navigationType")]
		FBSDKAppLinkNavigationType NavigationType { get; }
	}
}
