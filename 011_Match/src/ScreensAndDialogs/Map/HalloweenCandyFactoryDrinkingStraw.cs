/*
 * Defines the fourth story collectible, tied to key building index 2, the Candy Corn department in
 * KbConfigs. Its widget, marker, icon and text names are fixed strings, and a finished one starts
 * in the ShownDone pose of its nested Char widget.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class HalloweenCandyFactory
	{
		private class HalloweenCandyFactoryDrinkingStraw : Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Same value as the literal given to the base constructor; the two must change
			/// together.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "HalloweenCandyFactoryCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/HalloweenCandyFactory/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[20793]HalloweenCandyFactory: Dracula asks for drinking straw at level 31";
			}

			protected override string GetGoalString()
			{
				return "[20794]HalloweenCandyFactory: Collect all drinking straw";
			}

			public HalloweenCandyFactoryDrinkingStraw(Map owner)
				: base(owner, 2)
			{
				if (status == Status.Done)
				{
					characterRoot["GemShardsCharacter"]["Char"].TryRunAnimation("ShownDone");
				}
			}
		}
	}
}
