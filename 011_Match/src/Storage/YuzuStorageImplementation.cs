/*
 * Implements the storage interface on top of The.Persistence, writing in the format chosen at
 * construction and reading from streams or files. Validate reads a written file back and returns
 * false after reporting the error, instead of throwing.
 */
using System;
using System.IO;
using Lime;

namespace Match.Storage
{
    public class YuzuStorageImplementation : IStorageImplmentation
    {
        /// <summary>
        /// Applied to writes only; reads are given no format.
        /// </summary>
        private readonly Persistence.Format format;
        
        public YuzuStorageImplementation(Persistence.Format format)
        {
            this.format = format;
        }
        
        /// <summary>
        /// The path argument is not used; data comes only from the stream.
        /// </summary>
        public T ReadObject<T>(string path, System.IO.Stream stream, object obj = null)
        {
            return The.Persistence.ReadFromStream<T>(stream, obj);
        }

        public bool Validate<T>(string path)
        {
            var validateationPassed = true;                    
            try
            {
                The.Persistence.ReadFromFile<T>(path);
            }
            catch (Exception e)
            {
                Logger.Error($"[YuzuStorage]: Failed to validate {path} on save : {e}", e);
                Crashlytics.RecordException(new FailedToValidateSaveFileException(e));
                validateationPassed = false;
            }

            return validateationPassed;
        }

        public void WriteObject<T>(string path, System.IO.Stream stream, T instance)
        {
            The.Persistence.WriteToStream(stream, instance, format);
        }
    }
}
