/*
 * Declares binding definitions from which the .NET iOS binding generator produces C# types for a
 * native library's error, token-invalidation and progress protocols and its login scene and object
 * classes. Each Export attribute maps a member to its Objective-C selector. Block-typed parameters
 * and properties pass through the trampoline types named in BlockProxy or DelegateProxy, which
 * convert between native blocks and managed delegates. Members marked Abstract are required of
 * every implementer of their protocol.
 */
using ObjCRuntime;
using UIKit;
using Foundation;
using CoreFoundation;
using CoreGraphics;

namespace CyvaRio {
	/// <summary>
	/// Left empty because the generator fills in this protocol interface; use it to accept any
	/// implementer of the protocol, not only subclasses of the model class.
	/// </summary>
	interface IRaveErrorDelegate {}
	// @protocol RaveErrorDelegate <NSObject>
	[Protocol]
	[BaseType (typeof (NSObject), Name="ApiDefinition__CyvaRio_RaveErrorDelegate")]
	[Model]
	interface RaveErrorDelegate {
		// @required -(void)showError:(NSError *)error;
		[Abstract]
		[Export ("showError:")]
		void ShowError (NSError error);
		
		// @required -(void)showMessages:(NSArray *)messages;
		[Abstract]
		[Export ("showMessages:")]
		void ShowMessages (NSObject[] messages);
		
		// @required -(void)showStyledMessage:(NSString *)message withCallback:(NSDispatchHandlerT)callback;
		[Abstract]
		[Export ("showStyledMessage:withCallback:")]
		void ShowStyledMessage (string message, [BlockProxy (typeof (Trampolines.NIDNSDispatchHandlerT))] NSDispatchHandlerT callback);
		
		// @required -(void)showConfirmationMessage:(NSString *)message withCallback:(RaveConfirmationCallback)callback;
		[Abstract]
		[Export ("showConfirmationMessage:withCallback:")]
		void ShowConfirmationMessage (string message, [BlockProxy (typeof (Trampolines.NIDRaveConfirmationCallback))] RaveConfirmationCallback callback);
		
		// @required -(void)showConfirmationMessage:(NSString *)message buttonTitles:(NSArray *)buttonTitles callback:(RaveConfirmationCallback)callback;
		[Abstract]
		[Export ("showConfirmationMessage:buttonTitles:callback:")]
		void ShowConfirmationMessage (string message, NSObject[] buttonTitles, [BlockProxy (typeof (Trampolines.NIDRaveConfirmationCallback))] RaveConfirmationCallback callback);
		
	}
	
	/// <summary>
	/// Its one member is required, so a subclass of the model class must override TokenInvalidated.
	/// The resolution callback arrives as a native block wrapped in a managed delegate.
	/// </summary>
	interface IRaveInvalidTokenPolicy {}
	// @protocol RaveInvalidTokenPolicy <NSObject>
	[Protocol]
	[BaseType (typeof (NSObject), Name="ApiDefinition__CyvaRio_RaveInvalidTokenPolicy")]
	[Model]
	interface RaveInvalidTokenPolicy {
		// @required -(void)tokenInvalidated:(RaveInvalidTokenResolutionCallback)resolutionCallback;
		[Abstract]
		[Export ("tokenInvalidated:")]
		void TokenInvalidated ([BlockProxy (typeof (Trampolines.NIDRaveInvalidTokenResolutionCallback))] RaveInvalidTokenResolutionCallback resolutionCallback);
		
	}
	
	// @interface RaveLoginScene : RaveScene
	[BaseType (typeof (RaveScene))]
	interface RaveLoginScene {
		/// <summary>
		/// Static factory bound to the class method scene, so the instance is created in native
		/// code rather than through a managed constructor.
		/// </summary>
		[Static, Export ("scene")]
		RaveLoginScene Scene ();
		
		/// <summary>
		/// The NativeHandle return type marks a constructor binding, which the generator turns into
		/// a public C# constructor.
		/// </summary>
		[Export ("init")]
		NativeHandle Constructor ();
		
		/// <summary>
		/// Marking initWithCoder as designated means subclasses must chain to it when created from
		/// an archived coder.
		/// </summary>
		[DesignatedInitializer]
		[Export ("initWithCoder:")]
		NativeHandle Constructor (NSCoder coder);
		
		[Static, Export ("sceneWithContentsOfFile:")]
		RaveLoginScene SceneWithContentsOfFile (string aFileName);
		
		/// <summary>
		/// The getter wraps the stored native block as a managed delegate, and the setter wraps a
		/// managed delegate as a block, so the callback crosses the boundary in both directions.
		/// </summary>
		[Export ("signUpCallback")]
		RaveSignUpCallback signUpCallback { [return: DelegateProxy (typeof (Trampolines.SDRaveSignUpCallback))] get; [param: BlockProxy (typeof (Trampolines.NIDRaveSignUpCallback))] set; }
	}
	
	/// <summary>
	/// Marker protocol with no members; conforming only requires NSObject.
	/// </summary>
	interface IRaveObject {}
	// @protocol RaveObject <NSObject>
	[Protocol]
	[BaseType (typeof (NSObject), Name="ApiDefinition__CyvaRio_RaveObject")]
	[Model]
	interface RaveObject {
	}

	// @interface RavePGObject : NSObject
	[BaseType (typeof (NSObject))]
	interface RavePGObject {
		[Export ("init")]
		NativeHandle Constructor ();
		
		/// <summary>
		/// Retain semantics mean the native setter keeps a strong reference to the assigned string.
		/// </summary>
		[Export ("id", ArgumentSemantic.Retain)]
		string Id { get; set; }
	
		/// <summary>
		/// Typed as a mutable array, so callers can add or remove children in place without
		/// assigning a new array.
		/// </summary>
		[Export ("children", ArgumentSemantic.Retain)]
		NSMutableArray Children { get; set; }
	}
	
	/// <summary>
	/// Declared without Model or a BaseType, so no subclassable model class is generated;
	/// implementers supply every Abstract member, including the read-only IsShowing.
	/// </summary>
	interface IRaveProgressDelegate {}
	// @protocol RaveProgressDelegate <NSObject>
	[Protocol (Name="ApiDefinition__CyvaRio_RaveProgressDelegate")]
	interface RaveProgressDelegate {
		// @required -(void)showWithMessage:(NSString *)message andCancelCallback:(NSDispatchHandlerT)callback;
		[Abstract]
		[Export ("showWithMessage:andCancelCallback:")]
		void ShowWithMessage (string message, [BlockProxy (typeof (Trampolines.NIDNSDispatchHandlerT))] NSDispatchHandlerT callback);
		
		// @required -(void)showInView:(UIView *)view withMessage:(NSString *)message andCancelCallback:(NSDispatchHandlerT)callback;
		[Abstract]
		[Export ("showInView:withMessage:andCancelCallback:")]
		void ShowInView (UIView view, string message, [BlockProxy (typeof (Trampolines.NIDNSDispatchHandlerT))] NSDispatchHandlerT callback);
		
		// @required -(void)dismiss;
		[Abstract]
		[Export ("dismiss")]
		void Dismiss ();
		
		// @property (readonly) BOOL isShowing;
		[Abstract]
		[Export ("isShowing")]
		bool IsShowing { get; }
	}
}
