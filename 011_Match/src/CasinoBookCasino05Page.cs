/*
 * Casino page 5: passes its root widget and index 5 to CasinoBookPageCasino.
 */
namespace Match
{
	using Lime;

	public class CasinoBookCasino05Page : CasinoBookPageCasino
	{
		public CasinoBookCasino05Page(Widget root) : base(root, 5)
		{
		}
	}
}
