/*
 * Holds a social-network user's profile, avatar image bytes and game progress as a
 * protobuf-serialized record. The avatar bytes are decoded into a texture lazily on first access.
 * The shared default avatar is used when no bytes exist or decoding fails.
 */
using System;
using Lime;
using ProtoBuf;

namespace Match.Facebook
{
	/// <summary>
	/// ProtoMember numbers are the serialized field tags; changing one breaks reading previously
	/// stored data.
	/// </summary>
	[ProtoContract]
	public class FacebookUser
	{
		public const string HelperId = "@Helper";

		[ProtoMember(1)]
		public string Id;

		[ProtoMember(2)]
		public string Name;

		[ProtoMember(3)]
		public byte[] AvatarBitmap;

		[ProtoMember(5)]
		public DateTime AvatarTimestamp;

		[ProtoMember(6)]
		public GameProgress GameProgress;

		[ProtoMember(7)]
		public DateTime GameProgressTimestamp;

		[ProtoMember(8)]
		public string Email;

		[ProtoMember(9)]
		public string PictureURL;

		[ProtoMember(10)]
		public string RaveId;

		[ProtoMember(11)]
		public bool IsRegisteredForMessaging;

		/// <summary>
		/// Not a ProtoMember, so the decoded texture is never serialized and is rebuilt from
		/// AvatarBitmap after loading.
		/// </summary>
		private ITexture avatarTexture = null;

		public ITexture AvatarTexture
		{
			get { return GetAvatarTexture(); }
		}

		public bool AvatarTextureLoaded
		{
			// True as soon as bitmap bytes exist, even before they have been decoded or if
			// decoding later fails.
			get { return avatarTexture != null || AvatarBitmap != null; }
		}

		private static ITexture defaultAvatarTexture;

		public static ITexture DefaultAvatarTexture
		{
			get
			{
				if (defaultAvatarTexture == null)
					defaultAvatarTexture = new SerializableTexture("Shell/Buttons/FBTMPAvatar");
				return defaultAvatarTexture;
			}
		}

		public FacebookUser() { }

		/// <summary>
		/// Decodes AvatarBitmap only once; on failure it clears both fields so later calls go
		/// straight to the default texture instead of retrying.
		/// </summary>
		private ITexture GetAvatarTexture()
		{
			if (avatarTexture == null && AvatarBitmap != null) {
				avatarTexture = new Texture2D();
				try {
					(avatarTexture as Texture2D).LoadImage(AvatarBitmap);
				} catch (Exception e) {
					Logger.Write("Error while loading avatar texture: {0}", e.Message);
					avatarTexture = null;
					AvatarBitmap = null;
				}
			}
			return avatarTexture ?? DefaultAvatarTexture;
		}

		/// <summary>
		/// Only the cached texture is dropped; the next access decodes it again from AvatarBitmap,
		/// if present.
		/// </summary>
		public void InvalidateAvatarTexture()
		{
			avatarTexture = null;
		}

		/// <summary>
		/// The helper gets its texture directly with no AvatarBitmap, so InvalidateAvatarTexture
		/// would leave it showing the default avatar.
		/// </summary>
		public static FacebookUser CreateHelper()
		{
			return new FacebookUser {
				Id = HelperId,
				avatarTexture = new SerializableTexture("Shell/Characters/SecretarySm"),
				Name = "[27]Secretary".Localize(),
			};
		}
	}
}
