/*
 * Holds a session counter that both Yuzu and protobuf serialize (field 1). DeepClone is a
 * memberwise copy, which copies the object fully because its only field is an int.
 */
namespace Match
{
	[ProtoBuf.ProtoContract()]
	public class SessionProgress : System.ICloneable
	{
		[global::Yuzu.YuzuMember()]
		[global::ProtoBuf.ProtoMember(1)]
		public int SessionNumber;
		[global::System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public SessionProgress DeepClone()
		{
			return (SessionProgress)this.MemberwiseClone();
		}
		[global::System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object System.ICloneable.Clone()
		{
			return this.DeepClone();
		}
	}
}
