/*
 * Configures the Marrakech map: the arrival path, a greeting voice line, ten collectible quests
 * and four level events. These quests do not hard-code widget names or text. Instead, each one
 * pulls a metadata entry, keyed by its own class name, from Map.GetCollectibleMetadataConfigs for
 * this city and overrides only its reward. The first quest introduces its character once the map
 * is idle, and the rest appear after a key building id.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Marrakech : Map
	{
		/// <summary>
		/// The end tangent angle is 100 here, while the start tangent stays at angle 0 and weight
		/// 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(2f, -2f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 100.0f;
		}

		/// <summary>
		/// Picks a random voice-over from the Marrakesh/Welcome folder and returns the resulting
		/// Sound to the caller.
		/// </summary>
		protected override Sound PlayGreetings()
		{
			return Toolbox.PlayRandomVOFromFolder(@"Marrakesh/Welcome");
		}

		protected override void CreateCollectibles()
		{
			new MarrakechCandle(this);
			new MarrakechFlutes(this);
			new MarrakechRings(this);
			new MarrakechKingCards(this);
			new MarrakechSnakes(this);
			new MarrakechKnives(this);
			new MarrakechCupCards(this);
			new MarrakechBaskets(this);
			new MarrakechSagats(this);
			new MarrakechSapphires(this);
		}

		private class MarrakechCandle : ExtendedCollectible
		{
			private static bool characterIntroduced;

			/// <summary>
			/// The reward is an amount followed by a suffix, and it is parsed anew each time this
			/// method runs.
			/// </summary>
			protected override Resources GetRewardResources() => Resources.Parse("35GG");

			/// <summary>
			/// nameof keeps the metadata key equal to the class name, so renaming the class changes
			/// which entry is looked up. The config for owner.City is expected to hold an entry
			/// under that key.
			/// </summary>
			public MarrakechCandle(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(MarrakechCandle)])
			{
				if (status == CollectibleContentManager.Status.Introduce) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Checks once per 1.0f step until this map is topmost and the camera has no target
			/// widget. It then sets the flag and introduces the character, unless the map is
			/// closing.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class MarrakechFlutes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override Resources GetRewardResources() => Resources.Parse("2000000D");

			public MarrakechFlutes(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(MarrakechFlutes)])
			{
			}
		}

		private class MarrakechRings : AfterBuildingCollectible
		{
			/// <summary>
			/// The key building ids in this file again run 0, 1, 2, 4, 5, 6, 8, 9 and 10, skipping
			/// 3 and 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 1;

			protected override Resources GetRewardResources() => Resources.Parse("2500000H");

			public MarrakechRings(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(MarrakechRings)])
			{
			}
		}

		private class MarrakechKingCards : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override Resources GetRewardResources() => Resources.Parse("45GG");

			public MarrakechKingCards(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(MarrakechKingCards)])
			{
			}
		}

		private class MarrakechSnakes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override Resources GetRewardResources() => Resources.Parse("50GG");

			public MarrakechSnakes(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(MarrakechSnakes)])
			{
			}
		}

		private class MarrakechKnives : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override Resources GetRewardResources() => Resources.Parse("3000000B");

			public MarrakechKnives(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(MarrakechKnives)])
			{
			}
		}

		private class MarrakechCupCards : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override Resources GetRewardResources() => Resources.Parse("55GG");

			public MarrakechCupCards(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(MarrakechCupCards)])
			{
			}
		}

		private class MarrakechBaskets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override Resources GetRewardResources() => Resources.Parse("29GG");

			public MarrakechBaskets(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(MarrakechBaskets)])
			{
			}
		}

		private class MarrakechSagats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override Resources GetRewardResources() => Resources.Parse("2500000D");

			public MarrakechSagats(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(MarrakechSagats)])
			{
			}
		}

		private class MarrakechSapphires : AfterBuildingCollectible
		{
			/// <summary>
			/// This is the last quest built and uses the highest key building id.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override Resources GetRewardResources() => Resources.Parse("40GG");

			public MarrakechSapphires(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(MarrakechSapphires)])
			{
			}
		}

		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// Some strings list more than one amount. For example, "2200000B,1850000H" holds
				// two amounts separated by a comma.
				AddOffer(17, "Level17-Offer", "1000000B,25GG", "1000000D");
				AddOffer(113, "Level113-Offer", "2200000B,1850000H", "200C");
				AddSpot(47, "Level47-Spot", "Level47-Spot/CutScene", "1250000H,1400000D");
				AddSpot(86, "Level86-Spot", "Level86-Spot/CutScene", "1800000D,37GG");
			}
		}
	}
}
