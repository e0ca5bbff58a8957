/*
 * Casino page 2: passes its root widget and index 2 to CasinoBookPageCasino.
 */
namespace Match
{
	using Lime;

	public class CasinoBookCasino02Page : CasinoBookPageCasino
	{
		public CasinoBookCasino02Page(Widget root) : base(root, 2)
		{
		}
	}
}
