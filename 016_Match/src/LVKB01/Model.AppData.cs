/*
 * Protobuf-serialized app data holding a three-entry mission progress list that loaded data
 * replaces.
 */
using System.Collections.Generic;

namespace Match.LVKB01
{
	public partial class ModelNew
	{
		[ProtoBuf.ProtoContract]
		public class AppData
		{
			[ProtoBuf.ProtoMember(0, OverwriteList = true)]
			public List<int> MissionsProgress = new List<int>(new[] { 0, 0, 0 });
		}
	}
}
