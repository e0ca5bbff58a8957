/*
 * Sets up the Rome city map. Ten nested collectibles each tie a character widget, a flying-item
 * widget, bubble and goal strings, a saved progress flag and a configured reward to the shared
 * BasicCollectible behaviour. CreateCollectibles builds one of each. The level-0 collectible can
 * show once the city has level data, or after a static flag records its introduction. Each other
 * collectible is tied to a key building index and is introduced from the map's
 * OnAfterKeyBuildingContructed callback while it is still Hidden. Events adds the city's offers
 * and a spot, and the other overrides choose the music and the arrival curve's start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Rome : Map
	{
		/// <summary>
		/// Level-0 collectible that does not depend on a key building. The base is told it may show
		/// when the city has at least one level entry or when the static flag below is already set.
		/// </summary>
		private class CollectibleCatullusStrings : BasicCollectible
		{
			/// <summary>
			/// Static, so it outlives this map instance. Once IntroduceTask has set it, a Rome map
			/// built later in the same run passes true to the base even if cityData.Levels is still
			/// empty.
			/// </summary>
			private static bool characterIntroduced;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-Catullus";
			}
			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level1-CatullusStringsFlying";
			}
			public override string GetDialogMarkerName()
			{
				return "CatullusStrings";
			}
			protected override string GetInitialString()
			{
				return "[1522]Rome collectible level1 bubble text";
			}
			protected override string GetGoalString()
			{
				return "[1504]Goal of collectible at level 0";
			}
			protected override bool IsRewardCollected()
			{
				// Reads the saved flag that GiveRewardTask sets, so a reward paid in an earlier
				// session still counts here.
				return The.Progress.RomeCatullusStringsRewardCollected;
			}
			protected override void GiveReward()
			{
				// The reward is not granted inside this call. A task is queued on the map so the
				// Done animation can run before the progress flag is set and the base reward logic
				// runs.
				m.tasks.Add(GiveRewardTask());
			}
			protected override Resources GetRewardResources()
			{
				// Gem reward: the configured count times one green gem unit. For example, a config
				// value of 5 gives 5 * Resources.GreenGemUnit.
				return The.Config.RomeCatullusStringsRewardGems * Resources.GreenGemUnit;
			}
			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.RomeCatullusStringsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}
			protected override void OnCharacterAppearFirstTime(ref bool showBubble)
			{
				// Starts the pigeons near the character the first time it appears. showBubble is
				// left as the base passed it.
				map["Level01-Catullus-Pigeons"].RunAnimation("Start");
			}
			/// <summary>
			/// The third argument is the level number, 0 here. The second argument is true when the
			/// city has any level entries or the static flag is set.
			/// </summary>
			public CollectibleCatullusStrings(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				// status is read as the base constructor left it. The introduction is queued as a
				// task rather than done during construction.
				if (status == Status.Appeared) {
					m.tasks.Add(IntroduceTask());
				} else {
					// In any status other than Appeared, the pigeons widget is detached from the
					// map up front.
					map["Level01-Catullus-Pigeons"].Unlink();
				}
			}
			private IEnumerator<object> IntroduceTask()
			{
				// Polls one yielded 1f step at a time and keeps waiting while the map is not the
				// top dialog or m.camera is non-null. The introduction therefore only starts with
				// no dialog above the map and no camera object set.
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If the map began closing during the wait, the static flag stays unset and no
				// introduction happens.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
		/// <summary>
		/// Level-10 collectible tied to key building 0. The key-building collectibles that follow
		/// use the same constructor and reward pattern with different indices, widgets and reward
		/// units.
		/// </summary>
		private class CollectibleWomanBottles : BasicCollectible
		{
			/// <summary>
			/// Index compared against both the constructed-building check and the ids reported by
			/// the map callback.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-RomanWoman";
			}
			protected override string GetFlyingItemRootWidgetName()
			{
				return "LevelKB1-WomanBottlesFlying";
			}
			public override string GetDialogMarkerName()
			{
				return "WomanBottles";
			}
			protected override string GetInitialString()
			{
				return "[1519]Rome collectible KB5 bubble text";
			}
			protected override string GetGoalString()
			{
				return "[1510]Goal of collectible at level 10";
			}
			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeWomanBottlesRewardCollected;
			}
			protected override Resources GetRewardResources()
			{
				return The.Config.RomeWomanBottlesRewardGold * Resources.GoldUnit;
			}
			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}
			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.RomeWomanBottlesRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}
			/// <summary>
			/// The base receives whether key building 0 is already constructed at the moment the
			/// map is built.
			/// </summary>
			public CollectibleWomanBottles(Map owner) : base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 10)
			{
				// Handler added to the map's key-building notification. It introduces the
				// character only for building 0 and only while the status is Hidden. It returns
				// true when it acted and false otherwise; for example, a notification for building
				// 3 returns false and changes nothing.
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}
		/// <summary>
		/// Level 50, key building 4, with a gold reward taken from config.
		/// </summary>
		private class CollectibleVirgilLeaves : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Virgil";
			}
			protected override string GetFlyingItemRootWidgetName()
			{
				return "LevelKB5-VirgilLeavesFlying";
			}
			public override string GetDialogMarkerName()
			{
				return "VirgilLeaves";
			}
			protected override string GetInitialString()
			{
				return "[1514]Rome collectible KB5 bubble text";
			}
			protected override string GetGoalString()
			{
				return "[1507]Goal of collectible at level 50";
			}
			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeVirgilLeavesRewardCollected;
			}
			protected override Resources GetRewardResources()
			{
				return The.Config.RomeVirgilLeavesRewardGold * Resources.GoldUnit;
			}
			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}
			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.RomeVirgilLeavesRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}
			public CollectibleVirgilLeaves(Map owner) : base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 50)
			{
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}
		/// <summary>
		/// Level 30, key building 2, with a gem reward taken from config.
		/// </summary>
		private class CollectibleSoldierBoards : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-RomanSoldier";
			}
			protected override string GetFlyingItemRootWidgetName()
			{
				return "LevelKB3-SoldierBoardsFlying";
			}
			public override string GetDialogMarkerName()
			{
				return "SoldierBoards";
			}
			protected override string GetInitialString()
			{
				return "[1516]Rome collectible KB8 bubble text";
			}
			protected override string GetGoalString()
			{
				return "[1506]Goal of collectible at level 31";
			}
			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeSoldierBoardsRewardCollected;
			}
			protected override Resources GetRewardResources()
			{
				return The.Config.RomeSoldierBoardsRewardGems * Resources.GreenGemUnit;
			}
			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}
			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.RomeSoldierBoardsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}
			public CollectibleSoldierBoards(Map owner) : base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 30)
			{
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}
		/// <summary>
		/// Level 80, key building 7. Its reward is paid in science units.
		/// </summary>
		private class CollectibleWarriorCopies : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 7;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level81-RomanSoldier";
			}
			protected override string GetFlyingItemRootWidgetName()
			{
				return "LevelKB8-WarriorCopiesFlying";
			}
			public override string GetDialogMarkerName()
			{
				return "WarriorCopies";
			}
			protected override string GetInitialString()
			{
				return "[1515]Rome collectible KB9 bubble text";
			}
			protected override string GetGoalString()
			{
				return "[1509]Goal of collectible at level 80";
			}
			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeWarriorCopiesRewardCollected;
			}
			protected override Resources GetRewardResources()
			{
				return The.Config.RomeWarriorCopiesRewardSci * Resources.ScienceUnit;
			}
			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}
			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.RomeWarriorCopiesRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}
			public CollectibleWarriorCopies(Map owner) : base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 80)
			{
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}
		/// <summary>
		/// Level 100, key building 9, with a gold reward.
		/// </summary>
		private class CollectibleCatulusKisses : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Catullus";
			}
			protected override string GetFlyingItemRootWidgetName()
			{
				return "LevelKB10-CatulusKissesFlying";
			}
			public override string GetDialogMarkerName()
			{
				return "CatulusKisses";
			}
			protected override string GetInitialString()
			{
				return "[1520]Rome collectible KB10 bubble text";
			}
			protected override string GetGoalString()
			{
				return "[1505]Goal of collectible at level 100";
			}
			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeCatulusKissesRewardCollected;
			}
			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}
			protected override Resources GetRewardResources()
			{
				return The.Config.RomeCatulusKissesRewardGold * Resources.GoldUnit;
			}
			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.RomeCatulusKissesRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}
			public CollectibleCatulusKisses(Map owner) : base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 100)
			{
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}
		/// <summary>
		/// Level 90, key building 8. Like the level-0, 70 and 110 collectibles, it also owns a
		/// pigeons widget beside the character.
		/// </summary>
		private class CollectibleVirgilOars : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Virgil";
			}
			protected override string GetFlyingItemRootWidgetName()
			{
				return "LevelKB9-VirgilOarsFlying";
			}
			public override string GetDialogMarkerName()
			{
				return "VirgilOars";
			}
			protected override string GetInitialString()
			{
				return "[1513]Rome collectible KB11 bubble text";
			}
			protected override string GetGoalString()
			{
				return "[1508]Goal of collectible at level 90";
			}
			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeVirgilOarsRewardCollected;
			}
			protected override Resources GetRewardResources()
			{
				return The.Config.RomeVirgilOarsRewardGems * Resources.GreenGemUnit;
			}
			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}
			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.RomeVirgilOarsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}
			public CollectibleVirgilOars(Map owner) : base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 90)
			{
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
				// While the character is still Hidden, the pigeons stay in the scene with a map
				// view culler attached using 700f. In any other status they are detached.
				var pigeons = map["Level91-Virgil-Pigeons"];
				if (status == Status.Hidden) {
					m.AttachViewCuller(pigeons, 700f);
				} else {
					pigeons.Unlink();
				}
			}
			/// <summary>
			/// Plays the pigeons' Start animation on the character's first appearance. showBubble
			/// is not changed.
			/// </summary>
			protected override void OnCharacterAppearFirstTime(ref bool showBubble)
			{
				map["Level91-Virgil-Pigeons"].RunAnimation("Start");
			}
		}
		/// <summary>
		/// Level 60, key building 5. The reward is paid in art units.
		/// </summary>
		private class CollectibleCatullusBirds : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Catullus";
			}
			protected override string GetFlyingItemRootWidgetName()
			{
				return "LevelKB6-CatullusBirdsFlying";
			}
			public override string GetDialogMarkerName()
			{
				return "CatullusBirds";
			}
			protected override string GetInitialString()
			{
				return "[1521]Rome collectible KB6 bubble text";
			}
			protected override string GetGoalString()
			{
				return "[1503]Goal of collectible at level 60";
			}
			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeCatullusBirdsRewardCollected;
			}
			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}
			protected override Resources GetRewardResources()
			{
				return The.Config.RomeCatullusBirdsRewardArt * Resources.ArtUnit;
			}
			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.RomeCatullusBirdsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}
			public CollectibleCatullusBirds(Map owner) : base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 60)
			{
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}
		/// <summary>
		/// Level 70, key building 6, gold reward. Its pigeons are kept or detached on the same rule
		/// as in CollectibleVirgilOars.
		/// </summary>
		private class CollectibleWomanRings : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-RomanWoman";
			}
			protected override string GetFlyingItemRootWidgetName()
			{
				return "LevelKB7-WomanRingsFlying";
			}
			public override string GetDialogMarkerName()
			{
				return "WomanRings";
			}
			protected override string GetInitialString()
			{
				return "[1518]Rome collectible KB7 bubble text";
			}
			protected override string GetGoalString()
			{
				return "[1512]Goal of collectible at level 70";
			}
			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeWomanRingsRewardCollected;
			}
			protected override Resources GetRewardResources()
			{
				return The.Config.RomeWomanRingsRewardGold * Resources.GoldUnit;
			}
			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}
			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.RomeWomanRingsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}
			public CollectibleWomanRings(Map owner) : base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 70)
			{
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
				var pigeons = map["Level71-RomanWoman-Pigeons"];
				if (status == Status.Hidden) {
					m.AttachViewCuller(pigeons, 700f);
				} else {
					pigeons.Unlink();
				}
			}
			protected override void OnCharacterAppearFirstTime(ref bool showBubble)
			{
				map["Level71-RomanWoman-Pigeons"].RunAnimation("Start");
			}
		}
		/// <summary>
		/// Level 110, key building 10, gem reward, with pigeons handled the same way.
		/// </summary>
		private class CollectibleWomanCalls : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-RomanWoman";
			}
			protected override string GetFlyingItemRootWidgetName()
			{
				return "LevelKB11-WomanCallsFlying";
			}
			public override string GetDialogMarkerName()
			{
				return "WomanCalls";
			}
			protected override string GetInitialString()
			{
				return "[1517]Rome collectible KB7 bubble text";
			}
			protected override string GetGoalString()
			{
				return "[1511]Goal of collectible at level 110";
			}
			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeWomanCallsRewardCollected;
			}
			protected override Resources GetRewardResources()
			{
				return The.Config.RomeWomanCallsRewardGems * Resources.GreenGemUnit;
			}
			protected override void GiveReward()
			{
				m.tasks.Add(GiveRewardTask());
			}
			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;
				The.Progress.RomeWomanCallsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}
			public CollectibleWomanCalls(Map owner) : base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 110)
			{
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Hidden) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
				var pigeons = map["Level111-RomanWoman-Pigeons"];
				if (status == Status.Hidden) {
					m.AttachViewCuller(pigeons, 700f);
				} else {
					pigeons.Unlink();
				}
			}
			protected override void OnCharacterAppearFirstTime(ref bool showBubble)
			{
				map["Level111-RomanWoman-Pigeons"].RunAnimation("Start");
			}
		}
		/// <summary>
		/// City-specific offers and one spot, built from Resources values.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// Each AddOffer call passes a level number, a marker widget name and two Resources
				// values. The calls are not in level order.
				AddOffer(115, "Level115-5Offer", new Resources(0, 0, 0, 1400000, 300), new Resources(5, 500000));
				AddOffer(92, "Level92-5Offer", new Resources(0, 1500000, 0, 1000000), 400 * Resources.GoldUnit);
				AddOffer(57, "Leve57-5Offer", new Resources(0, 1000000, 1000000, 1000000), 600 * Resources.GoldUnit);
				AddOffer(27, "Leve27-5Offer", new Resources(10, 1400000), 300 * Resources.GoldUnit);
				AddOffer(17, "Level17-5Offer", new Resources(10, 700000), 600 * Resources.GoldUnit);
				// The spot at level 5 takes a marker name, an animation name and a value in tech
				// units.
				AddSpot(5, "Level5-Spot", "Level_5_PlaneAni", 650000 * Resources.TechUnit);
			}
		}
		public Rome()
		{
		}
		protected override void PlayCityMusic()
		{
			// Plays the Rome map track through the base helper.
			PlayMusicSafe("Rome/MapRome");
		}
		/// <summary>
		/// Only the start point is set; endPoint is left as the caller passed it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(4, -1);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		/// <summary>
		/// Constructs one instance of each collectible and keeps no reference to them. The order
		/// here is not level order.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CollectibleCatullusStrings(this);
			new CollectibleCatullusBirds(this);
			new CollectibleCatulusKisses(this);
			new CollectibleSoldierBoards(this);
			new CollectibleVirgilLeaves(this);
			new CollectibleVirgilOars(this);
			new CollectibleWarriorCopies(this);
			new CollectibleWomanBottles(this);
			new CollectibleWomanCalls(this);
			new CollectibleWomanRings(this);
		}
	}
}
