/*
 * Sets up the Los Angeles city map: its music track, where the arrival spline starts, a nested
 * CityEvents subclass with two offers and two spots, and ten collectibles. Each collectible names
 * a flying-item widget and a reward amount. Each also passes its base constructor a metadata
 * config looked up from GetCollectibleMetadataConfigs(owner.City) by its own class name. LASail is
 * gated by level count, a static flag and an introduction task; the other nine wait on a key
 * building id.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;

namespace Match.ScreensAndDialogs.Map
{
	public class LosAngeles : Map
	{
		public LosAngeles() {}

		public override void PlayCityMusic()
		{
			// Goes through PlayMusicSafe rather than playing the track directly; the track key is
			// "LA/Map".
			PlayMusicSafe("LA/Map");
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Start point at (-2.5, 2.5) with tangent angle 85.10675 and weight 0.726415; the end
			// point is left as the base class provides it.
			startPoint.Position = new Vector2(-2.5f, 2.5f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		protected override void CreateCollectibles()
		{
			// Each is built with this map as owner and is not stored here.
			new LASail(this);
			new LASafetyRings(this);
			new LACannonBalls(this);
			new LAPerfume(this);
			new LABinoculars(this);
			new LAGoldenStatuettes(this);
			new LAWheelNuts(this);
			new LAIceCream(this);
			new LAPrettyStickers(this);
			new LADiamonds(this);
		}

		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// The first argument matches the level number in the widget name, so 22 goes with
				// "Level22-Offer"; the two trailing strings are passed through as written.
				AddOffer(22, "Level22-Offer", "2 000 000B, 20GG", "350C");
				AddOffer(42, "Level42-Offer", "2 000 000B, 2 000 000H", "1 000 000D");

				// Each spot's cutscene path is its spot widget name followed by "/CutScene".
				AddSpot(2, "Level2-Spot", "Level2-Spot/CutScene", "2 000 000D");
				AddSpot(103, "Level103-Spot", "Level103-Spot/CutScene", "2 000 000B");
			}
		}

		class LASail : ExtendedCollectible
		{
			/// <summary>
			/// Static and shared across instances, so once set it makes later LASail constructions
			/// pass true.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level01-JuanRodriguezFlying";
			}

			protected override Resources GetRewardResources()
			{
				// Returns 50 green gem units as the reward.
				return 50 * Resources.GreenGemUnit;
			}

			/// <summary>
			/// Passes the introduced flag (true with at least one level or an earlier
			/// introduction), then 0 and two nulls, then the config stored under the key "LASail".
			/// </summary>
			public LASail(Map owner)
				: base(
					owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, GetCollectibleMetadataConfigs(owner.City)["LASail"])
			{
				// Only an Undone collectible schedules the introduction.
				if (status == CollectibleStatus.Undone) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				do {
					// Waits until the map is the top dialog and the camera has no target widget,
					// checking again after each yield.
					yield return 1f;
				} while (!m.IsTopDialog() || (m.Camera.CameraTargetWidget != null));

				// A closing map skips the introduction and leaves the flag false.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class LASafetyRings : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level11-BaywatchFlying";
			}

			protected override Resources GetRewardResources()
			{
				return 500 * Resources.GoldUnit;
			}

			/// <summary>
			/// The two middle arguments are null, and the config key is the literal class name, so
			/// it has to be present in that city's metadata configs.
			/// </summary>
			public LASafetyRings(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId,
				null,
				null,
				GetCollectibleMetadataConfigs(owner.City)["LASafetyRings"])
			{}
		}

		class LACannonBalls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level21-JuanRodriguezFlying";
			}

			protected override Resources GetRewardResources()
			{
				// The reward is 2,000,000 art units; LAIceCream gives the same amount.
				return 2000000 * Resources.ArtUnit;
			}

			public LACannonBalls(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId,
				null,
				null,
				GetCollectibleMetadataConfigs(owner.City)["LACannonBalls"])
			{}
		}

		class LAPerfume : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level31-FamousActressFlying";
			}

			protected override Resources GetRewardResources()
			{
				return 30 * Resources.GreenGemUnit;
			}

			public LAPerfume(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId,
				null,
				null,
				GetCollectibleMetadataConfigs(owner.City)["LAPerfume"])
			{}
		}

		class LABinoculars : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 follows id 2 because no collectible in this city uses 3.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level51-BaywatchFlying";
			}

			protected override Resources GetRewardResources()
			{
				return 2000000 * Resources.ScienceUnit;
			}

			public LABinoculars(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId,
				null,
				null,
				GetCollectibleMetadataConfigs(owner.City)["LABinoculars"])
			{}
		}

		class LAGoldenStatuettes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level61-JuanRodriguezFlying";
			}

			protected override Resources GetRewardResources()
			{
				return 500 * Resources.GoldUnit;
			}

			public LAGoldenStatuettes(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId,
				null,
				null,
				GetCollectibleMetadataConfigs(owner.City)["LAGoldenStatuettes"])
			{}
		}

		class LAWheelNuts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level71-TaxiDriverFlying";
			}

			protected override Resources GetRewardResources()
			{
				return 50 * Resources.GreenGemUnit;
			}

			public LAWheelNuts(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId,
				null,
				null,
				GetCollectibleMetadataConfigs(owner.City)["LAWheelNuts"])
			{}
		}

		class LAIceCream : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 follows id 6 because no collectible in this city uses 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level91-FamousActressFlying";
			}

			protected override Resources GetRewardResources()
			{
				return 2000000 * Resources.ArtUnit;
			}

			public LAIceCream(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId,
				null,
				null,
				GetCollectibleMetadataConfigs(owner.City)["LAIceCream"])
			{}
		}

		class LAPrettyStickers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level101-TaxiDriverFlying";
			}

			protected override Resources GetRewardResources()
			{
				return 25 * Resources.GreenGemUnit;
			}

			public LAPrettyStickers(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId,
				null,
				null,
				GetCollectibleMetadataConfigs(owner.City)["LAPrettyStickers"])
			{}
		}

		class LADiamonds : AfterBuildingCollectible
		{
			/// <summary>
			/// Highest building id in this city, so this is the last collectible to appear.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level111-FamousActressFlying";
			}

			protected override Resources GetRewardResources()
			{
				// The reward is 500 gold units, the same as LASafetyRings and LAGoldenStatuettes.
				return 500 * Resources.GoldUnit;
			}

			public LADiamonds(Map owner) : base(
				owner,
				AppearsAfterKeyBuildingId,
				null,
				null,
				GetCollectibleMetadataConfigs(owner.City)["LADiamonds"])
			{}
		}
	}
}
