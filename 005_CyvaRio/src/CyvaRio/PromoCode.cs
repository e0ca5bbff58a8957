using System.Runtime.Versioning;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio {
	// @interface PromoCode : NSObject
	[BaseType (typeof(NSObject), Name = "PromoCode")]
	interface PromoCode
	{
		// +(void)validateWithPromoCode:(NSString * _Nullable)promoCode listener:(PromoCodeValidationListener * _Nonnull)listener;
		[Static]
		[Export ("validateWithPromoCode:listener:")]
		void ValidateWithPromoCode ([NullAllowed] string promoCode, PromoCodeValidationListener listener);
	}
}
