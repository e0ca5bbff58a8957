/*
 * Casino page 11: passes its root widget and index 11 to CasinoBookPageCasino.
 */
namespace Match
{
	using Lime;

	public class CasinoBookCasino11Page : CasinoBookPageCasino
	{
		public CasinoBookCasino11Page(Widget root) : base(root, 11) { }
	}
}
