/*
 * Defines the first story collectible, the only one here built on ExtendedCollectible, with its
 * widget, marker, icon and text names as fixed strings. Its constructor either schedules a delayed
 * character introduction or shows the finished pose.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class HalloweenCandyFactory
	{
		private class HalloweenCandyFactoryBagOfSugar : Map.ExtendedCollectible
		{
			/// <summary>
			/// Static, so once set it stays true for every later instance and is passed to the base
			/// as already introduced.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "HalloweenCandyFactoryCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/HalloweenCandyFactory/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[20787]HalloweenCandyFactory: Werewolf asks for bag of sugar at level 1";
			}

			protected override string GetGoalString()
			{
				return "[20788]HalloweenCandyFactory: Collect all bag of sugar";
			}

			/// <summary>
			/// The base is told the intro happened when the city has any level entries or the flag
			/// is set.
			/// </summary>
			public HalloweenCandyFactoryBagOfSugar(Map owner)
				: base(owner, (owner.cityData.Levels.Count > 0) || characterIntroduced)
			{
				if (status == Status.Dormant)
				{
					m.Root.Tasks.Add(IntroduceTask());
				}
				else if (status == Status.Done)
				{
					characterRoot["GemShardsCharacter"]["Char"].TryRunAnimation("ShownDone");
				}
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Polls once per 1f yield until the map is the top dialog with no camera target
				// widget, then introduces the character unless the map is closing.
				do
				{
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
	}
}
