// Stand-in for the serializer's attributes (namespace Yuzu): markers only, nothing reads them here.
using System;

namespace Yuzu
{
	public class YuzuMemberAttribute : Attribute { }
	public class YuzuCopyableAttribute : Attribute { }
	public class YuzuCompactAttribute : Attribute { }
	public class YuzuBeforeSerializationAttribute : Attribute { }
	public class YuzuAfterSerializationAttribute : Attribute { }
	public class YuzuBeforeDeserializationAttribute : Attribute { }
	public class YuzuAfterDeserializationAttribute : Attribute { }
}
