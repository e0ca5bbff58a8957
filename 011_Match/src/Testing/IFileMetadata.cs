/*
 * Exposes a file's name, locality, and field strings.
 */
using System.Collections.Generic;

namespace Match.Testing
{
	public interface IFileMetadata
	{
		public bool IsLocal { get; }

		public string FileName { get; }
		public IEnumerable<string> FieldStrings { get; }
	}
}
