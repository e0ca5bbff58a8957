/*
 * Defines the Tahiti map: its level-bound offers and spots, its collectibles with fixed reward
 * strings, and the start and end shape of its arrival spline. TahitiCoconuts introduces itself
 * through a delayed task. Every other collectible appears after a given key building and only
 * overrides its reward. CreateCollectibles constructs all ten with this map as owner.
 */
using System.Collections;
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Tahiti : Map
	{
		/// <summary>
		/// Registers offers for 26 and 92 and spots for 43 and 89, each with its scene name. Spots
		/// also take a cutscene path, and the remaining strings are passed through as given.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				AddOffer(26, "Level26-Offer", "45GG", "350C");
				AddOffer(92, "Level92-Offer", "1500000H,1800000D", "2000000B");
				AddSpot(43, "Level43-Spot", "Level43-Spot/CutScene", "1500000B,25GG");
				AddSpot(89, "Level89-Spot", "Level89-Spot/CutScene", "2000000D,25GG");
			}
		}

		private class TahitiCoconuts : Map.ExtendedCollectible
		{
			/// <summary>
			/// Static, so it outlives a single map instance. Once set, later constructions pass
			/// true even when no level is recorded yet.
			/// </summary>
			private static bool characterIntroduced;

			protected override Resources GetRewardResources()
				=> Resources.Parse("40GG");

			public TahitiCoconuts(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TahitiCoconuts"], 10, false, null)
			{
				// The intro task is queued only while status still has its default value.
				if (status == default)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// The do-while waits at least one second, then keeps polling each second until the map
			/// is the top dialog and the camera has no target widget.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				// If the map is closing, the character is not introduced and the static flag stays
				// unset.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Appears after key building 0. Like the collectibles below, it uses the base overload
		/// without a numeric offset and differs only in building id, config key and parsed reward.
		/// </summary>
		private class TahitiTiareFlowers : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override Resources GetRewardResources()
				=> Resources.Parse("2000000D");

			public TahitiTiareFlowers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TahitiTiareFlowers"], 10, false, null)
			{
			}
		}

		private class TahitiSnorkelMasks : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override Resources GetRewardResources()
				=> Resources.Parse("3000000B");

			public TahitiSnorkelMasks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TahitiSnorkelMasks"], 10, false, null)
			{
			}
		}

		private class TahitiBootles : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override Resources GetRewardResources()
				=> Resources.Parse("50GG");

			public TahitiBootles(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TahitiBootles"], 10, false, null)
			{
			}
		}

		private class TahitiLeis : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override Resources GetRewardResources()
				=> Resources.Parse("60GG");

			public TahitiLeis(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TahitiLeis"], 10, false, null)
			{
			}
		}

		private class TahitiWeddingRings : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override Resources GetRewardResources()
				=> Resources.Parse("3000000B");

			public TahitiWeddingRings(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TahitiWeddingRings"], 10, false, null)
			{
			}
		}

		private class TahitiCameras : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override Resources GetRewardResources()
				=> Resources.Parse("2500000H");

			public TahitiCameras(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TahitiCameras"], 10, false, null)
			{
			}
		}

		private class TahitiBlackPearls : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override Resources GetRewardResources()
				=> Resources.Parse("35GG");

			public TahitiBlackPearls(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TahitiBlackPearls"], 10, false, null)
			{
			}
		}

		private class TahitiMedals : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override Resources GetRewardResources()
				=> Resources.Parse("3000000D");

			public TahitiMedals(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TahitiMedals"], 10, false, null)
			{
			}
		}

		private class TahitiTorches : Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override Resources GetRewardResources()
				=> Resources.Parse("45GG");

			public TahitiTorches(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TahitiTorches"], 10, false, null)
			{
			}
		}

		#region Methods

		/// <summary>
		/// Moves the start point to (0, 4) with zero tangent angle and weight. The end point keeps
		/// its position but gets a tangent angle of 100.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0f, 4f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 100;
		}

		protected override void CreateCollectibles()
		{
			// Coconuts is built first; it does not depend on a key building.
			new TahitiCoconuts(this);

			// after building collectibles
			new TahitiTiareFlowers(this);
			new TahitiSnorkelMasks(this);
			new TahitiBootles(this);
			new TahitiLeis(this);
			new TahitiWeddingRings(this);
			new TahitiCameras(this);
			new TahitiBlackPearls(this);
			new TahitiMedals(this);
			new TahitiTorches(this);
		}

		#endregion

	}
}
