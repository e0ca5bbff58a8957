/*
 * Defines the second story collectible, tied to key building index 0, the Candy Apple department
 * in KbConfigs. Its widget, marker, icon and text names are fixed strings, and a finished one
 * starts in the ShownDone pose of its nested Char widget.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class HalloweenCandyFactory
	{
		private class HalloweenCandyFactoryCookbook : Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Same value as the literal given to the base constructor; the two must change
			/// together.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "HalloweenCandyFactoryCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/HalloweenCandyFactory/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[20789]HalloweenCandyFactory: Witch asks for Cookbook at level 11";
			}

			protected override string GetGoalString()
			{
				return "[20790]HalloweenCandyFactory: Collect all Cookbook";
			}

			public HalloweenCandyFactoryCookbook(Map owner)
				: base(owner, 0)
			{
				if (status == Status.Done)
				{
					characterRoot["GemShardsCharacter"]["Char"].TryRunAnimation("ShownDone");
				}
			}
		}
	}
}
