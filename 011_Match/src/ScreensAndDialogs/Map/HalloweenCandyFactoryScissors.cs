/*
 * Defines the sixth story collectible, tied to key building index 4, the Cookie department in
 * KbConfigs, with its widget, marker, icon and text names as fixed strings.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class HalloweenCandyFactory
	{
		private class HalloweenCandyFactoryScissors : Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Same value as the literal given to the base constructor; the two must change
			/// together.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "HalloweenCandyFactoryCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/HalloweenCandyFactory/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[20797]HalloweenCandyFactory: Jack o'lantern asks for Scissors at level 51";
			}

			protected override string GetGoalString()
			{
				return "[20798]HalloweenCandyFactory: Collect all Scissors";
			}

			public HalloweenCandyFactoryScissors(Map owner)
				: base(owner, 4)
			{
				if (status == Status.Done)
				{
					// Unlike the other collectibles, a finished one runs ShownFinal on the
					// character root itself rather than ShownDone on its nested Char widget.
					characterRoot.RunAnimation("ShownFinal");
				}
			}
		}
	}
}
