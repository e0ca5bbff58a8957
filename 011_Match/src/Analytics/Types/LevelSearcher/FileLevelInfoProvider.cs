/*
 * Loads levels from every file in a directory that matches a file mask and an optional
 * case-insensitive name regex, yielding them lazily and stamping each with its file path. Listing
 * or opening failures are swallowed, so a bad directory yields nothing and an unreadable file is
 * skipped.
 */
using System.Text.RegularExpressions;
using System.Linq;
using System.IO;
using System.Collections.Generic;

namespace Match.Analytics.Types.LevelSearcher
{
	internal class FileLevelInfoProvider : ILevelInfoProvider
	{
		private string directory;
		private string filesMask;
		private string regexFilter;

		public FileLevelInfoProvider(string directory, string filesMask, string regexFilter)
		{
			// A blank mask falls back to all files; a blank filter leaves regexFilter null, so no
			// regex is built.
			if (!filesMask.IsNullOrWhiteSpace())
			{
				this.filesMask = filesMask;
			}
			else
			{
				this.filesMask = "*.*";
			}

			if (!regexFilter.IsNullOrWhiteSpace())
			{
				this.regexFilter = regexFilter;
			}

			this.directory = directory;
		}

		public IEnumerable<LevelInfo> EnumerateLevels()
		{
			string[] files;

			try
			{
				files = Directory.GetFiles(directory, filesMask);
			}
			catch
			{
				yield break;
			}

			if (regexFilter != null)
			{
				var result = new List<string>();
				var regEx = new Regex(regexFilter, RegexOptions.IgnoreCase);
				foreach (var file in files)
				{
					var fileName = Path.GetFileName(file);
					// Only the file name, not the directory part, is tested.
					if (regEx.IsMatch(Path.GetFileName(file)))
					{
						result.Add(file);
					}
				}
				files = result.ToArray();
			}

			for (int i = 0; i < files.Length; i++)
			{
				FileStream stream = null;

				try
				{
					stream = File.OpenRead(files[i]);
				}
				catch
				{
					stream = null;
				}

				if (stream != null)
				{
					try
					{
						var levels = LevelInfo.LoadLevels(stream);
						foreach (var level in levels)
						{
							// Set to the path as returned by Directory.GetFiles, which includes
							// the directory.
							level.FileName = files[i];
							yield return level;
						}
					}
					finally
					{
						// The stream is disposed once the levels of the file are consumed, the caller
						// stops early, or loading throws.
						stream.Dispose();
					}
				}
				stream = null;
			}
		}
	}
}
