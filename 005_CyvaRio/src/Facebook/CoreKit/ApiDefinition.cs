/*
 * Declares binding interfaces that the Xamarin/.NET iOS binding generator turns into C# wrappers
 * over Objective-C types: read-only accessors for authentication token claims, a UIButton subclass
 * created from an NSCoder, a copying protocol and an error-recovery protocol. Each Export
 * attribute binds a C# member to the Objective-C selector named in it.
 */
using System;

using Foundation;
using CoreFoundation;
using UIKit;
using CoreGraphics;
using ObjCRuntime;
using UserNotifications;

namespace Facebook.CoreKit {
	// @interface FBSDKAuthenticationTokenClaims : NSObject
	[BaseType (typeof(NSObject), Name="FBSDKAuthenticationTokenClaims")]
	interface FBSDKAuthenticationTokenClaims {
		/// <summary>
		/// Copy mirrors the Objective-C property's copy attribute; with only a getter declared, no
		/// setter is generated.
		/// </summary>
		[Export ("aud", ArgumentSemantic.Copy)]
		string Aud { get; }

		[Export ("email", ArgumentSemantic.Copy)]
		string Email { get; }

		/// <summary>
		/// nint maps to NSInteger, so the width follows the platform word size.
		/// </summary>
		[Export ("exp")]
		nint Exp { get; }

		[Export ("iat")]
		nint Iat { get; }

		[Export ("iss", ArgumentSemantic.Copy)]
		string Iss { get; }

		[Export ("jti", ArgumentSemantic.Copy)]
		string Jti { get; }

		[Export ("name", ArgumentSemantic.Copy)]
		string Name { get; }

		[Export ("nonce", ArgumentSemantic.Copy)]
		string Nonce { get; }

		[Export ("picture", ArgumentSemantic.Copy)]
		string Picture { get; }

		[Export ("sub", ArgumentSemantic.Copy)]
		string Sub { get; }

		/// <summary>
		/// Keys and values are strongly typed as NSString and NSNumber, so callers need no casts.
		/// </summary>
		[Export ("userAgeRange", ArgumentSemantic.Copy)]
		NSDictionary<NSString, NSNumber> UserAgeRange { get; }

		[Export ("userBirthday", ArgumentSemantic.Copy)]
		string UserBirthday { get; }

		[Export ("userFriends", ArgumentSemantic.Copy)]
		string [] UserFriends { get; }
	}

	// @interface FBSDKButton : UIButton
	[BaseType (typeof(UIButton), Name="FBSDKButton")]
	interface FBSDKButton {
		// -(instancetype _Nonnull)initWithCoder:(NSCoder * _Nonnull)coder;
		[DesignatedInitializer]
		[Export ("initWithCoder:")]
		NativeHandle Constructor (NSCoder coder);
	}
	// @protocol FBSDKCopying <NSCopying>
	[Protocol (Name="_TtP18Facebook_CoreKit12FBSDKCopying_")]
	[Model]
	[BaseType (typeof(NSObject))]
	interface FBSDKCopying : INSCopying {
		/// <summary>
		/// Both Copy overloads are abstract, so adopters must implement the parameterless and
		/// zone-taking selectors.
		/// </summary>
		[Abstract]
		[Export ("copy")]
		NSObject Copy ();

		/// <summary>
		/// A conditional Preserve keeps this method through linking only when the containing type
		/// itself survives.
		/// </summary>
		[Abstract]
		[Export ("copyWithZone:")]
		[Preserve (Conditional = true)]
		NSObject Copy (NSZone zone);
	}

	// @protocol FBSDKErrorRecoveryAttempting
	[Protocol]
	[Model]
	[BaseType (typeof(NSObject))]
	interface FBSDKErrorRecoveryAttempting {
		/// <summary>
		/// The delegate and contextInfo may be null; the completion-handler variant below takes the
		/// same error and option index.
		/// </summary>
		[Abstract]
		[Export ("attemptRecoveryFromError:optionIndex:delegate:didRecoverSelector:contextInfo:")]
		void OptionIndex (NSError error, nuint recoveryOptionIndex, [NullAllowed] NSObject @delegate, Selector didRecoverSelector, [NullAllowed] NSObject contextInfo);

		// -(void)attemptRecoveryFromError:(NSError * _Nonnull)error optionIndex:(NSUInteger)recoveryOptionIndex completionHandler:(void (^ _Nonnull)(BOOL))completionHandler;
		[Abstract]
		[Export ("attemptRecoveryFromError:optionIndex:completionHandler:")]
		void OptionIndexWithHandler (NSError error, nuint recoveryOptionIndex, Action<bool> completionHandler);
	}
}
