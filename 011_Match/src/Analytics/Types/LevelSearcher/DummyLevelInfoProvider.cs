/*
 * Filters an in-memory level list by a case-insensitive regex and a file-name wildcard, lazily as
 * the caller enumerates; levels with a blank FileName always pass through.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Match.Analytics.Types.LevelSearcher
{
	internal class DummyLevelInfoProvider : ILevelInfoProvider
	{
		private IEnumerable<LevelInfo> levels;
		private Regex regex = null;
		private Regex wildcard = null;

		public DummyLevelInfoProvider(IEnumerable<LevelInfo> levels, string fileNameWildcardPattern, string regexFilter)
		{
			// The pattern must not be null, since ToLower runs before the blank check.
			fileNameWildcardPattern = fileNameWildcardPattern.ToLower().Replace(".txt", "").Trim();

			if (!fileNameWildcardPattern.IsNullOrWhiteSpace()
				&& fileNameWildcardPattern != "*.*")
			{
				// Example: "lvl?.txt" becomes "lvl?", then is escaped and rewritten to the regex
				// "lvl.$", which is anchored at the end only.
				wildcard = new Regex(
					Regex.Escape(fileNameWildcardPattern)
						.Replace(@"\*", ".*")
						.Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase
				);
			}

			if (!regexFilter.IsNullOrWhiteSpace())
			{
				regex = new Regex(regexFilter, RegexOptions.IgnoreCase);
			}

			this.levels = levels;
		}

		public IEnumerable<LevelInfo> EnumerateLevels()
		{
			foreach (var level in levels)
			{
				if (!level.FileName.IsNullOrWhiteSpace())
				{
					if (regex == null || regex.IsMatch(level.FileName))
					{
						if (wildcard != null)
						{
							if (wildcard.IsMatch(level.FileName))
							{
								yield return level;
							}
						}
						else
						{
							yield return level;
						}
					}
				}
				else
				{
					yield return level;
				}
			}
		}
	}
}
