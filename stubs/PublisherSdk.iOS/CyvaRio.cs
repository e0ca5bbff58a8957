// Stand-in for the publisher SDK binding's generated types that are not in the tree (namespace CyvaRio):
// the protocol interfaces, models, enums and block delegates that 005's generated classes and definitions
// name. Delegates whose arguments no caller in the tree shows take none.
using Foundation;
using ObjCRuntime;

namespace CyvaRio
{
	public delegate void RaveCompletionCallback (NSError error);
	public delegate void RaveAccessTokenCallback (string accessToken, NSError error);
	public delegate void RaveAccountExistsCallback ();
	public delegate void RaveAppDataKeyCallback ();
	public delegate void RaveAppDataKeysCallback ();
	public delegate void RaveAppDataKeysStateCallback ();
	public delegate void RaveCanDisconnectCallback ();
	public delegate void RaveConflictResolvedCallback ();
	public delegate void RaveConnectStateCallback ();
	public delegate void RaveContactsCallback ();
	public delegate void RaveIdentitiesCallback ();
	public delegate void RaveReadinessCallback ();
	public delegate void RaveUserCallback ();
	public delegate void RaveUsersCallback ();
	public delegate void NSDispatchHandlerT ();
	public delegate void RaveConfirmationCallback ();
	public delegate void RaveInvalidTokenResolutionCallback ();
	public delegate void RaveLoginStatusCallback (RaveLoginStatus status, NSError error);
	public delegate void RaveMigrateTokenCallback ();
	public delegate void RaveSignUpCallback ();
	public delegate void bfgAccountDeletionRequestCompletionBlock ();
	public delegate void bfgManagerOnPoliciesCompletedBlock ();
	public delegate void bfgManagerWillShowPoliciesBlock ();
	public delegate void bfgRaveGetAppAssociatedFacebookFriendsCompletionBlock ();
	public delegate void bfgRaveGetAppAssociatedFacebookFriendsJsonCompletionBlock ();
	public delegate void bfgRaveProfilePictureCompletionBlock ();
	public delegate void bfgRaveReadyCompletionBlock (string raveId, NSError error);

	public enum RaveConflictType : long { }
	public enum RaveConnectPluginTokenType : long { }
	public enum RaveContactsFilter : long { }
	public enum RaveFriendsSyncState : long { }
	public enum RaveLoginStatus : long
	{
		LoggedIn,
		LoggedOut,
	}
	public enum bfgUATrackerId : long { }

	public interface IRaveAuthenticationManager : INativeObject, System.IDisposable { }
	public interface IRaveConnectPlugin : INativeObject, System.IDisposable
	{
		string CurrentToken { get; }
		string KeyName { get; }
		void LogOut ();
	}
	public interface IRaveContactsManager : INativeObject, System.IDisposable { }
	public interface IRaveCurrentUserObserver : INativeObject, System.IDisposable { }
	public interface IRaveDisconnectPolicy : INativeObject, System.IDisposable { }
	public interface IRaveProgressDelegate : INativeObject, System.IDisposable { }
	public interface IRaveUsersManager : INativeObject, System.IDisposable { }
	public interface IbfgDeepLinkListener : INativeObject, System.IDisposable { }
	public interface IbfgDeferredDeepLinkDelegate : INativeObject, System.IDisposable { }
	public interface IbfgRaveDelegate : INativeObject, System.IDisposable { }

	[Register ("RaveObject", true)]
	public class RaveObject : NSObject
	{
		protected RaveObject (NSObjectFlag t) : base (t) { }
		protected internal RaveObject (NativeHandle handle) : base (handle) { }
	}

	[Register ("RaveConnectPlugin", true)]
	public abstract class RaveConnectPlugin : NSObject, IRaveConnectPlugin
	{
		public abstract string CurrentToken { get; }
		public abstract string KeyName { get; }
		public abstract void LogOut ();
	}
	[Register ("RaveInvalidTokenPolicy", true)]
	public abstract class RaveInvalidTokenPolicy : NSObject { }
	[Register ("RaveTokenImportPolicy", true)]
	public abstract class RaveTokenImportPolicy : NSObject { }
	[Register ("RaveAppDataKeysStateObserver", true)]
	public abstract class RaveAppDataKeysStateObserver : NSObject { }
	[Register ("bfgPlacementDelegate", true)]
	public abstract class bfgPlacementDelegate : NSObject { }
	[Register ("RaveUser", true)]
	public class RaveUser : NSObject
	{
		/// <summary>
		/// Every property of a user is null here, where the binding reads each one from the native
		/// user object.
		/// </summary>
		public string RaveId => null;
		public string DisplayName => null;
		public string Email => null;
		public string FacebookId => null;
		public string PictureURL => null;
	}
	// The class that the binding makes for the RaveContact protocol: no contacts come from the SDK here.
	[Register ("RaveContact", true)]
	public class RaveContact : NSObject
	{
		public bool IsFacebook => false;
		public RaveUser User => null;
		public NSDictionary ExternalIds => null;
		public string DisplayName => null;
		public string PictureURL => null;
	}
	[Register ("RaveUserChanges", true)]
	public class RaveUserChanges : NSObject { }
	[Register ("RaveUserReference", true)]
	public class RaveUserReference : NSObject { }

	// Wrapper types that the protocol interfaces only name in their [Protocol] attributes.
	sealed class FBSKAdNetworkReportingWrapper { }
	sealed class PromoCodeValidationListenerWrapper { }
	sealed class RaveAppDataKeysManagerWrapper { }
	sealed class RaveAppDataKeysStateObserverWrapper { }
}
