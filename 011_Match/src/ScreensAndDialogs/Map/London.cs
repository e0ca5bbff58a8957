/*
 * Sets up the London city map: it places the start point of the arrival spline, builds ten
 * collectible characters, and registers level-bound offers and spots through the nested Events
 * class. The first collectible, PunkPin, introduces itself from a polling task once the map is the
 * top dialog and the camera has no target widget. The other nine derive from
 * AfterBuildingCollectible and are keyed to a key building id. Every collectible counts its reward
 * as collected when either its London progress flag or the base check says so. Each pays a config
 * amount multiplied by one resource unit.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class London : Map
	{
		public London() : base() { }

		/// <summary>
		/// Only the start point is changed; endPoint is left as the caller passed it. The tangent
		/// angle and weight are the same as in Rome, and only the position differs: (5, 2) here
		/// against (4, -1) there.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(5f, 2f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.7264150f;
		}

		/// <summary>
		/// The constructed objects are not stored, so each constructor is given the map as owner
		/// and does its own setup there. PunkPin is built first, before the nine collectibles tied
		/// to key buildings.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CollectiblePunkPin(this);
			new CollectibleButter(this);
			new CollectibleUniformButton(this);
			new CollectibleCoats(this);
			new CollectibleBolwerHats(this);
			new CollectiblePiercingRings(this);
			new CollectibleBallsOfWool(this);
			new CollectibleRivets(this);
			new CollectibleTeaCrackers(this);
			new CollectibleMetalSpikes(this);
		}

		/// <summary>
		/// Unlike its siblings, this collectible is not tied to a key building. Its appearance
		/// depends on whether the city already has levels or the character was introduced earlier.
		/// </summary>
		private class CollectiblePunkPin : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one value is shared by every PunkPin instance and is not reset anywhere
			/// in this code. Once IntroduceTask sets it, a PunkPin built later while
			/// cityData.Levels is still empty passes true as the second base argument.
			/// </summary>
			private static bool characterIntroduced;

			public CollectiblePunkPin(Map owner) : base(
				owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced,
				0,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectiblePunkPin"])
			{
				// FirstTime queues the introduction as a task on the map root instead of running
				// it inside the constructor. Otherwise, when the status is Reward and a child
				// widget named "Char" exists, a simple animation blender with argument 7 is
				// attached to it. If "Char" is missing, nothing happens.
				if (status == Status.FirstTime)
					m.Root.Tasks.Add(IntroduceTask());
				else if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}

			private IEnumerator<object> IntroduceTask()
			{
				// A do-while, so the task yields at least once even if the map is already the top
				// dialog with no camera target. It keeps polling while either condition fails:
				// another dialog is on top, or the camera is still heading to a widget.
				do {
					yield return 1f;
				} while(!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				// When the map is closing, the task ends without setting the flag, so the
				// character is introduced again on a later build.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}

			/// <summary>
			/// Either source is enough: the saved LondonPunkPinRewardCollected flag, or whatever
			/// the base class reports. The flag is read first, so the base check runs only when the
			/// flag is false.
			/// </summary>
			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonPunkPinRewardCollected || base.IsRewardCollected();
			}

			/// <summary>
			/// The amount is a config count multiplied by a unit value; for example, a config value
			/// of 3 yields 3 * Resources.GoldUnit.
			/// </summary>
			protected override Resources GetRewardResources()
			{
				return The.Config.LondonPunkPinRewardGold * Resources.GoldUnit;
			}
		}

		/// <summary>
		/// Appears after key building 0. AfterBuildingCollectible receives the id through kbId and
		/// handles the appearance logic itself; this class adds only the reward check, the reward
		/// amount and the blender.
		/// </summary>
		private class CollectibleButter : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			public CollectibleButter(Map owner) : base(
				owner,
				kbId: AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleButter"])
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}

			protected override bool IsRewardCollected()
			{
				// The progress flag read here is LondonOldManRewardCollected, which does not match
				// the class name Butter; the flag names and class names are not paired one to one.
				return The.Progress.LondonOldManRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonOldManRewardGems * Resources.GreenGemUnit;
			}
		}

		private class CollectibleUniformButton : AfterBuildingCollectible
		{
			/// <summary>
			/// The key building ids used by the London collectibles are 0, 2, 4, 5, 6, 7, 8, 9 and
			/// 10; ids 1 and 3 have no collectible.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			public CollectibleUniformButton(Map owner) : base(
				owner,
				kbId: AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleUniformButton"])
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonUniformButtonRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonUniformButtonRewardGold * Resources.GoldUnit;
			}
		}

		private class CollectibleCoats : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			public CollectibleCoats(Map owner) : base(
				owner,
				kbId: AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleCoats"])
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonCoatsRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonCoatsRewardGold * Resources.GoldUnit;
			}
		}

		private class CollectibleBolwerHats : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			public CollectibleBolwerHats(Map owner) : base(
				owner,
				kbId: AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleBolwerHats"])
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonBowlerHatsRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				// Pays in science units, the only London collectible that does.
				return The.Config.LondonBolwerHatsRewardSci * Resources.ScienceUnit;
			}
		}

		private class CollectiblePiercingRings : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			public CollectiblePiercingRings(Map owner) : base(
				owner,
				kbId: AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectiblePiercingRings"])
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonPiercingRingsRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				// The config field is named RewardBricks, but the amount is multiplied by
				// Resources.TechUnit.
				return The.Config.LondonPiercingRingsRewardBricks * Resources.TechUnit;
			}
		}

		private class CollectibleBallsOfWool : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 7;

			public CollectibleBallsOfWool(Map owner) : base(
				owner,
				kbId: AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleBallsOfWool"])
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonBallsOfWoolRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				// The config field is named RewardCoins, and the amount is paid in gold units like
				// the other gold rewards.
				return The.Config.LondonBallsOfWoolRewardCoins * Resources.GoldUnit;
			}
		}

		private class CollectibleRivets : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			public CollectibleRivets(Map owner) : base(
				owner,
				kbId: AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleRivets"])
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonRivetsRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonRivetsRewardGems * Resources.GreenGemUnit;
			}
		}

		private class CollectibleTeaCrackers : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			public CollectibleTeaCrackers(Map owner) : base(
				owner,
				kbId: AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleTeaCrackers"])
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonTeaCrackersRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonTeaCrackersRewardGems * Resources.GreenGemUnit;
			}
		}

		private class CollectibleMetalSpikes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			public CollectibleMetalSpikes(Map owner) : base(
				owner,
				kbId: AppearsAfterKeyBuildingId,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleMetalSpikes"])
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonMetalSpikesRewardCollected || base.IsRewardCollected();
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonMetalSpikesRewardGems * Resources.GreenGemUnit;
			}
		}

		public class Events : CityEvents
		{
			/// <summary>
			/// Registers London's level-bound events. Each call takes a level number and an asset
			/// name that repeats that number. AddOffer then takes two Resources values, and AddSpot
			/// takes a cut-scene path under the same name followed by one Resources value. A
			/// Resources value is built either as an amount times a unit constant or with an object
			/// initializer, where unset fields keep their default.
			/// </summary>
			protected override void CreateGenericEvents()
			{
		        AddOffer(5 , "Level5-Offer", 250000 * Resources.TechUnit, 250 * Resources.GoldUnit);
		        AddOffer(27 , "Level27-Offer", new Resources { GreenGem = 10, Tech = 300000, Science = 0, Art = 0}, 400 * Resources.GoldUnit);
		        AddOffer(57 , "Level57-Offer", new Resources { GreenGem = 0, Tech = 900000, Science = 1000000, Art = 0}, 500 * Resources.GoldUnit);

		        AddSpot(18 , "Level18-Spot", "Level18-Spot/CutScene", 10 * Resources.GreenGemUnit);
		        // This is the only London entry that sets Gold in an initializer; the other
		        // initializers leave Gold unset.
		        AddSpot(92 , "Level92-Spot", "Level92-Spot/CutScene", new Resources { GreenGem = 0, Tech = 0, Science = 0, Art = 1000000, Gold = 500 });
		        AddSpot(115, "Level115-Spot", "Level115-Spot/CutScene", new Resources { GreenGem = 0, Tech = 0, Science = 0, Art = 1400000 });
			}
		}
	}
}
