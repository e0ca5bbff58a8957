using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveScore']"
	[Register ("co/valmelia/sdk/core/RaveScore", "", "CO.Valmelia.Sdk.Core.IRaveScoreInvoker")]
	public interface IRaveScore : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		/// <summary>
		/// Position and Score are boxed java.lang.Integer, not int, because the JNI signature
		/// returns "Ljava/lang/Integer;". Either may be null, so callers must check before
		/// unboxing.
		/// </summary>
		global::Java.Lang.Integer Position {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveScore']/method[@name='getPosition' and count(parameter)=0]"
			[Register ("getPosition", "()Ljava/lang/Integer;", "GetGetPositionHandler:CO.Valmelia.Sdk.Core.IRaveScoreInvoker, ValmeLia")]
			get;
		}

		/// <summary>
		/// Boxed java.lang.Integer for the same reason as Position, so it may be null. SubmitScore
		/// takes a primitive int, so a score sent through that call goes over JNI as a primitive.
		/// </summary>
		global::Java.Lang.Integer Score {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveScore']/method[@name='getScore' and count(parameter)=0]"
			[Register ("getScore", "()Ljava/lang/Integer;", "GetGetScoreHandler:CO.Valmelia.Sdk.Core.IRaveScoreInvoker, ValmeLia")]
			get;
		}

		/// <summary>
		/// The following string getters map to no-argument Java methods returning java.lang.String
		/// and may yield null.
		/// </summary>
		string UserDisplayName {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveScore']/method[@name='getUserDisplayName' and count(parameter)=0]"
			[Register ("getUserDisplayName", "()Ljava/lang/String;", "GetGetUserDisplayNameHandler:CO.Valmelia.Sdk.Core.IRaveScoreInvoker, ValmeLia")]
			get;
		}

		string UserPictureUrl {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveScore']/method[@name='getUserPictureUrl' and count(parameter)=0]"
			[Register ("getUserPictureUrl", "()Ljava/lang/String;", "GetGetUserPictureUrlHandler:CO.Valmelia.Sdk.Core.IRaveScoreInvoker, ValmeLia")]
			get;
		}

		string UserRaveId {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveScore']/method[@name='getUserRaveId' and count(parameter)=0]"
			[Register ("getUserRaveId", "()Ljava/lang/String;", "GetGetUserRaveIdHandler:CO.Valmelia.Sdk.Core.IRaveScoreInvoker, ValmeLia")]
			get;
		}

	}
}
