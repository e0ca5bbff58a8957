#nullable enable


using ObjCRuntime;
using Foundation;

namespace CyvaRio {
	// @protocol RaveConnectPlugin <NSObject>
	[Protocol, Model]
	[Abstract]
	[BaseType (typeof(NSObject))]
	interface RaveConnectPlugin
	{
		// @optional -(void)checkReadiness:(void (^ _Nonnull)(BOOL))callback __attribute__((availability(ios, introduced=8.0)));
		[Export ("checkReadiness:")]
		void CheckReadiness (RaveReadinessCallback callback);

		// @optional -(void)getNewToken:(BOOL)allowUI callback:(void (^ _Nonnull)(NSDictionary * _Nullable))callback __attribute__((availability(ios, introduced=8.0)));
		[Export ("getNewToken:callback:")]
		void GetNewToken (bool allowUI, RaveCompletionCallback callback);

		// @optional -(void)mirrorSubmitScore:(NSString * _Nonnull)leaderboardKey score:(NSNumber * _Nonnull)score callback:(void (^ _Nullable)(NSDictionary * _Nullable))callback __attribute__((availability(ios, introduced=8.0)));
		[Export ("mirrorSubmitScore:score:callback:")]
		void MirrorSubmitScore (string leaderboardKey, NSNumber score, [NullAllowed] RaveCompletionCallback callback);

		// @optional -(void)mirrorUnlockAchievement:(NSString * _Nonnull)achievementKey callback:(void (^ _Nullable)(NSDictionary * _Nullable))callback __attribute__((availability(ios, introduced=8.0)));
		[Export ("mirrorUnlockAchievement:callback:")]
		void MirrorUnlockAchievement (string achievementKey, [NullAllowed] RaveCompletionCallback callback);

		// @optional -(void)fetchExternalContacts:(void (^ _Nullable)(NSDictionary * _Nullable contacts, NSError * _Nullable error))callback;
		[Export ("fetchExternalContacts:")]
		void FetchExternalContacts ([NullAllowed] RaveContactsCallback callback);

		// @required @property (readonly, nonatomic) BOOL supportsExternalContacts;
		[Export ("supportsExternalContacts")]
		bool SupportsExternalContacts { get; }

		// @required @property (nonatomic, retain) NSDictionary * _Nullable leaderboardKeyMap;
		[NullAllowed, Export ("leaderboardKeyMap", ArgumentSemantic.Copy)]
		NSDictionary LeaderboardKeyMap { get; set; }

		// @required @property (nonatomic, retain) NSDictionary * _Nullable achievementKeyMap;
		[NullAllowed, Export ("achievementKeyMap", ArgumentSemantic.Copy)]
		NSDictionary AchievementKeyMap { get; set; }

		// @required @property (readonly, copy, nonatomic) NSString * keyName;
		[Export ("keyName")]
		string KeyName { get; }

		// @required @property (readonly, copy, nonatomic) NSString * displayName;
		[Export ("displayName")]
		string DisplayName { get; }

		// @required @property (readonly, nonatomic) BOOL lastKnownReadiness;
		[Export ("lastKnownReadiness")]
		bool LastKnownReadiness { get; }

		// @required @property (nonatomic, retain) RaveConflictResolutionPolicy * conflictResolutionPolicy;
		[Export ("conflictResolutionPolicy", ArgumentSemantic.Retain)]
		RaveConflictResolutionPolicy ConflictResolutionPolicy { get; set; }

		// @required @property (nonatomic, retain) RaveInvalidTokenPolicy * invalidTokenPolicy;
		[Export ("invalidTokenPolicy", ArgumentSemantic.Retain)]
		RaveInvalidTokenPolicy InvalidTokenPolicy { get; set; }

		// @required @property (nonatomic, retain) RaveDisconnectPolicy * disconnectPolicy;
		[Export ("disconnectPolicy", ArgumentSemantic.Retain)]
		RaveDisconnectPolicy DisconnectPolicy { get; set; }

		// @required @property (nonatomic, retain) RaveTokenImportPolicy * tokenImportPolicy;
		[Export ("tokenImportPolicy", ArgumentSemantic.Retain)]
		RaveTokenImportPolicy TokenImportPolicy { get; set; }

		// @required @property (readonly, copy, nonatomic) NSString * _Nullable currentToken;
		[NullAllowed, Export ("currentToken")]
		string CurrentToken { get; }

		// @required @property (readonly, nonatomic) RaveFriendsSyncState friendsSyncState;
		[Export ("friendsSyncState")]
		RaveFriendsSyncState FriendsSyncState { get; }

		// @required @property (readonly, nonatomic) BOOL supportsShare;
		[Export ("supportsShare")]
		bool SupportsShare { get; }

		// @required @property (readonly, nonatomic) BOOL supportsPost;
		[Export ("supportsPost")]
		bool SupportsPost { get; }

		// @required @property (readonly, nonatomic) BOOL supportsShareInstallId;
		[Export ("supportsShareInstallId")]
		bool SupportsShareInstallId { get; }

		// @required @property (readonly, copy, nonatomic) NSDictionary * _Nullable raveAuthDictionary;
		[NullAllowed, Export ("raveAuthDictionary")]
		NSDictionary RaveAuthDictionary { get; }

		// @required @property (readonly, copy, nonatomic) NSString * _Nullable raveAuthKey;
		[NullAllowed, Export ("raveAuthKey")]
		string RaveAuthKey { get; }

		// @required @property (readonly, nonatomic) BOOL supportsTokenMigration;
		[Export ("supportsTokenMigration")]
		bool SupportsTokenMigration { get; }

		// @required @property (readonly, nonatomic) BOOL hasMigratableTokenData;
		[Export ("hasMigratableTokenData")]
		bool HasMigratableTokenData { get; }

		// @required -(void)attemptMigratingToken:(RaveMigrateTokenCallback _Nullable)callback;
		[Export ("attemptMigratingToken:")]
		void AttemptMigratingToken ([NullAllowed] RaveMigrateTokenCallback callback);

		// @required -(BOOL)handleURL:(NSURL * _Nonnull)url sourceApplication:(NSString * _Nullable)sourceApplication annotation:(id _Nullable)annotation;
		[Export ("handleURL:sourceApplication:annotation:")]
		bool HandleURL (NSUrl url, [NullAllowed] NSString sourceApplication, [NullAllowed] NSObject annotation);

		// @required -(void)appDidBecomeActive;
		[Export ("appDidBecomeActive")]
		void AppDidBecomeActive ();

		// @required -(void)logOut;
		[Export ("logOut")]
		void LogOut ();

		// @required -(void)syncFriends:(RaveCompletionCallback _Nullable)callback;
		[Export ("syncFriends:")]
		void SyncFriends ([NullAllowed] RaveCompletionCallback callback);

		// @required -(void)useTokenForRaveUpgrade:(NSString * _Nonnull)token;
		[Export ("useTokenForRaveUpgrade:")]
		void UseTokenForRaveUpgrade (string token);

		// @required -(NSString * _Nullable)getCurrentTokenByType:(RaveConnectPluginTokenType)tokenType;
		[Export ("getCurrentTokenByType:")]
		string GetCurrentTokenByType (RaveConnectPluginTokenType tokenType);

		// @required -(NSString * _Nullable)extractShareInstallId:(NSString * _Nonnull)sourceData;
		[Export ("extractShareInstallId:")]
		string ExtractShareInstallId (string sourceData);

		// @required -(void)post:(NSString * _Nonnull)subject message:(NSString * _Nonnull)message imageData:(NSObject * _Nullable)imageData callback:(RaveCompletionCallback _Nullable)callback;
		[Export ("post:message:imageData:callback:")]
		void Post (string subject, string message, [NullAllowed] NSObject imageData, [NullAllowed] RaveCompletionCallback callback);
	}
}
