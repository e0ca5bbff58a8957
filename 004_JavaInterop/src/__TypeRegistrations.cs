/*
 * Registers a Java package prefix with TypeManager along with a resolver that maps Java class
 * names in that package to .NET types through a mapping table built on first use.
 */
namespace Java.Interop
{
	class __TypeRegistrations {
		static string [] package_com_upsight_android_logger_mappings;

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new[]{
						"com/upsight/android/logger",
					},
					new[]{
						new System.Converter <string, System.Type> (lookup_com_upsight_android_logger_package),
					}
			);
		}

		static System.Type Lookup (string[] mappings, string javaType)
		{
			string t  = TypeManager.LookupTypeMapping (mappings, javaType);
			// With no mapping found, null is returned instead of calling Type.GetType.
			if (t == null)
				return null;
			return System.Type.GetType (t);
		}

		static System.Type lookup_com_upsight_android_logger_package (string klass)
		{
			if (package_com_upsight_android_logger_mappings == null) {
				// The table is filled on the first lookup only; each entry pairs a Java name and a
				// .NET type name, split by a colon.
				package_com_upsight_android_logger_mappings = new string[]{
						"com/upsight/android/logger/UpsightLogger$Level:Com.Upsight.Android.Logger.UpsightLoggerLevel",
				};
			}
			return Lookup (package_com_upsight_android_logger_mappings, klass);
		}
	}
}
