using System;
using System.Linq;
using Android.Runtime;

namespace Java.Interop {
	class __TypeRegistrations {

		// com.zendesk.sdk.support.SupportMvp.ErrorType
		static string[] package_com_zendesk_sdk_support_mappings;
		public static void RegisterPackages ()
		{
			// Registers one package prefix with its lookup delegate; the two arrays pair up by
			// index, so the converter at position 0 serves "com/zendesk/sdk/support".
			TypeManager.RegisterPackages (new string[]{"com/zendesk/sdk/support"}, new Converter<string, Type>[]{lookup_com_zendesk_sdk_support_package});
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			string t = TypeManager.LookupTypeMapping (mappings, javaType);
			// A class with no mapping returns null instead of calling Type.GetType.
			if (t == null)
				return null;
			return Type.GetType (t);
		}

		static Type lookup_com_zendesk_sdk_support_package (string klass)
		{
			// The mapping table is built on the first lookup and reused after that. Each entry
			// joins a Java class name to a managed type name.
			if (package_com_zendesk_sdk_support_mappings == null)
				package_com_zendesk_sdk_support_mappings = new string[]{
					"com/zendesk/sdk/support/SupportMvp$ErrorType:Com.Zendesk.Sdk.Support.SupportMvpErrorType"
				};
			return Lookup (package_com_zendesk_sdk_support_mappings, klass);
		}
	}
}
