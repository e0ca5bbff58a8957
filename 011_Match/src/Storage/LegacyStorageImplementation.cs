/*
 * Adapts LegacySerialization to the storage interface AsyncStorage uses. Reads and writes forward
 * straight to it. Validate checks a written file by deserializing it completely; on failure it
 * logs, reports and returns false rather than throwing.
 */
using System;
using System.IO;
using Lime;

namespace Match.Storage
{
    public class LegacyStorageImplementation : IStorageImplmentation
    {
        public T ReadObject<T>(string path, System.IO.Stream stream, object obj = null)
        {
            return LegacySerialization.ReadObject<T>(path, stream, obj);
        }

        public void WriteObject<T>(string path, System.IO.Stream stream, T instance)
        {
            LegacySerialization.WriteObject(path, stream, instance);
        }

        /// <summary>
        /// The deserialized result is discarded; only whether reading succeeds matters.
        /// </summary>
        public bool Validate<T>(string path)
        {
            var validateationPassed = true;                    
            try
            {
                LegacySerialization.ReadObjectFromFile<T>(path);
            }
            catch (Exception e)
            {
                Logger.Error($"[LegacyStorage]: Failed to validate {path} on save : {e}", e);
                Crashlytics.RecordException(new FailedToValidateSaveFileException(e));
                validateationPassed = false;
            }

            return validateationPassed;
        }
    }
}
