using ObjCRuntime;
using Foundation;
using UIKit;
using Facebook.CoreKit;

namespace Facebook.ShareKit {
	/// <summary>This object wraps textures for use in Camera Effects. The following keys are available:</summary>
	/// <remarks>
	///     <format type="text/html"><a href="http://developers.facebook.com/docs/reference/ios/current/category/FBSDKCameraEffectTextures">class FBSDKCameraEffectTextures</a></format>
	/// </remarks>
	[BaseType (typeof (NSObject))]
	interface FBSDKCameraEffectTextures : INSSecureCoding, INSCopying, IFBSDKCopying {

		// -(Facebook.ShareKit.FBSDKCameraEffectTextures * _Nonnull)init;
		/// <summary>Initializes a new instance with default values.</summary>
		/// <returns>The initialized instance.</returns>
		/// <remarks>
		///     <format type="text/html">Undocumented iOS API</format>
		/// </remarks>
		[Export ("init")]
		NativeHandle Constructor ();

		// -(instancetype _Nonnull)initWithCoder:(NSCoder * _Nonnull)coder __attribute__((objc_designated_initializer));
		/// <summary>Initializes using the specified coder</summary>
		/// <param name="coder">Decodes the object.</param>
		/// <returns>The initialized instance.</returns>
		/// <remarks>
		///     <format type="text/html"><a href="http://developers.facebook.com/docs/reference/ios/current/category/FBSDKCameraEffectTextures#makeObjectWithCoder:">See more at the developer site</a></format>
		/// </remarks>
		[DesignatedInitializer]
		[Export ("initWithCoder:")]
		NativeHandle Constructor (NSCoder coder);
	
		// -(instancetype _Nonnull)copy;
		/// <summary>Copies this instance.</summary>
		/// <returns>A copy of the current instance.</returns>
		/// <remarks>
		///     <format type="text/html"><a href="http://developers.facebook.com/docs/reference/ios/current/category/FBSDKCameraEffectTextures#copy">See more at the developer site</a></format>
		/// </remarks>
		[Export ("copy")]
		NSObject Copy ();
	
		// -(instancetype _Nonnull)copyWithZone:(struct _NSZone * _Nonnull)zone __attribute__((ns_returns_retained));
		/// <summary>Copies this instance to the specified zone.</summary>
		/// <param name="zone">zone to copy in.</param>
		/// <returns>A copy of this instance.</returns>
		/// <remarks>
		///     <format type="text/html">Undocumented iOS API</format>
		/// </remarks>
		[Export ("copyWithZone:")]
		[return: NullAllowed]
		[Preserve (Conditional=true)]
		NSObject Copy (NSZone zone);
	
		// -(void)encodeWithCoder:(NSCoder * _Nonnull)encoder;
		/// <summary>Encodes the object using the specified encoder.</summary>
		/// <param name="encoder">The encoder to use.</param>
		/// <remarks>
		///     <format type="text/html"><a href="http://developers.facebook.com/docs/reference/ios/current/category/FBSDKCameraEffectTextures#encodeWithCoder:">See more at the developer site</a></format>
		/// </remarks>
		[Export ("encodeWithCoder:")]
		[Preserve (Conditional=true)]
		void EncodeTo (NSCoder encoder);

		// -(UIImage * _Nullable)imageForKey:(NSString * _Nonnull)key;
		/// <summary>Returns an image for the specified key.</summary>
		/// <param name="key">The name of the image to return.</param>
		/// <returns>The image.</returns>
		/// <remarks>
		///     <format type="text/html"><a href="http://developers.facebook.com/docs/reference/ios/current/category/FBSDKCameraEffectTextures#imageForKey:">See more at the developer site</a></format>
		/// </remarks>
		[Export ("imageForKey:")]
		UIImage ImageForKey (string key);

		// -(void)setImage:(UIImage * _Nullable)image forKey:(NSString * _Nonnull)key;
		/// <summary>Sets an image for the specified key.</summary>
		/// <param name="image">The image to set.</param>
		/// <param name="key">The key to set the image under.</param>
		/// <remarks>
		///     <format type="text/html"><a href="http://developers.facebook.com/docs/reference/ios/current/category/FBSDKCameraEffectTextures#setImage:forKey:">See more at the developer site</a></format>
		/// </remarks>
		[Export ("setImage:forKey:")]
		void SetImage ([NullAllowed] UIImage image, string key);
	}
	
	/// <summary>Hashtag used in an FBSDKShareOpenGraphContent.</summary>
	/// <remarks>
	///     <format type="text/html"><a href="http://developers.facebook.com/docs/reference/ios/current/class/FBSDKHashtag">class FBSDKHashtag</a></format>
	/// </remarks>
	[BaseType (typeof (NSObject))]
	interface FBSDKHashtag : INSSecureCoding, INSCopying, IFBSDKCopying {

		// -(Facebook.ShareKit.FBSDKHashtag * _Nonnull)init;
		/// <summary>Initializes a new instance with default values.</summary>
		/// <returns>The initialized instance.</returns>
		/// <remarks>
		///     <since>3.3</since>
		///     <format type="text/html">Undocumented iOS API</format>
		/// </remarks>
		[Export ("init")]
		NativeHandle Constructor ();
		
		// -(instancetype _Nonnull)initWithCoder:(NSCoder * _Nonnull)coder __attribute__((objc_designated_initializer));
		/// <summary>Initializes using the specified coder</summary>
		/// <param name="coder">Decodes the object.</param>
		/// <returns>The initialized instance.</returns>
		/// <remarks>
		///     <since>3.3</since>
		///     <format type="text/html"><a href="http://developers.facebook.com/docs/reference/ios/current/category/FBSDKHashtag(FBSDKShareFBSDKObject">See more at the developer site</a>)</format>
		/// </remarks>
		[DesignatedInitializer]
		[Export ("initWithCoder:")]
		NativeHandle Constructor (NSCoder coder);

		// -(instancetype _Nonnull)copy;
		/// <summary>Copies this instance.</summary>
		/// <returns>A copy of the current instance.</returns>
		/// <remarks>
		///     <since>3.3</since>
		///     <format type="text/html">Undocumented iOS API</format>
		/// </remarks>
		[Export ("copy")]
		NSObject Copy ();

		// -(instancetype _Nonnull)copyWithZone:(struct _NSZone * _Nonnull)zone __attribute__((ns_returns_retained));
		/// <summary>Copies this instance to the specified zone.</summary>
		/// <param name="zone">zone to copy in.</param>
		/// <returns>A copy of this instance.</returns>
		/// <remarks>
		///     <since>3.3</since>
		///     <format type="text/html">Undocumented iOS API</format>
		/// </remarks>
		[Export ("copyWithZone:")]
		[return: NullAllowed]
		[Preserve (Conditional=true)]
		NSObject Copy (NSZone zone);

		// -(void)encodeWithCoder:(NSCoder * _Nonnull)encoder;
		/// <summary>Encodes the object using the specified encoder.</summary>
		/// <param name="encoder">The encoder to use.</param>
		/// <remarks>
		///     <since>3.3</since>
		///     <format type="text/html">Undocumented iOS API</format>
		/// </remarks>
		[Export ("encodeWithCoder:")]
		[Preserve (Conditional=true)]
		void EncodeTo (NSCoder encoder);

		// @property (nonatomic, copy) NSString * _Nonnull stringRepresentation;
		/// <summary>The string representation of the hashtag.</summary>
		/// <remarks>
		///     <since>3.3</since>
		///     <format type="text/html">Undocumented iOS API</format>
		/// </remarks>
		[Export ("stringRepresentation")]
		string StringRepresentation { get; set; }

		// -(BOOL)isValid;
		/// <summary>Indicates whether the hashtag is valid.</summary>
		/// <value>A <see langword="bool" /> indicating whether the hashtag is valid. Validity is based on the content, not whether a particular server knows about the hashtag.</value>
		/// <remarks>
		///     <format type="text/html">Undocumented iOS API</format>
		/// </remarks>
		[Export ("isValid")]
		bool Valid { get; }

		// +(FBSDKHashtag * _Nullable)hashtagWithString:(NSString * _Nullable)hashtagString;
		/// <summary>Returns a hashtag initialized with a specified string.</summary>
		/// <param name="hashtagString">The string to use for the hashtag.</param>
		/// <returns>The initialized hashtag.</returns>
		/// <remarks>
		///     <format type="text/html"><a href="http://developers.facebook.com/docs/reference/ios/current/category/FBSDKHashtag#hashtagWithString:">See more at the developer site</a></format>
		/// </remarks>
		[Static]
		[Export ("hashtagWithString:")]
		FBSDKHashtag HashtagWithString (string hashtagString);

		// -(BOOL)isEqualToHashtag:(FBSDKHashtag * _Nullable)hashtag;
		/// <summary>Compares the receiver with another hashtag.</summary>
		/// <param name="hashtag">The hashtag with which to compare the receiver.</param>
		/// <returns>true if the two objects are equivalent, otherwise false.</returns>
		/// <remarks>
		///     <format type="text/html"><a href="http://developers.facebook.com/docs/reference/ios/current/category/FBSDKHashtag#isEqualToHashtag:">See more at the developer site</a></format>
		/// </remarks>
		[Export ("isEqualToHashtag:")]
		bool IsEqualToHashtag (FBSDKHashtag hashtag);
	}
}
