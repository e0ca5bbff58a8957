/*
 * Binds the Objective-C protocol RaveUser, which extends RaveObject, for Xamarin.iOS; each Export
 * attribute maps a managed member to its native selector.
 */
using Foundation;
using UIKit;
using ObjCRuntime;
using CoreGraphics;
using SystemConfiguration;
namespace CyvaRio
{
		// @protocol RaveUser <RaveObject>
		[Protocol]
		[BaseType (typeof(RaveObject))]
		interface RaveUser
		{
			[Export ("displayName")]
			string DisplayName { get; set; }

			[Export ("email")]
			string Email { get; set; }

			[Export ("facebookId")]
			string FacebookId { get; set; }

			[Export ("gender")]
			string Gender { get; set; }

			[Export ("googlePlusId")]
			string GooglePlusId { get; set; }

			/// <summary>
			/// Only a getter is bound, so managed code can read this flag but not set it.
			/// </summary>
			[Export ("isGuest")]
			bool IsGuest { get; }

			/// <summary>
			/// Retain semantics mean the native setter keeps a strong reference to the assigned
			/// image.
			/// </summary>
			[Export ("pictureImage", ArgumentSemantic.Retain)]
			UIImage PictureImage { get; set; }

			[Export ("pictureURL")]
			string PictureURL { get; set; }

			[Export ("raveId")]
			string RaveId { get; set; }

			[Export ("realName")]
			string RealName { get; set; }

			[Export ("thirdPartyId")]
			string ThirdPartyId { get; set; }

			[Export ("twitterId")]
			string TwitterId { get; set; }

			[Export ("username")]
			string Username { get; set; }

			[Export ("updatePictureImage:")]
			void UpdatePictureImage (RaveCompletionCallback callback);
		}
}
