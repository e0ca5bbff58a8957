/*
 * Binds the Objective-C protocol CSSAssetsProvider to a C# interface, so native code can ask a
 * managed object for an image by key and for a resource path. The Protocol attribute names the
 * wrapper type used for a native object that implements the protocol but has no managed class, and
 * each ProtocolMember entry repeats a method's selector and signature.
 */
using System;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio
{
	[Protocol (Name = "CSSAssetsProvider", WrapperType = typeof(CSSAssetsProviderWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "ImageForKey", Selector = "imageForKey:", ReturnType = typeof(UIImage), ParameterType = new Type [] { typeof(string) }, ParameterByRef = new bool [] { false })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "PathForResource", Selector = "pathForResource:ofType:", ReturnType = typeof(string), ParameterType = new Type [] { typeof(string), typeof(string) }, ParameterByRef = new bool [] { false, false })]
	public interface ICSSAssetsProvider : INativeObject, IDisposable
	{
		// Required member: native callers send the Export selector, so the C# name can change but
		// the selector must not.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("imageForKey:")]
		[Preserve (Conditional = true)]
		UIImage ImageForKey (string aKey);

		// Takes a resource name and a type string and returns a path string, matching
		// pathForResource:ofType:.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("pathForResource:ofType:")]
		[Preserve (Conditional = true)]
		string PathForResource (string aResource, string aType);
	}
}
