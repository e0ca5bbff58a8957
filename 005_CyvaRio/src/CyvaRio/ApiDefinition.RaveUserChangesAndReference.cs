using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio
{
	// @interface RaveUserChanges : NSObject
	[BaseType (typeof(NSObject))]
	interface RaveUserChanges
	{
		// @property (nonatomic, copy) NSDate * birthdate;
		[Export ("birthdate", ArgumentSemantic.Copy)]
		NSDate Birthdate { get; set; }

		// @property (nonatomic, copy) NSString * displayName;
		[Export ("displayName")]
		string DisplayName { get; set; }

		// @property (nonatomic, copy) NSString * email;
		[Export ("email")]
		string Email { get; set; }

		// @property (nonatomic, copy) NSString * gender;
		[Export ("gender")]
		string Gender { get; set; }

		// @property (nonatomic, copy) NSString * realName;
		[Export ("realName")]
		string RealName { get; set; }

		// @property (nonatomic, copy) NSString * username;
		[Export ("username")]
		string Username { get; set; }

		// +(RaveUserChanges * _Nonnull)userChanges;
		[Static]
		[Export ("userChanges")]
		RaveUserChanges UserChanges ();
	}

	// @interface RaveUserReference : NSObject
	[BaseType (typeof(NSObject))]
	interface RaveUserReference
	{
		// +(RaveUserReference * _Nonnull)byEmail:(NSString * _Nonnull)email;
		[Static]
		[Export ("byEmail:")]
		RaveUserReference ByEmail (string email);

		// +(RaveUserReference * _Nonnull)byRaveId:(NSString * _Nonnull)raveId;
		[Static]
		[Export ("byRaveId:")]
		RaveUserReference ByRaveId (string raveId);

		// +(RaveUserReference * _Nonnull)byUsername:(NSString * _Nonnull)username;
		[Static]
		[Export ("byUsername:")]
		RaveUserReference ByUsername (string username);
	}
}
