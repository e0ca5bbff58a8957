/*
 * Casino page 16: passes its root widget and index 16 to CasinoBookPageCasino.
 */
namespace Match
{
    using Lime;

    public class CasinoBookCasino16Page : CasinoBookPageCasino
    {
        public CasinoBookCasino16Page(Widget root) : base(root, 16) { }
    }
}
