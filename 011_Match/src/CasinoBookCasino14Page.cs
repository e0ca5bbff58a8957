/*
 * Casino page 14: passes its root widget and index 14 to CasinoBookPageCasino.
 */
namespace Match
{
    using Lime;

    public class CasinoBookCasino14Page : CasinoBookPageCasino
    {
        public CasinoBookCasino14Page(Widget root) : base(root, 14) { }
    }
}
