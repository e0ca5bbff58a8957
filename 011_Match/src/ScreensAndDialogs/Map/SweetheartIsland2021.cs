/*
 * Sets up the collectibles of an event city map and changes nothing else. Flowers starts hidden
 * until an introduction runs, unless the city already has levels or the character was introduced
 * earlier in the process. CocoaBeans, Gloves and Diamonds are tied to key buildings 0, 1 and 2.
 * Each collectible looks up its metadata by its own class name. Those waiting for a reward get an
 * animation blender on their Char widget.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Analytics;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class SweetheartIsland2021 : EventCityMap
	{
		protected override void CreateCollectibles()
		{
			new SweetheartIsland2021Flowers(this);
			new SweetheartIsland2021CocoaBeans(this);
			new SweetheartIsland2021Gloves(this);
			new SweetheartIsland2021Diamonds(this);
		}

		private class SweetheartIsland2021Flowers : ExtendedCollectible
		{
			/// <summary>
			/// This field is static, so it is shared across map instances; it is set only once
			/// IntroduceTask actually introduces the character.
			/// </summary>
			static bool characterIntroduced = false;

			public SweetheartIsland2021Flowers(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, GetCollectibleMetadataConfigs(owner.City)["SweetheartIsland2021Flowers"], 10)
			{
				if (status == Status.Hidden)
				{
					m.Root.Tasks.Add(IntroduceTask(), null);
				}
				else
				{

					if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
					{
						Toolbox.AttachSimpleAnimationBlender(icon, 7);
					}
				}
			}
			/// <summary>
			/// Polls with 1.0f yields until the map is the top dialog and no camera target is set,
			/// so the introduction does not overlap another dialog or a camera flight.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
					yield return 1.0f;
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// The index passed to the base ties this collectible to key building 0.
		/// </summary>
		private class SweetheartIsland2021CocoaBeans : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			public SweetheartIsland2021CocoaBeans(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["SweetheartIsland2021CocoaBeans"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class SweetheartIsland2021Gloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public SweetheartIsland2021Gloves(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["SweetheartIsland2021Gloves"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class SweetheartIsland2021Diamonds : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public SweetheartIsland2021Diamonds(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["SweetheartIsland2021Diamonds"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}
	}
}
