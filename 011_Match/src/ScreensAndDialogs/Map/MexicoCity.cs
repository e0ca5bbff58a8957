/*
 * Defines the Mexico City map: offer and spot events keyed by level number, a random welcome voice
 * line, where the arrival spline starts, and ten collectibles, each with a fixed reward string.
 * Every collectible reads its metadata from GetCollectibleMetadataConfigs(owner.City), using its
 * own class name as the key. The first collectible follows the same deferred-introduction pattern
 * as Merida's, but with its own static flag. The other nine each pass a key-building id to
 * AfterBuildingCollectible.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class MexicoCity : Map
	{
		public class Events : Map.CityEvents
		{
			/// <summary>
			/// The first argument of each call matches the number in that call's widget name, such
			/// as 5 for "Level5-Offer". Spots also pass a cut-scene path under their widget. An
			/// offer passes its two reward tokens as separate strings, while a spot passes them as
			/// one comma-separated string.
			/// </summary>
			protected override void CreateGenericEvents()
			{
				AddOffer(5, "Level5-Offer", "500000D", "15GG");
				AddOffer(116, "Level116-Offer", "1850000D", "1000000H");
				AddSpot(46, "Level46-Spot", "Level46-Spot/CutScene", "1500000H, 25GG");
				AddSpot(84, "Level84-Spot", "Level84-Spot/CutScene", "2500000D, 55GG");
			}
		}

		/// <summary>
		/// Each call plays a new randomly chosen clip from the welcome folder and returns its Sound
		/// to the caller.
		/// </summary>
		protected override Sound PlayGreetings()
		{
			return Toolbox.PlayRandomVOFromFolder("Mexico/Welcome");
		}

		/// <summary>
		/// Only the start point is set here. Unlike Merida, the end point is left exactly as it was
		/// passed in.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1f, 0f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		protected override void CreateCollectibles()
		{
			new MexicoCityCoralPieces(this);
			new MexicoCityWoodPieces(this);
			new MexicoCityMayanCalendars(this);
			new MexicoCityMarionetas(this);
			new MexicoCityPanamaHats(this);
			new MexicoCityGuitarStrings(this);
			new MexicoCityChocolatePieces(this);
			new MexicoCitySilverBlocks(this);
			new MexicoCityBowls(this);
			new MexicoCityBelts(this);
		}

		private class MexicoCityCoralPieces : ExtendedCollectible
		{
			/// <summary>
			/// This flag is separate from Merida's, because each nested class owns its own static
			/// field.
			/// </summary>
			private static bool characterIntroduced;

			/// <summary>
			/// Resources.Parse runs again on every call, so each caller gets a freshly parsed
			/// value.
			/// </summary>
			protected override Resources GetRewardResources() => Resources.Parse("50GG");

			/// <summary>
			/// Uses the same rule for the second argument as Merida's first collectible: true if
			/// the city has at least one level or this flag is set. The metadata argument is looked
			/// up with the nameof key.
			/// </summary>
			public MexicoCityCoralPieces(Map owner) :
				base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0,
					metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(MexicoCityCoralPieces)])
			{
				if (status == CollectibleStatus.Inactive)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Waits, exits on closing, and sets the flag before introducing, exactly like Merida's
			/// version. If m is closing, the flag stays false, so a later instance can queue the
			/// introduction again.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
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

		private class MexicoCityWoodPieces : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override Resources GetRewardResources() => Resources.Parse("2500000D");

			/// <summary>
			/// nameof ties the metadata key to the class name, so renaming any of these nested
			/// classes also changes which entry it reads.
			/// </summary>
			public MexicoCityWoodPieces(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(MexicoCityWoodPieces)]) { }
		}

		private class MexicoCityMayanCalendars : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override Resources GetRewardResources() => Resources.Parse("2000000H");

			public MexicoCityMayanCalendars(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(MexicoCityMayanCalendars)]) { }
		}

		private class MexicoCityMarionetas : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override Resources GetRewardResources() => Resources.Parse("60GG");

			public MexicoCityMarionetas(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(MexicoCityMarionetas)]) { }
		}

		private class MexicoCityPanamaHats : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids jump from 2 to 4 here, matching Merida's sequence 0, 1, 2, 4, 5, 6, 8, 9,
			/// 10.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override Resources GetRewardResources() => Resources.Parse("45GG");

			public MexicoCityPanamaHats(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(MexicoCityPanamaHats)]) { }
		}

		private class MexicoCityGuitarStrings : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override Resources GetRewardResources() => Resources.Parse("600C");

			public MexicoCityGuitarStrings(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(MexicoCityGuitarStrings)]) { }
		}

		private class MexicoCityChocolatePieces : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override Resources GetRewardResources() => Resources.Parse("3000000D");

			public MexicoCityChocolatePieces(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(MexicoCityChocolatePieces)]) { }
		}

		private class MexicoCitySilverBlocks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override Resources GetRewardResources() => Resources.Parse("65GG");

			public MexicoCitySilverBlocks(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(MexicoCitySilverBlocks)]) { }
		}

		private class MexicoCityBowls : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override Resources GetRewardResources() => Resources.Parse("3500000B");

			public MexicoCityBowls(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(MexicoCityBowls)]) { }
		}

		/// <summary>
		/// This is the last collectible constructed, and it uses the highest id, 10.
		/// </summary>
		private class MexicoCityBelts : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override Resources GetRewardResources() => Resources.Parse("2000000H");

			public MexicoCityBelts(Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(MexicoCityBelts)]) { }
		}
	}
}
