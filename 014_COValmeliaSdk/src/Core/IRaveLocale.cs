using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLocale']"
	[Register ("co/valmelia/sdk/core/RaveLocale", "", "CO.Valmelia.Sdk.Core.IRaveLocaleInvoker")]
	public interface IRaveLocale : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		/// <summary>
		/// Each getter here returns java.lang.String across JNI and may come back null. The
		/// Register name and "()Ljava/lang/String;" signature are what the runtime matches against
		/// the Java RaveLocale interface. Renaming the C# property is harmless, but changing the
		/// attribute values breaks the binding.
		/// </summary>
		string Identifier {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLocale']/method[@name='getIdentifier' and count(parameter)=0]"
			[Register ("getIdentifier", "()Ljava/lang/String;", "GetGetIdentifierHandler:CO.Valmelia.Sdk.Core.IRaveLocaleInvoker, ValmeLia")]
			get;
		}

		/// <summary>
		/// Bound to getLanguage with no parameters; a null Java result arrives as a null C# string.
		/// </summary>
		string Language {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLocale']/method[@name='getLanguage' and count(parameter)=0]"
			[Register ("getLanguage", "()Ljava/lang/String;", "GetGetLanguageHandler:CO.Valmelia.Sdk.Core.IRaveLocaleInvoker, ValmeLia")]
			get;
		}

		/// <summary>
		/// Bound to getRegion with no parameters; a null Java result arrives as a null C# string.
		/// </summary>
		string Region {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveLocale']/method[@name='getRegion' and count(parameter)=0]"
			[Register ("getRegion", "()Ljava/lang/String;", "GetGetRegionHandler:CO.Valmelia.Sdk.Core.IRaveLocaleInvoker, ValmeLia")]
			get;
		}

	}
}
