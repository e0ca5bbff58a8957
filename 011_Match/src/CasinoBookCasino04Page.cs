/*
 * Casino page 4: passes its root widget and index 4 to CasinoBookPageCasino.
 */
namespace Match
{
	using Lime;

	public class CasinoBookCasino04Page : CasinoBookPageCasino
	{
		public CasinoBookCasino04Page(Widget root) : base(root, 4)
		{
		}
	}
}
