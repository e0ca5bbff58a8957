#nullable enable


using ObjCRuntime;
using Foundation;

namespace CyvaRio {
	// @protocol RaveContact <RaveObject>
	[Protocol]
	[BaseType (typeof(RaveObject))]
	interface RaveContact
	{
		// @property (readonly, copy, nonatomic) NSString * _Nullable thirdPartySource;
		[NullAllowed, Export ("thirdPartySource")]
		string ThirdPartySource { get; }

		// @property (readonly, copy, nonatomic) NSString * _Nullable displayName;
		[NullAllowed, Export ("displayName")]
		string DisplayName { get; }

		// @property (readonly, copy, nonatomic) NSString * key;
		[Export ("key")]
		string Key { get; }

		// @property (readonly, nonatomic) BOOL isRaveSocial;
		[Export ("isRaveSocial")]
		bool IsRaveSocial { get; }

		// @property (readonly, nonatomic) BOOL isFacebook;
		[Export ("isFacebook")]
		bool IsFacebook { get; }

		// @property (readonly, nonatomic) BOOL isTwitter;
		[Export ("isTwitter")]
		bool IsTwitter { get; }

		// @property (readonly, nonatomic) BOOL isGooglePlus;
		[Export ("isGooglePlus")]
		bool IsGooglePlus { get; }

		// @property (readonly, copy, nonatomic) NSDictionary * _Nullable externalIds;
		[NullAllowed, Export ("externalIds")]
		NSDictionary ExternalIds { get; }

		// @property (readonly, nonatomic) BOOL isEmail;
		[Export ("isEmail")]
		bool IsEmail { get; }

		// @property (readonly, copy, nonatomic) NSString * _Nullable pictureURL;
		[NullAllowed, Export ("pictureURL")]
		string PictureURL { get; }

		// @property (retain, nonatomic) RaveUser * _Nullable user;
		[NullAllowed, Export ("user")]
		RaveUser User { get; }
	}
}
