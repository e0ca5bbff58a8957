/*
 * Casino page 6: passes its root widget and index 6 to CasinoBookPageCasino.
 */
namespace Match
{
	using Lime;

	public class CasinoBookCasino06Page : CasinoBookPageCasino
	{
		public CasinoBookCasino06Page(Widget root) : base(root, 6)
		{
		}
	}
}
