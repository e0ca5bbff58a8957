/*
 * Gives .NET code a model class to subclass when implementing the native tooltip delegate
 * protocol. The class is registered under its own native name and has no native implementation to
 * forward to, so every constructor sets IsDirectBinding to false and init is sent to the
 * superclass. Its three protocol methods throw if they are reached. A subclass must therefore
 * override every method that native code will call, and its overrides must not call base.
 */
using ApiDefinition;
using ObjCRuntime;
using Foundation;
using System.ComponentModel;
using UIKit;

#nullable enable

namespace Facebook.LoginKit {
	// @protocol FBSDKLoginTooltipViewDelegate <NSObject>
	[Protocol]
	[Register ("ApiDefinition__Facebook_LoginKit_FBSDKLoginTooltipViewDelegate", false)]
	[Model]
	public class FBSDKLoginTooltipViewDelegate : NSObject, IFBSDKLoginTooltipViewDelegate {

		[Export ("init")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public FBSDKLoginTooltipViewDelegate () : base (NSObjectFlag.Empty)
		{
			// False because no native class implements these methods, so the initializer has to go
			// to the superclass.
			IsDirectBinding = false;
			InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("init")), "init");
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected FBSDKLoginTooltipViewDelegate (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal FBSDKLoginTooltipViewDelegate (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = false;
		}

		// @required -(BOOL)loginTooltipView:(FBSDKLoginTooltipView * _Nonnull)view shouldAppear:(BOOL)appIsEligible;
		[Export ("loginTooltipView:shouldAppear:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool ShouldAppear (FBSDKLoginTooltipView view, bool appIsEligible)
		{
			// Throws on purpose, so an override that calls base fails at run time instead of
			// returning an unexpected default.
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		// @required -(void)loginTooltipViewWillAppear:(FBSDKLoginTooltipView * _Nonnull)view;
		[Export ("loginTooltipViewWillAppear:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void WillAppear (FBSDKLoginTooltipView view)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		// @required -(void)loginTooltipViewWillNotAppear:(FBSDKLoginTooltipView * _Nonnull)view;
		[Export ("loginTooltipViewWillNotAppear:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void WillNotAppear (FBSDKLoginTooltipView view)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
	}
}
