/*
 * Declares sixteen page classes, numbered 02 through 17, that add nothing beyond a constructor.
 * Each one forwards its root widget to CasinoBookPageCasino together with a fixed integer equal to
 * the number in its class name. All behaviour lives in that base class. Adding a further page
 * follows the same pattern: derive from CasinoBookPageCasino and pass the next number.
 */
using Lime;
using Yuzu;
using RainbowDash;
using Match.ScreensAndDialogs.BuyLives;
using Match.ScreensAndDialogs.CasinoBook;
using Match.ScreensAndDialogs.Map;
using BFGSDKmkII2;
namespace Match
{
    /// <summary>
    /// The literal 2 passed to the base constructor is the only thing that tells this page apart
    /// from its siblings.
    /// </summary>
    public class CasinoBookCasino02Page : CasinoBookPageCasino
    {
        public CasinoBookCasino02Page(Widget root) : base(root, 2) { }
    }
    public class CasinoBookCasino03Page : CasinoBookPageCasino
    {
        public CasinoBookCasino03Page(Widget root) : base(root, 3) { }
    }
    public class CasinoBookCasino04Page : CasinoBookPageCasino
    {
        public CasinoBookCasino04Page(Widget root) : base(root, 4) { }
    }
    public class CasinoBookCasino05Page : CasinoBookPageCasino
    {
        public CasinoBookCasino05Page(Widget root) : base(root, 5) { }
    }
    public class CasinoBookCasino06Page : CasinoBookPageCasino
    {
        public CasinoBookCasino06Page(Widget root) : base(root, 6) { }
    }
    public class CasinoBookCasino07Page : CasinoBookPageCasino
    {
        public CasinoBookCasino07Page(Widget root) : base(root, 7) { }
    }
    public class CasinoBookCasino08Page : CasinoBookPageCasino
    {
        public CasinoBookCasino08Page(Widget root) : base(root, 8) { }
    }
    public class CasinoBookCasino09Page : CasinoBookPageCasino
    {
        public CasinoBookCasino09Page(Widget root) : base(root, 9) { }
    }
    /// <summary>
    /// From this class on, the class name pads to two digits but the literal is the plain integer,
    /// so Casino10 passes 10.
    /// </summary>
    public class CasinoBookCasino10Page : CasinoBookPageCasino
    {
        public CasinoBookCasino10Page(Widget root) : base(root, 10) { }
    }
    public class CasinoBookCasino11Page : CasinoBookPageCasino
    {
        public CasinoBookCasino11Page(Widget root) : base(root, 11) { }
    }
    public class CasinoBookCasino12Page : CasinoBookPageCasino
    {
        public CasinoBookCasino12Page(Widget root) : base(root, 12) { }
    }
    public class CasinoBookCasino13Page : CasinoBookPageCasino
    {
        public CasinoBookCasino13Page(Widget root) : base(root, 13) { }
    }
    public class CasinoBookCasino14Page : CasinoBookPageCasino
    {
        public CasinoBookCasino14Page(Widget root) : base(root, 14) { }
    }
    public class CasinoBookCasino15Page : CasinoBookPageCasino
    {
        public CasinoBookCasino15Page(Widget root) : base(root, 15) { }
    }
    public class CasinoBookCasino16Page : CasinoBookPageCasino
    {
        public CasinoBookCasino16Page(Widget root) : base(root, 16) { }
    }
    public class CasinoBookCasino17Page : CasinoBookPageCasino
    {
        /// <summary>
        /// Casino17 is the highest number declared here, passing 17.
        /// </summary>
        public CasinoBookCasino17Page(Widget root) : base(root, 17) { }
    }
}
