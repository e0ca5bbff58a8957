using System.IO;
using System.Text;

namespace Match
{
	/// <summary>A binary writer whose disposal leaves the underlying stream open.</summary>
	public class BinaryWriterLeavesStreamOpen : BinaryWriter
	{
		public BinaryWriterLeavesStreamOpen(Stream output, Encoding encoding) : base(output, encoding, true) { }
	}
}
