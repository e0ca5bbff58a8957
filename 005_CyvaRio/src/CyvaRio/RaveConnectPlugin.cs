using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using Foundation;
using CoreFoundation;

using ObjCRuntime;

namespace CyvaRio
{
	// @interface RaveConnectPlugin : NSObject
	[BaseType (typeof(NSObject))]
	[Model]
	[Protocol]
	internal partial interface RaveConnectPlugin
	{
		/// <summary>
		/// Abstract, so every conforming plugin must return a non-null key name, as the native
		/// declaration requires.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readonly, nonatomic, strong) NSString * __nonnull keyName;
		[Export ("keyName")]
		string KeyName { get; }

		/// <summary>
		/// Abstract and non-null on the native side. Implementers must always supply a display
		/// name.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readonly, nonatomic, strong) NSString * __nonnull displayName;
		[Export ("displayName")]
		string DisplayName { get; }

		/// <summary>
		/// Copy semantics mean the setter stores its own copy of the dictionary. Changing the
		/// caller's mutable dictionary after assignment does not change the stored map, so assign a
		/// new dictionary to update it. The native declaration marks it non-null, so do not assign
		/// null.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readwrite, copy, nonatomic) NSDictionary * __nonnull achievementKeyMap;
		[Export ("achievementKeyMap", ArgumentSemantic.Copy)]
		NSDictionary AchievementKeyMap { get; set; }

		/// <summary>
		/// Same copy rule as the achievement map. Reassign the whole dictionary to change the
		/// mapping, and never pass null, because the native side declares it non-null.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readwrite, copy, nonatomic) NSDictionary * __nonnull leaderboardKeyMap;
		[Export ("leaderboardKeyMap", ArgumentSemantic.Copy)]
		NSDictionary LeaderboardKeyMap { get; set; }

		/// <summary>
		/// The native property is nullable and read-write, but only a getter is bound, so managed
		/// code cannot replace the token here. Expect null when no token is held. Use
		/// GetCurrentTokenByType when a specific token type is needed.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readwrite, strong, nonatomic) NSString * _Nullable currentToken;
		[Export ("currentToken")]
		string CurrentToken { get; }

		/// <summary>
		/// A read-only BOOL reported by the plugin. It is a stored value, not a live check. Call
		/// CheckReadiness to get a fresh answer through the callback.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readonly, nonatomic, assign) BOOL lastKnownReadiness;
		[Export ("lastKnownReadiness")]
		bool LastKnownReadiness { get; }

		/// <summary>
		/// A capability flag. Check it before calling Post, because this is the plugin's own report
		/// of whether posting is supported.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readonly, nonatomic, assign) BOOL supportsPost;
		[Export ("supportsPost")]
		bool SupportsPost { get; }

		/// <summary>
		/// A capability flag paired with FetchExternalContacts.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readonly, nonatomic, assign) BOOL supportsExternalContacts;
		[Export ("supportsExternalContacts")]
		bool SupportsExternalContacts { get; }

		/// <summary>
		/// A read-only capability flag that every implementer must provide.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readonly, nonatomic, assign) BOOL supportsShare;
		[Export ("supportsShare")]
		bool SupportsShare { get; }

		/// <summary>
		/// A capability flag paired with ExtractShareInstallId.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readonly, nonatomic, assign) BOOL supportsShareInstallId;
		[Export ("supportsShareInstallId")]
		bool SupportsShareInstallId { get; }

		/// <summary>
		/// A capability flag paired with AttemptMigratingToken and HasMigratableTokenData.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readonly, nonatomic, assign) BOOL supportsTokenMigration;
		[Export ("supportsTokenMigration")]
		bool SupportsTokenMigration { get; }

		/// <summary>
		/// A read-only flag. It only has meaning alongside SupportsTokenMigration and
		/// AttemptMigratingToken on the same plugin.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readonly, nonatomic, assign) BOOL hasMigratableTokenData;
		[Export ("hasMigratableTokenData")]
		bool HasMigratableTokenData { get; }

		/// <summary>
		/// Assign semantics store the enum value directly. There is no ownership or copy involved,
		/// and the setter takes effect on the plugin object itself.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (assign, nonatomic) RaveDisconnectPolicy disconnectPolicy;
		[Export ("disconnectPolicy", ArgumentSemantic.Assign)]
		RaveDisconnectPolicy DisconnectPolicy { get; set; }

		/// <summary>
		/// Stored by plain assignment like the other policy enums. Every implementer must support
		/// both get and set because the member is abstract.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (assign, nonatomic) RaveConflictResolutionPolicy conflictResolutionPolicy;
		[Export ("conflictResolutionPolicy", ArgumentSemantic.Assign)]
		RaveConflictResolutionPolicy ConflictResolutionPolicy { get; set; }

		/// <summary>
		/// Plain-assigned enum policy. It is abstract, so each conforming plugin must provide a
		/// readable and writable value.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (assign, nonatomic) RaveInvalidTokenPolicy invalidTokenPolicy;
		[Export ("invalidTokenPolicy", ArgumentSemantic.Assign)]
		RaveInvalidTokenPolicy InvalidTokenPolicy { get; set; }

		/// <summary>
		/// Plain-assigned enum policy with both a getter and a setter required of every
		/// implementer.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (assign, nonatomic) RaveTokenImportPolicy tokenImportPolicy;
		[Export ("tokenImportPolicy", ArgumentSemantic.Assign)]
		RaveTokenImportPolicy TokenImportPolicy { get; set; }

		/// <summary>
		/// Read-only here. The value is reported by the plugin, and managed code cannot set it.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (readonly, nonatomic, assign) RaveFriendsSyncState friendsSyncState;
		[Export ("friendsSyncState")]
		RaveFriendsSyncState FriendsSyncState { get; }

		/// <summary>
		/// The native property is strong and non-null, but only a getter is bound. Callers can read
		/// the dictionary but cannot replace it through this binding.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (nonatomic, strong) NSDictionary * _Nonnull raveAuthDictionary;
		[Export ("raveAuthDictionary")]
		NSDictionary RaveAuthDictionary { get; }

		/// <summary>
		/// The native declaration gives no nullability, so callers should handle a null return. It
		/// is exposed read-only even though the native property is not declared readonly.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Abstract]
		// @property (nonatomic, strong) NSString * raveAuthKey;
		[Export ("raveAuthKey")]
		string RaveAuthKey { get; }

		// -(NSString *)getCurrentTokenByType:(RaveConnectPluginTokenType)tokenType __attribute__((warn_unused_result("")));
		[Abstract]
		[Export ("getCurrentTokenByType:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		string GetCurrentTokenByType (RaveConnectPluginTokenType tokenType);

		// -(void)getNewToken:(BOOL)allowUI callback:(RaveCompletionCallback _Nonnull)callback;
		[Abstract]
		[Export ("getNewToken:callback:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		void GetNewToken (bool allowUI, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback);

		// -(void)checkReadiness:(RaveReadinessCallback _Nonnull)callback;
		[Abstract]
		[Export ("checkReadiness:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		void CheckReadiness ([BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveReadinessCallback))] RaveReadinessCallback callback);

		// -(void)logOut;
		[Abstract]
		[Export ("logOut")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		void LogOut ();

		// -(void)useTokenForRaveUpgrade:(NSString * _Nullable)token;
		[Abstract]
		[Export ("useTokenForRaveUpgrade:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		void UseTokenForRaveUpgrade ([NullAllowed] string token);

		// -(void)attemptMigratingToken:(RaveMigrateTokenCallback _Nonnull)callback;
		[Abstract]
		[Export ("attemptMigratingToken:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		void AttemptMigratingToken ([BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveMigrateTokenCallback))] RaveMigrateTokenCallback callback);

		// -(void)mirrorUnlockAchievement:(NSString *)achievementKey callback:(RaveCompletionCallback _Nonnull)callback;
		[Abstract]
		[Export ("mirrorUnlockAchievement:callback:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		void MirrorUnlockAchievement (string achievementKey, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback);

		// -(void)mirrorSubmitScore:(NSString *)leaderboardKey score:(NSNumber *)score callback:(RaveCompletionCallback _Nonnull)callback;
		[Abstract]
		[Export ("mirrorSubmitScore:score:callback:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		void MirrorSubmitScore (string leaderboardKey, NSNumber score, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback);

		// -(void)post:(NSString *)subject message:(NSString *)message imageData:(NSObject *)imageData callback:(RaveCompletionCallback _Nonnull)callback;
		[Abstract]
		[Export ("post:message:imageData:callback:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		void Post (string subject, string message, [NullAllowed] NSObject imageData, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback);

		// -(void)fetchExternalContacts:(RaveContactsCallback _Nonnull)callback;
		[Abstract]
		[Export ("fetchExternalContacts:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		void FetchExternalContacts ([BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveContactsCallback))] RaveContactsCallback callback);

		// -(NSString *)extractShareInstallId:(NSString * _Nonnull)sourceData __attribute__((warn_unused_result("")));
		[Abstract]
		[Export ("extractShareInstallId:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		string ExtractShareInstallId (string sourceData);

		// -(void)appDidBecomeActive;
		[Abstract]
		[Export ("appDidBecomeActive")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		void AppDidBecomeActive ();

		// -(BOOL)handleURL:(NSURL * _Nonnull)url sourceApplication:(NSString *)sourceApplication annotation:(id _Nonnull)annotation __attribute__((warn_unused_result("")));
		[Abstract]
		[Export ("handleURL:sourceApplication:annotation:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		bool HandleURL (NSUrl url, [NullAllowed] NSString sourceApplication, NSObject annotation);

		// -(void)syncFriends:(RaveCompletionCallback _Nonnull)callback;
		[Abstract]
		[Export ("syncFriends:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		void SyncFriends ([BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback);
	}
}
