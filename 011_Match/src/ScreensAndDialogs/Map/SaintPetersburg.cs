/*
 * Describes one city map: which levels carry offer and spot events, which collectibles exist and
 * what each one pays, which greeting voice-over plays, and where the arrival spline starts. The
 * nested Events class fills in the level-keyed events. CreateCollectibles builds the ten
 * collectibles, each constructed with this map as owner. The cakes collectible is the only one
 * with an intro, and it waits for the map to settle before running it. The other nine are tied to
 * key-building indices and to config entries named after their own classes.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class SaintPetersburg : Map
	{
		/// <summary>
		/// Each registration pairs a level number with a widget or animation name and resource
		/// strings, and the widget names embed the same level number.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// 18 - 4. Offer - Offer - "1 500 000B, 35GG"
				AddOffer(18, "Level18-Offer", "1 500 000B, 35GG", "350C");

				// 51 - 6. Offer - Offer - "1 250 000H"
				AddOffer(51, "Level51-Offer", "1 250 000H", "300C");

				// 119 - 8. Offer - Offer - "1 500 000D"
				AddOffer(119, "Level119-Offer", "1 500 000D", "250C");

				// 69 - 5. Spot - Spot - "1 500 000B"
				AddSpot(69, "Level69-Spot", "Level69-Spot/CutScene", "1 500 000B");
			}
		}

		/// <summary>
		/// The only collectible here with a character intro; it is unlocked from the start instead
		/// of waiting for a key building.
		/// </summary>
		class SaintPetersburgCakes : ExtendedCollectible
		{
			// Exclude the intro if we played another city previously
			private static bool characterIntroduced = false;

			/// <summary>
			/// Polls with a one-second yield until this map is the top dialog and the camera has no
			/// target widget. The do-while waits at least once even if both conditions already
			/// hold. The intro is skipped if the map began closing during the wait.
			/// </summary>
			private System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				if (!m.closing)
				{
					// The flag is static, so it outlives this map instance. Later constructions in
					// the same run then treat the collectible as unlocked even when the city has
					// no levels.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}

			protected override Resources GetRewardResources() => Resources.Parse("50GG");

			/// <summary>
			/// The unlock argument is true if the city already has any level entry or the intro ran
			/// earlier in this process; the config lookup key must equal the class name used in the
			/// metadata.
			/// </summary>
			public SaintPetersburgCakes(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SaintPetersburgCakes"], 10, false, null)
			{
				// We run task on unlocked map only
				if (status == CollectibleStatus.Unlocked) {
					// The task runs on the map root, so it stops being driven once that node's
					// task list is no longer updated.
					m.Root.Tasks.Add(IntroduceTask);
				}
			}
		}

		class SaintPetersburgRibbons : AfterBuildingCollectible
		{
			/// <summary>
			/// Indices used across these collectibles are 0, 1, 2, 4, 5, 6, 8, 9 and 10, so key
			/// buildings 3 and 7 unlock none here.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override Resources GetRewardResources() => Resources.Parse("2 000 000D");

			/// <summary>
			/// Unlike the cakes, this passes no level counter or flags, only the key-building index
			/// and the config entry named after the class.
			/// </summary>
			public SaintPetersburgRibbons(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SaintPetersburgRibbons"])
			{
			}
		}

		class SaintPetersburgRopes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override Resources GetRewardResources() => Resources.Parse("2 000 000H");

			public SaintPetersburgRopes(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SaintPetersburgRopes"])
			{
			}
		}

		class SaintPetersburgSamovars : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override Resources GetRewardResources() => Resources.Parse("45GG");

			public SaintPetersburgSamovars(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SaintPetersburgSamovars"])
			{
			}
		}

		class SaintPetersburgBalletShoes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override Resources GetRewardResources() => Resources.Parse("50GG");

			public SaintPetersburgBalletShoes(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SaintPetersburgBalletShoes"])
			{
			}
		}

		class SaintPetersburgShipsBells : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override Resources GetRewardResources() => Resources.Parse("1 000 000D");

			public SaintPetersburgShipsBells(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SaintPetersburgShipsBells"])
			{
			}
		}

		class SaintPetersburgBalalaikas : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override Resources GetRewardResources() => Resources.Parse("2 000 000H");

			public SaintPetersburgBalalaikas(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SaintPetersburgBalalaikas"])
			{
			}
		}

		class SaintPetersburgNeckHandkerchiefs : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override Resources GetRewardResources() => Resources.Parse("55GG");

			public SaintPetersburgNeckHandkerchiefs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SaintPetersburgNeckHandkerchiefs"])
			{
			}
		}

		class SaintPetersburgBalletSkirts : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override Resources GetRewardResources() => Resources.Parse("600C");

			public SaintPetersburgBalletSkirts(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SaintPetersburgBalletSkirts"])
			{
			}
		}

		class SaintPetersburgProps : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override Resources GetRewardResources() => Resources.Parse("45GG");

			public SaintPetersburgProps(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SaintPetersburgProps"])
			{
			}
		}
		/// <summary>
		/// Picks a random voice-over clip from the folder on each arrival, so the greeting can
		/// differ between visits.
		/// </summary>
		protected override Sound PlayGreetings() => Toolbox.PlayRandomVOFromFolder("SPB/Welcome");

		/// <summary>
		/// Only the start point is set; the end point keeps whatever values the caller gave it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// SaintPetersburgSaintPetersburgPlane
			startPoint.Position = new Vector2(5f, 0f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		/// <summary>
		/// The created objects are not stored here, so anything that tracks them has to come
		/// through the owner passed in.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SaintPetersburgCakes(this);
			new SaintPetersburgRibbons(this);
			new SaintPetersburgRopes(this);
			new SaintPetersburgSamovars(this);
			new SaintPetersburgBalletShoes(this);
			new SaintPetersburgShipsBells(this);
			new SaintPetersburgBalalaikas(this);
			new SaintPetersburgNeckHandkerchiefs(this);
			new SaintPetersburgBalletSkirts(this);
			new SaintPetersburgProps(this);
		}
	}
}
