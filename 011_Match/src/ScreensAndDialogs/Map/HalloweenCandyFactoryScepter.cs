/*
 * Defines the fifth story collectible, tied to key building index 3, the Soda department in
 * KbConfigs. Its widget, marker, icon and text names are fixed strings, and a finished one starts
 * in the ShownDone pose of its nested Char widget.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class HalloweenCandyFactory
	{
		private class HalloweenCandyFactoryScepter : Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Same value as the literal given to the base constructor; the two must change
			/// together.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 3;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level41-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "HalloweenCandyFactoryCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/HalloweenCandyFactory/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[20795]HalloweenCandyFactory: Mummy asks for Scepter at level 41";
			}

			protected override string GetGoalString()
			{
				return "[20796]HalloweenCandyFactory: Collect all Scepter";
			}

			public HalloweenCandyFactoryScepter(Map owner)
				: base(owner, 3)
			{
				if (status == Status.Done)
				{
					characterRoot["GemShardsCharacter"]["Char"].TryRunAnimation("ShownDone");
				}
			}
		}
	}
}
