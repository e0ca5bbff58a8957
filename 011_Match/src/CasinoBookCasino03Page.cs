/*
 * Casino page 3: passes its root widget and index 3 to CasinoBookPageCasino.
 */
namespace Match
{
	using Lime;

	public class CasinoBookCasino03Page : CasinoBookPageCasino
	{
		public CasinoBookCasino03Page(Widget root) : base(root, 3)
		{
		}
	}
}
