/*
 * Keeps per-image metadata for Facebook share images and builds their asset-server URLs. The
 * static constructor reads FacebookImagesConfig.txt twice, once with openLocal true and once
 * false. Entries from the second read replace those from the first, and either open failing
 * throws. Images missing from both get default entries on demand. A GlobalVersion line sets a
 * query parameter that is appended to every URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using Lime;

namespace Match.SocialManager
{
	public static class FacebookImagesConfig
	{
		public class FacebookImageMeta
		{
			public readonly string Name;
			public readonly int Version;
			public readonly int Width;
			public readonly int Height;

			public FacebookImageMeta(string name, int version, int width, int height)
			{
				Name    = name;
				Version = version;
				Width   = width;
				Height  = height;
			}

			/// <summary>
			/// Version 0 gives the plain path; any other version inserts "_v" and the number before
			/// the extension. For example, "share/win.png" at version 3 becomes
			/// ".../opengraph/icons/share/win_v3.png", with "?v=5" appended when GlobalVersion is
			/// 5.
			/// </summary>
			public string GetUrl()
			{
				var result = Version == DefaultVersion
					? $"{Match.RemoteStorage.AssetServerUrl}/opengraph/icons/{Name}"
					: $"{Match.RemoteStorage.AssetServerUrl}/opengraph/icons/{Path.Combine(Path.GetDirectoryName(Name), Path.GetFileNameWithoutExtension(Name))}_v{Version}{Path.GetExtension(Name)}";
				if (GlobalVersion != 0)
					result += "?v=" + GlobalVersion;
				return result;
			}
		}

		private static Dictionary<string, FacebookImageMeta> imageMetas = new Dictionary<string, FacebookImageMeta>();
		private const int DefaultVersion = 0;
		private const int DefaultWidth   = 1200;
		private const int DefaultHeight = 630;

		public static int GlobalVersion { get; private set; }

		static FacebookImagesConfig()
		{
			Reload();
		}

		/// <summary>
		/// Never returns null: an unknown name gets a default entry that is cached, so later calls
		/// return the same object until Reload clears the table.
		/// </summary>
		[NotNull]
		public static FacebookImageMeta GetImageMeta([NotNull] string image)
		{
			FacebookImageMeta meta = null;
			lock (imageMetas)
			{
				if (!imageMetas.TryGetValue(image, out meta))
				{
					meta = new FacebookImageMeta(image, DefaultVersion, DefaultWidth, DefaultHeight);
					imageMetas.Add(image, meta);
				}
			}
			return meta;
		}

		/// <summary>
		/// Clearing first means names no longer in the files fall back to defaults.
		/// </summary>
		public static void Reload()
		{
			lock (imageMetas)
				imageMetas.Clear();
			ReloadHelper("FacebookImagesConfig.txt", true);
			ReloadHelper("FacebookImagesConfig.txt", false);
		}

		private static void ReloadHelper(string configFileName, bool openLocal, bool throwWhenFailedToOpenConfig = true)
		{
			Stream stream;
			if (throwWhenFailedToOpenConfig)
			{
				stream = CfgManager.OpenConfigFile(configFileName, openLocal);
			}
			else
			{
				try
				{
					stream = CfgManager.OpenConfigFile(configFileName, openLocal);
				}
				catch (Exception e)
				{
					Logger.Write(LogLevel.Warning, "Failed to open {0}:\n{1}", configFileName, e);
					return;
				}
			}

			foreach (var line in Toolbox.ReadStrings(stream))
			{
				var t = line;
				// Everything after "//" is dropped, including inside an entry.
				var commentStart = t.IndexOf("//");
				if (commentStart >= 0)
					t = t.Substring(0, commentStart);
				t = t.Trim();
				if (t.IsNullOrWhiteSpace())
					continue;

				// Lines take the form name:version[:width[:height]]. An unparseable version
				// becomes 0, and a bad width or height falls back to 1200 or 630.
				var fields = t.Split(':').ToArray();
				if (fields.Length == 1)
				{
					Logger.Write(LogLevel.Warning, "missed ':' in {0}", fields[0]);
					continue;
				}
				var image = fields[0].Trim();
				var version = 0;
				int.TryParse(fields[1].Trim(), out version); // Default value is 0
				// This reserved name sets the URL query version instead of creating an image
				// entry.
				if(image == "GlobalVersion")
				{
					GlobalVersion = version;
					continue;
				}

				var width  = DefaultWidth;
				var height = DefaultHeight;
				if (fields.Length > 2 && !int.TryParse(fields[2].Trim(), out width))
				{
					width = DefaultWidth;
				}
				if (fields.Length > 3 && !int.TryParse(fields[3].Trim(), out height))
				{
					height = DefaultHeight;
				}
				lock (imageMetas)
					imageMetas[image] = new FacebookImageMeta(image, version, width, height);
			}
			stream.Dispose();
		}
	}
}
