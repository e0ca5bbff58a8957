using System.Runtime.Versioning;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio {
	// @protocol PromoCodeValidationListener <NSObject>
	[Protocol (), Model (), BaseType (typeof(NSObject), Name = "ApiDefinition__CyvaRio_PromoCodeValidationListener")]
	interface PromoCodeValidationListener
	{
		// @optional -(void)onValidateFailureWithJsonFailureResult:(NSString * _Nonnull)jsonFailureResult;
		[Export ("onValidateFailureWithJsonFailureResult:")]
		void OnValidateFailureWithJsonFailureResult (string jsonFailureResult);

		// @optional -(void)onValidateSuccessWithJsonSuccessResult:(NSString * _Nonnull)jsonSuccessResult;
		[Export ("onValidateSuccessWithJsonSuccessResult:")]
		void OnValidateSuccessWithJsonSuccessResult (string jsonSuccessResult);
	}
}
