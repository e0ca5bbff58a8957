/*
 * Wraps a native scene view controller so managed code can create it from a file, a file plus CSS
 * files, or a content view. It can then show, push, pop or dismiss it, look up objects and views
 * by ID, style views and track a busy state. Every instance member follows one pattern.
 * IsDirectBinding, fixed in the constructor, picks whether a selector is sent straight to Handle
 * or to the native superclass through SuperHandle. Strings and arrays are turned into native
 * objects just for the call and released after it. Returned handles are wrapped back into managed
 * peers.
 */
using System;
using System.ComponentModel;

using Foundation;
using ObjCRuntime;

namespace CyvaRio {
	[Register("RaveScene", true)]
	public class RaveScene : UIKit.UIViewController, IRaveBusyDelegate {

		/// <summary>
		/// Looked up once by native class name; ClassHandle returns it so the runtime knows which
		/// native class backs this type.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("RaveScene");

		public override NativeHandle ClassHandle {
			get { return class_ptr; }
		}

		[Export("init")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public RaveScene () : base(NSObjectFlag.Empty)
		{
			// True only when the runtime type is in the same assembly as the Messaging class. For
			// a subclass declared in another assembly it is false.
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			// For the bound type, init is sent to the new object itself. A subclass instead calls
			// the superclass init so its own registered init is not re-entered.
			if (IsDirectBinding) {
				base.InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				base.InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (base.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[Export("initWithCoder:")]
		[DesignatedInitializer]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public RaveScene (NSCoder coder) : base(NSObjectFlag.Empty)
		{
			// Same dispatch choice as the parameterless constructor. A null coder fails on the
			// Handle access before any message is sent.
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				base.InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), ((NSObject) coder).Handle), "initWithCoder:");
			} else {
				base.InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_IntPtr (base.SuperHandle, Selector.GetHandle ("initWithCoder:"), ((NSObject) coder).Handle), "initWithCoder:");
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected RaveScene (NSObjectFlag t) : base(t)
		{
			// Only records the dispatch mode; the handle is set by the base constructor or by the
			// caller of this constructor.
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal RaveScene (NativeHandle handle) : base(handle)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}
		
		[Export("initWithContentsOfFile:cssFiles:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public RaveScene (string aFileName, NSObject[] aCSSFiles) : base(NSObjectFlag.Empty)
		{
			// Both arguments are checked before any native memory is allocated, so a null argument
			// throws with nothing to release.
			if (aFileName == null) {
				throw new System.ArgumentNullException ("aFileName");
			}
			if (aCSSFiles == null) {
				throw new System.ArgumentNullException ("aCSSFiles");
			}
			// Copies the managed string into a native string that this constructor owns and
			// releases after the send.
			IntPtr arg0 = CoreFoundation.CFString.CreateNative (aFileName);
			// Builds a temporary NSArray whose handle is passed to the initializer. An empty
			// managed array gives an empty NSArray.
			var arr0 = NSArray.FromNSObjects (aCSSFiles);
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				base.InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("initWithContentsOfFile:cssFiles:"), arg0, arr0.Handle), "initWithContentsOfFile:cssFiles:");
			} else {
				base.InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle (base.SuperHandle, Selector.GetHandle ("initWithContentsOfFile:cssFiles:"), arg0, arr0.Handle), "initWithContentsOfFile:cssFiles:");
			}
			// Released only after InitializeHandle returns, because the initializer reads both
			// arguments during the send.
			CoreFoundation.CFString.ReleaseNative (arg0);
			arr0.Dispose ();
		}

		[Export("dismiss")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void Dismiss ()
		{
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend (this.Handle, Selector.GetHandle ("dismiss"));
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper (base.SuperHandle, Selector.GetHandle ("dismiss"));
			}
		}

		[Export("dismiss:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void Dismiss (NSObject sender)
		{
			// GetNonNullHandle throws ArgumentNullException for a null sender instead of passing a
			// zero handle.
			NativeHandle arg0 = sender.GetNonNullHandle ("sender");
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("dismiss:"), arg0);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (base.SuperHandle, Selector.GetHandle ("dismiss:"), arg0);
			}
		}

		[Export("dismissed")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void Dismissed ()
		{
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend (this.Handle, Selector.GetHandle ("dismissed"));
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper (base.SuperHandle, Selector.GetHandle ("dismissed"));
			}
		}

		[Export("findObjectWithID:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSObject FindObjectWithID (string objectID)
		{
			if (objectID == null) {
				throw new System.ArgumentNullException ("objectID");
			}
			// The native copy of the ID lives only for the duration of the send.
			IntPtr arg0 = CoreFoundation.CFString.CreateNative (objectID);
			NSObject __ret;
			if (IsDirectBinding) {
				// Runtime.GetNSObject reuses an existing managed peer for the returned handle or
				// creates one. A zero handle yields null.
				__ret = Runtime.GetNSObject (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("findObjectWithID:"), arg0));
			} else {
				__ret = Runtime.GetNSObject (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper_NativeHandle (base.SuperHandle, Selector.GetHandle ("findObjectWithID:"), arg0));
			}
			CoreFoundation.CFString.ReleaseNative (arg0);
			return __ret;
		}

		[Export("findViewWithID:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual UIKit.UIView FindViewWithID (string viewID)
		{
			if (viewID == null) {
				throw new System.ArgumentNullException ("viewID");
			}
			IntPtr arg0 = CoreFoundation.CFString.CreateNative (viewID);
			UIKit.UIView __ret;
			if (IsDirectBinding) {
				// Same lookup as FindObjectWithID, but the peer is created as UIView, so callers
				// get a typed view or null.
				__ret = Runtime.GetNSObject<UIKit.UIView> (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("findViewWithID:"), arg0));
			} else {
				__ret = Runtime.GetNSObject<UIKit.UIView> (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper_NativeHandle (base.SuperHandle, Selector.GetHandle ("findViewWithID:"), arg0));
			}
			CoreFoundation.CFString.ReleaseNative (arg0);
			return __ret;
		}

		[Export("pop")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void Pop ()
		{
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend (this.Handle, Selector.GetHandle ("pop"));
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper (base.SuperHandle, Selector.GetHandle ("pop"));
			}
		}

		[Export("push")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void Push ()
		{
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend (this.Handle, Selector.GetHandle ("push"));
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper (base.SuperHandle, Selector.GetHandle ("push"));
			}
		}

		[Export("scene")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static RaveScene Scene ()
		{
			// Static factories send to class_ptr, the native class object, so there is no
			// direct-or-super choice. The result is wrapped as a RaveScene peer.
			return Runtime.GetNSObject<RaveScene> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, Selector.GetHandle ("scene")));
		}

		[Export("sceneWithContentView:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static RaveScene SceneWithContentView (UIKit.UIView contentView)
		{
			// A null content view throws ArgumentNullException before the class is messaged.
			NativeHandle arg0 = contentView.GetNonNullHandle ("contentView");
			return Runtime.GetNSObject<RaveScene> (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("sceneWithContentView:"), arg0));
		}

		[Export("sceneWithContentsOfFile:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static RaveScene SceneWithContentsOfFile (string aFileName)
		{
			if (aFileName == null) {
				throw new System.ArgumentNullException ("aFileName");
			}
			IntPtr arg0 = CoreFoundation.CFString.CreateNative (aFileName);
			RaveScene __ret = Runtime.GetNSObject<RaveScene> (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("sceneWithContentsOfFile:"), arg0));
			// Releasing after wrapping is safe because the returned scene does not depend on the
			// managed string copy.
			CoreFoundation.CFString.ReleaseNative (arg0);
			return __ret;
		}

		[Export("sceneWithContentsOfFile:cssFiles:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static RaveScene SceneWithContentsOfFile (string aFileName, NSObject[] aCSSFiles)
		{
			if (aFileName == null) {
				throw new System.ArgumentNullException ("aFileName");
			}
			if (aCSSFiles == null) {
				throw new System.ArgumentNullException ("aCSSFiles");
			}
			IntPtr arg0 = CoreFoundation.CFString.CreateNative (aFileName);
			var arr0 = NSArray.FromNSObjects (aCSSFiles);
			// Both temporary native arguments are released only after the returned handle has been
			// wrapped.
			RaveScene __ret = Runtime.GetNSObject<RaveScene> (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle ("sceneWithContentsOfFile:cssFiles:"), arg0, arr0.Handle));
			CoreFoundation.CFString.ReleaseNative (arg0);
			arr0.Dispose ();
			return __ret;
		}

		[Export("show")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void Show ()
		{
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend (this.Handle, Selector.GetHandle ("show"));
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper (base.SuperHandle, Selector.GetHandle ("show"));
			}
		}

		[Export("startBusy")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void StartBusy ()
		{
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend (this.Handle, Selector.GetHandle ("startBusy"));
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper (base.SuperHandle, Selector.GetHandle ("startBusy"));
			}
		}

		[Export("stopBusy")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void StopBusy ()
		{
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend (this.Handle, Selector.GetHandle ("stopBusy"));
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper (base.SuperHandle, Selector.GetHandle ("stopBusy"));
			}
		}

		[Export("styleView:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void StyleView (UIKit.UIView viewToStyle)
		{
			// A null view throws ArgumentNullException; nothing is sent.
			NativeHandle arg0 = viewToStyle.GetNonNullHandle ("viewToStyle");
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("styleView:"), arg0);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (base.SuperHandle, Selector.GetHandle ("styleView:"), arg0);
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool CanBePresented {
			
			[Export("canBePresented")]
			get {
				// A native BOOL comes back as a byte and is read as true when nonzero, so 1 gives
				// true and 0 gives false.
				byte __ret;
				if (IsDirectBinding) {
					__ret = ApiDefinition.Messaging.bool_objc_msgSend (this.Handle, Selector.GetHandle ("canBePresented"));
				} else {
					__ret = ApiDefinition.Messaging.bool_objc_msgSendSuper (base.SuperHandle, Selector.GetHandle ("canBePresented"));
				}
				return __ret != 0;
			}
			
		}
		
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool IsBusy {
			
			[Export("isBusy")]
			get {
				byte __ret;
				// The busy state is read from the native object, which StartBusy and StopBusy
				// change.
				if (IsDirectBinding) {
					__ret = ApiDefinition.Messaging.bool_objc_msgSend (this.Handle, Selector.GetHandle ("isBusy"));
				} else {
					__ret = ApiDefinition.Messaging.bool_objc_msgSendSuper (base.SuperHandle, Selector.GetHandle ("isBusy"));
				}
				return __ret != 0;
			}
			
		}
		
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool RootScene {
			
			[Export("isRootScene")]
			get {
				byte __ret;
				if (IsDirectBinding) {
					__ret = ApiDefinition.Messaging.bool_objc_msgSend (this.Handle, Selector.GetHandle ("isRootScene"));
				} else {
					__ret = ApiDefinition.Messaging.bool_objc_msgSendSuper (base.SuperHandle, Selector.GetHandle ("isRootScene"));
				}
				return __ret != 0;
			}
			
			[Export("setRootScene:")]
			set {
				if (IsDirectBinding) {
					// Encodes the flag as one byte, true as 1 and false as 0, mirroring how the
					// getter decodes it.
					ApiDefinition.Messaging.void_objc_msgSend_bool (this.Handle, Selector.GetHandle ("setRootScene:"), value ? (byte)1 : (byte)0);
				} else {
					ApiDefinition.Messaging.void_objc_msgSendSuper_bool (base.SuperHandle, Selector.GetHandle ("setRootScene:"), value ? (byte)1 : (byte)0);
				}
			}
			
		}
	}
}
