/*
 * Persists a user-supplied avatar as two serialized bitmap files in the documents data directory:
 * the full original and its cropped version. Only the crop rectangle goes through the protobuf
 * contract. After deserialization the cropped bitmap is reloaded from disk, and a texture is built
 * from it lazily on the first Texture read. Set replaces both files, drops the cached texture and
 * saves the application data.
 */
using System;
using System.IO;
using Lime;
using ProtoBuf;

namespace Match.Passport
{
	[ProtoContract]
	public class Avatar
	{
		/// <summary>
		/// Reads the file on every access, so each call yields a separate Bitmap, or null when the
		/// file is missing or unreadable.
		/// </summary>
		public Bitmap OriginalBitmap { get { return LoadBitmap(GetOriginalBitmapFilePath()); } }

		[ProtoMember(2)]
		public Rectangle CropArea;

		public bool HasImage => bitmap != null;

		public ITexture Texture
		{
			get
			{
				// The texture is rebuilt only while a cropped bitmap exists; Set clears it so the
				// next read picks up the new crop.
				if (texture == null && bitmap != null) {
					texture = GetTextureFromBitmap(bitmap);
				}

				return texture;
			}
		}

		private ITexture texture;
		private Bitmap bitmap;

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			bitmap = LoadBitmap(GetAvatarBitmapFilePath());
		}

		private static Bitmap LoadBitmap(string path)
		{
			if (File.Exists(path)) {
				try {
					return Serialization.ReadObjectFromFile<Bitmap>(path);
				} catch (Exception e) {
					Debug.Write("Failed to load bitmap: {0}", e.Message);
				}
			}

			return null;
		}

		private static void SaveBitmap(Bitmap bitmap, string path)
		{
			if (bitmap == null) {
				return;
			}

			try {
				Serialization.WriteObjectToFile(path, bitmap);
			} catch (Exception e) {
				Logger.Write(LogLevel.Error, "Save avatar bitmap failed: " + e.Message);
			}
		}

		private static string GetOriginalBitmapFilePath()
		{
			return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "CustomAvatarOriginal.dat");
		}

		private static string GetAvatarBitmapFilePath()
		{
			return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "CustomAvatar.dat");
		}

		private static ITexture GetTextureFromBitmap(Bitmap bitmap)
		{
			Bitmap localBitmap = bitmap;
			ITexture texture = null;
			Application.InvokeOnMainThread(() => {
				Texture2D localTexture = new Texture2D();
				localTexture.LoadImage(localBitmap);
				texture = localTexture;
			});
			
			return texture;
		}
		
		public void Set(Bitmap originalBitmap, Rectangle cropArea)
		{
			SaveBitmap(originalBitmap, GetOriginalBitmapFilePath());
			if (bitmap != null) {
				bitmap.Dispose();
			}
			texture = null;

			CropArea = cropArea;
			// Cropping has to happen before originalBitmap is disposed below, so the caller gives
			// up ownership of the bitmap it passes in.
			bitmap = originalBitmap.Crop((IntRectangle)cropArea);
			SaveBitmap(bitmap, GetAvatarBitmapFilePath());
			originalBitmap.Dispose();
			The.ApplicationData.Save();
		}
	}
}
