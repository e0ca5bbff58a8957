/*
 * Defines the third story collectible, tied to key building index 1, the Marshmallow department in
 * KbConfigs. Its widget, marker, icon and text names are fixed strings, and a finished one starts
 * in the ShownDone pose of its nested Char widget.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class HalloweenCandyFactory
	{
		private class HalloweenCandyFactoryCoal : Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Same value as the literal given to the base constructor; the two must change
			/// together.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "HalloweenCandyFactoryCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/HalloweenCandyFactory/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[20791]HalloweenCandyFactory: Salamander asks for coal at level 21";
			}

			protected override string GetGoalString()
			{
				return "[20792]HalloweenCandyFactory: Collect all coal";
			}

			public HalloweenCandyFactoryCoal(Map owner)
				: base(owner, 1)
			{
				if (status == Status.Done)
				{
					characterRoot["GemShardsCharacter"]["Char"].TryRunAnimation("ShownDone");
				}
			}
		}
	}
}
