/*
 * Declares the managed side of the FBAEMNetworking Objective-C protocol, which has one required
 * method that starts a Graph request for a path and reports back through a completion block.
 */
using System;
using Foundation;
using ObjCRuntime;

namespace CyvaRio
{
	/// <summary>
	/// Shape of the completion block in managed form: it receives an NSObject and an NSError.
	/// </summary>
	public delegate void FBGraphRequestCompletion (NSObject arg0, NSError arg1);

	[Protocol (Name = "FBAEMNetworking", WrapperType = typeof(FBAEMNetworkingWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "Parameters", Selector = "startGraphRequestWithGraphPath:parameters:tokenString:HTTPMethod:completion:", ParameterType = new Type [] { typeof(string), typeof(NSDictionary), typeof(string), typeof(string), typeof(FBGraphRequestCompletion) }, ParameterByRef = new bool [] { false, false, false, false, false }, ParameterBlockProxy = new Type [] { null, null, null, null, typeof(ObjCRuntime.Trampolines.NIDFBGraphRequestCompletion) })]
	public interface IFBAEMNetworking : INativeObject, IDisposable
	{
		// The C# name Parameters differs from the selector, and native code calls only the
		// selector. BlockProxy names the trampoline that turns the native completion block into a
		// FBGraphRequestCompletion delegate when native code calls in.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("startGraphRequestWithGraphPath:parameters:tokenString:HTTPMethod:completion:")]
		[Preserve (Conditional = true)]
		void Parameters (string graphPath, NSDictionary parameters,
			string tokenString, string method,
			[ObjCRuntime.BlockProxy (typeof(ObjCRuntime.Trampolines.NIDFBGraphRequestCompletion))] FBGraphRequestCompletion completion);
	}
}
