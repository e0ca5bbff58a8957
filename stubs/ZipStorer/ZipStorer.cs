// Stand-in for the single-file zip library (class ZipStorer, in namespace System.IO.Compression as the game
// imports it): reads an archive's central directory and extracts entries through ZipArchive.
namespace System.IO.Compression
{
	public class ZipStorer : IDisposable
	{
		public struct ZipFileEntry
		{
			public string FilenameInZip;
		}

		readonly ZipArchive archive;

		ZipStorer (Stream stream, FileAccess access)
		{
			archive = new ZipArchive (stream, access == FileAccess.Read ? ZipArchiveMode.Read : ZipArchiveMode.Update, true);
		}

		public static ZipStorer Open (Stream stream, FileAccess access) => new ZipStorer (stream, access);
		public void Dispose () => archive.Dispose ();

		public Collections.Generic.List<ZipFileEntry> ReadCentralDir ()
		{
			var entries = new Collections.Generic.List<ZipFileEntry> ();
			foreach (var e in archive.Entries)
				entries.Add (new ZipFileEntry { FilenameInZip = e.FullName });
			return entries;
		}

		public bool ExtractFile (ZipFileEntry entry, Stream stream)
		{
			var e = archive.GetEntry (entry.FilenameInZip);
			if (e == null || entry.FilenameInZip.EndsWith ("/"))
				return false;
			using (var s = e.Open ())
				s.CopyTo (stream);
			return true;
		}
	}
}
