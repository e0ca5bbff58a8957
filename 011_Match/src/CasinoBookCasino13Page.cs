/*
 * Casino page 13: passes its root widget and index 13 to CasinoBookPageCasino.
 */
namespace Match
{
    using Lime;

    public class CasinoBookCasino13Page : CasinoBookPageCasino
    {
        public CasinoBookCasino13Page(Widget root) : base(root, 13) { }
    }
}
