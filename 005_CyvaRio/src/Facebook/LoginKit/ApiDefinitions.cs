using Foundation;
using ObjCRuntime;
using System;
using UIKit;
using CoreFoundation;
using CoreGraphics;
using Photos;
using StoreKit;
using UserNotifications;
using System.Security.Cryptography;
using Facebook.CoreKit;

namespace Facebook.LoginKit{
    // @interface FBSDKLoginButton : FBSDKButton
    [BaseType(typeof(FBSDKButton))]
    interface FBSDKLoginButton
    {
        // -(instancetype _Nonnull)init;
        [Export ("init")]
        IntPtr Constructor ();

        // -(instancetype _Nullable)initWithCoder:(NSCoder * _Nonnull)coder;
        [DesignatedInitializer]
        [Export("initWithCoder:")]
        IntPtr Constructor(NSCoder coder);

        // @property (assign, readwrite, nonatomic) FBSDKDefaultAudience defaultAudience;
        [Export ("defaultAudience")]
        FBSDKDefaultAudience DefaultAudience { get; set; }

        // @property (readwrite, nonatomic, weak) id<FBSDKLoginButtonDelegate> _Nullable delegate;
        [Wrap ("WeakDelegate")]
        [NullAllowed]
        IFBSDKLoginButtonDelegate Delegate { get; set; }

        // @property (assign, readwrite, nonatomic) FBSDKLoginTracking loginTracking;
        [Export ("loginTracking")]
        FBSDKLoginTracking LoginTracking { get; set; }

        // @property (copy, readwrite, nonatomic) NSString * _Nullable nonce;
        [NullAllowed, Export ("nonce")]
        string Nonce { get; set; }

        // FBSDKLoginErrorDomain;
        [Field ("FBSDKLoginErrorDomain", "__Internal")]
        NSString FBSDKLoginErrorDomain { get; }

        // @property (copy, readwrite, nonatomic) NSArray<NSString *> * _Nonnull permissions;
        [Export ("permissions", ArgumentSemantic.Copy)]
        string[] Permissions { get; set; }

        // @property (assign, readwrite, nonatomic) FBSDKLoginButtonTooltipBehavior tooltipBehavior;
        [Export ("tooltipBehavior")]
        FBSDKLoginButtonTooltipBehavior TooltipBehavior { get; set; }

        // @property (assign, readwrite, nonatomic) FBSDKTooltipColorStyle tooltipColorStyle;
        [Export ("tooltipColorStyle")]
        FBSDKTooltipColorStyle TooltipColorStyle { get; set; }

        // @property (readwrite, nonatomic, weak) NSObject * _Nullable weakDelegate;
        [NullAllowed, Export ("delegate", ArgumentSemantic.Weak)]
        NSObject WeakDelegate { get; set; }
    }

    /// <summary>
    /// The binding generator fills this empty interface with the members of the
    /// FBSDKLoginButtonDelegate protocol below, so the typed Delegate property accepts any NSObject
    /// that adopts the protocol, not only subclasses of the model class. Delegate only wraps
    /// WeakDelegate, a weak native reference, so the app must hold its own strong reference to the
    /// listener or the callbacks stop once it is collected. DidComplete and DidLogOut are required
    /// members that every implementation must provide. WillLogin is optional, and its return value
    /// decides whether sign-in may start.
    /// </summary>
    interface IFBSDKLoginButtonDelegate { }

    // @protocol FBSDKLoginButtonDelegate
    [BaseType (typeof(NSObject))]
    [Model]
    [Protocol]
    interface FBSDKLoginButtonDelegate
    {
        // -(void)loginButton:(FBSDKLoginButton * _Nonnull)loginButton didCompleteWithResult:(FBSDKLoginManagerLoginResult * _Nullable)result error:(NSError * _Nullable)error;
        [Abstract]
        [Export ("loginButton:didCompleteWithResult:error:")]
        void DidComplete (FBSDKLoginButton loginButton, [NullAllowed] FBSDKLoginManagerLoginResult result, [NullAllowed] NSError error);

        // -(void)loginButtonDidLogOut:(FBSDKLoginButton * _Nonnull)loginButton;
        [Abstract]
        [Export ("loginButtonDidLogOut:")]
        void DidLogOut (FBSDKLoginButton loginButton);

        // -(BOOL)loginButtonWillLogin:(FBSDKLoginButton * _Nonnull)loginButton;
        [Export ("loginButtonWillLogin:")]
        bool WillLogin (FBSDKLoginButton loginButton);
    }
}
