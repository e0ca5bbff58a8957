using CoreFoundation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using UIKit;

#nullable enable

namespace CyvaRio {
	// @interface bfgRave : NSObject
	[BaseType (typeof(NSObject), Name = "bfgRave")]
	interface bfgRave {
		// @property (nonatomic, class) id<bfgRaveDelegate> _Nullable delegate;
		[Static, Export ("setDelegate:")]
		void SetDelegate ([NullAllowed] bfgRaveDelegate @delegate);

		// @property (nonatomic, class) id<bfgRaveAppDataKeyDelegate> _Nullable raveAppDataKeyDelegate;
		[Static, Export ("setRaveAppDataKeyDelegate:")]
		void SetRaveAppDataKeyDelegate (bfgRaveAppDataKeyDelegate @delegate);

		// @property (readonly, nonatomic, class) NSString * _Nullable currentRaveId;
		[Static]
		[NullAllowed, Export ("currentRaveId")]
		string CurrentRaveId { get; }

		// @property (readonly, nonatomic, class) NSString * _Nullable lastRaveId __attribute__((annotate("guesthan")));
		[Static]
		[NullAllowed, Export ("lastRaveId")]
		string LastRaveId { get; }

		// @property (readonly, nonatomic, class) NSString * _Nullable getAuthSource __attribute__((availability(swift, unavailable, message="Not Supported in Swift")));
		[Static]
		[NullAllowed, Export ("getAuthSource")]
		string GetAuthSource { get; }

		// @property (readonly, nonatomic, class) NSArray * _Nonnull getAllAuthSources __attribute__((availability(swift, unavailable, message="Not Supported in Swift")));
		[Static]
		[Export ("getAllAuthSources")]
		NSObject[] AllAuthSources { get; }

		// @property (readonly, nonatomic, class) NSString * _Nullable currentRaveEmail;
		[Static]
		[NullAllowed, Export ("currentRaveEmail")]
		string CurrentRaveEmail { get; }

		// @property (readonly, nonatomic, class) NSString * _Nullable currentRaveDisplayName;
		[Static]
		[NullAllowed, Export ("currentRaveDisplayName")]
		string CurrentRaveDisplayName { get; }

		// @property (readonly, nonatomic, class, getter = isCurrentPersonalized) BOOL currentPersonalized;
		[Static]
		[Export ("currentPersonalized")]
		bool IsCurrentPersonalized { [Bind ("isCurrentPersonalized")] get; }

		// @property (readonly, nonatomic, class, getter = isCurrentAuthenticated) BOOL currentAuthenticated;
		[Static]
		[Export ("currentAuthenticated")]
		bool IsCurrentAuthenticated { [Bind ("isCurrentAuthenticated")] get; }

		// @property (readonly, nonatomic, class, getter = isLastGuest) BOOL lastGuest;
		[Static]
		[Export ("lastGuest")]
		bool IsLastGuest { [Bind ("isLastGuest")] get; }

		// @property (readonly, nonatomic, class, getter = isRaveInitialized) BOOL raveInitialized;
		[Static]
		[Export ("raveInitialized")]
		bool IsRaveInitialized { [Bind ("isRaveInitialized")] get; }

		// @property (readonly, nonatomic, class) NSString * _Nullable getCurrentFacebookPermissions;
		[Static]
		[NullAllowed, Export ("getCurrentFacebookPermissions")]
		string GetCurrentFacebookPermissions { get; }

		// @property (readonly, nonatomic, class, getter = isFacebookClassicLoginModeEnabled) BOOL facebookClassicLoginModeEnabled;
		[Static]
		[Export ("facebookClassicLoginModeEnabled")]
		bool FacebookClassicLoginModeEnabled { [Bind ("isFacebookClassicLoginModeEnabled")] get; }

		// +(void)listenForRaveReady:(void (^ _Nonnull)(bfgRaveComponentAvailabilityState))completion;
		[Static, Export ("listenForRaveReady:")]
		unsafe void ListenForRaveReady (bfgRaveReadyCompletionBlock completion);

		// +(void)setupLoginStatusCallbackWithExternalCallback:(void (^ _Nonnull)(bfgSessionStateFlags, NSDictionary<NSString *,id> * _Nullable))externalCallback __attribute__((availability(swift, unavailable, message="Not Supported in Swift")));
		[Static, Export ("setupLoginStatusCallbackWithExternalCallback:")]
		unsafe void SetupLoginStatusCallbackWithExternalCallback (RaveLoginStatusCallback externalCallback);

		// +(void)changeRaveDisplayName:(NSString * _Nonnull)displayName;
		[Static, Export ("changeRaveDisplayName:")]
		void ChangeRaveDisplayName (string displayName);

		// +(void)presentSignInWithOrigin:(NSString * _Nullable)origin;
		[Static, Export ("presentSignInWithOrigin:")]
		void PresentSignInWithOrigin ([NullAllowed] string origin);

		// +(void)presentSignIn;
		[Static, Export ("presentSignIn")]
		void PresentSignIn ();

		// +(void)presentProfileWithOrigin:(NSString * _Nullable)origin;
		[Static, Export ("presentProfileWithOrigin:")]
		void PresentProfileWithOrigin ([NullAllowed] string origin);

		// +(void)presentProfile;
		[Static, Export ("presentProfile")]
		void PresentProfile ();

		// +(void)presentNewsletterSignupWithOrigin:(NSString * _Nullable)origin;
		[Static, Export ("presentNewsletterSignupWithOrigin:")]
		void PresentNewsletterSignupWithOrigin ([NullAllowed] string origin);

		// +(void)presentNewsletterSignup;
		[Static, Export ("presentNewsletterSignup")]
		void PresentNewsletterSignup ();

		// +(void)logoutCurrentUser;
		[Static, Export ("logoutCurrentUser")]
		void LogoutCurrentUser ();

		// +(void)setFacebookReadPermissions:(NSString * _Nullable)permissions;
		[Static, Export ("setFacebookReadPermissions:")]
		void SetFacebookReadPermissions (string permissions);

		// +(void)enableFBClassicLoginMode:(BOOL)isEnabled;
		[Static, Export ("enableFBClassicLoginMode:")]
		void EnableFBClassicLoginMode (bool isEnabled);

		// +(void)selectRaveAppDataKey:(NSString * _Nonnull)key;
		[Static, Export ("selectRaveAppDataKey:")]
		void SelectRaveAppDataKey (string key);

		// +(void)fetchCurrentAppDataKey;
		[Static, Export ("fetchCurrentAppDataKey")]
		void FetchCurrentAppDataKey ();

		// +(void)requestAccountDeletion:(void (^ _Nullable)(bfgAccountDeletionRequestStatus))completion __attribute__((availability(swift, unavailable, message="Not Supported in Swift")));
		[Static, Export ("requestAccountDeletion:")]
		unsafe void RequestAccountDeletion ([NullAllowed] bfgAccountDeletionRequestCompletionBlock completion);

		// +(void)requestAccountDeletion __attribute__((availability(swift, unavailable, message="Not Supported in Swift")));
		[Static, Export ("requestAccountDeletion")]
		void RequestAccountDeletion ();

		// +(void)getAppAssociatedFacebookFriendsJson:(void (^ _Nullable)(NSString * _Nullable))completion;
		[Static, Export ("getAppAssociatedFacebookFriendsJson:")]
		unsafe void GetAppAssociatedFacebookFriendsJson (bfgRaveGetAppAssociatedFacebookFriendsJsonCompletionBlock completion);

		// +(void)getAppAssociatedFacebookFriends:(void (^ _Nullable)(NSArray<bfgRaveFacebookFriend *> * _Nullable))completion;
		[Static, Export ("getAppAssociatedFacebookFriends:")]
		unsafe void GetAppAssociatedFacebookFriends (bfgRaveGetAppAssociatedFacebookFriendsCompletionBlock completion);

		// +(void)fetchCurrentRaveProfilePicture:(void (^ _Nullable)(UIImage * _Nullable))completion;
		[Static, Export ("fetchCurrentRaveProfilePicture:")]
		unsafe void FetchCurrentRaveProfilePicture ([NullAllowed] bfgRaveProfilePictureCompletionBlock completion);
	}

	// @protocol bfgRaveAppDataKeyDelegate <NSObject>
	[BaseType (typeof(NSObject), Name = "ApiDefinition__CyvaRio_bfgRaveAppDataKeyDelegate")]
	[Model]
	[Protocol]
	interface bfgRaveAppDataKeyDelegate {
		// @optional -(void)bfgRaveAppDataKeyDidChange:(NSString * _Nonnull)currentAppDataKey previousKey:(NSString * _Nullable)previousKey;
		[Export ("bfgRaveAppDataKeyDidChange:previousKey:")]
		void BfgRaveAppDataKeyDidChange (string currentAppDataKey, [NullAllowed] string previousKey);

		// @optional -(void)bfgRaveAppDataKeyDidReturnUnresolvedKeys:(NSArray<NSString *> * _Nonnull)unresolvedKeys currentAppDataKey:(NSString * _Nonnull)currentAppDataKey;
		[Export ("bfgRaveAppDataKeyDidReturnUnresolvedKeys:currentAppDataKey:")]
		void BfgRaveAppDataKeyDidReturnUnresolvedKeys (string[] unresolvedKeys, [NullAllowed] string currentAppDataKey);

		// @optional -(void)bfgRaveFetchCurrentAppDataKeyDidSucceed:(NSString * _Nonnull)currentAppDataKey;
		[Export ("bfgRaveFetchCurrentAppDataKeyDidSucceed:")]
		void BfgRaveFetchCurrentAppDataKeyDidSucceed (string currentAppDataKey);

		// @optional -(void)bfgRaveFetchCurrentAppDataKeyDidFailWithError:(NSError * _Nonnull)error;
		[Export ("bfgRaveFetchCurrentAppDataKeyDidFailWithError:")]
		void BfgRaveFetchCurrentAppDataKeyDidFailWithError ([NullAllowed] NSError error);

		// @optional -(void)bfgRaveSelectAppDataKeyDidSucceed;
		[Export ("bfgRaveSelectAppDataKeyDidSucceed")]
		void BfgRaveSelectAppDataKeyDidSucceed ();

		// @optional -(void)bfgRaveSelectAppDataKeyDidFailWithError:(NSError * _Nonnull)error;
		[Export ("bfgRaveSelectAppDataKeyDidFailWithError:")]
		void BfgRaveSelectAppDataKeyDidFailWithError (NSError error);
	}
}
