/*
 * Shows the island economy level while the island event is active by progress, and hides the whole
 * slot otherwise.
 */
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
		public class IslandLevelSlot : SlotWithTip
		{
			public IslandLevelSlot(Widget root, PassportController passport) : base(root, passport)
			{
				if (The.EventManager.BuildYourIsland.IsActiveByProgress())
				{
					var islandLevel = The.EventManager.BuildYourIsland.EconomyManager.CurrentLevel;
					(Root["Value"] as IText).SetLocalizeArguments(islandLevel.Localize());
					// Visibility is set in both branches, so the slot never depends on the scene
					// default.
					Root.Visible = true;
				}
                else
				{
					Root.Visible = false;
				}
			}
        }
    }
}
