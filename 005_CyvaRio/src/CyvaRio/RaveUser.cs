using System.ComponentModel;
using ObjCRuntime;
using Foundation;
using UIKit;

namespace CyvaRio
{
	// @protocol RaveUser <RaveObject>
	[BaseType (typeof(NSObject), Name = "ApiDefinition__CyvaRio_RaveUser")]
	[Protocol]
	interface RaveUser : IRaveObject
	{
		// -(void)updatePictureImage:(NIDRaveCompletionCallback _Nonnull)callback;
		[Export ("updatePictureImage:")]
		void UpdatePictureImage (RaveCompletionCallback callback);

		// @property (readonly, nonatomic) BOOL isGuest;
		[Export ("isGuest")]
		bool IsGuest { get; }

		// @property (copy, nonatomic) NSString * _Nonnull displayName;
		[Export ("displayName", ArgumentSemantic.Copy)]
		string DisplayName { get; set; }

		// @property (copy, nonatomic) NSString * realName;
		[Export ("realName", ArgumentSemantic.Copy)]
		string RealName { get; set; }

		// @property (copy, nonatomic) NSString * username;
		[Export ("username", ArgumentSemantic.Copy)]
		string Username { get; set; }

		// @property (copy, nonatomic) NSString * email;
		[Export ("email", ArgumentSemantic.Copy)]
		string Email { get; set; }

		// @property (copy, nonatomic) NSString * raveId;
		[Export ("raveId", ArgumentSemantic.Copy)]
		string RaveId { get; set; }

		// @property (copy, nonatomic) NSString * facebookId;
		[Export ("facebookId", ArgumentSemantic.Copy)]
		string FacebookId { get; set; }

		// @property (copy, nonatomic) NSString * twitterId;
		[Export ("twitterId", ArgumentSemantic.Copy)]
		string TwitterId { get; set; }

		// @property (copy, nonatomic) NSString * googlePlusId;
		[Export ("googlePlusId", ArgumentSemantic.Copy)]
		string GooglePlusId { get; set; }

		// @property (copy, nonatomic) NSString * thirdPartyId;
		[Export ("thirdPartyId", ArgumentSemantic.Copy)]
		string ThirdPartyId { get; set; }

		// @property (copy, nonatomic) NSString * gender;
		[Export ("gender", ArgumentSemantic.Copy)]
		string Gender { get; set; }

		// @property (copy, nonatomic) NSString * pictureURL;
		[Export ("pictureURL", ArgumentSemantic.Copy)]
		string PictureURL { get; set; }

		// @property (copy, nonatomic) UIImage * pictureImage;
		[Export ("pictureImage", ArgumentSemantic.Copy)]
		UIImage PictureImage { get; set; }
	}
}
