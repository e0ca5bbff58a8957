/*
 * Holds a social user's profile data for serialization and supplies the sprite drawn as that
 * user's avatar. AvatarSprite forwards every ISprite call to its active sprite. It falls back to a
 * shared default when no picture is loaded or when the config enables new avatars. SocialUser
 * keeps the raw AvatarBitmap and creates its AvatarSprite lazily, reloading it on each request if
 * the bitmap changed. The helper user, and users built with forceSamAvatar, get a fixed helper
 * sprite instead.
 */
using System;
using Lime;
using Yuzu;

namespace Match.Social
{
	/// <summary>
	/// Lets callers hold one object while the picture behind it changes.
	/// </summary>
	public class AvatarSprite : ISprite
	{
		public ISprite MainSprite { get; private set; }
		public byte[] Bitmap { get; private set; }

		/// <summary>
		/// Created on first use and then kept, so NewAvatarsEnabled is read only once; a later
		/// config change does not swap the default.
		/// </summary>
		public static ISprite DefaultAvatarSprite
		{
			get
			{
				if (defaultAvatarSprite == null)
				{
					if (The.Config.NewAvatarsEnabled) {
						defaultAvatarSprite = new SerializableSprite("Shell/Ui/Social/FBTMPAvatar_New");
					}
					else {
						defaultAvatarSprite = new SerializableSprite("Shell/Ui/Social/FBTMPAvatar");
					}
				}
				return defaultAvatarSprite;
			}
		}
		private static ISprite defaultAvatarSprite = null;

		private ISprite currentlyUsedSprite
		{
			get
			{
				// With NewAvatarsEnabled on, any loaded picture is ignored and every avatar draws
				// the default sprite.
				if (The.Config.NewAvatarsEnabled || MainSprite == null) return DefaultAvatarSprite;
				return MainSprite;
			}
		}

		public Vector2 Size => currentlyUsedSprite.Size;

		public Vector2 AtlasSize => currentlyUsedSprite.AtlasSize;

		public bool IsRectangular => currentlyUsedSprite.IsRectangular;

		public int VertexCount => currentlyUsedSprite.VertexCount;

		public int IndexCount => currentlyUsedSprite.IndexCount;

		public ITexture AtlasTexture => currentlyUsedSprite.AtlasTexture;

		public bool ValidateRectangular(Node node, string useContext = null)
		{
			return currentlyUsedSprite.ValidateRectangular(node, useContext);
		}

		public Vector2 GetVertex(int index)
		{
			return currentlyUsedSprite.GetVertex(index);
		}

		public ushort GetIndex(int index)
		{
			return currentlyUsedSprite.GetIndex(index);
		}

		public Vector2 GetUV(int index)
		{
			return currentlyUsedSprite.GetUV(index);
		}
		/// <summary>
		/// Decodes image bytes into a rectangular sprite. Bitmap is stored before decoding so the
		/// owner can compare it by reference and skip repeat loads. On null input or a decode
		/// failure, MainSprite ends up null and false is returned; a decode failure also clears
		/// Bitmap.
		/// </summary>
		public bool TryLoadFrom(byte[] bitmap)
		{
			Bitmap	= bitmap;
			if (bitmap == null)
			{
				MainSprite = null;
				return false;
			}

			var texture = new Texture2D();
			try
			{
				texture.LoadImage(bitmap);
				MainSprite = new Sprite(SpriteData.CreateRectangularFromTexture(texture));
			}
			catch (Exception ex)
			{
				MainSprite = null;
				Bitmap = null;
				Logger.Error("Error while loading avatar texture: {0}", ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Uses a ready sprite directly and clears Bitmap. A later UpdateAvatarSprite then sees a
		/// mismatch whenever AvatarBitmap is non-null.
		/// </summary>
		public void LoadFrom(ISprite sprite)
		{
			MainSprite = sprite;
			Bitmap     = null;
		}
	}

	public class SocialUser
	{
		private const string samName = "[27]Assistant";

		[YuzuMember]
		public string FacebookId;

		[YuzuMember]
		public string RaveId;

		[YuzuMember]
		public string BrainCloudId;

		[YuzuMember]
		public string Name;

		[YuzuMember]
		public string Email;

		[YuzuMember]
		public string NewPictureUrl;

		[YuzuMember]
		public string CurrentPictureUrl;

		[YuzuMember]
		public string ProfileSource;

		[YuzuMember]
		public bool IsRegisteredForMessaging;

		[YuzuMember]
		public byte[] AvatarBitmap;

		[YuzuMember]
		public DateTime AvatarTimestamp;

		[YuzuMember]
		public GameProgress GameProgress;

		/// <summary>
		/// Has no YuzuMember attribute, so it is not serialized with the rest of the user.
		/// </summary>
		public GameProgress PreviousGameProgress;

		[YuzuMember]
		public DateTime GameProgressTimestamp;

		private AvatarSprite avatarSprite;

		private bool forceSamAvatar;

		/// <summary>
		/// The helper user shows the localized samName text instead of its stored Name.
		/// </summary>
		public string LocalizedName => FacebookId != HelperId ? Name : samName.Localize();

		public GameProgress GetGameProgress()
		{
			// For the local player the live progress is returned rather than the stored copy.
			return this == The.SocialDatabase.Me ? The.Progress : GameProgress;
		}

		public ISprite AvatarSprite {
			get { return GetAvatarSprite();}
		}

		/// <summary>
		/// True once a wrapper exists or bitmap bytes are stored, even if those bytes have not been
		/// decoded yet.
		/// </summary>
		public bool AvatarTextureLoaded => avatarSprite != null || AvatarBitmap != null;

		private AvatarSprite GetAvatarSpriteInternal()
		{
			if (avatarSprite == null)
			{
				avatarSprite = new AvatarSprite();
			}
			return avatarSprite;
		}

		public SocialUser()
		{
		}

		public SocialUser(bool forceSamAvatar)
		{
			this.forceSamAvatar = forceSamAvatar;
		}

		/// <summary>
		/// The bitmap is synced first and the helper sprite applied after, so it overrides any
		/// loaded picture. The reference check avoids reloading a helper sprite that is already in
		/// place.
		/// </summary>
		private ISprite GetAvatarSprite()
		{
			var sprite = GetAvatarSpriteInternal();
			UpdateAvatarSprite();

			if (forceSamAvatar || FacebookId == HelperId)
			{
				if (GetHelperAvatarSpriteSafe() != sprite.MainSprite)
				{
					sprite.LoadFrom(GetHelperAvatarSpriteSafe());
				}
			}
			return sprite;
		}

		/// <summary>
		/// Arrays are compared by reference, so only assigning a different array triggers a reload.
		/// Bytes that fail to decode are dropped from AvatarBitmap so they are not retried on every
		/// access.
		/// </summary>
		public void UpdateAvatarSprite()
		{
			if (avatarSprite != null && avatarSprite.Bitmap != AvatarBitmap)
			{
				var ok = avatarSprite.TryLoadFrom(AvatarBitmap);
				if (!ok)
				{
					AvatarBitmap = null;
				}
			}
		}

		public const string HelperId = "@Helper";

		private static ISprite helperAvatarSprite;

		/// <summary>
		/// Loaded on first use and shared by all helper users.
		/// </summary>
		private static ISprite GetHelperAvatarSpriteSafe()
		{
			if (helperAvatarSprite == null)
			{
				helperAvatarSprite = new SerializableSprite("Shell/Sam/Sm");
			}
			return helperAvatarSprite;
		}

		/// <summary>
		/// A FacebookId equal to HelperId is what switches LocalizedName and the avatar to their
		/// helper versions.
		/// </summary>
		public static SocialUser CreateHelper()
		{
			return new SocialUser
			{
				FacebookId = HelperId,
				Name       = "[27]Secretary",
			};
		}
	}
}
