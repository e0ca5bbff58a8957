/*
 * Builds the New York city map by overriding the base map's music, greeting voice, arrival van
 * animation and arrival start point. It also registers ten collectible quests, each tied to a key
 * building id and a per-quest flag on The.Progress. The nested Events class adds ten level offers
 * and, in CreateEvents, sets up the level-14 present spot before the base events run. Its
 * PrepareEvents prepares the cut scene for that same spot. Collectibles hook into the map through
 * OnAfterKeyBuildingContructed and CustomBuiltKeyBuildingSetup handlers. Those handlers return
 * true only when the collectible took care of the building itself.
 */
using System;
using System.Collections.Generic;
using Yuzu.Json;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class NewYork : Match.ScreensAndDialogs.Map.Map
	{
		/// <summary>
		/// Puts the level-14 present spot in one of three states. If the id is already in
		/// AcceptedMapOffers, the spot shows "Done" and the cut scene is removed. If level 13 is
		/// completed, the box button is wired up and the spot waits to be opened. Otherwise the
		/// spot shows "Unwatched" and the cut scene is removed, so nothing can be opened yet.
		/// </summary>
		private void CreateNewYorkRoad14Present()
		{
			var root = map["Level14-Spot"];
			var ani = root["CutScene"];
			var id = "NewYorkLevel14Present";

			if (The.Progress.AcceptedMapOffers.Contains(id))
			{
				root.RunAnimation("Done");
				MapViewCullerHelper.AttachViewCuller(root, 150);
				ani.Unlink();
			} 
			else if (cityData.IsLevelCompleted(13, 2))
			{
				// Clicking removes the root's BtnOpenBox and plays "TakeBonus"; the reward is paid
				// from the AnimationStopped handler, so it comes after that animation ends.
				ani["BtnOpenBox"].Clicked = () =>
				{
					root["BtnOpenBox"].Unlink();
					ani.RunAnimation("TakeBonus");
					ani.AnimationStopped += () =>
					{
						// The payout depends on Add's result, so resources are dropped only when
						// the id is newly added, even if AnimationStopped fires more than once.
						if (The.Progress.AcceptedMapOffers.Add(id))
						{
							// The configured plane-present coins, in gold units, are passed as the
							// fallback for level 14's gift.
							var giftResources = GiftResourcesOrDefault(14, The.Config.NYPlanePresentCoins * Resources.GoldUnit);
							// A gold-only gift is dropped as coins numbering a tenth of the gold,
							// clamped to 1..30. For example, 50 gold gives 5 pieces, 5 gold gives
							// 0 clamped to 1, and 500 gold gives 50 clamped to 30. A mixed gift
							// uses the overload that takes the whole Resources value.
							if (giftResources.Total == giftResources.Gold)
							{
								var dropCount = (giftResources.Gold / 10).Clamp(1, 30);
								DropResources(ani["DropContainer"], giftResources.Gold, dropCount, FlyResourceType.Gold, true);
							}
							else
							{
								DropResources(ani["DropContainer"], giftResources, true);
							}
							RefreshPassportGoals();

							// After 3 seconds the spot switches to "Check" and gets the same view
							// culler as the already-accepted branch.
							Root.Tasks.Add(Task.Delay(3f, () =>
							{
								root.RunAnimation("Check");
								MapViewCullerHelper.AttachViewCuller(root, 150);
							}));
							
							// Both tracking calls report the gift with spot id "14" for this city.
							DataTracking.FireEventCollectSoft(giftResources.Art, giftResources.Tech, giftResources.Science,
								giftResources.GreenGem, "spot", city, "14");
							EconomyTracker.NewEvent("14", EconomyTracker.EconomyEventType.CollectSpot, giftResources, 
								city, The.Progress);
						}
					};
				};
				// Only when progressAdvancedBranch is 13 does the spot play the animated sequence,
				// ending on "Watch" when its callback runs. Otherwise it sits in "Waiting" with
				// the cut scene stopped.
				if (progressAdvancedBranch == 13)
				{
					root.RunAnimation("Unwatched");

					StartAnimatedSequence(ani, () =>
					{
						StopAnimatedSequence();
						root.RunAnimation("Watch");
					});
				}
				else
				{
					root.RunAnimation("Waiting");
					ani.RunAnimation("Stopped");
				}
			}
			else
			{
				root.RunAnimation("Unwatched");
				MapViewCullerHelper.AttachViewCuller(root, 150);
				ani.Unlink();
			}
		}

		protected override Lime.Sound PlayGreetings()
		{
			// Plays a random voice-over from the "NY/Welcome" folder and returns the sound to the
			// caller.
			return Toolbox.PlayRandomVOFromFolder("NY/Welcome");
		}

		public override void PlayCityMusic()
		{
			PlayMusicSafe("NY/NewYorkMap");
		}

		public override string ArrivalAnimationName => "VanAni";

		/// <summary>
		/// Only the start point is positioned and angled here; endPoint is left as received.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(2, 1);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		/// <summary>
		/// Instances are not stored here. Collectibles that react to later map events subscribe to
		/// the owner's delegates in their constructors.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CollectiblePlants(this);
			new CollectibleBooks(this);
			new CollectiblePaintings(this);
			new CollectibleGemPieces(this);
			new CollectibleScripts(this);
			new CollectibleLightbulbs(this);
			new CollectibleNecklace(this);
			new CollectibleRareCoins(this);
			new CollectibleTaxiCash(this);
			new CollectibleFrogs(this);
		}

		/// <summary>
		/// Plants quest with no prerequisite level, whose reward is linked to finishing key
		/// building 0.
		/// </summary>
		class CollectiblePlants : ExtendedCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			/// <summary>
			/// Static, so it is shared by every instance for the life of the process. Once the
			/// intro has run, later maps pass true to the base even when the city has no levels.
			/// </summary>
			static bool characterIntroduced;
			
			protected override bool IsRewardCollected()
			{
				return The.Progress.NewYorkPlantsRewardCollected;
			}
			
			/// <summary>
			/// If key building 0 is already built, the reward waits for
			/// PostConstructBuilding(true), which plays the building's Finish animation first.
			/// Otherwise the flag is set and the reward is given at once.
			/// </summary>
			protected override void GiveReward()
			{
				if (cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId))
				{
					m.Root.Tasks.Add(PostConstructBuilding(true));
				}
				else
				{
					The.Progress.NewYorkPlantsRewardCollected = true;
					base.GiveReward();
				}
			}

			/// <summary>
			/// The second base argument is true when the city has any level data or the character
			/// was already introduced in this process.
			/// </summary>
			public CollectiblePlants(Match.ScreensAndDialogs.Map.Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, baseLevel: 0, 
				metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectiblePlants)], itemsCount: 10)
			{
				if (status == Status.Introduce)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
				else if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}

				// When building 0 is finished and this quest is already Done, the finish animation
				// plays without a reward.
				m.OnAfterKeyBuildingContructed += (buildingId) =>
				{
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.Done)
					{
						m.Root.Tasks.Add(PostConstructBuilding(false));
						return true;
					}
					return false;
				}; 
				
				// While the reward is uncollected, a built building 0 shows "Unfinished" instead
				// of the default setup.
				m.CustomBuiltKeyBuildingSetup += (buildingId, anim) =>
				{
					if (buildingId == AppearsAfterKeyBuildingId && !IsRewardCollected())
					{
						anim.RunAnimation("Unfinished");
						return true;
					}
					return false;
				};
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.NYPlantsRewardGold * Resources.GoldUnit;
			}

			/// <summary>
			/// Flies the camera to the building's drop container, yielding each frame until the
			/// flight ends. It then yields the node so the task resumes when "Finish" stops. Only
			/// after that does it set the flag, optionally give the reward, and refresh bullets and
			/// the passport goal for building 0.
			/// </summary>
			IEnumerator<object> PostConstructBuilding(bool giveReward)
			{
				var anim = map["Building_1Ani"];
				m.ZoomAndFlyTo(anim["DropContainer"]);
				while (m.IsCameraFlyingToViewTarget)
				{
					yield return 0;
				}

				anim.RunAnimation("Finish");
				yield return anim;
				The.Progress.NewYorkPlantsRewardCollected = true;
				if (giveReward)
				{
					base.GiveReward();
				}
				m.ShowUncompleteBulletsIfNecessary();
				m.CreateKBOpenPassportGoalIfNeeded(AppearsAfterKeyBuildingId);
			}

			/// <summary>
			/// Checks once per second until the map is the top dialog and the camera has no target
			/// widget. The introduction is skipped if the map started closing meanwhile.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1.0f;
				} while (!(m.IsTopDialog() && m.Camera.CameraTargetWidget == null));
				
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Same shape as the AfterBuildingCollectible classes below. The Progress flag is set
		/// before base.GiveReward, so IsRewardCollected already reads true during and after the
		/// payout.
		/// </summary>
		class CollectibleBooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			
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

			public CollectibleBooks(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleBooks)], itemsCount: 10)
			{
				// The blender is attached only in the Reward state and only if a "Char" widget
				// exists; a missing widget is silently skipped.
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class CollectiblePaintings : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			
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

			public CollectiblePaintings(Match.ScreensAndDialogs.Map.Map owner) : base(owner,
				AppearsAfterKeyBuildingId, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectiblePaintings)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class CollectibleGemPieces : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			
			protected override bool IsRewardCollected()
			{
				return The.Progress.NewYorkGreenGemRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				// A fixed single green gem, not read from config.
				return 1 * Resources.GreenGemUnit;
			}

			protected override void GiveReward()
			{
				The.Progress.NewYorkGreenGemRewardCollected = true;
				base.GiveReward();
			}

			public CollectibleGemPieces(Match.ScreensAndDialogs.Map.Map owner) : base(owner,
				AppearsAfterKeyBuildingId, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleGemPieces)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class CollectibleScripts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			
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

			public CollectibleScripts(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleScripts)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class CollectibleLightbulbs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			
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

			public CollectibleLightbulbs(Match.ScreensAndDialogs.Map.Map owner) : base(owner,
				AppearsAfterKeyBuildingId, metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleLightbulbs)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class CollectibleNecklace : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			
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

			public CollectibleNecklace(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleNecklace)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class CollectibleRareCoins : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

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

			public CollectibleRareCoins(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleRareCoins)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		/// <summary>
		/// Appears after key building 11; its car animation also depends on bridge building 12.
		/// </summary>
		class CollectibleTaxiCash : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 11;
			const int BridgeKeyBuilding = 12;
			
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

				// second display because reward in ok dialog (delayed)
				if (IsKeyBuildingConstructed(BridgeKeyBuilding))
				{
					// The car animation is delayed 3.5 seconds only when the bridge already
					// exists. Otherwise it plays later from the building handler below.
					m.Root.Tasks.Add(Task.Delay(3.5f, ShowCarAnimation));
				}
			}

			public CollectibleTaxiCash(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleTaxiCash)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}

				// When bridge 12 is built and the quest is in Reward or Done, the car animation
				// plays and the event is reported as handled.
				m.OnAfterKeyBuildingContructed += buildingId =>
				{
					if (buildingId == BridgeKeyBuilding)
					{
						if (status == Status.Reward || status == Status.Done)
						{
							ShowCarAnimation();
							return true;
						}
					}
					return false;
				};
			}

			private void ShowCarAnimation()
			{
				m.Root.Tasks.Add(ShowCarAnimationTask);
			}

			/// <summary>
			/// Starts the camera flight and the "Taxi" animation together, then waits for the
			/// animation before refreshing bullets and the passport goal for building 12.
			/// </summary>
			IEnumerator<object> ShowCarAnimationTask()
			{
				var bridge = map["LevelKB12-Taxi"];
				m.ZoomAndFlyTo(bridge["CameraTarget"]);					 
				bridge.RunAnimation("Taxi");
				yield return bridge;					
				m.ShowUncompleteBulletsIfNecessary();
				m.CreateKBOpenPassportGoalIfNeeded(BridgeKeyBuilding);
			}
		}

		class CollectibleFrogs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 12;
			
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

			public CollectibleFrogs(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId,
				metadata: Map.GetCollectibleMetadataConfigs(owner.City)[nameof(CollectibleFrogs)], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var character))
				{
					Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		/// <summary>
		/// Adds level offers whose rewards and costs can come from the city config, and places the
		/// level-14 present.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				var config = CityTools.GetConfig(City);

				AddOfferAuto(config, 8, "Level8-Offer", 1 * Resources.GreenGemUnit, 50000 * Resources.ScienceUnit);
				AddOfferAuto(config, 22, "Level22-Offer", 40000 * Resources.ScienceUnit, 50 * Resources.GoldUnit);
				AddOfferAuto(config, 33, "Level33-Offer", 180000 * Resources.TechUnit, 100 * Resources.GoldUnit);
				AddOfferAuto(config, 55, "Level55-Offer", 50000 * Resources.TechUnit, 50 * Resources.GoldUnit);
				AddOfferAuto(config, 69, "Level69-Offer", 150000 * Resources.TechUnit, 150 * Resources.GoldUnit);
				AddOfferAuto(config, 74, "Level74-Offer", 1 * Resources.GreenGemUnit, 10000 * Resources.ArtUnit);
				AddOfferAuto(config, 102, "Level102-Offer", new Resources(2, 0, 100000, 0), 200 * Resources.GoldUnit);
				AddOfferAuto(config, 117, "Level117-Offer", new Resources(1, 0, 0, 50000),
					new Resources(0, 100000, 0, 0, 50));
				AddOfferAuto(config, 135, "Level135-Offer", new Resources(2, 0, 0, 150000),
					new Resources(0, 100000, 0, 0, 100));
				AddOfferAuto(config, 138, "Level138-Offer", 4 * Resources.GreenGemUnit, 150 * Resources.GoldUnit);
			}

			/// <summary>
			/// Prize and cost are looked up in the config for this level, with the given values as
			/// defaults. For example, level 8 defaults to giving 1 green gem for 50000 science.
			/// </summary>
			void AddOfferAuto(CityConfig config, int level, string rootId, Resources defGives, Resources defNeeds)
			{
				AddOffer(level, rootId, GetPrizeResources(config, level, defGives), GetRequiredResources(config, level, defNeeds));
			}
			
			/// <summary>
			/// The present is created before base.CreateEvents. Afterwards Building_6Ani is
			/// reordered against Level69-Offer, but only when both nodes are found.
			/// </summary>
			public override void CreateEvents()
			{
				((NewYork) m).CreateNewYorkRoad14Present();
				base.CreateEvents();
				var animNode = map.TryFindNode("Building_6Ani");
				var level69 = map.TryFindNode("Level69-Offer");
				if (animNode != null && level69 != null)
				{
					animNode.InsertBefore(level69);
				}
			}
			
			public override void PrepareEvents()
			{
				// Prepares the level-14 cut scene after the base preparation, passing
				// Resources.Zero.
				base.PrepareEvents();
				((NewYork) m).PrepareCutSceneAnimations(14, "Level14-Spot", "Level14-Spot/CutScene", Resources.Zero);
			}
		}
	}
}
