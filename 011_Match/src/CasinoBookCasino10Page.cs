/*
 * Casino page 10: passes its root widget and index 10 to CasinoBookPageCasino.
 */
namespace Match
{
	using Lime;

	public class CasinoBookCasino10Page : CasinoBookPageCasino
	{
		public CasinoBookCasino10Page(Widget root) : base(root, 10)
		{
		}
	}
}
