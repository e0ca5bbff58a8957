/*
 * Casino page 12: passes its root widget and index 12 to CasinoBookPageCasino.
 */
namespace Match
{
    using Lime;

    public class CasinoBookCasino12Page : CasinoBookPageCasino
    {
        public CasinoBookCasino12Page(Widget root) : base(root, 12) { }
    }
}
