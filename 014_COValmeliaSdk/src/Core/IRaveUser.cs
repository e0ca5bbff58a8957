using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']"
	[Register ("co/valmelia/sdk/core/RaveUser", "", "CO.Valmelia.Sdk.Core.IRaveUserInvoker")]
	public interface IRaveUser : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		/// <summary>
		/// AccountState returns the bound enum-like class RaveUserRaveUserState, from the Java
		/// nested type RaveUser$RaveUserState. The '$' in the JNI signature marks a nested Java
		/// class and must stay as written.
		/// </summary>
		global::CO.Valmelia.Sdk.Core.RaveUserRaveUserState AccountState {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getAccountState' and count(parameter)=0]"
			[Register ("getAccountState", "()Lco/valmelia/sdk/core/RaveUser$RaveUserState;", "GetGetAccountStateHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
		}

		/// <summary>
		/// Java.Util.Date is passed across JNI as an object, so the value may be null. The getter
		/// and setter register separate Java methods, getBirthdate and setBirthdate, and each needs
		/// its own handler string.
		/// </summary>
		global::Java.Util.Date Birthdate {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getBirthdate' and count(parameter)=0]"
			[Register ("getBirthdate", "()Ljava/util/Date;", "GetGetBirthdateHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='setBirthdate' and count(parameter)=1 and parameter[1][@type='java.util.Date']]"
			[Register ("setBirthdate", "(Ljava/util/Date;)V", "GetSetBirthdate_Ljava_util_Date_Handler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			set;
		}

		/// <summary>
		/// Setters register "(Ljava/lang/String;)V". Assigning the property calls setDisplayName on
		/// the Java object, so the change applies to the underlying Java user.
		/// </summary>
		string DisplayName {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getDisplayName' and count(parameter)=0]"
			[Register ("getDisplayName", "()Ljava/lang/String;", "GetGetDisplayNameHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='setDisplayName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setDisplayName", "(Ljava/lang/String;)V", "GetSetDisplayName_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			set;
		}

		string Email {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getEmail' and count(parameter)=0]"
			[Register ("getEmail", "()Ljava/lang/String;", "GetGetEmailHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='setEmail' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setEmail", "(Ljava/lang/String;)V", "GetSetEmail_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			set;
		}

		/// <summary>
		/// FacebookId, GoogleId, GooglePlusId, ThirdPartyId, TwitterId and RaveId have getters
		/// only. No Java setter is registered for them, so they cannot be assigned through this
		/// interface.
		/// </summary>
		string FacebookId {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getFacebookId' and count(parameter)=0]"
			[Register ("getFacebookId", "()Ljava/lang/String;", "GetGetFacebookIdHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
		}

		string Gender {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getGender' and count(parameter)=0]"
			[Register ("getGender", "()Ljava/lang/String;", "GetGetGenderHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='setGender' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setGender", "(Ljava/lang/String;)V", "GetSetGender_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			set;
		}

		string GoogleId {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getGoogleId' and count(parameter)=0]"
			[Register ("getGoogleId", "()Ljava/lang/String;", "GetGetGoogleIdHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
		}

		string GooglePlusId {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getGooglePlusId' and count(parameter)=0]"
			[Register ("getGooglePlusId", "()Ljava/lang/String;", "GetGetGooglePlusIdHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
		}

		/// <summary>
		/// IsGuest maps to isGuest with signature "()Z", a primitive boolean, so unlike the string
		/// properties it cannot be null.
		/// </summary>
		bool IsGuest {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='isGuest' and count(parameter)=0]"
			[Register ("isGuest", "()Z", "GetIsGuestHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
		}

		/// <summary>
		/// Keep the capitalisation "URL" as written. It must match getPictureURL and setPictureURL
		/// exactly in the Register attributes for the runtime to resolve the methods.
		/// </summary>
		string PictureURL {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getPictureURL' and count(parameter)=0]"
			[Register ("getPictureURL", "()Ljava/lang/String;", "GetGetPictureURLHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='setPictureURL' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setPictureURL", "(Ljava/lang/String;)V", "GetSetPictureURL_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			set;
		}

		string RaveId {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getRaveId' and count(parameter)=0]"
			[Register ("getRaveId", "()Ljava/lang/String;", "GetGetRaveIdHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
		}

		string RealName {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getRealName' and count(parameter)=0]"
			[Register ("getRealName", "()Ljava/lang/String;", "GetGetRealNameHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='setRealName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setRealName", "(Ljava/lang/String;)V", "GetSetRealName_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			set;
		}

		string ThirdPartyId {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getThirdPartyId' and count(parameter)=0]"
			[Register ("getThirdPartyId", "()Ljava/lang/String;", "GetGetThirdPartyIdHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
		}

		string TwitterId {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getTwitterId' and count(parameter)=0]"
			[Register ("getTwitterId", "()Ljava/lang/String;", "GetGetTwitterIdHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
		}

		string Username {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='getUsername' and count(parameter)=0]"
			[Register ("getUsername", "()Ljava/lang/String;", "GetGetUsernameHandler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUser']/method[@name='setUsername' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setUsername", "(Ljava/lang/String;)V", "GetSetUsername_Ljava_lang_String_Handler:CO.Valmelia.Sdk.Core.IRaveUserInvoker, ValmeLia")]
			set;
		}

	}
}
