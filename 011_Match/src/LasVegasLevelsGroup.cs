using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Match
{
	/// <summary>Levels of the Las Vegas casinos, one file per casino and tier under LasVegasKB/.</summary>
	public class LasVegasLevelsGroup
	{
		public LasVegasLevelsGroup(string baseName)
		{
		}

		/// <summary>Reads "LasVegasKB/&lt;kbIndex&gt;-&lt;tier&gt;.txt", or "LasVegasKB/&lt;kbIndex&gt;.txt" without a tier.</summary>
		public List<LevelInfo> LoadKBLevels(int kbIndex, int? tier = null, bool onlyLocal = false)
		{
			using (Stream stream = CfgManager.OpenConfigFile("LasVegasKB/" + kbIndex + (tier.HasValue ? "-" + tier : "") + ".txt", onlyLocal))
				return LevelInfo.LoadLevels(stream).ToList();
		}
	}
}
