using System;
using System.ComponentModel;
using ObjCRuntime;
using Foundation;
using UIKit;
using CoreFoundation;
using CoreGraphics;
using Photos;
using StoreKit;
using UserNotifications;

namespace CyvaRio {
	// @interface bfgDiskUtils : NSObject
	[Register ("bfgDiskUtils", true)]
	public class bfgDiskUtils : NSObject {
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("bfgDiskUtils");

		public override NativeHandle ClassHandle { get { return class_ptr; } }

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public bfgDiskUtils () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected bfgDiskUtils (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal bfgDiskUtils (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static nuint AvailableDiskSpace {
			[Export ("availableDiskSpace")]
			get {
				return global::ApiDefinition.Messaging.UIntPtr_objc_msgSend (class_ptr, Selector.GetHandle ("availableDiskSpace"));
			}
		}
	}

	// @interface bfgGameReporting : NSObject
	[Register ("bfgGameReporting", true)]
	public class bfgGameReporting : NSObject {
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("bfgGameReporting");

		public override NativeHandle ClassHandle { get { return class_ptr; } }

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public bfgGameReporting () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected bfgGameReporting (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal bfgGameReporting (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		[Export ("dismissVisiblePlacement")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void DismissVisiblePlacement ()
		{
			global::ApiDefinition.Messaging.void_objc_msgSend (class_ptr, Selector.GetHandle ("dismissVisiblePlacement"));
		}

		// +(BOOL)logCustomEvent:(NSString * _Nonnull)name value:(NSInteger)value level:(NSInteger)level details1:(NSString * _Nullable)details1 details2:(NSString * _Nullable)details2 details3:(NSString * _Nullable)details3 additionalDetails:(NSDictionary * _Nullable)additionalDetails;
		[Export ("logCustomEvent:value:level:details1:details2:details3:additionalDetails:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static bool LogCustomEvent (string name, nint value, nint level, string details1, string details2, string details3, NSDictionary additionalDetails)
		{
			if (name is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (name));
			var additionalDetailsHandle = additionalDetails.GetHandle ();
			var nsName = CFString.CreateNative (name);
			var nsDetails1 = CFString.CreateNative (details1);
			var nsDetails2 = CFString.CreateNative (details2);
			var nsDetails3 = CFString.CreateNative (details3);
			byte result = global::ApiDefinition.Messaging.bool_objc_msgSend_NativeHandle_IntPtr_IntPtr_NativeHandle_NativeHandle_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle ("logCustomEvent:value:level:details1:details2:details3:additionalDetails:"), nsName, value, level, nsDetails1, nsDetails2, nsDetails3, additionalDetailsHandle);
			CFString.ReleaseNative (nsName);
			CFString.ReleaseNative (nsDetails1);
			CFString.ReleaseNative (nsDetails2);
			CFString.ReleaseNative (nsDetails3);
			return result != 0;
		}

		// +(BOOL)logCustomEvent:(NSString * _Nonnull)name data:(NSDictionary * _Nonnull)data;
		[Export ("logCustomEvent:data:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static bool LogCustomEvent (string name, NSDictionary data)
		{
			if (name is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (name));
			var dataHandle = data.GetNonNullHandle (nameof (data));
			var nsName = CFString.CreateNative (name);
			byte result = global::ApiDefinition.Messaging.bool_objc_msgSend_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle ("logCustomEvent:data:"), nsName, dataHandle);
			CFString.ReleaseNative (nsName);
			return result != 0;
		}

		// +(void)logCustomPlacement:(NSString * _Nonnull)placementName;
		[Export ("logCustomPlacement:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void LogCustomPlacement (string placementName)
		{
			if (placementName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (placementName));
			var nsPlacementName = CFString.CreateNative (placementName);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("logCustomPlacement:"), nsPlacementName);
			CFString.ReleaseNative (nsPlacementName);
		}

		// +(void)logLevelFinished:(NSString * _Nonnull)levelID;
		[Export ("logLevelFinished:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void LogLevelFinished (string levelID)
		{
			if (levelID is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (levelID));
			var nsLevelID = CFString.CreateNative (levelID);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("logLevelFinished:"), nsLevelID);
			CFString.ReleaseNative (nsLevelID);
		}

		// +(void)logLevelStart:(NSString * _Nonnull)levelID;
		[Export ("logLevelStart:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void LogLevelStart (string levelID)
		{
			if (levelID is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (levelID));
			var nsLevelID = CFString.CreateNative (levelID);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("logLevelStart:"), nsLevelID);
			CFString.ReleaseNative (nsLevelID);
		}

		// +(void)logRewardedVideoSeenWithProvider:(NSString * _Nonnull)provider videoLocation:(NSString * _Nullable)videoLocation;
		[Export ("logRewardedVideoSeenWithProvider:videoLocation:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void LogRewardedVideoSeenWithProvider (string provider, string videoLocation)
		{
			var nsProvider = CFString.CreateNative (provider);
			var nsVideoLocation = CFString.CreateNative (videoLocation);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle ("logRewardedVideoSeenWithProvider:videoLocation:"), nsProvider, nsVideoLocation);
			CFString.ReleaseNative (nsProvider);
			CFString.ReleaseNative (nsVideoLocation);
		}

		// +(void)logRewardedVideoSeenWithProvider:(NSString * _Nonnull)provider;
		[Export ("logRewardedVideoSeenWithProvider:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void LogRewardedVideoSeenWithProvider (string provider)
		{
			var nsProvider = CFString.CreateNative (provider);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("logRewardedVideoSeenWithProvider:"), nsProvider);
			CFString.ReleaseNative (nsProvider);
		}
        
        // +(void)reportUserAcquisitionEvent:(NSString * _Nonnull)eventName additionalDetails:(NSDictionary * _Nullable)eventDetailsDictionary;
        [Export ("reportUserAcquisitionEvent:additionalDetails:")]
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public static void ReportUserAcquisitionEvent (string eventName, NSDictionary eventDetailsDictionary)
        {
			if (eventName is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (eventName));
			var eventDetailsHandle = eventDetailsDictionary.GetHandle ();
			var nsEventName = CFString.CreateNative (eventName);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle ("reportUserAcquisitionEvent:additionalDetails:"), nsEventName, eventDetailsHandle);
			CFString.ReleaseNative (nsEventName);
        }

		// +(void)setCustomData:(NSDictionary<NSNumber *,NSString *> * _Nullable)customData;
		[Export ("setCustomData:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetCustomData (NSDictionary<NSNumber, NSString> customData)
		{
			var customDataHandle = customData.GetHandle ();
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("setCustomData:"), customDataHandle);
		}

		[Export ("setDeepLinkListener:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetDeepLinkListener (bfgDeepLinkListener listener)
		{
			var listenerHandle = listener.GetNonNullHandle (nameof (listener));
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("setDeepLinkListener:"), listenerHandle);
		}

		[Export ("setPlacementDelegate:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetPlacementDelegate (bfgPlacementDelegate @delegate)
		{
			var delegateHandle = @delegate.GetNonNullHandle (nameof (@delegate));
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("setPlacementDelegate:"), delegateHandle);
		}

		// +(void)setSuppressPlacement:(BOOL)suppressPlacements;
		[Export ("setSuppressPlacement:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetSuppressPlacement (bool suppressPlacements)
		{
			global::ApiDefinition.Messaging.void_objc_msgSend_bool (class_ptr, Selector.GetHandle ("setSuppressPlacement:"), suppressPlacements ? (byte) 1 : (byte) 0);
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static NSDictionary<NSNumber, NSString> CustomData {
			[Export ("getCustomData")]
			get {
				return Runtime.GetNSObject<NSDictionary<NSNumber, NSString>> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, Selector.GetHandle ("getCustomData")));
			}
		}

		// @property (class, assign, nonatomic) NSString * _Nullable lastLevelPlayed;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static string LastLevelPlayed {
			[Export ("lastLevelPlayed")]
			get {
				return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, Selector.GetHandle ("lastLevelPlayed")));
			}
			[Export ("setLastLevelPlayed:")]
			set {
				var nsValue = CFString.CreateNative (value);
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("setLastLevelPlayed:"), nsValue);
				CFString.ReleaseNative (nsValue);
			}
		}

		// @property (class, assign, nonatomic) float playerSpend;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static float PlayerSpend {
			[Export ("playerSpend")]
			get {
				return global::ApiDefinition.Messaging.float_objc_msgSend (class_ptr, Selector.GetHandle ("playerSpend"));
			}
			[Export ("setPlayerSpend:")]
			set {
				global::ApiDefinition.Messaging.void_objc_msgSend_float (class_ptr, Selector.GetHandle ("setPlayerSpend:"), value);
			}
		}
	}
}
