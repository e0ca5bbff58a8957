/*
 * Casino page 17: passes its root widget and index 17 to CasinoBookPageCasino.
 */
namespace Match
{
    using Lime;

    public class CasinoBookCasino17Page : CasinoBookPageCasino
    {
        public CasinoBookCasino17Page(Widget root) : base(root, 17) { }
    }
}
