/*
 * Sets up the New York city map: its greeting voice line, music, arrival animation and arrival
 * spline start point, its collectible quests, and a one-time present on the level 14 spot. Each
 * nested collectible class supplies widget names, dialog strings, a reward and a persisted reward
 * flag in The.Progress, and most unlock themselves by subscribing to the owner's
 * OnAfterKeyBuildingContructed for one key building id. The Events class registers level offers
 * priced from the city config, builds the present before the base events, and reports the present
 * through EnumerateEvents. The present and EnumerateEvents share the "NewYorkLevel14Present" entry
 * in AcceptedMapOffers, so both must use the same id string.
 */
using System;
using System.Collections.Generic;
using Lime;
using Color = Lime.Color4;

namespace Match.ScreensAndDialogs.Map
{
	public class NewYork : Map
	{
		public NewYork() : base() { }

		protected override Sound PlayGreetings()
		{
			// Picks one random voice clip from the New York welcome folder and returns the Sound
			// so the base map can track it.
			return Toolbox.PlayRandomVOFromFolder("NY/Welcome");
		}

		protected override void PlayCityMusic()
		{
			PlayMusicSafe("NY/NewYorkMap");
		}

		protected override string ArrivalAnimationName => "VanAni";

		/// <summary>
		/// Only the start point is given a position and tangent here, and endPoint is left as the
		/// base class set it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(2, 1);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		protected override void CreateCollectibles()
		{
			// CollectiblePlants is constructed inline because its instance is the CollectibleBooks
			// constructor argument, and CollectibleTaxiCash is constructed the same way for
			// CollectibleFrogs. Every collectible registers itself with the owner through its base
			// constructor and handler subscriptions, so the returned objects need not be kept.
			var books = new CollectibleBooks(this, new CollectiblePlants(this));
			new CollectiblePaintings(this);
			new CollectibleGemPieces(this);
			new CollectibleScripts(this);
			new CollectibleLightbulbs(this);
			new CollectibleNecklace(this);
			new CollectibleRareCoins(this);
			new CollectibleFrogs(this, new CollectibleTaxiCash(this));
		}

		/// <summary>
		/// Drives the plane present on the level 14 spot. There are three states: the offer is
		/// already accepted, the unlocking level is completed so the box can be opened, or the
		/// level is not completed yet.
		/// </summary>
		private void CreateNewYorkRoad14Present()
		{
			var root = map["Level14-4Spot"];
			var ani = map["Level_14_PlaneAni"];
			var id = "NewYorkLevel14Present";
			// When the offer is already accepted, the spot shows its final state and the plane
			// animation is removed from the scene, so the box cannot be opened again.
			if (The.Progress.AcceptedMapOffers.Contains(id)) {
				root.RunAnimation("Done");
				AttachViewCuller(root, 150);
				ani.Unlink();
				return;
			}
			// The box becomes clickable only after cityData.IsLevelCompleted(13, 2) holds.
			if (cityData.IsLevelCompleted(13, 2)) {
				ani["BtnOpenBox"].Clicked = () => {
					root["BtnOpenBox"].Unlink();
					ani.RunAnimation("TakeBonus");
					// The AnimationStopped handler is never removed, so it can fire again. The
					// Contains check keeps the reward from being granted or tracked more than
					// once.
					ani.AnimationStopped += () => {
						if (!The.Progress.AcceptedMapOffers.Contains(id)) {
							The.Progress.AcceptedMapOffers.Add(id);
							var level = 14;
							var resources = GiftResourcesOrDefault(level, The.Config.NYPlanePresentCoins * Resources.GoldUnit);
							// Total equal to Gold means the reward is gold only, so it is dropped
							// as gold coins. Otherwise the mixed drop overload is used.
							if (resources.Total == resources.Gold) {
								// One flying coin per 10 gold, kept between 1 and 30. For example,
								// 120 gold gives 12 coins, 5 gold gives 0, which is raised to 1,
								// and 500 gold gives 50, which is capped at 30.
								var maxCoins = (resources.Gold / 10).Clamp(1, 30);
								DropResources(ani["DropContainer"], resources.Gold, maxCoins, FlyResourceType.Gold, true);
							}
							else {
								DropResources(ani["DropContainer"], resources, true);
							}
							RefreshPassportGoals();
							// The spot switches to its Check state 3 seconds after the drop
							// starts. The task goes into tasks, so it belongs to this map.
							tasks.Add(Toolbox.Timer(3, () => {
								root.RunAnimation("Check");
								AttachViewCuller(root, 150);
							}));
							// Only the art, tech, science and green gem parts of the reward are
							// sent to the tracking event.
							DataTracking.FireEventCollectSoft(
								resources.Art, resources.Tech, resources.Science, resources.GreenGem, "spot", city, "", 0);
						}
					};
				};
				// When progressAdvancedBranch equals 13, the Start sequence plays first and the
				// spot switches to Watch when it ends. Otherwise the spot waits with the plane
				// stopped.
				if (progressAdvancedBranch == 13) {
					root.RunAnimation("Unwatched");
					StartAnimatedSequence(ani, () => {
						StopAnimatedSequence();
						root.RunAnimation("Watch");
					}, "Start");
				}
				else {
					root.RunAnimation("Waiting");
					ani.RunAnimation("Stopped");
				}
			}
			else {
				// Before the level is completed, the spot stays Unwatched and the plane animation
				// is unlinked.
				root.RunAnimation("Unwatched");
				AttachViewCuller(root, 150);
				ani.Unlink();
			}
		}

		class CollectiblePlants : BasicCollectible
		{
			/// <summary>
			/// Static, so the value outlives this map instance: once the character has been
			/// introduced, later instances start unlocked even when the city has no levels yet.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "LevelKB1-Builder";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "KB1-FlowerFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Flower";
			}

			protected override string GetInitialString()
			{
				return "[947]We need rare plants in order to build Central Park";
			}

			protected override string GetGoalString()
			{
				return "[943]Collect all plants";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.NewYorkPlantsRewardCollected;
			}

			/// <summary>
			/// When key building 0 already stands, the flag and the base reward are deferred to
			/// PostConstructBuilding(true), which gives them after the Finish animation. Otherwise
			/// both are applied at once.
			/// </summary>
			protected override void GiveReward()
			{
				if (cityData.IsKeyBuildingConstructed(0)) {
					m.tasks.Add(PostConstructBuilding(true));
				}
				else {
					The.Progress.NewYorkPlantsRewardCollected = true;
					base.GiveReward();
				}
			}

			/// <summary>
			/// The quest starts unlocked when the city has at least one level or the character was
			/// introduced earlier in this process.
			/// </summary>
			public CollectiblePlants(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				// A locked quest waits in IntroduceTask until the map is ready to show the
				// character.
				if (status == Status.Locked) {
					m.tasks.Add(IntroduceTask());
				}
				// When key building 0 is constructed after the quest is Done, the finish animation
				// plays without a reward. The handler returns true only in that case.
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == 0 && status == Status.Done) {
						m.tasks.Add(PostConstructBuilding(false));
						return true;
					}
					return false;
				};
				// A built key building 0 shows its Unfinished animation until the plants reward is
				// collected.
				m.CustomBuiltKeyBuildingSetup += (int buildingId, Node anim) => {
					if (buildingId == 0 && !IsRewardCollected()) {
						anim.RunAnimation("Unfinished");
						return true;
					}
					return false;
				};
				m.CustomKeyBuildingClick += (int buildingId) => {
					return false;
				};
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.NYPlantsRewardGold * Resources.GoldUnit;
			}

			/// <summary>
			/// Flies the camera to the building's drop container, waits frame by frame until the
			/// flight ends, then plays Finish. The reward flag is set only after the node is
			/// yielded.
			/// </summary>
			IEnumerator<object> PostConstructBuilding(bool giveReward)
			{
				var anim = map["Building_1Ani"];
				m.ZoomAndFlyTo(anim["DropContainer"]);
				while (m.flyingToViewTarget) {
					yield return 0;
				}
				anim.RunAnimation("Finish");
				yield return anim;
				// The flag is set before the base reward, so IsRewardCollected is already true
				// while the reward is handed out.
				The.Progress.NewYorkPlantsRewardCollected = true;
				if (giveReward) {
					base.GiveReward();
				}
				m.ShowUncompleteBulletsIfNecessary();
				m.CreateKBOpenPassportGoalIfNeeded(0);
			}

			/// <summary>
			/// A do-while loop, so it waits at least once before checking. It keeps waiting while
			/// another dialog is on top or the camera field is set.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.camera != null);
				// Nothing is introduced if the map started closing during the wait, and
				// characterIntroduced stays false in that case.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class CollectibleBooks : BasicCollectible
		{
			protected override string GetCharacterRootWidgetName()
			{
				return "LevelKB1-Indian";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "KB1-BookFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Book";
			}

			protected override string GetInitialString()
			{
				return "[956]I lost all my text books at central park, help me find all";
			}

			protected override string GetGoalString()
			{
				return "[937]Collect all books";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.NewYorkBooksRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.NYBooksRewardGems * Resources.GreenGemUnit;
			}

			protected override void GiveReward()
			{
				The.Progress.NewYorkBooksRewardCollected = true;
				base.GiveReward();
			}

			/// <summary>
			/// The quest is locked until key building 0 is constructed. The handler is attached
			/// only when the quest starts locked, and it introduces the character for building 0
			/// without checking status again.
			/// </summary>
			public CollectibleBooks(Map owner, CollectiblePlants previousQuest)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(0), 10)
			{
				if (status == Status.Locked) {
					owner.OnAfterKeyBuildingContructed += (int id) => {
						if (id == 0) {
							IntroduceCharacter();
							return true;
						}
						return false;
					};
				}
			}
		}

		class CollectibleFrogs : BasicCollectible
		{
			/// <summary>
			/// The same id as CollectibleTaxiCash.BridgeKeyBuilding, so constructing building 12
			/// both introduces this character and can trigger the taxi animation.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 12;

			protected override string GetCharacterRootWidgetName()
			{
				return "LevelKB13-Scientist";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "KB13-FrogFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Frog";
			}

			protected override string GetInitialString()
			{
				return "[948]Frogs escaped my lab!";
			}

			protected override string GetGoalString()
			{
				return "[938]Collect all frogs";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.NewYorkFrogsRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.NYFrogsRewardCoins * Resources.GoldUnit;
			}

			protected override void GiveReward()
			{
				The.Progress.NewYorkFrogsRewardCollected = true;
				base.GiveReward();
			}

			public CollectibleFrogs(Map owner, CollectibleTaxiCash previousQuest)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 130)
			{
				// Introduces the character only when the quest is still Locked at the time
				// building 12 is constructed. It returns true only in that case.
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Locked) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		class CollectibleGemPieces : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "LevelKB3-Scientist";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "KB3-GemPieceFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "NYGemShard";
			}

			protected override string GetInitialString()
			{
				return "[954]I know where you can find pieces of Green Gem";
			}

			protected override string GetGoalString()
			{
				return "[939]Collect all gem pieces";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.NewYorkGreenGemRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return 1 * Resources.GreenGemUnit;
			}

			protected override void GiveReward()
			{
				The.Progress.NewYorkGreenGemRewardCollected = true;
				base.GiveReward();
			}

			public CollectibleGemPieces(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 30)
			{
				// Same unlock pattern as the other collectibles, keyed to building 2.
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Locked) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		class CollectibleLightbulbs : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "LevelKB7-Builder";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "KB7-LampFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Bulb";
			}

			protected override string GetInitialString()
			{
				return "[952]All those commercial at Times Sqaure needs a lot of bulbs.";
			}

			protected override string GetGoalString()
			{
				return "[940]Collect all bulbs";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.NewYorkLightBulbsRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.NYLightBulbsRewardCoins * Resources.GoldUnit;
			}

			protected override void GiveReward()
			{
				The.Progress.NewYorkLightBulbsRewardCollected = true;
				base.GiveReward();
			}

			public CollectibleLightbulbs(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 70)
			{
				// Same unlock pattern as the other collectibles, keyed to building 6.
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Locked) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		class CollectibleNecklace : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "LevelKB10-Latinos";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "KB10-NecklaceFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Necklace";
			}

			protected override string GetInitialString()
			{
				return "[951]Help me find my necklace";
			}

			protected override string GetGoalString()
			{
				return "[941]Collect all necklace parts";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.NewYorkNecklaceRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.NYNecklaceRewardGems * Resources.GreenGemUnit;
			}

			protected override void GiveReward()
			{
				The.Progress.NewYorkNecklaceRewardCollected = true;
				base.GiveReward();
			}

			public CollectibleNecklace(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 100)
			{
				// Same unlock pattern as the other collectibles, keyed to building 9.
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Locked) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		class CollectiblePaintings : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "LevelKB2-AfroArtist";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "KB2-PaintingFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Painting";
			}

			protected override string GetInitialString()
			{
				return "[955]Help me find my painting to display at museum";
			}

			protected override string GetGoalString()
			{
				return "[942]Collect all paintings";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.NewYorkPaintingsRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.NYPaintingsRewardBricks * Resources.TechUnit;
			}

			protected override void GiveReward()
			{
				The.Progress.NewYorkPaintingsRewardCollected = true;
				base.GiveReward();
			}

			public CollectiblePaintings(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 20)
			{
				// Same unlock pattern as the other collectibles, keyed to building 1.
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Locked) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		class CollectibleRareCoins : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "LevelKB11-Scientist";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "KB11-CoinFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Coin";
			}

			protected override string GetInitialString()
			{
				return "[950]I want to gather full set of rare coins.";
			}

			protected override string GetGoalString()
			{
				return "[944]Collect all rare coins";
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.NYRareCoinsRewardGems * Resources.GreenGemUnit;
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.NewYorkRareCoinsRewardCollected;
			}

			protected override void GiveReward()
			{
				The.Progress.NewYorkRareCoinsRewardCollected = true;
				base.GiveReward();
			}

			public CollectibleRareCoins(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 110)
			{
				// Same unlock pattern as the other collectibles, keyed to building 10.
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Locked) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		class CollectibleScripts : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "LevelKB5-Producer";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "KB5-ScriptFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Script";
			}

			protected override string GetInitialString()
			{
				return "[953]Help me find my script pages";
			}

			protected override string GetGoalString()
			{
				return "[945]Collect all script pages";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.NewYorkScriptRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.NYScriptRewardCoins * Resources.GoldUnit;
			}

			protected override void GiveReward()
			{
				The.Progress.NewYorkScriptRewardCollected = true;
				base.GiveReward();
			}

			public CollectibleScripts(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 50)
			{
				// Same unlock pattern as the other collectibles, keyed to building 4.
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Locked) {
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		class CollectibleTaxiCash : BasicCollectible
		{
			const int AppearsAfterKeyBuildingId = 11;
			const int BridgeKeyBuilding = 12;

			/// <summary>
			/// Invoked at the end of ShowCarAnimationTask, after the taxi animation and the
			/// follow-up map updates.
			/// </summary>
			public Action OnBridgeCrossed;

			/// <summary>
			/// True only when the bridge building is constructed and this quest is Done. A quest
			/// still in Reward status does not count.
			/// </summary>
			public bool BridgeCrossed =>
				IsKeyBuildingConstructed(BridgeKeyBuilding) && status == Status.Done;

			protected override string GetCharacterRootWidgetName()
			{
				return "LevelKB12-Producer";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "KB12-DollarFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Dollar";
			}

			protected override string GetInitialString()
			{
				return "[949]Help me pay for taxi!";
			}

			protected override string GetGoalString()
			{
				return "[946]Collect all money";
			}

			protected override bool IsRewardCollected()
			{
				return The.Progress.NewYorkTaxiCashRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.NYTaxiCashRewardGems * Resources.GreenGemUnit;
			}

			protected override void GiveReward()
			{
				The.Progress.NewYorkTaxiCashRewardCollected = true;
				base.GiveReward();
				// The taxi animation plays 3.5 seconds after the reward, and only if the bridge
				// already stands. Otherwise it plays from the building 12 handler once the bridge
				// is built.
				if (IsKeyBuildingConstructed(BridgeKeyBuilding)) {
					m.tasks.Add(Toolbox.Timer(3.5f, ShowCarAnimation));
				}
			}

			public CollectibleTaxiCash(Map owner)
				: base(owner, owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId), 120)
			{
				// Building 11 introduces the character while the quest is locked. Building 12
				// plays the taxi animation only when the quest is in Reward or Done.
				m.OnAfterKeyBuildingContructed += (int buildingId) => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Locked) {
						IntroduceCharacter();
						return true;
					}
					if (buildingId == BridgeKeyBuilding) {
						if (status == Status.Reward || status == Status.Done) {
							ShowCarAnimation();
							return true;
						}
					}
					return false;
				};
				m.CustomKeyBuildingClick += (int buildingId) => {
					return false;
				};
			}

			void ShowCarAnimation()
			{
				m.tasks.Add(ShowCarAnimationTask());
			}

			/// <summary>
			/// Flies to the taxi camera target while the Taxi animation starts, yields the node,
			/// then refreshes bullets and the passport goal for the bridge building before raising
			/// OnBridgeCrossed.
			/// </summary>
			IEnumerator<object> ShowCarAnimationTask()
			{
				var ani = map["LevelKB12-Taxi"];
				m.ZoomAndFlyTo(ani["CameraTarget"]);
				ani.RunAnimation("Taxi");
				yield return ani;
				m.ShowUncompleteBulletsIfNecessary();
				m.CreateKBOpenPassportGoalIfNeeded(BridgeKeyBuilding);
				OnBridgeCrossed.SafeInvoke();
			}
		}

		new public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				var config = CityTools.GetConfig(city);
				// Each call names the unlocking level and the offer root node id. The last two
				// arguments are not used by AddOfferAuto.
				AddOfferAuto(config, 8, "Level8-2Offer", 1 * Resources.GreenGemUnit, 50000 * Resources.ScienceUnit);
				AddOfferAuto(config, 22, "Level22-2Offer", 40000 * Resources.ScienceUnit, 50 * Resources.GoldUnit);
				AddOfferAuto(config, 33, "Level32-2Offer", 180000 * Resources.TechUnit, 100 * Resources.GoldUnit);
				AddOfferAuto(config, 55, "Level55-2Offer", 50000 * Resources.TechUnit, 50 * Resources.GoldUnit);
				AddOfferAuto(config, 69, "Level69-2Offer", 150000 * Resources.TechUnit, 150 * Resources.GoldUnit);
				AddOfferAuto(config, 74, "Level74-2Offer", 1 * Resources.GreenGemUnit, 10000 * Resources.ArtUnit);
				AddOfferAuto(config, 102, "Level102-2Offer", new Resources(2, 0, 100000, 0), 200 * Resources.GoldUnit);
				AddOfferAuto(config, 117, "Level117-2Offer", new Resources(1, 0, 0, 50000), new Resources(0, 100000, 0, 0, 50));
				AddOfferAuto(config, 135, "Level135-2Offer", new Resources(2, 0, 0, 150000), new Resources(0, 100000, 0, 0, 100));
				AddOfferAuto(config, 138, "Level138-2Offer", 4 * Resources.GreenGemUnit, 150 * Resources.GoldUnit);
			}

			/// <summary>
			/// The prize and the price both come from the city config for the given level through
			/// GetPrizeResources and GetRequiredResources before the offer is added.
			/// </summary>
			void AddOfferAuto(CityConfig config, int level, string rootId, Resources defGives, Resources defNeeds)
			{
				var gives = GetPrizeResources(config, level);
				var needs = GetRequiredResources(config, level);
				AddOffer(level, rootId, gives, needs);
			}

			public override void CreateEvents()
			{
				// The cast assumes the owning map is a NewYork instance. The present is set up
				// before the base events are created.
				var newYork = (NewYork)m;
				newYork.CreateNewYorkRoad14Present();
				base.CreateEvents();
				// TryFindNode can return null, so the Level69 offer node is reordered with
				// InsertBefore only when both nodes exist.
				var buiding6 = map.TryFindNode("Building_6Ani");
				var level69Offer = map.TryFindNode("Level69-2Offer");
				if (buiding6 != null && level69Offer != null) {
					buiding6.InsertBefore(level69Offer);
				}
			}

			public override List<Info> EnumerateEvents(GameProgress progress)
			{
				var result = base.EnumerateEvents(progress);
				// Appends the plane present as an event at level index 13, marked completed from
				// the same AcceptedMapOffers id that CreateNewYorkRoad14Present writes. Its hint
				// points at the BtnOpenBox under Level14-4Spot.
				result.Add(new Info {
					LevelIndex = 13,
					Completed = progress.AcceptedMapOffers.Contains("NewYorkLevel14Present"),
					HintArea = map.FindSafe("Level14-4Spot", "BtnOpenBox")
				});
				return result;
			}
		}
	}
}
