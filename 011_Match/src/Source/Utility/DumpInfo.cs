/*
 * Describes a dump and builds its file name by joining Id, DeviceName and DateTime with '#', e.g.
 * a#b#c.
 */
using Yuzu;


namespace Match.Source.Utility
{
	public class DumpInfo
	{
		public string Id;

		public string DateTime;

		public string DeviceName;


		public bool IsLocal;

		public string FileName => Id + "#" + DeviceName + "#" + DateTime;
	}
}
