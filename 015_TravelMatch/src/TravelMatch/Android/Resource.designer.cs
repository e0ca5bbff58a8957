#pragma warning disable 1591

namespace TravelMatch.Android
{
	
	
	public partial class Resource
	{
		
		public partial class Style
		{
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
		
		public partial class Xml
		{
			
			// aapt resource value: 0x7f060000
			public const int backup = 2131099648;
			
			// aapt resource value: 0x7f060001
			public const int belvedere_attachment_storage = 2131099649;
			
			// aapt resource value: 0x7f060002
			public const int network_security_config = 2131099650;
			
			// aapt resource value: 0x7f060003
			public const int zenteza_backup_rule = 2131099651;
			
			// aapt resource value: 0x7f060004
			public const int zendesk_attachment_storage = 2131099652;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml()
			{
			}
		}
	}
}
#pragma warning restore 1591
