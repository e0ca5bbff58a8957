/*
 * Holds per-image Open Graph metadata (version, width, height) read from FacebookImagesConfig.txt.
 * Reload reads the local copy, then the server copy, whose entries and GlobalVersion override the
 * local ones. GetImageMeta falls back to default metadata and caches it. FacebookImageMeta.GetUrl
 * turns the metadata into an asset-server URL with a version suffix and a global-version query.
 */
namespace Match.SocialManager
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	
	using Lime;
	
	public static class FacebookImagesConfig
	{
		private const int DefaultVersion = 0;
		private const int DefaultWidth = 1200;
		private const int DefaultHeight = 630;

		/// <summary>
		/// Keyed by image name; Reload clears it, and GetImageMeta adds the defaults it creates.
		/// </summary>
		private static Dictionary<string, FacebookImageMeta> imageMetas = new Dictionary<string, FacebookImageMeta>();
		
		public static int GlobalVersion { get; private set; }
		
		static FacebookImagesConfig()
		{
			Reload();
		}
		
		public static void Reload()
		{
			imageMetas.Clear();
			ReloadHelper("FacebookImagesConfig.txt", openLocal: true);
			// load version info from server if possible. Overrides global version.
			ReloadHelper("FacebookImagesConfig.txt", openLocal: false, throwWhenFailedToOpenConfig: false);
		}
		
		/// <summary>
		/// An open failure throws when the flag is set, which for the local file escapes the static
		/// constructor; the server file's failure is only logged.
		/// </summary>
		private static void ReloadHelper(string configFileName, bool openLocal, bool throwWhenFailedToOpenConfig = true)
		{
			Stream stream;
			if (throwWhenFailedToOpenConfig) {
				stream = CfgManager.OpenConfigFile(configFileName, openLocal);
			} else {
				try {
					stream = CfgManager.OpenConfigFile(configFileName, openLocal);
				} catch (Exception e) {
					Logger.Write(LogLevel.Warning, "Failed to open {0}:\n{1}", configFileName, e);
					return;
				}
			}
			// Each line reads name:version[:width[:height]]. For example, "cup.png:3:600" gives
			// version 3, width 600 and the default height 630; a version that does not parse
			// becomes 0.
			foreach (var line in Toolbox.ReadStrings(stream)) {
				// trim comments
				var value = line;
				var commentStartIndex = value.IndexOf("//");
				if (commentStartIndex >= 0) {
					value = value.Substring(0, commentStartIndex);
				}
				
				value = value.Trim();
				if (value.IsNullOrWhiteSpace()) {
					continue; // comment or empty line
				}
				
				string[] parsedLine = value.Split(':').ToArray();
				if (parsedLine.Length == 1) {
					Logger.Write(LogLevel.Warning, "missed ':' in {0}", parsedLine[0]);
					continue;
				}

				string name = parsedLine[0].Trim();
				int version;
				if (!int.TryParse(parsedLine[1].Trim(), out version)) {
					version = 0;
				}
				
				// Reload never resets GlobalVersion, so it keeps its previous value when neither
				// file sets it.
				if (name == "GlobalVersion") {
					GlobalVersion = version;
					continue;
				}

				int width;
				if (!(parsedLine.Length > 2 && int.TryParse(parsedLine[2].Trim(), out width))) {
					width = DefaultWidth;
				}

				int height;
				if (!(parsedLine.Length > 3 && int.TryParse(parsedLine[3].Trim(), out height))) {
					height = DefaultHeight;
				}
				
				// Later lines, and the server file, overwrite earlier entries with the same name.
				imageMetas[name] = new FacebookImageMeta(name, version, width, height);
			}
			stream.Dispose();
		}

		public static FacebookImageMeta GetImageMeta(string image)
		{
			FacebookImageMeta metaInfo;
			// Unknown names are cached with defaults, so the next lookup returns that same object.
			if (!imageMetas.TryGetValue(image, out metaInfo)) {
				metaInfo = new FacebookImageMeta(image, version: DefaultVersion, width: DefaultWidth, height: DefaultHeight);
				imageMetas.Add(image, metaInfo);
			}
			
			return metaInfo;
		}

		public class FacebookImageMeta
		{
			public readonly string Name;
			public readonly int Version;
			public readonly int Width;
			public readonly int Height;
			
			public FacebookImageMeta(string name, int version, int width, int height)
			{
				Name = name;
				Version = version;
				Width = width;
				Height = height;
			}
			
			public string GetUrl()
			{
				string imageUrl;
				
				// Example: Name "a/b.png", Version 2 gives ".../opengraph/icons/a/b_v2.png";
				// version 0 uses the name unchanged.
				if (Version == DefaultVersion) {
					imageUrl = string.Format(
						"{0}/opengraph/icons/{1}",
						RemoteStorage.AssetServerUrl, Name);
				} else {
					imageUrl = string.Format(
						"{0}/opengraph/icons/{1}_v{2}{3}",
						RemoteStorage.AssetServerUrl, Path.Combine(Path.GetDirectoryName(Name), Path.GetFileNameWithoutExtension(Name)), Version, Path.GetExtension(Name));
				}
				
				// append global version
				if (GlobalVersion != DefaultVersion) {
					// A GlobalVersion of 5 appends "?v=5".
					imageUrl += "?v=" + GlobalVersion;
				}
				
				return imageUrl;
			}
		}
	}
}
