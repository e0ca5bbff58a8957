/*
 * Generic object write, read and validation, keyed by path and using streams.
 */
using System.IO;

namespace Match.Storage
{
	public interface IStorageImplmentation
	{
		void WriteObject<T>(string path, Stream stream, T instance);
		T ReadObject<T>(string path, Stream stream, object obj = null);
		bool Validate<T>(string path);
	}
}
