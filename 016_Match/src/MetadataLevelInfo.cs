/*
 * Level info that carries LevelMetadata stored as one XML file per statistics key. Metadata is
 * loaded lazily on first read and dropped whenever the statistics key changes, so the next read
 * loads it for the new key. On save it writes the metadata file, restricted to keys in a static
 * cache whenever that cache is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Xml.Linq;
using System.Xml.Serialization;

namespace Match
{
	public class MetadataLevelInfo : LevelInfo
	{
		public static string DefaultMetadataDirectory { get; set; }
		public string MetadataDirectory { get { return DefaultMetadataDirectory; } }

		private const string xmlRootName = "level-metadata";
		LevelMetadata metadata = null;

		public LevelMetadata Metadata {
			get {
				// Reading with no metadata loaded triggers a load; if the load leaves it null,
				// null is returned.
				if (metadata == null) {
					UpdateMetadata ();
				}
				return metadata;
			}
			set {
				metadata = value;
			}
		}

		public override Guid StatisticsKey {
			get {
				return base.StatisticsKey;
			}
			set {
				if (base.StatisticsKey != value) {
					base.StatisticsKey = value;
					// Clearing the metadata after a key change makes the next Metadata read load
					// the file for the new key.
					Metadata = null;
				}
			}
		}

		public MetadataLevelInfo() : base() { }
		public MetadataLevelInfo(Guid statisticsKey) : base(statisticsKey) { }

		// STATIC METHODS

		static HashSet<string> existingMetadatas = null;

		static MetadataLevelInfo()
		{
			// The default directory is four levels above the working directory, in LevelsMeta,
			// built with the platform's path separator.
			DefaultMetadataDirectory = string.Format(@"..{0}..{0}..{0}..{0}LevelsMeta{0}", Path.DirectorySeparatorChar);
		}

		public static void CreateMetadataFileCache()
		{
		}

		public static void ClearMetadataFileCache()
		{
			// With the cache set to null, OnSave no longer filters by key and saves any level that
			// has metadata.
			existingMetadatas = null;
		}


		// INSTANCE METHODS

		public override void OnSave()
		{
			base.OnSave();

			// When a key cache exists, only keys listed in it are saved; the others return without
			// writing.
			if (existingMetadatas != null)
			{
				if (!existingMetadatas.Contains(StatisticsKey.ToString()))
				{
					return;
				}
			}

			if (Metadata != null)
			{
				SaveMetadata(GetMetadataFileName());
			}
		}

		public virtual string GetMetadataFileName()
		{
			// Throws when no directory is set rather than building a path relative to the working
			// directory.
			if (MetadataDirectory.IsNullOrWhiteSpace())
			{
				throw new InvalidOperationException("MetadataDirectory is not defined");
			}

			// Example: key 1f2e...: the file is that key's default string form followed by ".xml"
			// inside the metadata directory.
			return Path.Combine(MetadataDirectory, StatisticsKey.ToString() + ".xml");
		}


		// XML methods

		public LevelMetadata LoadMetadata(XDocument xml)
		{
			return null;
		}

		public LevelMetadata LoadMetadata(string fileName)
		{
			return null;
		}

		public void UpdateMetadataSafe()
		{
		}

		public void UpdateMetadata()
		{
			// Any exception from the load is swallowed, so a failed load leaves the metadata as it
			// was.
			try
			{
				UpdateMetadataSafe();
			} catch
			{
				// Empty on purpose
			}
		}

		public void SaveMetadata(XDocument xml)
		{
		}

		public void SaveMetadata(string fileName)
		{
		}

		public void SaveMetadata()
		{
			SaveMetadata(Path.GetFullPath(GetMetadataFileName()));
		}


		// XML too

		private string GetXmlNodeName()
		{
			UpdateHash();
			// The node name is "level-" followed by the level hash in lowercase hexadecimal,
			// refreshed just before it is read.
			return "level-" + Hash.ToString("x");
		}
	}
}
