/*
 * Presents an avatar as an ITexture whose members all forward to a loaded avatar texture when
 * there is one and to a shared default texture otherwise. TryLoadFrom and LoadFrom set that avatar
 * texture, and Bitmap keeps the source bytes only when they are what is shown.
 */
using System;
using Lime;

namespace Match.Social
{
	public class AvatarTexture : ITexture
	{
		private static ITexture defaultAvatarTexture;
		public static ITexture DefaultAvatarTexture
		{
			get
			{
				// Created on first read and then shared by every instance, so it is built at most
				// once.
				if (defaultAvatarTexture == null) {
					defaultAvatarTexture = new SerializableTexture("Shell/Ui/Social/FBTMPAvatar");
				}
				return defaultAvatarTexture;
			}
		}

		/// <summary>
		/// Reading members before any load, or after a failed or null load, yields the default
		/// texture's values.
		/// </summary>
		ITexture currentlyUsedTexture => MainTexture ?? DefaultAvatarTexture;

		public ITexture MainTexture { get; private set; }
		public byte[] Bitmap { get; private set; }

		public Size ImageSize => currentlyUsedTexture.ImageSize;

		public Size SurfaceSize => currentlyUsedTexture.SurfaceSize;

		public Rectangle AtlasUVRect => currentlyUsedTexture.AtlasUVRect;

		public bool IsStubTexture => currentlyUsedTexture.IsStubTexture;

		public string SerializationPath
		{
			get { return Toolbox.GetPath(currentlyUsedTexture); }
			set { (currentlyUsedTexture as SerializableTexture).SerializationPath = value; }
		}

		public int MemoryUsed => currentlyUsedTexture.MemoryUsed;

		public ITexture AtlasTexture => currentlyUsedTexture.AtlasTexture;

		public bool IsDisposed => currentlyUsedTexture.IsDisposed;

		public TextureParams TextureParams
		{
			get => currentlyUsedTexture.TextureParams;
			set => currentlyUsedTexture.TextureParams = value;
		}

		public void TransformUVCoordinatesToAtlasSpace(ref Vector2 uv)
		{
			currentlyUsedTexture.TransformUVCoordinatesToAtlasSpace(ref uv);
		}

		public void SetAsRenderTarget()
		{
			currentlyUsedTexture.SetAsRenderTarget();
		}

		public void RestoreRenderTarget()
		{
			currentlyUsedTexture.RestoreRenderTarget();
		}

		public bool IsTransparentPixel(int x, int y)
		{
			return currentlyUsedTexture.IsTransparentPixel(x, y);
		}

		/// <summary>
		/// Only the avatar's own texture is discarded or disposed here, never the shared default.
		/// </summary>
		public void MaybeDiscardUnderPressure()
		{
			MainTexture?.MaybeDiscardUnderPressure();
		}

		public void Dispose()
		{
			MainTexture?.Dispose();
		}

		public bool TryLoadFrom(byte[] bitmap)
		{
			// The bytes are kept before loading, and the failure paths below clear them again so
			// that Bitmap never describes a texture that isn't set.
			Bitmap = bitmap;
			if (bitmap == null) {
				MainTexture = null;
				{ return false; }
			}
			MainTexture = new Texture2D();
			try {
				(MainTexture as Texture2D).LoadImage(bitmap);
			} catch (Exception e) {
				MainTexture = null;
				Bitmap = null;
				Logger.Error("Error while loading avatar texture: {0}", e);
				return false;
			}
			return true;
		}

		public void LoadFrom(ITexture texture)
		{
			// Bitmap is cleared because the assigned texture did not come from bytes passed to
			// this class.
			MainTexture = texture;
			Bitmap = null;
		}

		public Color4[] GetPixels()
		{
			return currentlyUsedTexture.GetPixels();
		}

		public IPlatformTexture2D GetPlatformTexture()
		{
			return currentlyUsedTexture.GetPlatformTexture();
		}
	}
}
