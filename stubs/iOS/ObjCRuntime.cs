// Stand-in for Xamarin.iOS's ObjCRuntime: no Objective-C runtime runs here. Classes, selectors and objects
// get handles from one counter; no native object stands behind a handle, so a lookup answers null.
using System;
using System.Collections.Generic;
using Foundation;

namespace ObjCRuntime
{
	/// <summary>
	/// Class and selector handles are cached per name, so asking twice for one name gives the same
	/// handle. A native constant or a block gets a default value, and the miss is only logged.
	/// </summary>
	public struct NativeHandle
	{
		readonly IntPtr handle;
		public NativeHandle (IntPtr handle) { this.handle = handle; }
		public static NativeHandle Zero => default;
		public static implicit operator IntPtr (NativeHandle value) => value.handle;
		public static implicit operator NativeHandle (IntPtr value) => new NativeHandle (value);
		public static unsafe explicit operator NativeHandle (void* value) => new NativeHandle ((IntPtr) value);
	}

	public interface INativeObject
	{
		NativeHandle Handle { get; }
	}

	public static class NativeObjectExtensions
	{
		public static NativeHandle GetHandle (this INativeObject self) => self == null ? NativeHandle.Zero : self.Handle;
		public static NativeHandle GetNonNullHandle (this INativeObject self, string argumentName)
		{
			if (self == null)
				ThrowHelper.ThrowArgumentNullException (argumentName);
			return self.Handle;
		}
	}

	public static class ThrowHelper
	{
		public static void ThrowArgumentNullException (string argumentName) => throw new ArgumentNullException (argumentName);
	}

	static class Handles
	{
		static readonly Dictionary<string, IntPtr> names = new Dictionary<string, IntPtr> ();

		// Messages go to libobjc (and Foundation's calls to Foundation) through DllImports; here they reach the stand-in's entry points.
		static Handles ()
		{
			System.Runtime.Loader.AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) => {
				if (!name.Contains ("libobjc") && !name.Contains ("Foundation.framework"))
					return IntPtr.Zero;
				Log ($"messages of {assembly.GetName ().Name} answer defaults");
				var dir = System.IO.Path.GetDirectoryName (typeof (Handles).Assembly.Location);
				return System.Runtime.InteropServices.NativeLibrary.Load (System.IO.Path.Combine (dir, "libobjc-standin.so"));
			};
		}
		static long last;
		public static IntPtr Next () => (IntPtr) System.Threading.Interlocked.Increment (ref last);
		public static IntPtr Of (string name)
		{
			lock (names) {
				if (!names.TryGetValue (name, out var handle))
					names [name] = handle = Next ();
				return handle;
			}
		}
		public static void Log (string message) => Console.WriteLine ("[iOS stand-in] " + message);
	}

	public class Class : INativeObject
	{
		public NativeHandle Handle { get; }
		public static NativeHandle GetHandle (string name) => Handles.Of ("class " + name);
		/// <summary>
		/// Uses only the type's simple name, so types of that name in different namespaces share a
		/// handle, while Xamarin looks up the class's registered Objective-C name.
		/// </summary>
		public static NativeHandle GetHandle (Type type) => GetHandle (type.Name);
	}

	public class Selector
	{
		public static NativeHandle GetHandle (string name) => Handles.Of ("selector " + name);
	}

	public static class Runtime
	{
		public static T GetNSObject<T> (NativeHandle ptr) where T : NSObject
		{
			if ((IntPtr) ptr != IntPtr.Zero)
				Handles.Log ($"no native object 0x{(IntPtr) ptr:x} to wrap as {typeof (T).Name}");
			return null;
		}
		public static NSObject GetNSObject (NativeHandle ptr) => GetNSObject<NSObject> (ptr);
		public static T GetINativeObject<T> (NativeHandle ptr, bool owns) where T : class, INativeObject => GetNSObject (ptr) as T;
	}

	public static class Dlfcn
	{
		public static IntPtr dlopen (string path, int mode) => IntPtr.Zero;
		public static NSString GetStringConstant (IntPtr handle, string symbol) { Handles.Log ("no native constant " + symbol); return null; }
		public static int GetInt32 (IntPtr handle, string symbol) { Handles.Log ("no native constant " + symbol); return 0; }
	}

	public struct BlockLiteral : IDisposable
	{
		/// <summary>
		/// Does nothing, so a block never reaches its target, unlike Xamarin, where the block calls
		/// the trampoline with the target.
		/// </summary>
		public void SetupBlockUnsafe (Delegate trampoline, Delegate target) { }
		public void CleanupBlock () { }
		public void Dispose () { }
	}

	public abstract class BaseWrapper : NSObject
	{
		protected BaseWrapper (NativeHandle handle, bool owns) : base (handle, owns) { }
	}

	public enum ArgumentSemantic
	{
		None = -1,
		Assign = 0,
		Copy = 1,
		Retain = 2,
		Weak = 3,
		Strong = Retain,
	}

	[Flags]
	public enum BindingImplOptions
	{
		GeneratedCode = 1,
		Optimizable = 2,
	}

	public sealed class BindingImplAttribute : Attribute
	{
		public BindingImplAttribute (BindingImplOptions options) { }
	}

	public sealed class BlockProxyAttribute : Attribute
	{
		public BlockProxyAttribute (Type type) { }
	}

	public sealed class DelegateProxyAttribute : Attribute
	{
		public DelegateProxyAttribute (Type delegateType) { }
	}

	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute (Type t) { }
	}

	[AttributeUsage (AttributeTargets.Delegate)]
	public sealed class MonoNativeFunctionWrapperAttribute : Attribute { }

	public sealed class DesignatedInitializerAttribute : Attribute { }
	public sealed class NativeAttribute : Attribute { }

	// Attributes that only the binding definitions (the btouch inputs) carry.
	public sealed class BaseTypeAttribute : Attribute
	{
		public BaseTypeAttribute (Type t) { }
		public string Name { get; set; }
	}

	public sealed class BindAttribute : Attribute
	{
		public BindAttribute (string selector) { }
	}

	public sealed class WrapAttribute : Attribute
	{
		public WrapAttribute (string methodname) { }
	}

	public sealed class AbstractAttribute : Attribute { }
	public sealed class BlockCallbackAttribute : Attribute { }
	public sealed class DisableDefaultCtorAttribute : Attribute { }
	public sealed class NullAllowedAttribute : Attribute { }
	public sealed class StaticAttribute : Attribute { }
	public sealed class ThreadSafeAttribute : Attribute { }
}
