using System;
using ProtoBuf;
using Yuzu;

namespace Lime
{
	/// <summary>
	/// Serializable wrapper for Vector2, for both Yuzu and protobuf-net; a class, so a missing value is null.
	/// </summary>
	[ProtoContract]
	public class ProtoVector2 : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public float X;

		[YuzuMember]
		[ProtoMember(2)]
		public float Y;

		public static implicit operator Vector2(ProtoVector2 v) => new Vector2(v.X, v.Y);
		public static implicit operator ProtoVector2(Vector2 v) => new ProtoVector2 { X = v.X, Y = v.Y };

		public object Clone() => new ProtoVector2 { X = X, Y = Y };
	}
}
