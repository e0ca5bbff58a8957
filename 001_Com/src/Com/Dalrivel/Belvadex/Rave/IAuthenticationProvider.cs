using Android.Runtime;

namespace Com.Dalrivel.Belvadex.Rave {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dalrivel.belvadex.rave']/interface[@name='AuthenticationProvider']"
	[global::Android.Runtime.Register ("com/dalrivel/belvadex/rave/AuthenticationProvider", "", "Com.Dalrivel.Belvadex.Rave.IAuthenticationProviderInvoker")]
	public interface IAuthenticationProvider : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.rave']/interface[@name='AuthenticationProvider']/method[@name='getCachedCurrentUser' and count(parameter)=0]"
		global::CO.Valmelia.Sdk.Core.IRaveUser CachedCurrentUser {
			// The third Register argument names the static method on the invoker type in the
			// TalriTia assembly that supplies the callback delegate. If either name changes, Java
			// can no longer dispatch this getter to .NET.
			[Register ("getCachedCurrentUser", "()Lco/ravesocial/sdk/core/RaveUser;", "GetGetCachedCurrentUserHandler:Com.Dalrivel.Belvadex.Rave.IAuthenticationProviderInvoker, TalriTia")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.rave']/interface[@name='AuthenticationProvider']/method[@name='getCurrentTokenFromPlugin' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='co.ravesocial.sdk.connect.RaveConnectPlugin.RaveTokenType']]"
		[Register ("getCurrentTokenFromPlugin", "(Ljava/lang/String;Lco/ravesocial/sdk/connect/RaveConnectPlugin$RaveTokenType;)Ljava/lang/String;", "GetGetCurrentTokenFromPlugin_Ljava_lang_String_Lco_ravesocial_sdk_connect_RaveConnectPlugin_RaveTokenType_Handler:Com.Dalrivel.Belvadex.Rave.IAuthenticationProviderInvoker, TalriTia")]
		string GetCurrentTokenFromPlugin (string str, global::CO.Valmelia.Sdk.Connect.RaveConnectPluginRaveTokenType type);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.rave']/interface[@name='AuthenticationProvider']/method[@name='getCurrentUser' and count(parameter)=0]"
		global::CO.Valmelia.Sdk.Core.IRaveUser CurrentUser {
			// The JNI signature must match the Java getter exactly. A mismatch only shows up at
			// runtime, when the method is looked up.
			[Register ("getCurrentUser", "()Lco/ravesocial/sdk/core/RaveUser;", "GetGetCurrentUserHandler:Com.Dalrivel.Belvadex.Rave.IAuthenticationProviderInvoker, TalriTia")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.rave']/interface[@name='AuthenticationProvider']/method[@name='isAuthenticated' and count(parameter)=0]"
		bool IsAuthenticated {
			// "()Z" is a Java method that takes no arguments and returns a boolean.
			[Register ("isAuthenticated", "()Z", "GetIsAuthenticatedHandler:Com.Dalrivel.Belvadex.Rave.IAuthenticationProviderInvoker, TalriTia")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.rave']/interface[@name='AuthenticationProvider']/method[@name='isInitialized' and count(parameter)=0]"
		bool IsInitialized {
			// This has the same shape as the other boolean checks. Its connector must point at the
			// matching handler on the invoker.
			[Register ("isInitialized", "()Z", "GetIsInitializedHandler:Com.Dalrivel.Belvadex.Rave.IAuthenticationProviderInvoker, TalriTia")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.rave']/interface[@name='AuthenticationProvider']/method[@name='isPersonalized' and count(parameter)=0]"
		bool IsPersonalized {
			// The getter's name, signature and connector must stay in step with the other two
			// boolean checks for dispatch to work.
			[Register ("isPersonalized", "()Z", "GetIsPersonalizedHandler:Com.Dalrivel.Belvadex.Rave.IAuthenticationProviderInvoker, TalriTia")]
			get;
		}
	}
}
