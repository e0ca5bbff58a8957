/*
 * Keeps a player's custom avatar. The uncropped picture and its cropped version are each written
 * to their own file in the Documents data directory, while only the crop rectangle goes through
 * ProtoBuf and Yuzu serialization. After ProtoBuf deserialization the cropped bitmap is read back
 * from its file, and a texture is built from it lazily on first Texture access. Set replaces both
 * files, resets the cached texture and saves application data.
 */
using Lime;
using ProtoBuf;
using System.IO;
using Yuzu;

namespace Match
{
	[ProtoContract]
	public class Avatar
	{
		Lime.ITexture texture;
		Lime.Bitmap bitmap;

		[ProtoMember(2)]
		[YuzuMember]
		public ProtoRectangle CropArea;

		/// <summary>
		/// Reads the file anew on every access, so each call yields a separate bitmap, or null when
		/// the file is missing or unreadable.
		/// </summary>
		public Bitmap OriginalBitmap => LoadBitmap(GetOriginalBitmapFilePath());

		public bool HasImage => bitmap != null;

		public ITexture Texture {
			get {
				if (texture == null && bitmap != null) {
					texture = GetTextureFromBitmap(bitmap);
				}
				return texture;
			}
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			bitmap = LoadBitmap(GetAvatarBitmapFilePath());
		}

		static Lime.Bitmap LoadBitmap(string path)
		{
			if (File.Exists(path)) {
				try {
					return LegacySerialization.ReadObjectFromFile<Lime.Bitmap>(path);
				} catch (System.Exception e) {
					Debug.Write("Failed to load bitmap: {0}", e.Message);
				}
			}
			return null;
		}

		static void SaveBitmap(Bitmap bitmap, string path)
		{
			if (bitmap != null) {
				try {
					LegacySerialization.WriteObjectToFile(path, bitmap);
				} catch (System.Exception e) {
					Logger.Write(LogLevel.Warning, $"Save avatar bitmap failed: {e.Message}");
				}
			}
		}

		static string GetOriginalBitmapFilePath()
		{
			return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "CustomAvatarOriginal.dat");
		}

		static string GetAvatarBitmapFilePath()
		{
			return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "CustomAvatar.dat");
		}

		static ITexture GetTextureFromBitmap(Bitmap bitmap)
		{
			var localBitmap = bitmap;
			ITexture localTexture = null;
			Lime.Application.InvokeOnMainThread(delegate {
				var tex2D = new Texture2D();
				tex2D.LoadImage(localBitmap);
				localTexture = tex2D;
			});
			return localTexture;
		}

		public void Set(Lime.Bitmap originalBitmap, Lime.Rectangle cropArea)
		{
			SaveBitmap(originalBitmap, GetOriginalBitmapFilePath());

			if (bitmap != null) {
				bitmap.Dispose();
			}
			texture = null;
			CropArea = cropArea;
			// Cropping has to happen before originalBitmap is disposed below.
			bitmap = originalBitmap.Crop((IntRectangle)cropArea);
			SaveBitmap(bitmap, GetAvatarBitmapFilePath());

			originalBitmap.Dispose();

			The.ApplicationData.Save();
		}
	}
}
