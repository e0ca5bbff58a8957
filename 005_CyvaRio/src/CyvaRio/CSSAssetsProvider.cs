/*
 * Declares the managed base for the native asset provider protocol. A subclass overrides
 * ImageForKey and PathForResource, and an instance is installed through CSSEngine.AssetsProvider
 * so that native code can call back through the exported selectors. Both base bodies throw, so an
 * override must not call base.
 */
using System.ComponentModel;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio
{
	[Protocol]
	[Register ("ApiDefinition__CyvaRio_CSSAssetsProvider", false)]
	[Model]
	public abstract unsafe class CSSAssetsProvider : NSObject, ICSSAssetsProvider {

		// @required -(UIImage *)imageForKey:(NSString *)aKey;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("imageForKey:")]
		public virtual UIImage ImageForKey (string aKey) => throw new You_Should_Not_Call_base_In_This_Method ();

		// @required -(NSString *)pathForResource:(NSString *)aResource ofType:(NSString *)aType;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("pathForResource:ofType:")]
		public virtual string PathForResource (string aResource, string aType) => throw new You_Should_Not_Call_base_In_This_Method ();

		/// <summary>
		/// The base call allocates nothing native; sending init to the superclass supplies the
		/// handle this object adopts.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		protected CSSAssetsProvider () : base (NSObjectFlag.Empty)
		{
			// Always false here, so sends from this object go to the native superclass instead of
			// re-entering these managed overrides.
			IsDirectBinding = false;
			InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected CSSAssetsProvider (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal CSSAssetsProvider (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = false;
		}
	}
}
