/*
 * Creates the ten collectibles of a regular city map, which derives from Map rather than
 * EventCityMap. ZurichBouquet is the starting collectible: it is queued for an introduction when
 * its base leaves it Hidden, and it is shown once the city has levels or the introduction has
 * already run. The other nine are tied to key buildings 0, 1, 2, 4, 5, 6, 8, 9 and 10, so no
 * collectible here uses indices 3 or 7. Each collectible looks up its metadata by its own class
 * name. Those waiting for a reward get an animation blender on their Char widget.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Zurich : Map
	{
		/// <summary>
		/// Creation order follows the key building indices, apart from the bouquet, which comes
		/// first and does not depend on a building.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new ZurichBouquet(this);
			new ZurichCheeseGrater(this);
			new ZurichNewspaper(this);
			new ZurichTyroleanHat(this);
			new ZurichMagnifyingGlass(this);
			new ZurichOpenBook(this);
			new ZurichSilkScarf(this);
			new ZurichApron(this);
			new ZurichTweezers(this);
			new ZurichLamb(this);
		}

		private class ZurichBouquet : ExtendedCollectible
		{
			/// <summary>
			/// This field is static, so one flag for this type is shared by every Zurich map
			/// instance in the process.
			/// </summary>
			static bool characterIntroduced = false;

			public ZurichBouquet(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, GetCollectibleMetadataConfigs(owner.City)["ZurichBouquet"], 10)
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
			/// Waits, yielding 1.0f per check, until the map is the top dialog and the camera has
			/// no target widget. If the map started closing meanwhile, the flag stays false, so a
			/// later instance retries the introduction.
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

		private class ZurichCheeseGrater : AfterBuildingCollectible
		{
			/// <summary>
			/// The key building index passed to the base decides when this collectible appears.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			public ZurichCheeseGrater(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["ZurichCheeseGrater"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class ZurichNewspaper : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public ZurichNewspaper(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["ZurichNewspaper"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class ZurichTyroleanHat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public ZurichTyroleanHat(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["ZurichTyroleanHat"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class ZurichMagnifyingGlass : AfterBuildingCollectible
		{
			/// <summary>
			/// The index jumps from 2 to 4 here; no collectible in this map uses key building 3.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			public ZurichMagnifyingGlass(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["ZurichMagnifyingGlass"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class ZurichOpenBook : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			public ZurichOpenBook(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["ZurichOpenBook"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class ZurichSilkScarf : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			public ZurichSilkScarf(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["ZurichSilkScarf"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class ZurichApron : AfterBuildingCollectible
		{
			/// <summary>
			/// The index jumps from 6 to 8 here; no collectible in this map uses key building 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			public ZurichApron(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["ZurichApron"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class ZurichTweezers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			public ZurichTweezers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["ZurichTweezers"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class ZurichLamb : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 10 is the highest used in this map, so this is the last collectible tied to a
			/// key building.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			public ZurichLamb(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["ZurichLamb"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}
	}
}
