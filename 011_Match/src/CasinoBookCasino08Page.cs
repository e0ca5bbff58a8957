/*
 * Casino page 8: passes its root widget and index 8 to CasinoBookPageCasino.
 */
namespace Match
{
	using Lime;

	public class CasinoBookCasino08Page : CasinoBookPageCasino
	{
		public CasinoBookCasino08Page(Widget root) : base(root, 8)
		{
		}
	}
}
