using System.Reflection;
using ProtoBuf.Meta;
using ProtoBuf.Serializers;

/// <summary>
/// The game's protobuf model for the legacy binary form: each type's serializer comes from the runtime model.
/// </summary>
public class Serializer : TypeModel
{
	static readonly MethodInfo getSerializer = typeof(TypeModel).GetMethod("GetSerializer", BindingFlags.NonPublic | BindingFlags.Instance);

	protected override ISerializer<T> GetSerializer<T>() => (ISerializer<T>)getSerializer.MakeGenericMethod(typeof(T)).Invoke(RuntimeTypeModel.Default, null);
}
