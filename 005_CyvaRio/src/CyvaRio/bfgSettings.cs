/*
 * Exposes a native settings store to managed code as static methods that read, write and probe
 * stored values by string key and by an integer storage type. Every static call is sent to the
 * native class object through class_ptr, so no instance is needed; the constructors only create or
 * wrap instances. Each key becomes a native string that exists just for its call and is released
 * after the send returns. Native results come back as managed objects or strings. The Get
 * overloads differ only in which of default value, expected class, storage type and error output
 * they pass along.
 */
using System;
using System.ComponentModel;
using ApiDefinition;
using Foundation;
using ObjCRuntime;

using CoreFoundation;

namespace CyvaRio {
	[Register ("bfgSettings", true)]
	public unsafe class bfgSettings : NSObject {

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("bfgSettings");

		public override NativeHandle ClassHandle => class_ptr;

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public bfgSettings () : base (NSObjectFlag.Empty)
		{
			// This is true only when the runtime type lives in this assembly. A subclass from
			// another assembly gets false, so its init goes to the superclass implementation
			// through objc_msgSendSuper instead of to its own override.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		protected bfgSettings (NSObjectFlag t) : base (t)
		{
			// Same assembly check as above, for subclasses that send their own initializer. No
			// native object is created here.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		protected internal bfgSettings (NativeHandle handle) : base (handle)
		{
			// Wraps an existing native instance; the assembly check still sets the binding mode.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static bool Write {
			[Export ("write")]
			get {
				const string __selector = "write";
				// The native method returns a BOOL byte, and any nonzero value reads as true.
				return Messaging.bool_objc_msgSend (class_ptr, Selector.GetHandle (__selector)) != 0;
			}
		}

		[Export ("writeStorageType:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static bool WriteStorageType (int storageType)
		{
			const string __selector = "writeStorageType:";
			// storageType is passed through unchanged as a native int. What each value selects is
			// decided by the native class.
			return Messaging.bool_objc_msgSend_int (class_ptr, Selector.GetHandle (__selector), storageType) != 0;
		}

		[Export ("isPersistable:storageType:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe bool IsPersistable (NSObject value, int storageType)
		{
			// The value's handle is taken first and sent together with the storage type; the
			// answer comes back as a BOOL byte compared with zero.
			var __handle0 = value.GetHandle ();
			const string __selector = "isPersistable:storageType:";
			return Messaging.bool_objc_msgSend_NativeHandle_int (class_ptr, Selector.GetHandle (__selector), __handle0, storageType) != 0;
		}

		[Export ("canUseStorageType:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static bool CanUseStorageType (int storageType)
		{
			const string __selector = "canUseStorageType:";
			return Messaging.bool_objc_msgSend_int (class_ptr, Selector.GetHandle (__selector), storageType) != 0;
		}

		[Export ("get:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe NSObject Get (string key)
		{
			// The null check runs before any native string is made, so a null key throws
			// ArgumentNullException and leaves nothing to release.
			if (key == null)
				throw new ArgumentNullException ("key");
			// This method owns the native string created here. ReleaseNative below balances it
			// once the result has been wrapped.
			var __key = CFString.CreateNative (key);
			const string __selector = "get:";
			// Runtime.GetNSObject turns the returned handle into a managed object, giving null
			// when the native side returns nil.
			var __ret = Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle (__selector), __key));
			CFString.ReleaseNative (__key);
			return __ret;
		}

		[Export ("get:withDefault:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe NSObject Get (string key, NSObject defaultValue)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			// The default object's handle is read before the key string exists and is handed over
			// as is. Whatever comes back is wrapped the same way as in the plain lookup.
			var __handle0 = defaultValue.GetHandle ();
			var __key = CFString.CreateNative (key);
			const string __selector = "get:withDefault:";
			var __ret = Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle (__selector), __key, __handle0));
			CFString.ReleaseNative (__key);
			return __ret;
		}

		[Export ("get:storageType:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe NSObject Get (string key, int storageType)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			var __key = CFString.CreateNative (key);
			const string __selector = "get:storageType:";
			var __ret = Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend_NativeHandle_int (class_ptr, Selector.GetHandle (__selector), __key, storageType));
			CFString.ReleaseNative (__key);
			return __ret;
		}

		[Export ("get:withDefault:storageType:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe NSObject Get (string key, NSObject defaultValue, int storageType)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			var __handle1 = defaultValue.GetHandle ();
			var __key = CFString.CreateNative (key);
			const string __selector = "get:withDefault:storageType:";
			var __ret = Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle_int (class_ptr, Selector.GetHandle (__selector), __key, __handle1, storageType));
			CFString.ReleaseNative (__key);
			return __ret;
		}

		[Export ("get:ofType:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe NSObject Get (string key, Class type)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			// Throws ArgumentNullException named type when type is null. The handle it returns is
			// discarded and read again from type.Handle below.
			type.GetNonNullHandle ("type");
			var __key = CFString.CreateNative (key);
			var __handle1 = type.Handle;
			const string __selector = "get:ofType:";
			var __ret = Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle (__selector), __key, __handle1));
			CFString.ReleaseNative (__key);
			return __ret;
		}

		[Export ("get:ofType:withDefault:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe NSObject Get (string key, Class type, NSObject defaultValue)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			type.GetNonNullHandle ("type");
			var __handle2 = defaultValue.GetHandle ();
			var __key = CFString.CreateNative (key);
			var __handle1 = type.Handle;
			const string __selector = "get:ofType:withDefault:";
			// Arguments go in selector order: key, class, then default. The messaging helper's
			// name spells out that signature, and any mismatch would put values in the wrong
			// slots.
			var __ret = Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle (__selector), __key, __handle1, __handle2));
			CFString.ReleaseNative (__key);
			return __ret;
		}

		[Export ("get:ofType:withDefault:storageType:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe NSObject Get (string key, Class type, NSObject defaultValue, int storageType)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			type.GetNonNullHandle ("type");
			var __handle2 = defaultValue.GetHandle ();
			var __key = CFString.CreateNative (key);
			var __handle1 = type.Handle;
			const string __selector = "get:ofType:withDefault:storageType:";
			var __ret = Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_int (class_ptr, Selector.GetHandle (__selector), __key, __handle1, __handle2, storageType));
			CFString.ReleaseNative (__key);
			return __ret;
		}

		[Export ("get:ofType:storageType:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe NSObject Get (string key, Class type, int storageType)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			type.GetNonNullHandle ("type");
			var __key = CFString.CreateNative (key);
			var __handle1 = type.Handle;
			const string __selector = "get:ofType:storageType:";
			var __ret = Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle_int (class_ptr, Selector.GetHandle (__selector), __key, __handle1, storageType));
			CFString.ReleaseNative (__key);
			return __ret;
		}

		[Export ("get:ofType:withDefault:storageType:error:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe NSObject Get (string key, Class type, NSObject defaultValue, int storageType, out NSError error)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			type.GetNonNullHandle ("type");
			var __handle2 = defaultValue.GetHandle ();
			// The error slot starts at zero and its address is passed, so the native method can
			// write an NSError into it. If nothing is written, error comes back null.
			NativeHandle __error1 = NativeHandle.Zero;
			var __key = CFString.CreateNative (key);
			var __handle1 = type.Handle;
			const string __selector = "get:ofType:withDefault:storageType:error:";
			var __ret = Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_int_ref_NativeHandle (class_ptr, Selector.GetHandle (__selector), __key, __handle1, __handle2, storageType, &__error1));
			CFString.ReleaseNative (__key);
			// error is read from the slot only after the send returns. A non-null error can come
			// back alongside a non-null result, and this method does not choose between them.
			error = Runtime.GetNSObject<NSError> (__error1);
			return __ret;
		}

		[Export ("set:value:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void Set (string key, NSObject value)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			// Set returns nothing. The value handle and key string are passed, and the key is
			// released once the send returns.
			var __handle1 = value.GetHandle ();
			var __key = CFString.CreateNative (key);
			const string __selector = "set:value:";
			Messaging.void_objc_msgSend_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle (__selector), __key, __handle1);
			CFString.ReleaseNative (__key);
		}

		[Export ("set:value:storageType:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void Set (string key, NSObject value, int storageType)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			var __handle1 = value.GetHandle ();
			var __key = CFString.CreateNative (key);
			const string __selector = "set:value:storageType:";
			Messaging.void_objc_msgSend_NativeHandle_NativeHandle_int (class_ptr, Selector.GetHandle (__selector), __key, __handle1, storageType);
			CFString.ReleaseNative (__key);
		}

		[Export ("filePathforDiskMappedResource:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe string FilePathforDiskMappedResource (string key)
		{
			if (key == null)
				throw new ArgumentNullException ("key");
			// The key string's lifetime is the same as in Get: it is created, sent and then
			// released.
			var __key = CFString.CreateNative (key);
			const string __selector = "filePathforDiskMappedResource:";
			// CFString.FromHandle builds a managed string from the returned native string, and a
			// nil return gives null. Only the key is released afterwards; the returned handle is
			// not.
			var __ret = CFString.FromHandle (Messaging.NativeHandle_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle (__selector), __key));
			CFString.ReleaseNative (__key);
			return __ret;
		}
	}
}
