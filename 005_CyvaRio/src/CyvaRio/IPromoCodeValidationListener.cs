/*
 * Binds the PromoCodeValidationListener protocol. Native code reports the outcome of a promo code
 * validation as a JSON string to one of two required callbacks, one for success and one for
 * failure.
 */
using System;
using Foundation;
using ObjCRuntime;

namespace CyvaRio
{
	[Protocol (Name = "PromoCodeValidationListener", WrapperType = typeof(PromoCodeValidationListenerWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "OnValidateSuccessWithJsonSuccessResult", Selector = "onValidateSuccessWithJsonSuccessResult:", ParameterType = new Type [] { typeof(string) }, ParameterByRef = new bool [] { false })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "OnValidateFailureWithJsonFailureResult", Selector = "onValidateFailureWithJsonFailureResult:", ParameterType = new Type [] { typeof(string) }, ParameterByRef = new bool [] { false })]
	public interface IPromoCodeValidationListener : INativeObject, IDisposable
	{
		// Receives the success result as raw JSON text, and any parsing is up to the implementer.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("onValidateSuccessWithJsonSuccessResult:")]
		[Preserve (Conditional = true)]
		void OnValidateSuccessWithJsonSuccessResult (string jsonSuccessResult);

		// Failure counterpart. An implementer must supply both methods, since each ProtocolMember
		// entry marks them required.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("onValidateFailureWithJsonFailureResult:")]
		[Preserve (Conditional = true)]
		void OnValidateFailureWithJsonFailureResult (string jsonFailureResult);
	}
}
