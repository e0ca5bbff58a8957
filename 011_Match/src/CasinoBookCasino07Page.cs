/*
 * Casino page 7: passes its root widget and index 7 to CasinoBookPageCasino.
 */
namespace Match
{
	using Lime;

	public class CasinoBookCasino07Page : CasinoBookPageCasino
	{
		public CasinoBookCasino07Page(Widget root) : base(root, 7)
		{
		}
	}
}
