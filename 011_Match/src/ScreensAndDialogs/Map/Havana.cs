/*
 * Sets up the Havana city map: its offers and spots tied to levels, ten collectible sets with
 * their rewards, and the start of the arrival spline. CreateGenericEvents registers the events,
 * CreateCollectibles builds each collectible with this map as owner, and SetupArrivalSplinePoints
 * moves the spline's start point. One set has its character introduced by a scheduled task. Every
 * set gets its metadata config from the city's table, looked up by a key equal to its class name.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Havana : Map
	{
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// Each call pairs a level number with a widget name and two resource strings.
				// Offers sit at levels 13 and 112.
				AddOffer(13, "Level13-Offer", "2 000 000B", "10GG");
				AddOffer(112, "Level112-Offer", "3 000 000H, 3 000 000D", "35GG");
				// Spots also take a cutscene path, formed as the spot name plus "/CutScene".
				AddSpot(42, "Level42-Spot", "Level42-Spot/CutScene", "45GG, 1 500 000H");
				AddSpot(82, "Level82-Spot", "Level82-Spot/CutScene", "25GG, 2 000 000B");
			}
		}

		class HavanaMouthguards : ExtendedCollectible
		{
			/// <summary>
			/// The flag is static, so it outlives any one map instance. Once IntroduceTask sets it,
			/// later constructions pass true to the base even when cityData.Levels is empty.
			/// </summary>
			static bool characterIntroduced;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			/// <summary>
			/// The second base argument is true if the city already has level data or the character
			/// was introduced before. For example, zero levels in a fresh process gives false. If
			/// the base leaves status Closed, the introduction is queued on the map root's task
			/// list.
			/// </summary>
			public HavanaMouthguards(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HavanaMouthguards"], 10, false, null)
			{
				if (status == Status.Closed) {
					m.Root.Tasks.Add(() => IntroduceTask());
				}
			}

			/// <summary>
			/// Loops, yielding 1f each pass, until the map is the top dialog and the camera has no
			/// target widget. If the map is closing by then, the flag stays false and nothing is
			/// shown.
			/// </summary>
			IEnumerator<object> IntroduceTask() {
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class HavanaBaseballHats : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building id passed to the base. The ids used in this file are 0, 1, 2, 4, 5, 6,
			/// 8, 9 and 10.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2 000 000H");
			}

			public HavanaBaseballHats(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HavanaBaseballHats"], 10, false, null)
			{
			}
		}

		class HavanaCups : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("600C");
			}

			public HavanaCups(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HavanaCups"], 10, false, null)
			{
			}
		}

		class HavanaBoxerGloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2 000 000D");
			}

			public HavanaBoxerGloves(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HavanaBoxerGloves"], 10, false, null)
			{
			}
		}

		class HavanaKeys : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("1 000C");
			}

			public HavanaKeys(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HavanaKeys"], 10, false, null)
			{
			}
		}

		class HavanaChampionBelts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public HavanaChampionBelts(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HavanaChampionBelts"], 10, false, null)
			{
			}
		}

		class HavanaBaseballs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3 000 000B");
			}

			public HavanaBaseballs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HavanaBaseballs"], 10, false, null)
			{
			}
		}

		class HavanaIcePieces : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public HavanaIcePieces(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HavanaIcePieces"], 10, false, null)
			{
			}
		}

		class HavanaNewspapers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("600C");
			}

			public HavanaNewspapers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HavanaNewspapers"], 10, false, null)
			{
			}
		}

		class HavanaPaperSheets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public HavanaPaperSheets(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HavanaPaperSheets"], 10, false, null)
			{
			}
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Only the start point is set. endPoint is not touched.
			startPoint.Position = new Vector2(5.0f, 0.5f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.7264150f;
		}

		protected override void CreateCollectibles()
		{
			// The instances are not stored here. The introduced set comes first, then the rest in
			// ascending key building id.
			new HavanaMouthguards(this);
			new HavanaBaseballHats(this);
			new HavanaCups(this);
			new HavanaBoxerGloves(this);
			new HavanaKeys(this);
			new HavanaChampionBelts(this);
			new HavanaBaseballs(this);
			new HavanaIcePieces(this);
			new HavanaNewspapers(this);
			new HavanaPaperSheets(this);
		}
	}
}
