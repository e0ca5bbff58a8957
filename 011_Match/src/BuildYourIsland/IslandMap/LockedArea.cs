/*
 * Pairs a locked area's foreground and background widgets with its economy model. The constructor
 * puts the unlock animation into its locked state, and CheckAvailable decides when unlocking may
 * happen.
 */
using System;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
    public class LockedArea : IEquitableById
    {
        public Widget Root { get; }
        public Widget BackgroundRoot { get; }
        public UnlockAnimation UnlockAni { get; }
        public string Id => Model.Id;
        public EconomyManager.AreaModel Model { get; private set; }

        public LockedArea(Widget root, Widget bgRoot, EconomyManager.AreaModel model) {
            Model = model;
            Root = root;
            BackgroundRoot = bgRoot;
            UnlockAni = new UnlockAnimation(Root, BackgroundRoot);
            UnlockAni.Locked();
        }

        public bool CheckAvailable(DateTime time)
        {
            // Needs both conditions. The time must be strictly after UnlockTime, so a time equal
            // to it returns false, and the model must report its assets as available.
            return Model.UnlockTime < time && Model.IsAssetsAvailiable();
        }
    }
}
