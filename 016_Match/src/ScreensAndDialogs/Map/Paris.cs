/*
 * Defines the Paris city map: the track it plays, where the arrival spline starts, its ten
 * collectible quests and its level events. Each collectible ties a character widget, texts and a
 * reward to a progress flag. The first one (mime balls) is introduced by a polling task once the
 * map is idle. Each of the others subscribes to m.OnAfterKeyBuildingContructed and is introduced
 * when its key building id is built. Rewards go through a task that plays an animation, waits on
 * the character widget, sets the progress flag, calls base.GiveReward and then plays "Hide".
 */
using Lime;
using System;
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map {
	public class Paris : Map {

		public Paris() : base() {
		}

		/// <summary>
		/// Override hook for the city track; only the asset path is specific to Paris.
		/// </summary>
		protected override void PlayCityMusic() {
			PlayMusicSafe("Paris/ParisMap");
		}

		/// <summary>
		/// Only the start point gets Paris-specific position and tangent values; the end point is
		/// not changed here.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint) {
			startPoint.Position = new Vector2(1.367188f, -4.578125f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		/// <summary>
		/// The new instances are not kept here; each stays reachable through what its constructor
		/// attaches to the map, either a task added to m.tasks or a handler on
		/// m.OnAfterKeyBuildingContructed.
		/// </summary>
		protected override void CreateCollectibles() {
			new CollectibleMimeBall(this);
			new CollectiblePaintTube(this);
			new CollectibleCollar(this);
			new CollectiblePaperFlower(this);
			new CollectibleMagazine(this);
			new CollectibleScissors(this);
			new CollectibleBubble(this);
			new CollectibleGlasses(this);
			new CollectibleChocolate(this);
			new CollectiblePetard(this);
		}

		/// <summary>
		/// The only Paris collectible that does not wait for a key building; it is introduced by a
		/// task as soon as the map is idle.
		/// </summary>
		private class CollectibleMimeBall : BasicCollectible
		{
			/// <summary>
			/// Static, so it is shared by every Paris map instance in the process; once set, later
			/// constructions pass true even when cityData.Levels is still empty, and the
			/// introduction is not repeated.
			/// </summary>
			private static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName() {
				return "Level1-Mime";
			}

			protected override string GetFlyingItemRootWidgetName() {
				return "Level1-MimeBallFlying";
			}

			public override string GetDialogMarkerName() {
				return "MimeBall";
			}

			protected override string GetInitialString() {
				return "[1278] If you find 10 juggling balls I'll show cool trick!";
			}

			protected override string GetGoalString() {
				return "[1139]Collect all mime balls";
			}

			protected override bool IsRewardCollected() {
				return The.Progress.ParisMimeBallRewardCollected;
			}

			/// <summary>
			/// The reward is the configured count times the gold unit; with a config value of 5 it
			/// is 5 * Resources.GoldUnit.
			/// </summary>
			protected override Resources GetRewardResources() {
				return The.Config.ParisMimeBallRewardGold * Resources.GoldUnit;
			}

			/// <summary>
			/// Does not grant the reward directly; it queues GiveRewardTask on the map so the
			/// reward waits for the character animation.
			/// </summary>
			protected override void GiveReward() {
				m.tasks.Add(GiveRewardTask());
			}

			/// <summary>
			/// The progress flag is set before base.GiveReward, so any IsRewardCollected check made
			/// during the base reward handling already reads true. Yielding characterRoot makes the
			/// task wait on that widget between "Mix" and the flag.
			/// </summary>
			IEnumerator<object> GiveRewardTask() {
				characterRoot.RunAnimation("Mix");
				yield return characterRoot;
				The.Progress.ParisMimeBallRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// The bool is true when the city already has at least one level or the static flag is
			/// set. On a first load with zero levels it is false, status stays NotIntroduced, and
			/// IntroduceTask is queued.
			/// </summary>
			public CollectibleMimeBall(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null) {
				if (status == Status.NotIntroduced) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Polls, yielding 1.0f per pass, until the map is the top dialog and m.camera is null.
			/// If the map is closing by then, nothing happens and the flag stays false, so the next
			/// construction queues the task again.
			/// </summary>
			IEnumerator<object> IntroduceTask() {
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Introduced only after key building 0 is built, either at construction or later through
		/// the map event. The later collectibles copy this pattern with their own building ids.
		/// </summary>
		private class CollectiblePaintTube : BasicCollectible
		{
			/// <summary>
			/// Used both for the initial state passed to the base and for the event filter, so the
			/// two checks always agree.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() {
				return "LevelKB1-Artist";
			}

			protected override string GetFlyingItemRootWidgetName() {
				return "LevelKB1-PaintTubeFlying";
			}

			public override string GetDialogMarkerName() {
				return "PaintTube";
			}

			protected override string GetInitialString() {
				return "[1152]My new painting require ta lot of paint.";
			}

			protected override string GetGoalString() {
				return "[1140]Collect all paint tubes";
			}

			protected override bool IsRewardCollected() {
				return The.Progress.ParisPaintTubeRewardCollected;
			}

			protected override Resources GetRewardResources() {
				return The.Config.ParisPaintTubeRewardGold * Resources.GoldUnit;
			}

			protected override void GiveReward() {
				m.tasks.Add(GiveRewardTask());
			}

			IEnumerator<object> GiveRewardTask() {
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.ParisPaintTubeRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// If building 0 already exists when the map is built, the base receives true.
			/// Otherwise the handler introduces the character when building 0 is reported while the
			/// status is still NotIntroduced.
			/// </summary>
			public CollectiblePaintTube(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 10) {
				// Returns true only when this collectible actually introduced its character. For
				// example, building 0 returns true from this handler, while building 1 returns
				// false here and true from the collar handler.
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId &&
						status == Status.NotIntroduced) {
						IntroduceCharacter();
						return true;
					} else {
						return false;
					}
				};
			}
		}

		/// <summary>
		/// Tied to key building 1; its reward is paid in art units.
		/// </summary>
		private class CollectibleCollar : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() {
				return "LevelKB2-WonamWalk";
			}

			protected override string GetFlyingItemRootWidgetName() {
				return "LevelKB2-CollarFlying";
			}

			public override string GetDialogMarkerName() {
				return "Collar";
			}

			protected override string GetInitialString() {
				return "[1151]Dogs at canine shelter in need for collars";
			}

			protected override string GetGoalString() {
				return "[1136]Collect all collars";
			}

			protected override bool IsRewardCollected() {
				return The.Progress.ParisCollarRewardCollected;
			}

			/// <summary>
			/// The configured count times Resources.ArtUnit.
			/// </summary>
			protected override Resources GetRewardResources() {
				return The.Config.ParisCollarRewardArts * Resources.ArtUnit;
			}

			protected override void GiveReward() {
				m.tasks.Add(GiveRewardTask());
			}

			IEnumerator<object> GiveRewardTask() {
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.ParisCollarRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleCollar(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 20) {
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId &&
						status == Status.NotIntroduced) {
						IntroduceCharacter();
						return true;
					} else {
						return false;
					}
				};
			}
		}

		/// <summary>
		/// Tied to key building 5. It is declared before the paper flower but constructed after it
		/// in CreateCollectibles.
		/// </summary>
		private class CollectibleMagazine : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() {
				return "LevelKB6-RedWoman";
			}

			protected override string GetFlyingItemRootWidgetName() {
				return "LevelKB6-MagazineFlying";
			}

			public override string GetDialogMarkerName() {
				return "Magazine";
			}

			protected override string GetInitialString() {
				return "[1148]I want to read something about fashion";
			}

			protected override string GetGoalString() {
				return "[1138]Collect all magazines";
			}

			protected override bool IsRewardCollected() {
				return The.Progress.ParisMagazineRewardCollected;
			}

			protected override Resources GetRewardResources() {
				return The.Config.ParisMagazineRewardArts * Resources.ArtUnit;
			}

			protected override void GiveReward() {
				m.tasks.Add(GiveRewardTask());
			}

			IEnumerator<object> GiveRewardTask() {
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.ParisMagazineRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleMagazine(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 60) {
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.NotIntroduced) {
						IntroduceCharacter();
						return true;
					} else {
						return false;
					}
				};
			}
		}

		/// <summary>
		/// Tied to key building 2. Unlike most Paris rewards, its reward is a fixed amount rather
		/// than a config value.
		/// </summary>
		private class CollectiblePaperFlower : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() {
				return "LevelKB3-Mime";
			}

			protected override string GetFlyingItemRootWidgetName() {
				return "LevelKB3-PaperFlowerFlying";
			}

			public override string GetDialogMarkerName() {
				return "PaperFlower";
			}

			protected override string GetInitialString() {
				return "[1144]Get me some paper and I show a trick!";
			}

			protected override string GetGoalString() {
				return "[1141]Collect all paper flowers";
			}

			protected override bool IsRewardCollected() {
				return The.Progress.ParisPaperFlowerRewardCollected;
			}

			protected override void GiveReward() {
				m.tasks.Add(GiveRewardTask());
			}

			/// <summary>
			/// A fixed single green gem unit that is not read from The.Config.
			/// </summary>
			protected override Resources GetRewardResources() {
				return 1 * Resources.GreenGemUnit;
			}

			IEnumerator<object> GiveRewardTask() {
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.ParisPaperFlowerRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectiblePaperFlower(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 30) {
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId &&
						status == Status.NotIntroduced) {
						IntroduceCharacter();
						return true;
					} else {
						return false;
					}
				};
			}
		}

		/// <summary>
		/// Tied to key building 6; the configured "Bricks" count is paid in Resources.TechUnit.
		/// </summary>
		private class CollectibleScissors : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() {
				return "LevelKB7-WonamWalk";
			}

			protected override string GetFlyingItemRootWidgetName() {
				return "LevelKB7-ScissorsFlying";
			}

			public override string GetDialogMarkerName() {
				return "Scissors";
			}

			protected override string GetInitialString() {
				return "[1150]My poodle needs new haircut, can you help?";
			}

			protected override string GetGoalString() {
				return "[1143]Collect all scissors";
			}

			protected override bool IsRewardCollected() {
				return The.Progress.ParisScissorsRewardCollected;
			}

			protected override void GiveReward() {
				m.tasks.Add(GiveRewardTask());
			}

			protected override Resources GetRewardResources() {
				return The.Config.ParisScissorsRewardBricks * Resources.TechUnit;
			}

			IEnumerator<object> GiveRewardTask() {
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.ParisScissorsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleScissors(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 70) {
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.NotIntroduced) {
						IntroduceCharacter();
						return true;
					} else {
						return false;
					}
				};
			}
		}

		/// <summary>
		/// Tied to key building 7; the reward is paid in science units.
		/// </summary>
		private class CollectibleBubble : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 7;

			protected override string GetCharacterRootWidgetName() {
				return "LevelKB8-Mime";
			}

			protected override string GetFlyingItemRootWidgetName() {
				return "LevelKB8-BubbleFlying";
			}

			public override string GetDialogMarkerName() {
				return "Bubble";
			}

			protected override string GetInitialString() {
				return "[1147]Kids love twisted balloons, find some for show!";
			}

			protected override string GetGoalString() {
				return "[1134]Collect all bubbles";
			}

			protected override bool IsRewardCollected() {
				return The.Progress.ParisBubbleRewardCollected;
			}

			protected override Resources GetRewardResources() {
				return The.Config.ParisBubbleRewardSci * Resources.ScienceUnit;
			}

			protected override void GiveReward() {
				m.tasks.Add(GiveRewardTask());
			}

			IEnumerator<object> GiveRewardTask() {
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.ParisBubbleRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleBubble(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 80) {
				m.OnAfterKeyBuildingContructed += buildingId => {
					// Same enum as the other handlers' Status, written with its qualifying class
					// name.
					if (buildingId == AppearsAfterKeyBuildingId && status == BasicCollectible.Status.NotIntroduced) {
						IntroduceCharacter();
						return true;
					} else {
						return false;
					}
				};
			}
		}

		/// <summary>
		/// Tied to key building 8; its reward is paid in art units, like the collar and magazine.
		/// </summary>
		private class CollectibleGlasses : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() {
				return "LevelKB9-RedWoman";
			}

			protected override string GetFlyingItemRootWidgetName() {
				return "LevelKB9-GlassesFlying";
			}

			public override string GetDialogMarkerName() {
				return "Glasses";
			}

			protected override string GetInitialString() {
				return "[1149]Which sun glasses fits me most? I want to try all of them.";
			}

			protected override string GetGoalString() {
				return "[1137]Collect all glasses";
			}

			protected override bool IsRewardCollected() {
				return The.Progress.ParisGlassesRewardCollected;
			}

			protected override Resources GetRewardResources() {
				return The.Config.ParisGlassesRewardArts * Resources.ArtUnit;
			}

			protected override void GiveReward() {
				m.tasks.Add(GiveRewardTask());
			}

			IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.ParisGlassesRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleGlasses(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 90) {
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.NotIntroduced) {
						IntroduceCharacter();
						return true;
					} else {
						return false;
					}
				};
			}
		}

		/// <summary>
		/// Tied to key building 9; like the paper flower, it pays a fixed single green gem unit.
		/// </summary>
		private class CollectibleChocolate : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() {
				return "LevelKB10-Artist";
			}

			protected override string GetFlyingItemRootWidgetName() {
				return "LevelKB10-ChocolateFlying";
			}

			public override string GetDialogMarkerName() {
				return "Chocolate";
			}

			protected override string GetInitialString() {
				return "[1145]My new installation require chocolate!";
			}

			protected override string GetGoalString() {
				return "[1135]Collect all chocolates";
			}

			protected override bool IsRewardCollected() {
				return The.Progress.ParisChocolateRewardCollected;
			}

			protected override Resources GetRewardResources() {
				return 1 * Resources.GreenGemUnit;
			}

			protected override void GiveReward() {
				m.tasks.Add(GiveRewardTask());
			}

			IEnumerator<object> GiveRewardTask() {
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.ParisChocolateRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleChocolate(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 100) {
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.NotIntroduced) {
						IntroduceCharacter();
						return true;
					} else {
						return false;
					}
				};
			}
		}

		/// <summary>
		/// Tied to key building 10, the highest id used in Paris. Ids 3 and 4 have no Paris
		/// collectible, so these handlers all return false for them.
		/// </summary>
		private class CollectiblePetard : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() {
				return "LevelKB11-Mime";
			}

			protected override string GetFlyingItemRootWidgetName() {
				return "LevelKB11-PetardFlying";
			}

			public override string GetDialogMarkerName() {
				return "Petard";
			}

			protected override string GetInitialString() {
				return "[1146]Firecrackers are fun!";
			}

			protected override string GetGoalString() {
				return "[1142]Collect all petards";
			}

			protected override bool IsRewardCollected() {
				return The.Progress.ParisPetardRewardCollected;
			}

			protected override void GiveReward() {
				m.tasks.Add(GiveRewardTask());
			}

			protected override Resources GetRewardResources() {
				return The.Config.ParisPetardRewardBricks * Resources.TechUnit;
			}

			IEnumerator<object> GiveRewardTask() {
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.ParisPetardRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectiblePetard(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 110) {
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == BasicCollectible.Status.NotIntroduced) {
						IntroduceCharacter();
						return true;
					} else {
						return false;
					}
				};
			}
		}

		/// <summary>
		/// Registers Paris level events: offers and spots, each keyed by a level number and a
		/// widget name.
		/// </summary>
		public class Events : CityEvents {
			protected override void CreateGenericEvents() {
				// The level number matches the number in the widget name, for example 73 with
				// "Level73-5Offer". The last argument is the price, here 300 gold units.
				AddOffer(73, "Level73-5Offer", new Resources(2, 0, 500000, 0), 300 * Resources.GoldUnit);
				AddOffer(103, "Level103-5Offer", new Resources(1, 500000, 0, 0), 300 * Resources.GoldUnit);
				// Spots also take an animation node name and a Resources value built either from a
				// unit or from positional constructor arguments.
				AddSpot(8, "Level8-4Spot", "Level_8_ChopperAni", 500000 * Resources.TechUnit);
				AddSpot(48, "Level48-4Spot", "Level_48_PlaneAni", new Resources(0, 1500000, 0, 0, 500));
				AddSpot(92, "Level92-4Spot", "Level_92_PlaneAni", new Resources(0, 0, 1000000, 0, 500));
			}
		}
	}
}
