using System;
using Foundation;
using CoreFoundation;
using CoreGraphics;
using ObjCRuntime;
using UIKit;

namespace AlreTia.Firebase.Crashlytics {
	// @interface lorvozaCrashlytics : NSObject
	[BaseType (typeof(NSObject), Name = "lorvozaCrashlytics")]
	interface lorvozaCrashlytics {
		// -(void)start;
		[Export ("start")]
		void Start ();

		// +(lorvozaCrashlytics * _Nonnull)getInstance;
		[Static, Export ("getInstance")]
		lorvozaCrashlytics GetInstance ();

		// -(void)log:(NSString * _Nonnull)message;
		[Export ("log:")]
		void Log (string message);

		// -(void)recordNonFatalEvent:(NSError * _Nonnull)error;
		[Export ("recordNonFatalEvent:")]
		void RecordNonFatalEvent (NSError error);

		// +(void)setBoolValue:(BOOL)value forKey:(NSString * _Nonnull)key;
		[Static]
		[Export ("setBoolValue:forKey:")]
		void SetBoolValue (bool value, string key);

		// -(void)setCustomKey:(NSString * _Nonnull)key value:(NSObject * _Nonnull)value;
		[Export ("setCustomKey:value:")]
		void SetCustomKey (string key, NSObject value);

		// +(void)setFloatValue:(float)value forKey:(NSString * _Nonnull)key;
		[Static]
		[Export ("setFloatValue:forKey:")]
		void SetFloatValue (float value, string key);

		// +(void)setIntValue:(int)value forKey:(NSString * _Nonnull)key;
		[Static]
		[Export ("setIntValue:forKey:")]
		void SetIntValue (int value, string key);

		// +(void)setObjectValue:(NSObject * _Nonnull)value forKey:(NSString * _Nonnull)key;
		[Static]
		[Export ("setObjectValue:forKey:")]
		void SetObjectValue (NSObject value, string key);
	}

	[Static]
	partial interface Constants {
		// extern const double lorvoza_iOS_CrashlyticsVersionNumber;
		[Field ("lorvoza_iOS_CrashlyticsVersionNumber", "__Internal")]
		double lorvoza_iOS_CrashlyticsVersionNumber { get; }

		// extern const unsigned char[] lorvoza_iOS_CrashlyticsVersionString;
		[Field ("lorvoza_iOS_CrashlyticsVersionString", "__Internal")]
		nint lorvoza_iOS_CrashlyticsVersionString { get; }
	}
}

namespace CyvaRio {
	// @interface lorvozaAppManager : NSObject
	[BaseType (typeof(NSObject), Name = "lorvozaAppManager")]
	interface lorvozaAppManager {
		// +(BOOL)openReferralURL:(NSURL * _Nonnull)url;
		[Static]
		[Export ("openReferralURL:")]
		bool OpenReferralURL (NSUrl url);

		// +(BOOL)isAppInstalled:(NSString * _Nonnull)bundleIdentifier error:(NSError * __autoreleasing _Nonnull * _Nonnull)error;
		[Static]
		[Export ("isAppInstalled:error:")]
		bool IsAppInstalled (string bundleIdentifier, out NSError error);

		// +(BOOL)launchApp:(NSString * _Nonnull)bundleIdentifier;
		[Static]
		[Export ("launchApp:")]
		bool LaunchApp (string bundleIdentifier);

		// +(BOOL)launchApp:(NSString * _Nonnull)bundleIdentifier withParams:(NSString * _Nullable)parameterString;
		[Static]
		[Export ("launchApp:withParams:")]
		bool LaunchApp (string bundleIdentifier, [NullAllowed] string parameterString);

		// +(void)launchStoreWithApp:(NSString * _Nonnull)appID;
		[Static]
		[Export ("launchStoreWithApp:")]
		void LaunchStoreWithApp (string appID);

		// +(void)cancelCurrentReferral;
		[Static]
		[Export ("cancelCurrentReferral")]
		void CancelCurrentReferral ();
	}

	// @protocol lorvozaDeepLinkListener <NSObject>
	[Protocol]
	[BaseType (typeof(NSObject), Name = "lorvozaDeepLinkListener")]
	partial interface lorvozaDeepLinkListener {
		// -(void)onDeepLinkReceived:(NSString * _Nullable)deepLinkString conversionData:(NSDictionary * _Nullable)conversionData error:(NSError * _Nullable)error;
		[Export ("onDeepLinkReceived:conversionData:error:")]
		void OnDeepLinkReceived ([NullAllowed] string deepLinkString, [NullAllowed] NSDictionary<NSString, NSString> conversionData, [NullAllowed] NSError error);
	}
}
