// Stand-in for the serializer's attributes and options (namespace Yuzu). The JSON reader and writer honour the member
// attributes (with their aliases), YuzuAll, YuzuSerializeIf and the before/after callbacks; the rest are markers.
using System;

namespace Yuzu
{
	public abstract class YuzuFieldAttribute : Attribute
	{
		protected YuzuFieldAttribute(string alias)
		{
			Alias = alias;
		}

		public string Alias { get; }
	}

	public class YuzuMemberAttribute : YuzuFieldAttribute
	{
		public YuzuMemberAttribute(string alias = null) : base(alias) { }
	}

	public class YuzuOptional : YuzuFieldAttribute
	{
		public YuzuOptional(string alias = null) : base(alias) { }
	}

	public class YuzuRequired : YuzuFieldAttribute
	{
		public YuzuRequired(string alias = null) : base(alias) { }
	}

	// Every public field and property is a member.
	public class YuzuAll : Attribute { }

	// The member is written only where the named method of the object answers true.
	public class YuzuSerializeIf : Attribute
	{
		public YuzuSerializeIf(string method)
		{
			Method = method;
		}

		public string Method { get; }
	}

	public class YuzuDefault : Attribute
	{
		public YuzuDefault(object value) { }
	}

	public class YuzuCopyableAttribute : Attribute { }
	public class YuzuCompactAttribute : Attribute { }
	public class YuzuBeforeSerializationAttribute : Attribute { }
	public class YuzuAfterSerializationAttribute : Attribute { }
	public class YuzuBeforeDeserializationAttribute : Attribute { }
	public class YuzuAfterDeserializationAttribute : Attribute { }

	public enum TagMode
	{
		Aliases,
		Names,
		Ids
	}

	public class MetaOptions
	{
		public Type RequiredAttribute;
		public Type MemberAttribute;
	}

	public class CommonOptions
	{
		public bool AllowUnknownFields;
		public bool AllowEmptyTypes;
		public bool CheckForEmptyCollections;
		public bool ReportErrorPosition;
		public TagMode TagMode;
		public MetaOptions Meta;
	}
}
