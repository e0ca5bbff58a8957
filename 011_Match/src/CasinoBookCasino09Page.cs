/*
 * Casino page 9: passes its root widget and index 9 to CasinoBookPageCasino.
 */
namespace Match
{
	using Lime;

	public class CasinoBookCasino09Page : CasinoBookPageCasino
	{
		public CasinoBookCasino09Page(Widget root) : base(root, 9)
		{
		}
	}
}
