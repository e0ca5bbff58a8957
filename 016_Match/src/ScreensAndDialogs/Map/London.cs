/*
 * Sets up the London map: the nested Events class registers three offers and three spots, the
 * arrival spline start point is placed, and ten collectible characters are built. Each collectible
 * pairs a flag on The.Progress with a reward. The reward is a The.Config count times a Resources
 * unit. Its GiveReward queues a coroutine on m.tasks that plays "Done", waits on the character
 * root, sets the flag, calls the base reward and then plays "Hide". The punk-pin character is
 * introduced by a polling coroutine. Each other character is introduced from an
 * OnAfterKeyBuildingContructed handler when the reported building id matches its constant and it
 * is still Hidden.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class London : Map
	{
		public class Events : CityEvents
		{
			/// <summary>
			/// The number leading each call matches the number in its name string, e.g. 5 with
			/// "Level5-2Offer" and 18 with "Level18-4Spot". The two Resources arguments of an offer
			/// are made either as a count times a unit constant or with the positional Resources
			/// constructor.
			/// </summary>
			protected override void CreateGenericEvents()
			{
				AddOffer(5, "Level5-2Offer", 250000 * Resources.TechUnit, 250 * Resources.GoldUnit);
				AddOffer(27, "Level27-2Offer", new Resources(10, 300000, 0, 0), 400 * Resources.GoldUnit);
				AddOffer(57, "Level57-2Offer", new Resources(0, 900000, 1000000, 0), 500 * Resources.GoldUnit);
				// Spots also pass an animation name and a single Resources value, built from a
				// unit constant or from the constructor with four or five arguments.
				AddSpot(18, "Level18-4Spot", "Level_18_PlaneAni", 10 * Resources.GreenGemUnit);
				AddSpot(92, "Level92-4Spot", "Level_92_ChopperAni", new Resources(0, 0, 0, 1000000, 500));
				AddSpot(115, "Level115-4Spot", "Level_115_PlaneAni", new Resources(0, 0, 0, 1400000));
			}
		}

		public London()
		{
		}

		/// <summary>
		/// Only the start point is set, with a fixed position, tangent angle and weight; endPoint
		/// keeps the values the caller passed in.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(5.0f, 2.0f);
			startPoint.TangentAngle = 85.106750f;
			startPoint.TangentWeight = 0.7264150f;
		}

		/// <summary>
		/// The constructed objects are not stored here; each constructor hands this map to its base
		/// and adds its own task or handler. The third base argument of each, 0 to 110, is one less
		/// than the level number in its character widget name, e.g. "Level1-Punk" gives 0 and
		/// "Level31-Guard" gives 30.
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
		/// Safety-pin collectible with a gold reward; unlike the other nine it is not tied to a key
		/// building and is introduced by IntroduceTask instead.
		/// </summary>
		class CollectiblePunkPin : BasicCollectible
		{
			/// <summary>
			/// Static, so it is shared by every instance of this class. Once one London instance
			/// has introduced the punk, later instances pass true to the base constructor even when
			/// cityData.Levels is empty.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Punk";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level1-PunkPinFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "PunkPin";
			}

			protected override string GetInitialString()
			{
				return "[1326]London collectible at level 1 message";
			}

			protected override string GetGoalString()
			{
				return "[1322]Collect all safety pins to get more coins!";
			}

			protected override bool IsRewardCollected()
			{
				// Reads the same flag that GiveRewardTask writes, so the reward counts as
				// collected only once that coroutine has got past its yield.
				return The.Progress.LondonPunkPinRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				// The config value is a plain count scaled by GoldUnit, e.g. a config of 100 gives
				// 100 * Resources.GoldUnit.
				return The.Config.LondonPunkPinRewardGold * Resources.GoldUnit;
			}

			protected override void GiveReward()
			{
				// Nothing is granted in this call itself; the grant is deferred to a coroutine so
				// the character's "Done" animation runs first.
				m.tasks.Add(GiveRewardTask());
			}

			/// <summary>
			/// Order matters: the flag is written only after the wait on characterRoot and before
			/// base.GiveReward. If the iterator is never resumed past the yield, the flag stays
			/// false and no reward is granted.
			/// </summary>
			IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.LondonPunkPinRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// The second base argument is true when the city already has levels or the punk was
			/// introduced earlier. The introduction coroutine is queued only when status is still
			/// Hidden after the base constructor.
			/// </summary>
			public CollectiblePunkPin(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == Status.Hidden) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Because of the do-while, the coroutine yields 1f at least once and keeps polling
			/// until m.IsTopDialog() is true and m.camera is null. If m.closing is set by then,
			/// neither the static flag nor the introduction happens, so a later construction queues
			/// the task again.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Butterfly collectible tied to key building 0, with its reward scaled by GreenGemUnit
		/// instead of GoldUnit.
		/// </summary>
		class CollectibleButter : BasicCollectible
		{
			/// <summary>
			/// Used both for the check passed to the base constructor and inside the handler. The
			/// character is therefore either shown as already available at construction or
			/// introduced later when this id is reported.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-OldMan";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level11-OldManButterflyFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Butter";
			}

			protected override string GetInitialString()
			{
				return "[1327]London collectible at level 11 message";
			}

			protected override string GetGoalString()
			{
				return "[1318]Collect all butterflies to get more green gems!";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonOldManRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonOldManRewardGems * Resources.GreenGemUnit;
			}

			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}

			/// <summary>
			/// Same sequence as the punk-pin coroutine, writing LondonOldManRewardCollected after
			/// the "Done" wait.
			/// </summary>
			IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.LondonOldManRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// The base receives whether key building 0 is already constructed, plus 10.
			/// </summary>
			public CollectibleButter(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 10)
			{
				// The handler returns true only when this call introduced the character. For any
				// other building id, or when status is no longer Hidden, it does nothing and
				// returns false.
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		/// <summary>
		/// Uniform-button collectible on key building 2 with a gold reward, following the same
		/// hidden-until-building pattern as CollectibleButter.
		/// </summary>
		class CollectibleUniformButton : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Guard";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level31-GuardButtonFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "UniformButton";
			}

			protected override string GetInitialString()
			{
				return "[1328]London collectible at level 31 message";
			}

			protected override string GetGoalString()
			{
				return "[1325]Collect all uniform buttons to get more coins!";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonUniformButtonRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				// LondonUniformButtonRewardGold is scaled by GoldUnit, so a config of 50 yields 50
				// * Resources.GoldUnit.
				return The.Config.LondonUniformButtonRewardGold * Resources.GoldUnit;
			}

			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}

			IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.LondonUniformButtonRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// The base receives whether building 2 exists, plus 30; the handler below reacts only
			/// to id 2 while status is Hidden.
			/// </summary>
			public CollectibleUniformButton(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 30)
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		/// <summary>
		/// Winter-coat collectible on key building 4, paying LondonCoatsRewardGold times GoldUnit.
		/// </summary>
		class CollectibleCoats : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Guard";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level51-GuardCoatFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Coat";
			}

			protected override string GetInitialString()
			{
				return "[1329]London collectible at level 51 message";
			}

			protected override string GetGoalString()
			{
				return "[1319]Collect all winter coats to get more coins!";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonCoatsRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonCoatsRewardGold * Resources.GoldUnit;
			}

			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}

			/// <summary>
			/// The flag LondonCoatsRewardCollected is set between the "Done" wait and the base
			/// grant, as in the other collectibles.
			/// </summary>
			IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.LondonCoatsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// The base receives whether building 4 exists, plus 50.
			/// </summary>
			public CollectibleCoats(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 50)
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		/// <summary>
		/// Bowler-hat collectible on key building 5. Its flag is LondonBowlerHatsRewardCollected
		/// and its reward is LondonBolwerHatsRewardSci scaled by ScienceUnit.
		/// </summary>
		class CollectibleBolwerHats : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-OldMan";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level61-OldManBowlerHatFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "BowlerHat";
			}

			protected override string GetInitialString()
			{
				return "[1330]London collectible at level 61 message";
			}

			protected override string GetGoalString()
			{
				return "[1317]Collect all bowler hats to get more hats!";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonBowlerHatsRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonBolwerHatsRewardSci * Resources.ScienceUnit;
			}

			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}

			IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.LondonBowlerHatsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// The base receives whether building 5 exists, plus 60.
			/// </summary>
			public CollectibleBolwerHats(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 60)
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		/// <summary>
		/// Piercing-ring collectible on key building 6; the reward is
		/// LondonPiercingRingsRewardBricks scaled by TechUnit.
		/// </summary>
		class CollectiblePiercingRings : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Punk";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level71-PunkRingFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "PiercingRing";
			}

			protected override string GetInitialString()
			{
				return "[1331]London collectible at level 71 message";
			}

			protected override string GetGoalString()
			{
				return "[1321]Collect all rings to get more bricks!";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonPiercingRingsRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonPiercingRingsRewardBricks * Resources.TechUnit;
			}

			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}

			IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.LondonPiercingRingsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// The base receives whether building 6 exists, plus 70.
			/// </summary>
			public CollectiblePiercingRings(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 70)
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		/// <summary>
		/// Ball-of-wool collectible on key building 7 with a gold reward. GiveReward appears before
		/// GetRewardResources here, which has no effect because overrides do not depend on
		/// declaration order.
		/// </summary>
		class CollectibleBallsOfWool : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 7;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level81-Girl";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level81-GirlWoolFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "BallOfWool";
			}

			protected override string GetInitialString()
			{
				return "[1332]London collectible at level 81 message";
			}

			protected override string GetGoalString()
			{
				return "[1316]Collect all balls of wool to get more coins!";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonBallsOfWoolRewardCollected;
			}

			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonBallsOfWoolRewardCoins * Resources.GoldUnit;
			}

			IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.LondonBallsOfWoolRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// The base receives whether building 7 exists, plus 80.
			/// </summary>
			public CollectibleBallsOfWool(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 80)
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		/// <summary>
		/// Rivet collectible on key building 8, paying LondonRivetsRewardGems times GreenGemUnit.
		/// </summary>
		class CollectibleRivets : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Punk";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level91-PunkRivetFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Rivet";
			}

			protected override string GetInitialString()
			{
				return "[1333]London collectible at level 91 message";
			}

			protected override string GetGoalString()
			{
				return "[1323]Collect all rivets to get more green gems!";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonRivetsRewardCollected;
			}

			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonRivetsRewardGems * Resources.GreenGemUnit;
			}

			IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.LondonRivetsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// The base receives whether building 8 exists, plus 90.
			/// </summary>
			public CollectibleRivets(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 90)
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		/// <summary>
		/// Tea-cracker collectible on key building 9, paying LondonTeaCrackersRewardGems times
		/// GreenGemUnit.
		/// </summary>
		class CollectibleTeaCrackers : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-OldMan";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level101-OldManCrackerFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "TeaCracker";
			}

			protected override string GetInitialString()
			{
				return "[1334]London collectible at level 101 message";
			}

			protected override string GetGoalString()
			{
				return "[1324]Collect all crackers for tea to get more green gems!";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonTeaCrackersRewardCollected;
			}

			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonTeaCrackersRewardGems * Resources.GreenGemUnit;
			}

			IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.LondonTeaCrackersRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// The base receives whether building 9 exists, plus 100.
			/// </summary>
			public CollectibleTeaCrackers(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 100)
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		/// <summary>
		/// Metal-spike collectible on key building 10, the highest id used in London, paying
		/// LondonMetalSpikesRewardGems times GreenGemUnit.
		/// </summary>
		class CollectibleMetalSpikes : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Punk";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level111-PunkSpikeFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "MetalSpike";
			}

			protected override string GetInitialString()
			{
				return "[1335]London collectible at level 111 message";
			}

			protected override string GetGoalString()
			{
				return "[1320]Collect all metal spikes to get more green gems!";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.LondonMetalSpikesRewardCollected;
			}

			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.LondonMetalSpikesRewardGems * Resources.GreenGemUnit;
			}

			IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.LondonMetalSpikesRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// The base receives whether building 10 exists, plus 110; the handler introduces the
			/// character only for id 10 while it is Hidden.
			/// </summary>
			public CollectibleMetalSpikes(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 110)
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}
	}
}
