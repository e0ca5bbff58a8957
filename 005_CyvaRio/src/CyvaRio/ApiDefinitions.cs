using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio {
	// @interface bfgGenericAlertView : NSObject
	[BaseType (typeof(NSObject))]
	interface bfgGenericAlertView {
		// +(id)alertViewWithTitle:(NSString *)title message:(NSString *)message delegate:(id)delegate cancelButtonTitle:(NSString *)cancelButtonTitle otherButtonTitles:(NSArray *)otherButtonTitles __attribute__((warn_unused_result("")));
		[Static]
		[Export ("alertViewWithTitle:message:delegate:cancelButtonTitle:otherButtonTitles:")]
		[return: NullAllowed]
		bfgGenericAlertView AlertViewWithTitle (string title, string message, UIAlertViewDelegate @delegate, string cancelButtonTitle, NSObject[] otherButtonTitles);

		// +(id)alertViewWithTitle:(NSString *)title message:(NSString *)message delegate:(id)delegate cancelButtonTitle:(NSString *)cancelButtonTitle otherButtonTitles:(NSArray *)otherButtonTitles userInfo:(NSDictionary *)userInfo __attribute__((warn_unused_result("")));
		[Static]
		[Export ("alertViewWithTitle:message:delegate:cancelButtonTitle:otherButtonTitles:userInfo:")]
		[return: NullAllowed]
		bfgGenericAlertView AlertViewWithTitle (string title, string message, UIAlertViewDelegate @delegate, string cancelButtonTitle, NSObject[] otherButtonTitles, NSDictionary userInfo);

		// @property (copy, nonatomic) NSDictionary * userInfo;
		[Export ("userInfo", ArgumentSemantic.Copy)]
		NSDictionary UserInfo { get; set; }

		// -(void)dismissWithClickedButtonIndex:(NSInteger)buttonIndex animated:(BOOL)animated;
		[Export ("dismissWithClickedButtonIndex:animated:")]
		void DismissWithClickedButtonIndex (nint buttonIndex, bool animated);

		// -(void)show;
		[Export ("show")]
		void Show ();

		// @property (readonly, nonatomic) UIAlertController * alertController;
		[Export ("alertController")]
		UIAlertController AlertController { get; }

		// @property (readonly, nonatomic) UIAlertView * alertView;
		[Export ("alertView")]
		UIAlertView AlertView { get; }

		// -(id)init;
		[Export ("init")]
		NativeHandle Constructor ();
	}
}
