/*
 * Binds a Java authentication manager to C#. It covers connecting and disconnecting plugins
 * identified by a string, several login routes, token and readiness queries, and policies that
 * apply either by default or per plugin string. Every member maps through Register to a Java
 * method and its JNI descriptor, with handlers on IRaveAuthenticationManagerInvoker. Calls that
 * take a listener return void and report their outcome through an IRaveCompletionListener or a
 * specialised listener. GetConnectPlugin, GetCurrentTokenFrom and LastKnownReadinessOf return
 * their result directly. For each of the four policy kinds there is a default setter and a "For"
 * variant keyed by a string.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveAuthenticationManager", "", "CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker")]
	public interface IRaveAuthenticationManager : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		/// <summary>
		/// The getter returns RaveAuthenticationManagerRaveCALState, the C# name for the nested
		/// Java type RaveAuthenticationManager$RaveCALState. In descriptors, the $ marks a nested
		/// class, and the binding joins the outer and inner names.
		/// </summary>
		global::CO.Valmelia.Sdk.Core.RaveAuthenticationManagerRaveCALState CALState {
			[global::Android.Runtime.Register ("getCALState", "()Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveCALState;", "GetGetCALStateHandler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")] get;
		}

		/// <summary>
		/// The descriptor returns a raw java.util.Collection, so its elements surface only as
		/// object and must be converted before they can be used as plugins.
		/// </summary>
		global::System.Collections.Generic.ICollection<object> ConnectPlugins {
			[global::Android.Runtime.Register ("getConnectPlugins", "()Ljava/util/Collection;", "GetGetConnectPluginsHandler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")] get;
		}

		/// <summary>
		/// This is the only property with both accessors, and each accessor binds to its own Java
		/// method and handler. It is the default counterpart of SetConflictResolutionPolicyFor,
		/// while the other three policy kinds expose their default only through a setter method.
		/// </summary>
		global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveConflictResolutionPolicy DefaultConflictResolutionPolicy {
			[global::Android.Runtime.Register ("getDefaultConflictResolutionPolicy", "()Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConflictResolutionPolicy;", "GetGetDefaultConflictResolutionPolicyHandler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")] get;
			[global::Android.Runtime.Register ("setDefaultConflictResolutionPolicy", "(Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConflictResolutionPolicy;)V", "GetSetDefaultConflictResolutionPolicy_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")] set;
		}

		/// <summary>
		/// Takes only a completion listener and no string, like LogOut.
		/// </summary>
		[global::Android.Runtime.Register ("checkCrossAppLogin", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "GetCheckCrossAppLogin_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void CheckCrossAppLogin (global::CO.Valmelia.Sdk.IRaveCompletionListener p0);

		[global::Android.Runtime.Register ("checkReadinessOf", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveReadinessListener;)V", "GetCheckReadinessOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveReadinessListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void CheckReadinessOf (string p0, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveReadinessListener p1);

		/// <summary>
		/// The two ConnectTo overloads share the Java name connectTo and differ only by descriptor.
		/// This overload places a conflict-resolution policy between the string and the listener,
		/// and the connector names encode the parameter types so that each overload gets a distinct
		/// handler.
		/// </summary>
		[global::Android.Runtime.Register ("connectTo", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConflictResolutionPolicy;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetConnectTo_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void ConnectTo (string p0, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveConflictResolutionPolicy p1, global::CO.Valmelia.Sdk.IRaveCompletionListener p2);

		[global::Android.Runtime.Register ("connectTo", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetConnectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void ConnectTo (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1);

		[global::Android.Runtime.Register ("disconnectFrom", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetDisconnectFrom_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void DisconnectFrom (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1);

		/// <summary>
		/// FetchConnectStateOf and FetchThirdPartyInfo have the same descriptor shape and the same
		/// RaveConnectStateListener type, so one listener implementation can answer both. They
		/// differ only in which Java method they call.
		/// </summary>
		[global::Android.Runtime.Register ("fetchConnectStateOf", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConnectStateListener;)V", "GetFetchConnectStateOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConnectStateListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void FetchConnectStateOf (string p0, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveConnectStateListener p1);

		[global::Android.Runtime.Register ("fetchThirdPartyInfo", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConnectStateListener;)V", "GetFetchThirdPartyInfo_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConnectStateListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void FetchThirdPartyInfo (string p0, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveConnectStateListener p1);

		/// <summary>
		/// Has the same descriptor shape as the two-argument ConnectTo, (String,
		/// RaveCompletionListener)V, and is told apart only by the Java method name forceConnectTo.
		/// </summary>
		[global::Android.Runtime.Register ("forceConnectTo", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetForceConnectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void ForceConnectTo (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1);

		/// <summary>
		/// Returns only Java.Lang.Object, as the descriptor's Ljava/lang/Object; result shows.
		/// Viewing the result as an interface such as IRaveConnectPlugin therefore needs a
		/// Java-aware conversion like JavaCast, rather than relying on a plain C# cast.
		/// </summary>
		[global::Android.Runtime.Register ("getConnectPlugin", "(Ljava/lang/String;)Ljava/lang/Object;", "GetGetConnectPlugin_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		global::Java.Lang.Object GetConnectPlugin (string p0);

		/// <summary>
		/// There are two overloads: this one takes only the string, and the next adds a
		/// RaveConnectPluginRaveTokenType. Both return a string directly, with no listener.
		/// </summary>
		[global::Android.Runtime.Register ("getCurrentTokenFrom", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetCurrentTokenFrom_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		string GetCurrentTokenFrom (string p0);

		[global::Android.Runtime.Register ("getCurrentTokenFrom", "(Ljava/lang/String;Lco/valmelia/sdk/connect/RaveConnectPlugin$RaveTokenType;)Ljava/lang/String;", "GetGetCurrentTokenFrom_Ljava_lang_String_Lco_valmelia_sdk_connect_RaveConnectPlugin_RaveTokenType_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		string GetCurrentTokenFrom (string p0, global::CO.Valmelia.Sdk.Connect.RaveConnectPluginRaveTokenType p1);

		/// <summary>
		/// Returns a boolean directly (the Z in the descriptor). CheckReadinessOf takes the same
		/// kind of string argument but reports through a RaveReadinessListener instead.
		/// </summary>
		[global::Android.Runtime.Register ("lastKnownReadinessOf", "(Ljava/lang/String;)Z", "GetLastKnownReadinessOf_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		bool LastKnownReadinessOf (string p0);

		[global::Android.Runtime.Register ("logOut", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "GetLogOut_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void LogOut (global::CO.Valmelia.Sdk.IRaveCompletionListener p0);

		/// <summary>
		/// LoginAsGuest, LoginWith and SendResetPasswordToEmail all share the descriptor (String,
		/// RaveCompletionListener)V. The binding puts no constraint on the string's content, so
		/// each caller must pass what its Java method expects.
		/// </summary>
		[global::Android.Runtime.Register ("loginAsGuest", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetLoginAsGuest_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void LoginAsGuest (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1);

		[global::Android.Runtime.Register ("loginWith", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetLoginWith_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void LoginWith (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1);

		/// <summary>
		/// One overload passes a plugin object and the other passes only a string; Java selects the
		/// method by descriptor.
		/// </summary>
		[global::Android.Runtime.Register ("registerConnectPlugin", "(Lco/valmelia/sdk/connect/RaveConnectPlugin;)V", "GetRegisterConnectPlugin_Lco_valmelia_sdk_connect_RaveConnectPlugin_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void RegisterConnectPlugin (global::CO.Valmelia.Sdk.Connect.IRaveConnectPlugin p0);

		[global::Android.Runtime.Register ("registerConnectPlugin", "(Ljava/lang/String;)V", "GetRegisterConnectPlugin_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void RegisterConnectPlugin (string p0);

		[global::Android.Runtime.Register ("sendResetPasswordToEmail", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetSendResetPasswordToEmail_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SendResetPasswordToEmail (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1);

		/// <summary>
		/// The single bool maps to a Java boolean, per (Z)V. With no listener, no completion is
		/// reported.
		/// </summary>
		[global::Android.Runtime.Register ("setCALOptOut", "(Z)V", "GetSetCALOptOut_ZHandler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SetCALOptOut (bool p0);

		/// <summary>
		/// Each per-plugin policy setter takes the string first and the policy second. Each of the
		/// four policy kinds (conflict resolution, disconnect, invalid token, token import) also
		/// has a default form without the string.
		/// </summary>
		[global::Android.Runtime.Register ("setConflictResolutionPolicyFor", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConflictResolutionPolicy;)V", "GetSetConflictResolutionPolicyFor_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SetConflictResolutionPolicyFor (string p0, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveConflictResolutionPolicy p1);

		/// <summary>
		/// Apart from conflict resolution, this interface has no getters for the default policies,
		/// so the current disconnect, invalid-token and token-import defaults cannot be read back
		/// through it.
		/// </summary>
		[global::Android.Runtime.Register ("setDefaultDisconnectPolicy", "(Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveDisconnectPolicy;)V", "GetSetDefaultDisconnectPolicy_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveDisconnectPolicy_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SetDefaultDisconnectPolicy (global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveDisconnectPolicy p0);

		[global::Android.Runtime.Register ("setDefaultInvalidTokenPolicy", "(Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveInvalidTokenPolicy;)V", "GetSetDefaultInvalidTokenPolicy_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveInvalidTokenPolicy_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SetDefaultInvalidTokenPolicy (global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveInvalidTokenPolicy p0);

		[global::Android.Runtime.Register ("setDefaultTokenImportPolicy", "(Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveTokenImportPolicy;)V", "GetSetDefaultTokenImportPolicy_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveTokenImportPolicy_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SetDefaultTokenImportPolicy (global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveTokenImportPolicy p0);

		[global::Android.Runtime.Register ("setDisconnectPolicyFor", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveDisconnectPolicy;)V", "GetSetDisconnectPolicyFor_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveDisconnectPolicy_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SetDisconnectPolicyFor (string p0, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveDisconnectPolicy p1);

		[global::Android.Runtime.Register ("setInvalidTokenPolicyFor", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveInvalidTokenPolicy;)V", "GetSetInvalidTokenPolicyFor_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveInvalidTokenPolicy_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SetInvalidTokenPolicyFor (string p0, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveInvalidTokenPolicy p1);

		/// <summary>
		/// Installs a login-package listener through a setter rather than per call; SetMergePolicy
		/// likewise installs an IRaveMergePolicy object.
		/// </summary>
		[global::Android.Runtime.Register ("setLoginStatusListener", "(Lco/valmelia/sdk/login/RaveLoginStatusListener;)V", "GetSetLoginStatusListener_Lco_valmelia_sdk_login_RaveLoginStatusListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SetLoginStatusListener (global::CO.Valmelia.Sdk.Login.IRaveLoginStatusListener p0);

		[global::Android.Runtime.Register ("setMergePolicy", "(Lco/valmelia/sdk/core/RaveMergePolicy;)V", "GetSetMergePolicy_Lco_valmelia_sdk_core_RaveMergePolicy_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SetMergePolicy (global::CO.Valmelia.Sdk.Core.IRaveMergePolicy p0);

		[global::Android.Runtime.Register ("setTokenImportPolicyFor", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveTokenImportPolicy;)V", "GetSetTokenImportPolicyFor_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveTokenImportPolicy_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SetTokenImportPolicyFor (string p0, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveTokenImportPolicy p1);

		/// <summary>
		/// SignInWithEmail and SignUpWithEmail share the descriptor (String, String,
		/// RaveCompletionListener)V. Both strings are plain C# strings, so argument order alone
		/// decides which value is which.
		/// </summary>
		[global::Android.Runtime.Register ("signInWithEmail", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetSignInWithEmail_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SignInWithEmail (string p0, string p1, global::CO.Valmelia.Sdk.IRaveCompletionListener p2);

		[global::Android.Runtime.Register ("signUpWithEmail", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetSignUpWithEmail_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void SignUpWithEmail (string p0, string p1, global::CO.Valmelia.Sdk.IRaveCompletionListener p2);

		/// <summary>
		/// Takes two strings and returns void with no listener, so the caller gets no completion
		/// signal from this call.
		/// </summary>
		[global::Android.Runtime.Register ("useTokenForRaveUpgradeWith", "(Ljava/lang/String;Ljava/lang/String;)V", "GetUseTokenForRaveUpgradeWith_Ljava_lang_String_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerInvoker, ValmeLia")]
		void UseTokenForRaveUpgradeWith (string p0, string p1);

	}
}
