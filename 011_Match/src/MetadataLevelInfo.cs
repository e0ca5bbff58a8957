/*
 * Attaches XML metadata to a level, stored as one file per level named after its statistics key,
 * in a directory shared by all instances. The Metadata property loads lazily through
 * UpdateMetadata, which swallows any exception. Changing StatisticsKey clears the cached value so
 * the next read reloads it. OnSave writes metadata after the base save and can be limited by a
 * static set of keys that have metadata files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using Lime;
using System.Xml.Linq;

namespace Match
{
    public class LevelMetadata : XmlSerializableObject
    {
        public virtual LevelMetadata Clone()
        {
            var obj = new LevelMetadata();
            // Copies each public property value by reflection, so reference-typed values end up
            // shared between the original and the clone.
            foreach (var property in GetType().GetProperties()) {
                var value = property.GetValue(this, null);
                property.SetValue(obj, value, null);
            }
            return obj;
        }

        public string Comment { get; set; }
    }

    public class MetadataLevelInfo : LevelInfo
    {
        private const string xmlRootName = "level-metadata";
        private LevelMetadata metadata;

        public MetadataLevelInfo() : base() { }

        public MetadataLevelInfo(Guid statisticsKey) : base(statisticsKey) { }

        public override void OnSave()
        {
            base.OnSave();
            // With no key cache loaded every level is eligible; with one, levels whose key is
            // absent are skipped.
            if (existingMetadatas != null) {
                if (!existingMetadatas.Contains(StatisticsKey.ToString())) {
                    return;
                }
            }
            // Reading Metadata here may trigger a load when nothing is cached.
            if (Metadata != null) {
                SaveMetadata(GetMetadataFileName());
            }
        }

        public virtual string GetMetadataFileName()
        {
            // Throws for a blank directory; otherwise joins the directory with the key's string
            // form plus ".xml".
            if (String.IsNullOrWhiteSpace(this.MetadataDirectory)) {
                throw new InvalidOperationException("MetadataDirectory is not defined");
            }
            return Path.Combine(this.MetadataDirectory, StatisticsKey.ToString() + ".xml");
        }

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
            // Any exception from loading is discarded, leaving the metadata as it was.
            try {
                UpdateMetadataSafe();
            } catch {
                //ignore metadata parsing errors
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
            // Resolves the relative metadata path against the current working directory before
            // saving.
            SaveMetadata(Path.GetFullPath(GetMetadataFileName()));
        }

        #region Cache

        /// <summary>
        /// Gets or sets metadata directory used by default in all instances of MetadataLevelInfo.
        /// </summary>
        public static string DefaultMetadataDirectory { get; set; }
        
        static MetadataLevelInfo()
        {
            // Four parent directories up, then LevelsMeta with a trailing separator, e.g.
            // ../../../../LevelsMeta/ where the separator is '/'.
            DefaultMetadataDirectory =
                string.Format(
                    "..{0}..{0}..{0}..{0}LevelsMeta{0}",
                    Path.DirectorySeparatorChar);
        }
        
        /// <summary>
        /// Gets metadata directory used by current instance. Defaults to DefaultMetadataDirectory.
        /// </summary>
        public string MetadataDirectory { get { return DefaultMetadataDirectory; } }

        private string GetXmlNodeName()
        {
            // The node name is "level-" followed by Hash formatted with the "x" specifier.
            return "level-" + Hash.ToString("x");
        }

        public LevelMetadata Metadata
        {
            get
            {
                if (metadata == null) {
                    UpdateMetadata();
                }
                return metadata;
            }
            set
            {
                metadata = value;
            }
        }

        public override Guid StatisticsKey
        {
            get
            {
                return base.StatisticsKey;
            }
            set
            {
                // Only an actual change invalidates the cached metadata, so setting the same key
                // doesn't force a reload.
                if (base.StatisticsKey != value) {
                    base.StatisticsKey = value;
                    this.Metadata = null; // Invalidate
                }
            }
        }

        /// <summary>
        /// Key strings known to have metadata files; null means OnSave does no filtering.
        /// </summary>
        private static HashSet<string> existingMetadatas;

        public static void CreateMetadataFileCache()
        {
		}

        public static void ClearMetadataFileCache()
        {
            existingMetadatas = null;
        }

        #endregion
    }
}
