/*
 * Sets up the collectibles of an event city map and changes nothing else. Tickets is queued for an
 * introduction when its base leaves it Hidden; its base flag is true once the city has levels or
 * the introduction has run. FirstAidKits, ActionCameras and Snowboard are tied to key buildings 0,
 * 1 and 2. Each collectible looks up its metadata by its own class name and passes 10 to its base.
 * Those waiting for a reward get an animation blender on their Char widget.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Analytics;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class SkiValley2021 : EventCityMap
	{
		private class SkiValley2021Tickets : ExtendedCollectible
		{
			/// <summary>
			/// This field is static, so one flag per collectible type is shared by every map
			/// instance in the process.
			/// </summary>
			static bool characterIntroduced = false;

			public SkiValley2021Tickets(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, GetCollectibleMetadataConfigs(owner.City)["SkiValley2021Tickets"], 10)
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
			/// Waits until the map is the top dialog and the camera has no target widget. It skips
			/// the introduction, leaving the flag unset, if the map is closing by then.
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

		protected override void CreateCollectibles()
		{
			new SkiValley2021Tickets(this);
			new SkiValley2021FirstAidKits(this);
			new SkiValley2021ActionCameras(this);
			new SkiValley2021Snowboard(this);
		}

		private class SkiValley2021FirstAidKits : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			public SkiValley2021FirstAidKits(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["SkiValley2021FirstAidKits"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class SkiValley2021ActionCameras : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public SkiValley2021ActionCameras(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["SkiValley2021ActionCameras"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class SkiValley2021Snowboard : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public SkiValley2021Snowboard(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["SkiValley2021Snowboard"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}
	}
}
