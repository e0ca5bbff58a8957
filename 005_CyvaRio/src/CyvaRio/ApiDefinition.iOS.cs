/*
 * Binds five Objective-C protocols for Xamarin.iOS as C# interfaces: a sign-in plugin, an error
 * presenter, and three single-purpose delegates for disconnecting, user changes and invalid
 * tokens. Each interface is a protocol model on NSObject, and every member is marked Abstract, so
 * a managed class implementing one must supply all of its members. The binding generator reads
 * each Export to map a member to its Objective-C selector. Delegate parameters marked
 * BlockCallback are passed to native code as Objective-C blocks. The plugin holds the disconnect
 * and invalid-token policies through strong properties typed with the protocols declared below.
 */
using System.ComponentModel;

using CoreFoundation;
using Foundation;
using ModelIO;
using ObjCRuntime;
using UIKit;

namespace CyvaRio
{
    // @protocol RaveConnectPlugin <NSObject>
    [Protocol]
    [Model]
    [BaseType(typeof(NSObject))]
    interface RaveConnectPlugin
    {
        /// <summary>
        /// Export maps this read-only property to the keyName getter, and Abstract makes it
        /// required in every implementation.
        /// </summary>
        [Abstract]
        [Export("keyName")]
        string KeyName { get; }

        [Abstract]
        [Export("displayName")]
        string DisplayName { get; }

        /// <summary>
        /// The trailing colon in the selector marks its one argument; the order of Export and
        /// Abstract has no effect on the binding.
        /// </summary>
        [Export("getCurrentTokenByType:")]
        [Abstract]
        string GetCurrentTokenByType(RaveConnectPluginTokenType tokenType);

        [Abstract]
        [Export("currentToken")]
        string CurrentToken { get; }

        /// <summary>
        /// NullAllowed lets callers pass null for the completion block, and BlockCallback wraps a
        /// non-null managed delegate as an Objective-C block.
        /// </summary>
        [Abstract]
        [Export("getNewToken:callback:")]
        void GetNewToken(bool allowUI, [NullAllowed][BlockCallback] RaveCompletionCallback callback);

        /// <summary>
        /// Unlike GetNewToken, this block parameter has no NullAllowed, so a callback must be
        /// supplied.
        /// </summary>
        [Abstract]
        [Export("checkReadiness:")]
        void CheckReadiness([BlockCallback] RaveReadinessCallback callback);

        [Export("logOut")]
        [Abstract]
        void LogOut();

        [Abstract]
        [Export("useTokenForRaveUpgrade:")]
        void UseTokenForRaveUpgrade(string token);

        [Abstract]
        [Export("attemptMigratingToken:")]
        void AttemptMigratingToken([BlockCallback] RaveMigrateTokenCallback callback);

        [Abstract]
        [Export("lastKnownReadiness")]
        bool LastKnownReadiness { get; }

        [Abstract]
        [Export("mirrorUnlockAchievement:callback:")]
        void MirrorUnlockAchievement(string achievementKey, [NullAllowed][BlockCallback] RaveCompletionCallback callback);

        /// <summary>
        /// The score is an NSNumber rather than a C# number because the selector takes an
        /// Objective-C object there.
        /// </summary>
        [Abstract]
        [Export("mirrorSubmitScore:score:callback:")]
        void MirrorSubmitScore(string leaderboardKey, NSNumber score, [NullAllowed][BlockCallback] RaveCompletionCallback callback);

        /// <summary>
        /// imageData is typed as a plain NSObject, so any Objective-C object is accepted. Only the
        /// callback may be null.
        /// </summary>
        [Abstract]
        [Export("post:message:imageData:callback:")]
        void Post(string subject, string message, NSObject imageData, [NullAllowed][BlockCallback] RaveCompletionCallback callback);

        [Abstract]
        [Export("supportsTokenMigration")]
        bool SupportsTokenMigration { get; }

        [Abstract]
        [Export("hasMigratableTokenData")]
        bool HasMigratableTokenData { get; }

        [Abstract]
        [Export("raveAuthDictionary")]
        NSDictionary RaveAuthDictionary { get; }

        [Abstract]
        [Export("raveAuthKey")]
        string RaveAuthKey { get; }

        /// <summary>
        /// Copy semantics make the setter store a copy, so later edits to a mutable source
        /// dictionary do not reach the plugin.
        /// </summary>
        [Abstract]
        [Export("achievementKeyMap", ArgumentSemantic.Copy)]
        NSDictionary AchievementKeyMap { get; set; }

        [Abstract]
        [Export("leaderboardKeyMap", ArgumentSemantic.Copy)]
        NSDictionary LeaderboardKeyMap { get; set; }

        [Abstract]
        [Export("supportsPost")]
        bool SupportsPost { get; }

        [Abstract]
        [Export("fetchExternalContacts:")]
        void FetchExternalContacts([BlockCallback] RaveContactsCallback callback);

        [Abstract]
        [Export("supportsExternalContacts")]
        bool SupportsExternalContacts { get; }

        [Abstract]
        [Export("supportsShare")]
        bool SupportsShare { get; }

        [Abstract]
        [Export("supportsShareInstallId")]
        bool SupportsShareInstallId { get; }

        [Abstract]
        [Export("extractShareInstallId:")]
        string ExtractShareInstallId(string sourceData);

        [Abstract]
        [Export("appDidBecomeActive")]
        void AppDidBecomeActive();

        /// <summary>
        /// sourceApplication stays an NSString rather than a C# string, so callers pass a native
        /// string object.
        /// </summary>
        [Abstract]
        [Export("handleURL:sourceApplication:annotation:")]
        bool HandleURL(NSUrl url, NSString sourceApplication, NSObject annotation);

        /// <summary>
        /// Strong semantics make the plugin retain the assigned policy object; the three policy
        /// properties that follow use the same rule.
        /// </summary>
        [Abstract]
        [Export("disconnectPolicy", ArgumentSemantic.Strong)]
        RaveDisconnectPolicy DisconnectPolicy { get; set; }

        [Abstract]
        [Export("conflictResolutionPolicy", ArgumentSemantic.Strong)]
        RaveConflictResolutionPolicy ConflictResolutionPolicy { get; set; }

        [Abstract]
        [Export("invalidTokenPolicy", ArgumentSemantic.Strong)]
        RaveInvalidTokenPolicy InvalidTokenPolicy { get; set; }

        [Abstract]
        [Export("tokenImportPolicy", ArgumentSemantic.Strong)]
        RaveTokenImportPolicy TokenImportPolicy { get; set; }

        [Abstract]
        [Export("syncFriends:")]
        void SyncFriends([BlockCallback] RaveCompletionCallback callback);

        [Abstract]
        [Export("friendsSyncState")]
        RaveFriendsSyncState FriendsSyncState { get; }
    }

    // @protocol RaveErrorDelegate <NSObject>
    [Protocol]
    [Model]
    [BaseType(typeof(NSObject))]
    interface RaveErrorDelegate
    {
        [Abstract]
        [Export("showError:")]
        void ShowError(NSError error);

        [Abstract]
        [Export("showMessages:")]
        void ShowMessages(NSObject[] messages);

        [Abstract]
        [Export("showStyledMessage:withCallback:")]
        void ShowStyledMessage(string message, [BlockCallback] NSDispatchHandlerT callback);

        [Abstract]
        [Export("showConfirmationMessage:withCallback:")]
        void ShowConfirmationMessage(string message, [BlockCallback] RaveConfirmationCallback callback);

        /// <summary>
        /// This overload is told apart from the previous one by its selector and the extra array of
        /// button titles. Both take the same confirmation callback type.
        /// </summary>
        [Abstract]
        [Export("showConfirmationMessage:buttonTitles:callback:")]
        void ShowConfirmationMessage(string message, NSObject[] buttonTitles, [BlockCallback] RaveConfirmationCallback callback);
    }

    // @protocol RaveDisconnectPolicy <NSObject>
    [Protocol]
    [Model]
    [BaseType(typeof(NSObject))]
    interface RaveDisconnectPolicy
    {
        /// <summary>
        /// The managed name Callback stands for the selector canDisconnect:callback:, so C# code
        /// calls Callback while native code calls canDisconnect:callback:.
        /// </summary>
        [Abstract]
        [Export("canDisconnect:callback:")]
        void Callback(string plugin, [BlockCallback] RaveCanDisconnectCallback callback);
    }

    // @protocol RaveCurrentUserObserver <NSObject>
    [Protocol]
    [Model]
    [BaseType(typeof(NSObject))]
    interface RaveCurrentUserObserver
    {
        /// <summary>
        /// changedKeys arrives as an untyped NSObject array, so handlers must cast each element.
        /// </summary>
        [Abstract]
        [Export("userChanged:")]
        void UserChanged(NSObject[] changedKeys);
    }

    // @protocol RaveInvalidTokenPolicy <NSObject>
    [Protocol]
    [Model]
    [BaseType(typeof(NSObject))]
    interface RaveInvalidTokenPolicy
    {
        /// <summary>
        /// The only member takes a resolution block as its single argument.
        /// </summary>
        [Abstract]
        [Export("tokenInvalidated:")]
        void TokenInvalidated([BlockCallback] RaveInvalidTokenResolutionCallback resolutionCallback);
    }
}
