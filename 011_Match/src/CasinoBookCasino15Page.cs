/*
 * Casino page 15: passes its root widget and index 15 to CasinoBookPageCasino.
 */
namespace Match
{
    using Lime;

    public class CasinoBookCasino15Page : CasinoBookPageCasino
    {
        public CasinoBookCasino15Page(Widget root) : base(root, 15) { }
    }
}
