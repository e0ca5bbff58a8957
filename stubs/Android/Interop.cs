// Stand-in for the Java.Interop layer that Mono.Android builds on (namespace Java.Interop): member tables
// that hold their JNI names only, calls that answer their type's default, and the managed event helper.
using System;
using Android.Runtime;

namespace Java.Interop
{
	public struct JniObjectReference
	{
		public IntPtr Handle { get; }
	}

	public struct JniArgumentValue
	{
		public JniArgumentValue (int value) { }
		public JniArgumentValue (IntPtr value) { }
	}

	public class JniPeerMembers
	{
		/// <summary>
		/// The JNI type name is dropped here; the real JniPeerMembers keeps it as JniPeerTypeName.
		/// </summary>
		public JniPeerMembers (string jniPeerTypeName, Type managedPeerType) { ManagedPeerType = managedPeerType; }
		public JniType JniPeerType { get; } = new JniType ();
		public Type ManagedPeerType { get; }
		public JniInstanceMethods InstanceMethods { get; } = new JniInstanceMethods ();
		public JniStaticMethods StaticMethods { get; } = new JniStaticMethods ();
	}

	public sealed class JniType
	{
		public JniObjectReference PeerReference => default;
	}

	public sealed unsafe class JniInstanceMethods
	{
		/// <summary>
		/// Every call below does nothing and answers its type's default. StartCreateInstance gives
		/// a reference whose Handle is IntPtr.Zero, and the Int32 call gives 0.
		/// </summary>
		public JniObjectReference StartCreateInstance (string constructorSignature, Type declaringType, JniArgumentValue* parameters) => default;
		public void FinishCreateInstance (string constructorSignature, IJavaObject self, JniArgumentValue* parameters) { }
		public void InvokeVirtualVoidMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) { }
		public int InvokeVirtualInt32Method (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => 0;
		public JniObjectReference InvokeVirtualObjectMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => default;
	}

	public sealed unsafe class JniStaticMethods
	{
		public JniObjectReference InvokeObjectMethod (string encodedMember, JniArgumentValue* parameters) => default;
	}

	public static class TypeManager
	{
		public static void RegisterPackages (string[] packages, Converter<string, Type>[] lookups) { }

		// Each mapping reads "java/class/Name:Managed.Type.Name".
		public static string LookupTypeMapping (string[] mappings, string javaType)
		{
			foreach (var m in mappings)
				if (m.StartsWith (javaType + ":", StringComparison.Ordinal))
					return m.Substring (javaType.Length + 1);
			return null;
		}
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method)]
	public sealed class JavaTypeParametersAttribute : Attribute
	{
		public JavaTypeParametersAttribute (string[] typeParameters) { }
	}

	// Managed side of the listener events: one implementor per event source, set as the Java listener when the
	// first handler comes and cleared when the last one goes.
	public static class EventHelper
	{
		public static void AddEventHandler<TInterface, TImplementor> (ref WeakReference implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
			where TImplementor : Java.Lang.Object, TInterface
		{
			var impl = implementor?.Target as TImplementor;
			if (impl == null) {
				impl = creator ();
				implementor = new WeakReference (impl, true);
				setListener (impl);
			}
			add (impl);
		}

		public static void RemoveEventHandler<TInterface, TImplementor> (ref WeakReference implementor, Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
			where TImplementor : Java.Lang.Object, TInterface
		{
			var impl = implementor?.Target as TImplementor;
			if (impl == null)
				return;
			remove (impl);
			if (empty (impl)) {
				unsetListener (impl);
				impl.Dispose ();
				implementor = null;
			}
		}
	}
}
