/*
 * Carries one flag for a search pattern, switched on when constructed.
 */
namespace Match.Analytics.Types.LevelSearcher
{
	public class SearchPattern
	{
		public bool Enabled;

		public SearchPattern()
		{
			Enabled = true;
		}
	}
}
