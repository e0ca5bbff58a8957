/*
 * Declares typed P/Invoke prototypes for the Objective-C runtime's two message-send functions, so
 * managed code can call selectors on native objects directly. Each extern points at either
 * objc_msgSend or objc_msgSendSuper in the library named by LIBOBJC_DYLIB. The method name spells
 * the return type, then the entry point, then the argument types in order. A caller passes a
 * receiver, a selector handle, then arguments that must match the selector's native signature,
 * because the runtime forwards them unchecked to the method implementation. Every objc_msgSend
 * binding is followed by an objc_msgSendSuper twin with the same parameter list.
 */
namespace ApiDefinition {
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using Foundation;
	using CoreGraphics;
	using ObjCRuntime;
	using UIKit;
	using nfloat = System.Runtime.InteropServices.NFloat;

	internal static partial class Messaging {
		/// <summary>
		/// Absolute path of the Objective-C runtime library; every DllImport in the class names
		/// this constant, so editing it retargets all of the bindings at once.
		/// </summary>
		internal const String LIBOBJC_DYLIB = "/usr/lib/libobjc.dylib";
		/// <summary>
		/// The EntryPoint fixes the C symbol while the C# name varies, which is how one native
		/// function gets many typed prototypes. This one suits a selector taking no arguments and
		/// returning a pointer; using it for a method with another shape reads whatever the native
		/// side leaves in the return register.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend (IntPtr receiever, IntPtr selector);

		/// <summary>
		/// Unlike objc_msgSend, the first argument of objc_msgSendSuper is the address of an
		/// objc_super record that holds the receiver and the class where method lookup starts.
		/// Passing an object handle here would make the runtime read that object's memory as such a
		/// record.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper (IntPtr receiever, IntPtr selector);

		/// <summary>
		/// One pointer-sized argument follows the selector, passed as an IntPtr so a raw pointer or
		/// a pointer-sized integer travels unchanged into the method's first parameter.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_IntPtr (IntPtr receiever, IntPtr selector, IntPtr arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_IntPtr (IntPtr receiever, IntPtr selector, IntPtr arg1);

		/// <summary>
		/// For selectors whose method returns nothing; any value left in the native return register
		/// is discarded because the prototype declares void.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend (IntPtr receiver, IntPtr selector);

		/// <summary>
		/// The objc_super record whose address is passed as receiver must stay valid until this
		/// call returns; a stack local satisfies that.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper (IntPtr receiver, IntPtr selector);

		/// <summary>
		/// NativeHandle wraps a single native pointer, so it is passed exactly like an IntPtr; a
		/// default NativeHandle is a zero pointer, which the method receives as nil.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1);

		/// <summary>
		/// Arguments map by position: calling it with (obj, sel, a, b) delivers a as the method's
		/// first parameter and b as its second, so swapping them still compiles but changes the
		/// call.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2);

		/// <summary>
		/// The int is a 32-bit C int. A selector whose parameter is NSInteger needs a pointer-sized
		/// binding instead, since the callee reads the full 64-bit register.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_int_NativeHandle (IntPtr receiver, IntPtr selector, int arg1, NativeHandle arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_int_NativeHandle (IntPtr receiver, IntPtr selector, int arg1, NativeHandle arg2);

		/// <summary>
		/// Objective-C BOOL is one byte, so the flag is declared as byte rather than C# bool, whose
		/// default P/Invoke marshaling is a four-byte value; pass 1 for YES and 0 for NO.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_bool_NativeHandle (IntPtr receiver, IntPtr selector, byte arg1, NativeHandle arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_bool_NativeHandle (IntPtr receiver, IntPtr selector, byte arg1, NativeHandle arg2);

		/// <summary>
		/// The float travels in a floating-point register and the handle in an integer register, so
		/// both types must match the native method exactly. A CGFloat parameter needs the nfloat
		/// bindings instead, because CGFloat is a double on 64-bit platforms.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_float_NativeHandle (IntPtr receiver, IntPtr selector, float arg1, NativeHandle arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_float_NativeHandle (IntPtr receiver, IntPtr selector, float arg1, NativeHandle arg2);

		/// <summary>
		/// The result comes back as a NativeHandle; a zero handle means the method returned nil,
		/// which a caller has to handle before wrapping it.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend (IntPtr receiver, IntPtr selector);

		/// <summary>
		/// Lookup begins at the class stored in the objc_super record. Storing the receiver's own
		/// class there would dispatch back into its own override instead of the parent's.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper (IntPtr receiver, IntPtr selector);

		/// <summary>
		/// The BOOL result arrives as a byte; test it with != 0 rather than == 1, since C treats
		/// any nonzero byte as true.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern byte bool_objc_msgSend (IntPtr receiver, IntPtr selector);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern byte bool_objc_msgSendSuper (IntPtr receiver, IntPtr selector);

		/// <summary>
		/// Whether the caller owns the returned object follows the Objective-C naming rules of the
		/// selector being sent, not this binding, so release duties depend on the selector.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1);

		/// <summary>
		/// Messaging a zero receiver makes the runtime return zero without calling any method, so a
		/// zero result can mean either a nil receiver or a nil return.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2);

		/// <summary>
		/// Single-flag setter shape; pass (byte)(flag ? 1 : 0) so true and false arrive as the
		/// one-byte values the native side expects.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_bool (IntPtr receiver, IntPtr selector, byte arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_bool (IntPtr receiver, IntPtr selector, byte arg1);

		/// <summary>
		/// On arm64 the receiver, the selector and up to six further integer or pointer arguments
		/// fit in the eight general argument registers x0 to x7, so all five handles here travel in
		/// registers.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5);

		/// <summary>
		/// Three object arguments and no result, for example (obj, sel, a, b, c) puts a, b and c in
		/// the method's three parameters in that order.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3);

		/// <summary>
		/// Four object arguments and no result; with receiver and selector that is six register
		/// values on arm64, still within the eight available.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4);

		/// <summary>
		/// Returns a BOOL byte for a selector taking one object; a zero receiver makes the result
		/// 0, which cannot be told apart from NO.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern byte bool_objc_msgSend_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern byte bool_objc_msgSendSuper_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1);

		/// <summary>
		/// The second argument is a raw IntPtr. If it is the address of managed memory, that memory
		/// must stay pinned for the whole call, since the native side holds only the number.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle_IntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, IntPtr arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle_IntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, IntPtr arg2);

		/// <summary>
		/// A pointer-sized value comes first, then two objects; the IntPtr and both handles all use
		/// integer registers in the order declared.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_IntPtr_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, IntPtr arg1, NativeHandle arg2, NativeHandle arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_IntPtr_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, IntPtr arg1, NativeHandle arg2, NativeHandle arg3);

		/// <summary>
		/// Returns a handle from a selector that takes a single pointer-sized value, such as an
		/// index or a raw pointer.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1);

		/// <summary>
		/// Returns a BOOL byte for a selector taking three objects; convert the byte with != 0 on
		/// the managed side.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern byte bool_objc_msgSend_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern byte bool_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3);

		/// <summary>
		/// The IntPtr sits between two handles; all three use integer registers, so the middle
		/// value lands in the method's second parameter.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_IntPtr_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, IntPtr arg2, NativeHandle arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_IntPtr_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, IntPtr arg2, NativeHandle arg3);

		/// <summary>
		/// Returns a plain IntPtr rather than a NativeHandle; both are pointer-sized, so the choice
		/// only changes how the caller treats the value afterwards.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2);

		/// <summary>
		/// Returns a BOOL byte for a selector taking two objects, passed in declaration order.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern byte bool_objc_msgSend_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern byte bool_objc_msgSendSuper_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2);

		/// <summary>
		/// arg2 is the address of a NativeHandle the native method may write through, an
		/// out-parameter. Take it from a local with &amp;local so the address cannot move, and read
		/// the local only after the call returns; whether a null pointer is accepted depends on the
		/// method.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public unsafe static extern byte bool_objc_msgSend_NativeHandle_ref_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle* arg2);

		/// <summary>
		/// The same out-pointer rule holds through the objc_super path: the pointed-to slot and the
		/// super record both have to live until the call returns.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public unsafe static extern byte bool_objc_msgSendSuper_NativeHandle_ref_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle* arg2);

		/// <summary>
		/// The double goes in the first floating-point register even though it is the fourth
		/// argument. On arm64, (obj, sel, a, b, p, 0.5) puts obj, sel, a, b and p in x0 to x4 and
		/// 0.5 in d0.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_NativeHandle_IntPtr_Double (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, IntPtr arg3, double arg4);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_NativeHandle_IntPtr_Double (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, IntPtr arg3, double arg4);

		/// <summary>
		/// Returns a pointer-sized unsigned value, the width of NSUInteger; an unchecked cast to
		/// int on the managed side keeps only the low 32 bits.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern UIntPtr UIntPtr_objc_msgSend (IntPtr receiver, IntPtr selector);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern UIntPtr UIntPtr_objc_msgSendSuper (IntPtr receiver, IntPtr selector);

		/// <summary>
		/// Returns a 32-bit float from the floating-point return register. A method returning
		/// double or CGFloat must use the double or nfloat binding, or the register bits are
		/// misread.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern float float_objc_msgSend (IntPtr receiver, IntPtr selector);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern float float_objc_msgSendSuper (IntPtr receiver, IntPtr selector);

		/// <summary>
		/// Sends one 32-bit float argument; it occupies a floating-point register, so the method
		/// must declare a float parameter, not CGFloat or double.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_float (IntPtr receiver, IntPtr selector, float arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_float (IntPtr receiver, IntPtr selector, float arg1);

		/// <summary>
		/// Seven arguments follow the selector. With receiver and selector that makes nine
		/// integer-class values on arm64, so arg7 spills onto the stack, and the prototype must
		/// list every argument in order for that layout to match.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern byte bool_objc_msgSend_NativeHandle_IntPtr_IntPtr_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, IntPtr arg2, IntPtr arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern byte bool_objc_msgSendSuper_NativeHandle_IntPtr_IntPtr_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, IntPtr arg2, IntPtr arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7);

		/// <summary>
		/// Five objects in, one object out; all seven values including receiver and selector fit in
		/// arm64 argument registers.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5);

		/// <summary>
		/// Six objects plus receiver and selector exactly fill the eight arm64 argument registers;
		/// adding a seventh would start using the stack.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6);

		/// <summary>
		/// The flag follows a pointer-sized value. As a byte it still occupies a register, and the
		/// native side reads only its low byte.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_IntPtr_bool (IntPtr receiver, IntPtr selector, IntPtr arg1, byte arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_IntPtr_bool (IntPtr receiver, IntPtr selector, IntPtr arg1, byte arg2);

		/// <summary>
		/// Takes a BOOL and returns a BOOL, both as bytes; pass 0 or 1 in and compare the result
		/// against 0.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern byte bool_objc_msgSend_bool (IntPtr receiver, IntPtr selector, byte arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern byte bool_objc_msgSendSuper_bool (IntPtr receiver, IntPtr selector, byte arg1);

		/// <summary>
		/// The only argument is an out-pointer. The method may leave the slot untouched, so set the
		/// local to a zero handle before taking its address in order to tell an unwritten slot from
		/// a written one.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public unsafe static extern byte bool_objc_msgSend_ref_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle* arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public unsafe static extern byte bool_objc_msgSendSuper_ref_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle* arg1);

		/// <summary>
		/// Sends one raw pointer-sized value and discards any result.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1);

		/// <summary>
		/// One object followed by a BOOL byte; the flag becomes the method's second parameter.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_bool (IntPtr receiver, IntPtr selector, NativeHandle arg1, byte arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_bool (IntPtr receiver, IntPtr selector, NativeHandle arg1, byte arg2);

		/// <summary>
		/// Sends a pointer-sized unsigned value; in unchecked code (nuint)(-1) becomes
		/// 0xFFFFFFFFFFFFFFFF on a 64-bit platform, so negative inputs wrap rather than fail.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_UIntPtr (IntPtr receiver, IntPtr selector, UIntPtr arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_UIntPtr (IntPtr receiver, IntPtr selector, UIntPtr arg1);

		/// <summary>
		/// Takes a 32-bit int and returns a BOOL byte.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern byte bool_objc_msgSend_int (IntPtr receiver, IntPtr selector, int arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern byte bool_objc_msgSendSuper_int (IntPtr receiver, IntPtr selector, int arg1);

		/// <summary>
		/// Two objects then a 32-bit int, for example (obj, sel, a, b, 3) passes 3 as the method's
		/// third parameter.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_NativeHandle_int (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, int arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_NativeHandle_int (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, int arg3);

		/// <summary>
		/// One object and a 32-bit int in, an object handle out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle_int (IntPtr receiver, IntPtr selector, NativeHandle arg1, int arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle_int (IntPtr receiver, IntPtr selector, NativeHandle arg1, int arg2);

		/// <summary>
		/// Two objects and a 32-bit int in, an object handle out; the int must stay last to match
		/// the native parameter order.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle_NativeHandle_int (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, int arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle_NativeHandle_int (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, int arg3);

		/// <summary>
		/// One object and a 32-bit int in, a BOOL byte out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern byte bool_objc_msgSend_NativeHandle_int (IntPtr receiver, IntPtr selector, NativeHandle arg1, int arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern byte bool_objc_msgSendSuper_NativeHandle_int (IntPtr receiver, IntPtr selector, NativeHandle arg1, int arg2);

		/// <summary>
		/// Three objects in, one object handle out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3);

		/// <summary>
		/// Three objects and a trailing 32-bit int in, one object handle out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_int (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, int arg4);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_int (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, int arg4);

		/// <summary>
		/// Three objects and an int, then an out-pointer last. The returned handle and the value
		/// written through arg5 are separate results, so both have to be read after the call.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public unsafe static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_int_ref_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, int arg4, NativeHandle* arg5);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public unsafe static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_int_ref_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, int arg4, NativeHandle* arg5);

		/// <summary>
		/// One object in, one object returned, plus an out-pointer for a second result; the
		/// pointed-to local must be addressable and fixed for the call.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public unsafe static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle_ref_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle* arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public unsafe static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle_ref_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle* arg2);

		/// <summary>
		/// One object followed by two raw pointer-sized values, all in integer registers in
		/// declared order.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, IntPtr arg2, IntPtr arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, IntPtr arg2, IntPtr arg3);

		/// <summary>
		/// Nine handles plus receiver and selector make eleven pointer-sized values; on arm64 the
		/// last three, arg7 to arg9, go on the stack in the order declared here.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7, NativeHandle arg8, NativeHandle arg9);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7, NativeHandle arg8, NativeHandle arg9);

		/// <summary>
		/// Ten handles: on arm64 arg7 through arg10 are passed on the stack, so their declared
		/// order fixes which native parameter each fills.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7, NativeHandle arg8, NativeHandle arg9, NativeHandle arg10);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7, NativeHandle arg8, NativeHandle arg9, NativeHandle arg10);

		/// <summary>
		/// One object followed by a double; on arm64 the handle uses x2 and the double uses d0.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_Double (IntPtr receiver, IntPtr selector, NativeHandle arg1, double arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_Double (IntPtr receiver, IntPtr selector, NativeHandle arg1, double arg2);

		/// <summary>
		/// The double sits between two handles but uses a floating-point register. On arm64, (obj,
		/// sel, a, 2.0, b) uses x2 for a, d0 for 2.0 and x3 for b.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_Double_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, double arg2, NativeHandle arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_Double_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, double arg2, NativeHandle arg3);

		/// <summary>
		/// A leading double then an object: the double takes d0 and the handle takes x2 on arm64,
		/// so the object is still the first integer-class argument.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_Double_NativeHandle (IntPtr receiver, IntPtr selector, double arg1, NativeHandle arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_Double_NativeHandle (IntPtr receiver, IntPtr selector, double arg1, NativeHandle arg2);

		/// <summary>
		/// One double then two objects; the handles fill x2 and x3 on arm64 while the double goes
		/// in d0.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_Double_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, double arg1, NativeHandle arg2, NativeHandle arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_Double_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, double arg1, NativeHandle arg2, NativeHandle arg3);

		/// <summary>
		/// One double then three objects; the handles fill x2 to x4 on arm64 while the double goes
		/// in d0.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_Double_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, double arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_Double_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, double arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4);

		/// <summary>
		/// Thirteen arguments mixing handles, two UIntPtr values and one double. On arm64, arg1 to
		/// arg6 fill x2 to x7, the double arg8 takes d0, and arg7 then arg9 to arg13 go on the
		/// stack, so one misplaced type shifts every later argument.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_UIntPtr_UIntPtr_NativeHandle_NativeHandle_NativeHandle_NativeHandle_Double_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, UIntPtr arg2, UIntPtr arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7, double arg8, NativeHandle arg9, NativeHandle arg10, NativeHandle arg11, NativeHandle arg12, NativeHandle arg13);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_UIntPtr_UIntPtr_NativeHandle_NativeHandle_NativeHandle_NativeHandle_Double_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, UIntPtr arg2, UIntPtr arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7, double arg8, NativeHandle arg9, NativeHandle arg10, NativeHandle arg11, NativeHandle arg12, NativeHandle arg13);

		/// <summary>
		/// Ten object arguments and no result; on arm64 arg7 to arg10 are passed on the stack.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7, NativeHandle arg8, NativeHandle arg9, NativeHandle arg10);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7, NativeHandle arg8, NativeHandle arg9, NativeHandle arg10);

		/// <summary>
		/// The sole argument is an out-pointer and the result is a raw IntPtr; the written slot and
		/// the returned value are separate results.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public unsafe static extern IntPtr IntPtr_objc_msgSend_ref_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle* arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public unsafe static extern IntPtr IntPtr_objc_msgSendSuper_ref_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle* arg1);

		/// <summary>
		/// One object in, a raw IntPtr out, plus an out-pointer for a second result written during
		/// the call.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public unsafe static extern IntPtr IntPtr_objc_msgSend_NativeHandle_ref_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle* arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public unsafe static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_ref_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle* arg2);

		/// <summary>
		/// One object in, a raw IntPtr out; use the NativeHandle-returning variant when the result
		/// is to be treated as an object handle.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1);

		/// <summary>
		/// Four objects in, a BOOL byte out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern byte bool_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern byte bool_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4);

		/// <summary>
		/// An object, a pointer-sized unsigned value, then three objects, all in integer registers
		/// in that order.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_UIntPtr_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, UIntPtr arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_UIntPtr_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, UIntPtr arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5);

		/// <summary>
		/// An object, a pointer-sized unsigned value, then another object; the UIntPtr becomes the
		/// method's second parameter.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_UIntPtr_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, UIntPtr arg2, NativeHandle arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_UIntPtr_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, UIntPtr arg2, NativeHandle arg3);

		/// <summary>
		/// Three objects in, a raw IntPtr out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3);

		/// <summary>
		/// Five objects in, a raw IntPtr out; together with receiver and selector these are seven
		/// register values on arm64.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5);

		/// <summary>
		/// Returns a 64-bit double, for selectors declared to return double, such as one returning
		/// NSTimeInterval, which is a double; on arm64 the value is read from d0.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern double Double_objc_msgSend (IntPtr receiver, IntPtr selector);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern double Double_objc_msgSendSuper (IntPtr receiver, IntPtr selector);

		/// <summary>
		/// Sends one 64-bit double in the first floating-point register.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_Double (IntPtr receiver, IntPtr selector, double arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_Double (IntPtr receiver, IntPtr selector, double arg1);

		/// <summary>
		/// One object followed by three raw pointer-sized values, all in integer registers.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_IntPtr_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, IntPtr arg2, IntPtr arg3, IntPtr arg4);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_IntPtr_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, IntPtr arg2, IntPtr arg3, IntPtr arg4);

		/// <summary>
		/// Seven objects in, a raw IntPtr out; on arm64 arg7 is the one argument that goes on the
		/// stack.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7);

		/// <summary>
		/// Twelve handles and a trailing BOOL byte: arg7 through arg13 go on the stack on arm64, so
		/// the flag must stay declared last to match the native layout.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_bool (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7, NativeHandle arg8, NativeHandle arg9, NativeHandle arg10, NativeHandle arg11, NativeHandle arg12, byte arg13);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_bool (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7, NativeHandle arg8, NativeHandle arg9, NativeHandle arg10, NativeHandle arg11, NativeHandle arg12, byte arg13);

		/// <summary>
		/// Twelve object arguments returning a raw IntPtr; arg7 through arg12 are stack arguments
		/// on arm64.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7, NativeHandle arg8, NativeHandle arg9, NativeHandle arg10, NativeHandle arg11, NativeHandle arg12);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, NativeHandle arg3, NativeHandle arg4, NativeHandle arg5, NativeHandle arg6, NativeHandle arg7, NativeHandle arg8, NativeHandle arg9, NativeHandle arg10, NativeHandle arg11, NativeHandle arg12);

		/// <summary>
		/// CGSize is passed by value as two nfloat fields. On arm64 such a struct is a homogeneous
		/// floating-point aggregate and travels in d0 and d1, while arg1 uses x2.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_UIntPtr_CGSize (IntPtr receiver, IntPtr selector, UIntPtr arg1, CGSize arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_UIntPtr_CGSize (IntPtr receiver, IntPtr selector, UIntPtr arg1, CGSize arg2);

		/// <summary>
		/// CGRect holds four nfloat values and on arm64 goes in d0 to d3 as a floating-point
		/// aggregate, leaving arg2 in x2 right after the selector; the managed layout must match
		/// the native struct field for field.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_CGRect_NativeHandle (IntPtr receiver, IntPtr selector, CGRect arg1, NativeHandle arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_CGRect_NativeHandle (IntPtr receiver, IntPtr selector, CGRect arg1, NativeHandle arg2);

		/// <summary>
		/// nfloat is the alias declared at the top for NFloat, which is pointer width: a double on
		/// 64-bit platforms, matching CGFloat, so this is the binding for selectors returning
		/// CGFloat.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern nfloat nfloat_objc_msgSend (IntPtr receiver, IntPtr selector);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern nfloat nfloat_objc_msgSendSuper (IntPtr receiver, IntPtr selector);

		/// <summary>
		/// Sends one CGFloat-width value; on 64-bit platforms it is passed as a double in a
		/// floating-point register.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_nfloat (IntPtr receiver, IntPtr selector, nfloat arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_nfloat (IntPtr receiver, IntPtr selector, nfloat arg1);

		/// <summary>
		/// One object then two 32-bit ints; each int fills its own integer register in declared
		/// order.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_int_int (IntPtr receiver, IntPtr selector, NativeHandle arg1, int arg2, int arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_int_int (IntPtr receiver, IntPtr selector, NativeHandle arg1, int arg2, int arg3);

		/// <summary>
		/// One object and a BOOL byte in, a raw IntPtr out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_bool (IntPtr receiver, IntPtr selector, NativeHandle arg1, byte arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_bool (IntPtr receiver, IntPtr selector, NativeHandle arg1, byte arg2);

		/// <summary>
		/// An object, a pointer-sized unsigned value and another object in, a raw IntPtr out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_UIntPtr_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, UIntPtr arg2, NativeHandle arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_UIntPtr_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, UIntPtr arg2, NativeHandle arg3);

		/// <summary>
		/// One object and a pointer-sized unsigned value in, a raw IntPtr out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_UIntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, UIntPtr arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_UIntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, UIntPtr arg2);

		/// <summary>
		/// A single pointer-sized unsigned value in, a raw IntPtr out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_UIntPtr (IntPtr receiver, IntPtr selector, UIntPtr arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_UIntPtr (IntPtr receiver, IntPtr selector, UIntPtr arg1);

		/// <summary>
		/// Two objects, a BOOL byte, then two more objects; the byte keeps its position as the
		/// third native parameter.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_NativeHandle_bool_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, byte arg3, NativeHandle arg4, NativeHandle arg5);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_bool_NativeHandle_NativeHandle (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, byte arg3, NativeHandle arg4, NativeHandle arg5);

		/// <summary>
		/// One object and a BOOL byte in, a BOOL byte out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern byte bool_objc_msgSend_NativeHandle_bool (IntPtr receiver, IntPtr selector, NativeHandle arg1, byte arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern byte bool_objc_msgSendSuper_NativeHandle_bool (IntPtr receiver, IntPtr selector, NativeHandle arg1, byte arg2);

		/// <summary>
		/// Two objects and a pointer-sized unsigned value in, a raw IntPtr out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_NativeHandle_NativeHandle_UIntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, UIntPtr arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_UIntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, NativeHandle arg2, UIntPtr arg3);

		/// <summary>
		/// CGPoint's two nfloat fields go in d0 and d1 on arm64, so arg1 is in x2 and arg3 in x3
		/// even though the point sits between them.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern void void_objc_msgSend_NativeHandle_CGPoint_UIntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, CGPoint arg2, UIntPtr arg3);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_NativeHandle_CGPoint_UIntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, CGPoint arg2, UIntPtr arg3);

		/// <summary>
		/// A pointer-sized unsigned value, then an out-pointer; the BOOL byte result and the
		/// written slot are separate results.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public unsafe static extern byte bool_objc_msgSend_UIntPtr_ref_NativeHandle (IntPtr receiver, IntPtr selector, UIntPtr arg1, NativeHandle* arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public unsafe static extern byte bool_objc_msgSendSuper_UIntPtr_ref_NativeHandle (IntPtr receiver, IntPtr selector, UIntPtr arg1, NativeHandle* arg2);

		/// <summary>
		/// One object and a pointer-sized unsigned value in, an object handle out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle_UIntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, UIntPtr arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle_UIntPtr (IntPtr receiver, IntPtr selector, NativeHandle arg1, UIntPtr arg2);

		/// <summary>
		/// A single pointer-sized unsigned value in, an object handle out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_UIntPtr (IntPtr receiver, IntPtr selector, UIntPtr arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_UIntPtr (IntPtr receiver, IntPtr selector, UIntPtr arg1);

		/// <summary>
		/// One object and a BOOL byte in, an object handle out.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSend")]
		public static extern NativeHandle NativeHandle_objc_msgSend_NativeHandle_bool (IntPtr receiver, IntPtr selector, NativeHandle arg1, byte arg2);

		[DllImport (LIBOBJC_DYLIB, EntryPoint = "objc_msgSendSuper")]
		public static extern NativeHandle NativeHandle_objc_msgSendSuper_NativeHandle_bool (IntPtr receiver, IntPtr selector, NativeHandle arg1, byte arg2);

		/// <summary>
		/// Captures the assembly that contains Messaging when the class is first initialised; it is
		/// a plain internal static field, so code in the same assembly can read or replace it at
		/// any time.
		/// </summary>
		internal static Assembly this_assembly = typeof (Messaging).Assembly;
	}

}
