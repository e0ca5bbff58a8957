/*
 * Declares a .NET for iOS binding definition that maps each C# member onto an Objective-C selector
 * of a native authentication manager, so calls made from C# are forwarded to the native object.
 * Most members take a plugin key name string to choose which connect plugin they act on.
 * Asynchronous operations report through callback delegates instead of return values. Policy
 * setters come in pairs, one default and one per plugin key.
 */
using Foundation;
using ObjCRuntime;

namespace CyvaRio
{
    /// <summary>
    /// Combined with BaseType, this binds a native protocol, and Name must match the Objective-C
    /// name exactly for the runtime lookup to succeed.
    /// </summary>
    [Protocol]
    [BaseType (typeof(NSObject), Name="RaveAuthenticationManager")]
    interface RaveAuthenticationManager
    {
        /// <summary>
        /// Each selector needs one colon per parameter, so "checkReadinessOf:callback:" carries two
        /// colons for its two arguments.
        /// </summary>
        [Export("checkReadinessOf:callback:")]
        void CheckReadinessOf(string pluginKeyName, RaveReadinessCallback callback);

        [Export("connectTo:callback:")]
        void ConnectTo(string pluginKeyName, RaveCompletionCallback callback);

        /// <summary>
        /// This overload has its own three-colon selector; C# picks it over the two-argument
        /// ConnectTo by argument count.
        /// </summary>
        [Export("connectTo:conflictResolutionPolicy:callback:")]
        void ConnectTo(string pluginKeyName, RaveConflictResolutionPolicy conflictResolutionPolicy, RaveCompletionCallback callback);

        [Export("disconnectFrom:callback:")]
        void DisconnectFrom(string pluginKeyName, RaveCompletionCallback callback);

        [Export("fetchConnectStateOf:callback:")]
        void FetchConnectStateOf(string pluginKeyName, RaveConnectStateCallback callback);

        [Export("fetchThirdPartyInfo:callback:")]
        void FetchThirdPartyInfo(string source, RaveConnectStateCallback callback);

        [Export("forceConnectTo:callback:")]
        void ForceConnectTo(string pluginKeyName, RaveCompletionCallback callback);

        /// <summary>
        /// The return may be null, so callers must check before using the plugin.
        /// </summary>
        [Export("getConnectPlugin:")]
        [return: NullAllowed]
        IRaveConnectPlugin GetConnectPlugin(string pluginKeyName);

        [Export("getCurrentTokenFrom:")]
        [return: NullAllowed]
        string GetCurrentTokenFrom(string pluginKeyName);

        [Export("getCurrentTokenFrom:tokenType:")]
        [return: NullAllowed]
        string GetCurrentTokenFrom(string pluginKeyName, RaveConnectPluginTokenType tokenType);

        /// <summary>
        /// The elements are typed only as NSObject, so callers cast them to use them as plugins.
        /// </summary>
        [NullAllowed, Export("connectPlugins", ArgumentSemantic.Copy)]
        NSObject[] ConnectPlugins { get; }

        /// <summary>
        /// Unlike CheckReadinessOf, this returns a bool directly and takes no callback.
        /// </summary>
        [Export("lastKnownReadinessOf:")]
        bool LastKnownReadinessOf(string pluginKeyName);

        [Export("logOut")]
        void LogOut();

        [Export("loginAsGuest:")]
        void LoginAsGuest(RaveCompletionCallback callback);

        [Export("loginWith:callback:")]
        void LoginWith(string pluginKeyName, RaveCompletionCallback callback);

        [Export("registerConnectPlugin:")]
        void RegisterConnectPlugin(RaveConnectPlugin plugin);

        /// <summary>
        /// Registers by key name string, while RegisterConnectPlugin above takes a plugin object.
        /// </summary>
        [Export("registerConnectPluginByName:")]
        void RegisterConnectPluginByName(string pluginKeyName);

        [Export("setConflictResolutionPolicyFor:policy:")]
        void SetConflictResolutionPolicyFor(string pluginKeyName, RaveConflictResolutionPolicy policy);

        [Export("setDefaultConflictResolutionPolicy:")]
        void SetDefaultConflictResolutionPolicy(RaveConflictResolutionPolicy policy);

        [Export("setDefaultDisconnectPolicy:")]
        void SetDefaultDisconnectPolicy(RaveDisconnectPolicy policy);

        [Export("setDefaultInvalidTokenPolicy:")]
        void SetDefaultInvalidTokenPolicy(RaveInvalidTokenPolicy policy);

        [Export("setDefaultTokenImportPolicy:")]
        void SetDefaultTokenImportPolicy(RaveTokenImportPolicy policy);

        [Export("setDisconnectPolicyFor:policy:")]
        void SetDisconnectPolicyFor(string pluginKeyName, RaveDisconnectPolicy policy);

        [Export("setInvalidTokenPolicyFor:policy:")]
        void SetInvalidTokenPolicyFor(string pluginKeyName, RaveInvalidTokenPolicy policy);

        [Export("setTokenImportPolicyFor:policy:")]
        void SetTokenImportPolicyFor(string pluginKeyName, RaveTokenImportPolicy policy);

        /// <summary>
        /// This takes no callback and returns nothing, so no result comes back to the caller.
        /// </summary>
        [Export("useTokenForRaveUpgradeWith:token:")]
        void UseTokenForRaveUpgradeWith(string pluginKeyName, string token);
    }
}
