/*
 * Exposes to C# an Objective-C NSObject subclass that holds a purchase's receipt data, StoreKit
 * transaction, product details, quantity and outcome flags. Each member maps to the Objective-C
 * selector named in its Export attribute.
 */
using System;
using Foundation;
using StoreKit;
using UIKit;
using ObjCRuntime;
using CoreFoundation;

namespace CyvaRio {
	[BaseType (typeof(NSObject))]
	interface bfgPurchaseObject : INSCopying, INSSecureCoding {
		/// <summary>
		/// Copy semantics make the native setter keep its own copy of the receipt bytes.
		/// </summary>
		[Export ("iOS7Receipt", ArgumentSemantic.Copy)]
		NSData IOS7Receipt { get; set; }
		
		[Export ("paymentTransaction", ArgumentSemantic.Retain)]
		SKPaymentTransaction PaymentTransaction { get; set; }
				
		[Export ("productId")]
		string ProductId { get; }
		
		[Export ("productInfo", ArgumentSemantic.Retain)]
		NSDictionary ProductInfo { get; set; }
		
		[Export ("quantity")]
		nint Quantity { get; set; }
		
		[Export ("restore")]
		bool Restore { get; set; }
		
		[Export ("sandbox")]
		bool Sandbox { get; set; }
		
		[Export ("success")]
		bool Success { get; set; }
		
		[Export ("canceled")]
		bool Canceled { get; set; }
		
		[Export ("error", ArgumentSemantic.Retain)]
		NSError Error { get; set; }
		
		[Export ("isEqualToPurchaseObject:")]
		bool IsEqualToPurchaseObject (bfgPurchaseObject other);
		
		/// <summary>
		/// Binds the native copyWithZone: selector required by INSCopying.
		/// </summary>
		[Export ("copyWithZone:")]
		NSObject Copy (NSZone zone);
		
		[Export ("encodeWithCoder:")]
		void EncodeTo (NSCoder encoder);
	}
}
