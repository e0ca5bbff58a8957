using System.Runtime.CompilerServices;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio {
	// @protocol RaveUsersManager <RaveObject>
	[Protocol]
	[BaseType (typeof(RaveObject))]
	interface RaveUsersManager
	{
		// @property (readonly, nonatomic, strong) RaveUser * _Nullable current;
		[NullAllowed]
		[Export ("current")]
		RaveUser Current { get; }

		// -(RaveUser * _Nullable)getUserById:(NSString * _Nonnull)raveId;
		[Export ("getUserById:")]
		[return: NullAllowed]
		RaveUser GetUserById (string raveId);

		// -(void)checkAccountExists:(NSString * _Nonnull)email withCallback:(RaveAccountExistsCallback _Nonnull)callback;
		[Export ("checkAccountExists:withCallback:")]
		void CheckAccountExists (string email, RaveAccountExistsCallback callback);

		// -(void)checkThirdPartyAccountExists:(NSString * _Nonnull)email withCallback:(RaveAccountExistsCallback _Nonnull)callback;
		[Export ("checkThirdPartyAccountExists:withCallback:")]
		void CheckThirdPartyAccountExists (string email, RaveAccountExistsCallback callback);

		// -(void)addCurrentUserObserver:(RaveCurrentUserObserver _Nonnull)observer;
		[Export ("addCurrentUserObserver:")]
		void AddCurrentUserObserver (RaveCurrentUserObserver observer);

		// -(void)removeCurrentUserObserver:(RaveCurrentUserObserver _Nonnull)observer;
		[Export ("removeCurrentUserObserver:")]
		void RemoveCurrentUserObserver (RaveCurrentUserObserver observer);

		// -(void)fetchUser:(RaveUserReference _Nonnull)reference callback:(RaveUserCallback _Nonnull)callback;
		[Export ("fetchUser:callback:")]
		void FetchUser (RaveUserReference reference, RaveUserCallback callback);

		// -(void)fetchIdentitiesForApplication:(RaveIdentitiesCallback _Nonnull)callback;
		[Export ("fetchIdentitiesForApplication:")]
		void FetchIdentitiesForApplication (RaveIdentitiesCallback callback);

		// -(void)fetchAllIdentities:(RaveIdentitiesCallback _Nonnull)callback;
		[Export ("fetchAllIdentities:")]
		void FetchAllIdentities (RaveIdentitiesCallback callback);

		// -(void)fetchAccessToken:(RaveAccessTokenCallback _Nonnull)callback;
		[Export ("fetchAccessToken:")]
		void FetchAccessToken (RaveAccessTokenCallback callback);

		// -(void)pushCurrent:(RaveCompletionCallback _Nonnull)callback;
		[Export ("pushCurrent:")]
		void PushCurrent (RaveCompletionCallback callback);

		// -(void)updateCurrent:(RaveCompletionCallback _Nonnull)callback;
		[Export ("updateCurrent:")]
		void UpdateCurrent (RaveCompletionCallback callback);

		// -(void)updateUserById:(NSString * _Nonnull)raveId withCallback:(RaveCompletionCallback _Nonnull)callback;
		[Export ("updateUserById:withCallback:")]
		void UpdateUserById (string raveId, RaveCompletionCallback callback);

		// -(void)pushProfilePicture:(NSString * _Nonnull)url withCallback:(RaveCompletionCallback _Nonnull)callback;
		[Export ("pushProfilePicture:withCallback:")]
		void PushProfilePicture (string url, RaveCompletionCallback callback);

		// -(void)fetchRandomUsersForApplication:(RaveUsersCallback _Nonnull)callback;
		[Export ("fetchRandomUsersForApplication:")]
		void FetchRandomUsersForApplication (RaveUsersCallback callback);

		// -(void)fetchRandomUsersForApplication:(NSString * _Nonnull)appUuid callback:(RaveUsersCallback _Nonnull)callback;
		[Export ("fetchRandomUsersForApplication:callback:")]
		void FetchRandomUsersForApplication (string appUuid, RaveUsersCallback callback);

		// -(void)fetchRandomUsersForApplication:(NSString * _Nonnull)appUuid excludeContacts:(NSNumber * _Nonnull)excludeContacts withLimit:(NSNumber * _Nonnull)limit callback:(RaveUsersCallback _Nonnull)callback;
		[Export ("fetchRandomUsersForApplication:excludeContacts:withLimit:callback:")]
		void FetchRandomUsersForApplication (string appUuid, NSNumber excludeContacts, NSNumber limit, RaveUsersCallback callback);

		// -(void)pushUserChanges:(RaveUserChanges _Nonnull)userChanges callback:(RaveCompletionCallback _Nonnull)callback;
		[Export ("pushUserChanges:callback:")]
		void PushUserChanges (RaveUserChanges userChanges, RaveCompletionCallback callback);

		// -(void)pushProfilePicture:(NSObject * _Nonnull)data callback:(RaveCompletionCallback _Nonnull)callback;
		[Export ("pushProfilePicture:callback:")]
		void PushProfilePicture (NSObject data, RaveCompletionCallback callback);
	}
}
