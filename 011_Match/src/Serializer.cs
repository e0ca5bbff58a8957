using System.Reflection;
using ProtoBuf.Meta;
using ProtoBuf.Serializers;

/// <summary>
/// The game's protobuf model for the legacy binary form: each type's serializer comes from the runtime model.
/// </summary>
public class Serializer : TypeModel
{
	// A device's model is compiled ahead of time: nothing is emitted at run time, so each frame of a failed save's stack
	// names its type (Crashlytics reads it).
	static Serializer() => RuntimeTypeModel.Default.AutoCompile = false;

	static readonly MethodInfo getSerializer = typeof(TypeModel).GetMethod("GetSerializer", BindingFlags.NonPublic | BindingFlags.Instance);

	protected override ISerializer<T> GetSerializer<T>() => (ISerializer<T>)getSerializer.MakeGenericMethod(typeof(T)).Invoke(RuntimeTypeModel.Default, null);
}
