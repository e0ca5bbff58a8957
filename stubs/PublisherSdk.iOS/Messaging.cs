// Stand-in for the message-send entry points that 006's generated FIRTrace calls and that the binding's
// Messaging class in the tree lacks: declared like the others, they would only fail if called.
using System;
using System.Runtime.InteropServices;
using ObjCRuntime;

namespace ApiDefinition
{
	static partial class Messaging
	{
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_Int64 (IntPtr receiver, IntPtr selector, NativeHandle arg1, long arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_Int64 (IntPtr receiver, IntPtr selector, NativeHandle arg1, long arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_Int64_NativeHandle (IntPtr receiver, IntPtr selector, long arg1, NativeHandle arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_Int64_NativeHandle (IntPtr receiver, IntPtr selector, long arg1, NativeHandle arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern long Int64_objc_msgSend_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern long Int64_objc_msgSendSuper_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1);
	}
}
