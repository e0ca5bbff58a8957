/*
 * Runs the map's resource buildings, its resource lookups and the secret-area reveal.
 * InitResourceBuilding binds each building's buttons by type, and farms get a cloned fill bar from
 * AddResourceBar. That bar's per-frame handler reads the building's last collection time to drive
 * the bar animation, a shared collect goal and a badge. Collecting resets that time, upgrading
 * raises the level that indexes every per-level table, and demolishing sets the type to None and
 * rebuilds the plate. OnCardActivated chains follow-up tasks, and IntroduceSecretAreaTask starts
 * RevealSecretBranchBullets from an animation marker.
 */
namespace Match.ScreensAndDialogs.Map
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Components;
	using Lime;
	using static ScreensAndDialogs.TournamentDialog;
	using SocialManager;
	using static Toolbox;
	using Toolbox = Match.Toolbox;
	using TravelMatch.Types.Sam;
	using Yuzu;
	using City = Match.City;
	using Vector2 = Lime.Vector2;
	using BuildYourIsland;
    using OfferConfig = Offers.OfferConfig;
	using Match.Bullets;

	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, Match.BuildYourIsland.TicketMania.IIslandBadgeHandler
	{
		/// <summary>
		/// Each type test is a separate if, so a building matches at most one branch, while the
		/// Sydney achievement below is reported for building 0 whatever its type.
		/// </summary>
		void InitResourceBuilding(int id, ResourceBuildingType type, Widget building, Widget plate, int level)
		{
			if (Toolbox.IsResourceFarm(type))
				AddResourceBar(id, building, plate, level);

			if (type == ResourceBuildingType.Casino)
				building["BtnCasino"].DraggableClicked(ShowCasinoDialog);
			
			if (type == ResourceBuildingType.GreenGemFactory)
				building["BtnGemFactory"].DraggableClicked(() =>
				{
					// The exchange dialog opens only when the exchange building is built or the
					// ability is purchased; otherwise a helper message dialog replaces it.
					if (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange"))
						OnBtnExchangeClick(shopController => shopController.RequestScrollToResources(ResourceType.Gems, true),
							"green_gem_factory");
					else
					{
						var msg = "[640]Green Gem Drill can't work without the Trade Center. Build one at Sydney.".Localize();
						ChildDialog = new MapHelperMessage(msg);
					}
				});

			if (type == ResourceBuildingType.ResourceExchange)
			{
				building["BtnExchangeBuilding"].DraggableClicked(() => { OnBtnExchangeClick("resource_exchange"); });
				// This achievement is reported each time an exchange building is initialized, not
				// when its button is clicked.
				Achievements.ReportAchievement("worldsagaF2P10_broker", 100);
			}
			if (type == ResourceBuildingType.MemoryGame)
				building["BtnMemoryGame"].DraggableClicked(OpenMemoryGameDialog);

			if (type == ResourceBuildingType.UnderMaintenance)
				building["BtnUnderMaintenance"].DraggableClicked(() =>
				{
					var tutorialInfo = new TutorialInfo
					{
						Text = "[17803]We’ve got a new way to play in the works, and you’ll have an all-access pass to the fun! Stay tuned for more details.",
						ForcePlacement = TutorialPlacement.Bottom,
						CloseMode = TutorialCloseMode.TapAnywhere,
						Accent = TutorialAccent.None,
						SamAnimation = TravelMatch.Types.Sam.SamAnimation.Normal,
						CalcTargetPoint = () => building.CalcPositionInSpaceOf(The.World)
					};
					ShowTutorialScene(tutorialInfo);
				});
			if (city == City.Sydney && id == 0)
			{
				Achievements.ReportAchievement("worldsagaF2P10_resourcemagnate", 100);
			}
		}

		void OpenMemoryGameDialog()
		{
			// Music is stopped and positional sounds muted while the mini-game is open; the close
			// callback restores sounds and refreshes money only if the map is neither closed nor
			// closing.
			var lastMusic = The.SoundManager.StopMusic();
			TogglePositionalSounds(false);
			ChildDialog = new MemoryGameDialog(city, lastMusic, () =>
			{
				if (IsClosed || closing)
					return;
				TogglePositionalSounds(true);
				RefreshMoneyAndResources();
			});
			ChildDialog.OnAfterShow += () =>
			{
				// Cascade-event scores are applied silently once the mini-game dialog has finished
				// showing.
				The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
			};
		}

		private ResourceBuilding ResBuilding(int id)
		{
			return cityData.ResourceBuildings[id];
		}

		/// <summary>
		/// Builds one fill bar per farm; its closures capture id, the bar, the building and the
		/// plate, and they share the local flags and collectGoal.
		/// </summary>
		void AddResourceBar(int id, Widget building, Widget plate, int level)
		{
			// The bar is inserted just before the building in the same parent node list, so both
			// share one coordinate space.
			var bar = cityStuff["ResourceBar"].DeepCloneFast<Widget>();
			bar.Position = building.Position;
			if (city == City.Johannesburg)
				bar.Scale /= 1.6f;
			var idx = building.Parent.Nodes.IndexOf(building);
			building.Parent.Nodes.Insert(idx, bar);
			var atMaxAnimation = false;
			var indicatorVisible = false;
			// A cap is shown for each level not yet reached: level 0 shows both, level 1 only cap
			// 2, level 2 none; the update handler plays Remove once the level rises.
			var cap1Visible = (ResBuilding(id).Level < 1);
			var cap2Visible = (ResBuilding(id).Level < 2);
			bar["BarCap1Group"].RunAnimation(cap1Visible ? "On" : "Off");
			bar["BarCap2Group"].RunAnimation(cap2Visible ? "On" : "Off");
			Goal collectGoal = null;
			// Marker times Min01..Min03 and Max01..Max03 give each level its own bar range;
			// res.Level indexes these arrays, so it must stay within 0..2, which the upgrade
			// handler enforces.
			double[] minTimes = new double[3];
			double[] maxTimes = new double[3];
			for (int i = 0; i < 3; i++)
			{
				minTimes[i] = bar.DefaultAnimation.Markers.Find($"Min0{i + 1}").Time;
				maxTimes[i] = bar.DefaultAnimation.Markers.Find($"Max0{i + 1}").Time;
			}

			ResourceBuildingType type = ResBuilding(id).Type;		
			if (type == ResourceBuildingType.Science)
				bar["Ico"].RunAnimation("Science");
			else if (type == ResourceBuildingType.Industrial)
				bar["Ico"].RunAnimation("Tech");
			else if (type == ResourceBuildingType.Art)
				bar["Ico"].RunAnimation("Art");

			Root.Tasks.Add(Toolbox.FadeIn(bar, 0.2f)).Advance(0f);
			bar.Updating += delta =>
			{
				// Skips frames while closing, and after the building list has shrunk below this
				// id.
				if (closing || id >= cityData.ResourceBuildings.Count)
					return;
				var cfg = cityConfig.ResourceBuildings[id];
				var res = ResBuilding(id);
				var elapsedTime = (TimeServer.GetTime() - res.LastResourcesCollectedTime).TotalSeconds;
				// A stored collection time later than the server time is treated as zero elapsed.
				if (elapsedTime < 0)
					elapsedTime = 0;
				var minTime = minTimes[res.Level];
				var maxTime = maxTimes[res.Level];
				// The bar moves linearly from the level's min to max marker over FillTime: with
				// min 1, max 3, FillTime 100 and 50 s elapsed, time is 1 + 50*2/100 = 2; at 200 s
				// it clamps to 3.
				bar.DefaultAnimation.Time = Lime.NumericExtensions.Clamp(
					minTime + elapsedTime * (maxTime - minTime) / cfg.FillTime, minTime, maxTime);
				
				var needCollectFull = (elapsedTime >= cfg.FillTime);
				// The take badge appears after 0.5% of FillTime: FillTime 3600 gives 18 s.
				var needShowTakeBadge = (elapsedTime >= (cfg.FillTime * 5 / 1000f));
				// The flags make each animation run only on a state change, not on every frame.
				if (needCollectFull && !atMaxAnimation)
				{
					bar["MaxReachedFX"].RunAnimation("Start");
					atMaxAnimation = true;
				}
				else if (!needCollectFull && atMaxAnimation)
				{
					bar["MaxReachedFX"].RunAnimation("Stop");
					atMaxAnimation = false;
				}
				
				// Each full bar owns one goal; numCollectGoals counts them across all bars, so the
				// goal list keeps flashing while any is full and stops when the last is removed
				// after collection.
				if (needCollectFull && (collectGoal == null))
				{
					// Shown level is RoadLevel when positive, else the passed level plus 5: level
					// 10 shows 15.
					int lvl = (cfg.RoadLevel > 0) ? cfg.RoadLevel : (level + 5);
					collectGoal = goals.CreateGoal(Goal.Priorities.Default, "ReapRes");

					if (type == ResourceBuildingType.Science)
						collectGoal.Slot["ResIco"].RunAnimation("Science");
					else if (type == ResourceBuildingType.Industrial)
						collectGoal.Slot["ResIco"].RunAnimation("Tech");
					else if (type == ResourceBuildingType.Art)
						collectGoal.Slot["ResIco"].RunAnimation("Art");

					collectGoal.Text = "[365]Collect resources from Resource Building at level {0}".Localize(lvl);
					collectGoal.Clicked = () =>
					{
						ZoomAndFlyToFromGoal(building, false, false, false, true);
					};
					numCollectGoals++;
					goals.PermanentFlashing = numCollectGoals > 0;
				}
				else if (!needCollectFull && (collectGoal != null))
				{
					goals.RemoveGoal(collectGoal);
					collectGoal = null;
					numCollectGoals--;
					goals.PermanentFlashing = numCollectGoals > 0;
				}
				
				if (needShowTakeBadge && !indicatorVisible)
				{
					building["ResIndicator"].RunAnimation("Show");
					indicatorVisible = true;
				}
				else if (!needShowTakeBadge && indicatorVisible)
				{
					building["ResIndicator"].RunAnimation("Hide");
					indicatorVisible = false;
				}
				if (cap1Visible && res.Level >= 1)
				{
					bar["BarCap1Group"].RunAnimation("Remove");
					cap1Visible = false;
				}

				if (cap2Visible && res.Level >= 2)
				{
					bar["BarCap2Group"].RunAnimation("Remove");
					cap2Visible = false;
				}
			};

			// Shared by the bar and the building button; it also reveals upgrade (below level 2)
			// and destroy (with the demolition ability) controls.
			Action collectHandler = () =>
			{
				var cfg = cityConfig.ResourceBuildings[id];
				var res = ResBuilding(id);
				if (res.Level < 2)
					bar["BtnUpgradeGroup"].RunAnimation("Show");
				if (The.Progress.IsPurchased("AbilityDemolitionBall"))
					bar["BtnDestroyGroup"].RunAnimation("Show");
				var time = TimeServer.GetTime();
				var interval = (time - res.LastResourcesCollectedTime).TotalSeconds;
				if (interval < 0)
					interval = 0;
				
				int collectedResources;
				// The amount grows with elapsed time up to the level's capacity: capacity 100,
				// FillTime 3600 and 900 s give 25; 3600 s or more give 100.
				if (interval >= cfg.FillTime)
					collectedResources = cfg.Capacity[res.Level];
				else
					collectedResources = (int)(interval * ((double)cfg.Capacity[res.Level] / (double)cfg.FillTime));
				// A fraction below one truncates to 0; the collection time is then left unchanged,
				// so the elapsed time keeps accumulating instead of being discarded.
				if (collectedResources > 0)
				{
					bar["AddScore"]["ScoreText"].Text = "+" + collectedResources.Localize("N0");
					bar["AddScore"].RunAnimation("Start");
					res.LastResourcesCollectedTime = time;
					
					// Drop count is one per unit below 4, else 3 plus a 0..20 share of capacity:
					// 50 of 100 gives 3 + 10 = 13 drops.
					int count = (collectedResources < 4) ? collectedResources : (3 + collectedResources * 20 / cfg.Capacity[res.Level]);
					DropResources(
						bar["DropsContainer"],
						collectedResources,
						count,
						ResBuildingTypeToFlyResType(res.Type),
						true
					);

					var plate = $"resource_mart_{cfg.RoadLevel}";
					if(res.Type == ResourceBuildingType.Art)
					{
						// The amount goes in the argument slot for its type: Art first, Industrial
						// second, Science third.
						DataTracking.FireEventCollectSoft(collectedResources, 0, 0, 0, plate, this.city);
					}
					else if (res.Type == ResourceBuildingType.Industrial)
					{
						DataTracking.FireEventCollectSoft(0, collectedResources, 0, 0, plate, this.city);
					}
					else if (res.Type == ResourceBuildingType.Science)
					{
						DataTracking.FireEventCollectSoft(0, 0, collectedResources, 0, plate, this.city);
					}
			
					// The event is keyed by a level range built from cfg.Levels: 20 gives "21-30".
					EconomyTracker.NewEvent($"{cfg.Levels + 1}-{cfg.Levels + 10}",
						EconomyTracker.EconomyEventType.CollectResourceBuilding,
						new Resources
						{
							Art = res.Type == ResourceBuildingType.Art ? collectedResources : 0,
							Tech = res.Type == ResourceBuildingType.Industrial ? collectedResources : 0,
							Science = res.Type == ResourceBuildingType.Science ? collectedResources : 0
						}, city, The.Progress);
				}
			};
			bar["BtnCollect"].DraggableClicked(collectHandler);
			building["BtnCollect"].Clicked = collectHandler;
			// Does nothing at level 2; otherwise the dialog shows current and next capacity, and
			// its confirm callback pays the cost for the current level, raises the level, saves
			// and refreshes money, passport and goals.
			bar["BtnUpgrade"].Clicked = () =>
			{
				bar["BtnUpgradeGroup"].RunAnimation("Hide");
				var cfg = cityConfig.ResourceBuildings[id];
				var res = ResBuilding(id);
				if (res.Level >= 2)
					return;

				var cost = cfg.UpgradeCost[res.Level];
				
				ChildDialog = new ResUpgradeDialog(city, cfg.Capacity[res.Level], cfg.Capacity[res.Level + 1], cost, res.Type, () =>
				{
					The.Progress.Gold -= cost;
					res.Level++;
					SaveViewPosAndApplicationData(true);
					RefreshPassportGoals();
					RefreshMoneyAndResources(false, RefreshFlags.All);
					// The building animation matches the new level, Up01 for 1 and Up02 for 2.
					if(res.Level == 1)
						building.RunAnimation("Up01");
					else if(res.Level == 2)
						building.RunAnimation("Up02");

					DataTracking.FireEventSpendGold(cost, "upgrade_res", this.city);
					
					EconomyTracker.NewEvent($"{cfg.Levels + 1}-{cfg.Levels + 10}",
						EconomyTracker.EconomyEventType.UpgradeResourceBuilding,
						new Resources {Gold = -cost}, city, The.Progress);
					
					passportComponent.RefreshPassportIcon();
					passportComponent.RefreshRewardsCount();
					RefreshPassportGoals();
				});
			};
			// Demolition first stores type None and saves, then clears the bar handlers so nothing
			// can fire while the bar fades out.
			bar["BtnDestroy"].Clicked = () =>
			{
				cityData.ResourceBuildings[id].Type = ResourceBuildingType.None;
				SaveViewPosAndApplicationData(true);
				bar["BtnDestroyGroup"].RunAnimation("Hide");
				bar["BtnUpgradeGroup"].RunAnimation("Hide");
				bar["BtnCollect"].Clicked = null;
				bar["BtnUpgrade"].Clicked = null;
				bar["BtnDestroy"].Clicked = null;
				Root.Tasks.Add(Toolbox.FadeOutAndKill(bar, 0.3f));
				// The building fades and the plate is set up again only when the demolition
				// animation signals the building should disappear.
				Root.Tasks.Add(AnimateResourceBuildingDestroy(plate, () =>
				{
					Root.Tasks.Add(Toolbox.FadeOutAndKill(building, 0.3f));
					SetupResourceBuilding(id, plate);
				}));
			};
		}

		/// <summary>
		/// Plays a cloned demolition effect at the plate; the callback runs once the HideBuilding
		/// marker is passed or the animation stops, and the clone is unlinked after it is yielded
		/// to the task.
		/// </summary>
		IEnumerator<object> AnimateResourceBuildingDestroy(Widget plate, Action onBuildingRemove)
		{
			var anim = cityStuff["DemolishedAni"].DeepCloneFast<Widget>();
			map["KeyBuildingBuildButtonContainer"].AddNode(anim);
			anim.Position = plate.Position;
			anim.RunAnimation("Start");
			while (!anim.HasAnimationPassedMarkerOrStopped("HideBuilding"))
				yield return 0;
			onBuildingRemove.SafeInvoke();
			yield return anim;
			anim.Unlink();
		}

		/// <summary>
		/// Uses the spot offer's required resources for this level, falling back to the default
		/// when there is no offer or its total is zero or less.
		/// </summary>
		protected Resources RequiresResources(int level, Resources defResources)
		{
			OfferConfig offerConfig = cityConfig.SpotByLevel(level);
			if (offerConfig == null || offerConfig.RequiredResources.Total <= 0)
				return defResources;
			return offerConfig.RequiredResources;
		}

		/// <summary>
		/// Same fallback rule, applied to the resources the offer gives.
		/// </summary>
		protected Resources GiftResourcesOrDefault(int level, Resources defResources)
		{
			OfferConfig offerConfig = cityConfig.SpotByLevel(level);
			if (offerConfig == null || offerConfig.OfferedResources.Total <= 0)
				return defResources;
			return offerConfig.OfferedResources;
		}

		/// <summary>
		/// Same fallback rule for the collectible's reward at this level.
		/// </summary>
		protected Resources CollectibleResourcesOrDefault(int level, Resources defResources)
		{
			var cfg = cityConfig.CollectibleByLevel(level);
			if (cfg == null || cfg.Reward.Total <= 0)
				return defResources;
			return cfg.Reward;
		}

		/// <summary>
		/// Gold and gems go to global progress, while tech, science and art go to the current
		/// city's data; save can be off so several changes are written once.
		/// </summary>
		void ApplyResources(Resources resources, bool save = true)
		{
			The.Progress.Gold += resources.Gold;
			The.Progress.GemsResources += resources.GreenGem;
			cityData.TechResources += resources.Tech;
			cityData.ScienceResources += resources.Science;
			cityData.ArtResources += resources.Art;
			if (save)
				The.ApplicationData.Save();
		}

		IEnumerator<object> CreateSecondaryLevelsTask(HashSet<Widget> culledWidgets)
		{
			// Secondary level data is padded up to the config count but never trimmed, so index i
			// is valid for each extra level set up below.
			int count = cityConfig.ExtraLevels.Count;
			while (cityData.SecondaryLevels.Count < count)
				cityData.SecondaryLevels.Add(new SecondaryLevel());

			for (int i = 0; i < count; i++)
			{
				yield return SetupSecondaryLevelTask(i, culledWidgets);
				// One extra frame is yielded after every fifth level so the setup spreads across
				// frames.
				if ((i + 1) % 5 == 0)
					yield return null;
			}

			separateCharactersLoaders = null;
		}
		
		/// <summary>
		/// Returns null when no unfinished bullet exists up to this level; otherwise returns a
		/// toggle that hides an open tutorial or shows a hint pointing at the unfinished bullets.
		/// </summary>
		protected Action CreateUnreachedThingClickHandler(int level, Widget finalWidget, Action onComplete = null, string message = null)
		{
			var highlightButtons = new List<Widget>();
			int currentLevelIndex = -1;
			int finalWidgetIdx = -1;
			for (int i = 0; i <= level; ++i)
			{
				if (!cityData.IsLevelCompleted(i) &&
				    i < BulletsController.Bullets.Count)
				{
					highlightButtons.Add(BulletsController.Bullets[i].Button);
					// currentLevelIndex is a position in highlightButtons, not a level number; the
					// last current match wins.
					if (cityData.IsLevelCurrent(i, -1))
						currentLevelIndex = highlightButtons.Count - 1;
				}
			}

			// Unfinished branch bullets of this level are appended after the main ones.
			if (branches.TryGetValue(level, out int branchLength))
			{
				for (int i = 0; i < branchLength; ++i)
				{
					if (!cityData.IsLevelCompleted(level, i) && allBranchBullets.TryGetValue(level, out var list) && 
					    i < list.Count)
					{
						highlightButtons.Add(list[i]);
					}
				}
			}
			
			if (highlightButtons.Count > 0)
			{
				finalWidgetIdx = highlightButtons.IndexOf(finalWidget);
				// If finalWidget is not among the highlights, the last highlighted button gets the
				// attention animation.
				if (finalWidgetIdx < 0)
					finalWidgetIdx = highlightButtons.Count - 1;
				Action onHintClick = () =>
				{
					TooltipDialog.CloseTooltip();
					HideTutorialScene();
					// A current level gets focus alone; otherwise the target spins for attention
					// and every other highlight just rotates.
					if (currentLevelIndex != -1)
					{
						StartAnimatedSequence(highlightButtons[currentLevelIndex], onComplete,
							BulletsController.Bullets[level].IsOneStar ? "WhySoYellow" : "MakeShine");
					}
					else
					{
						StartAnimatedSequence(highlightButtons[finalWidgetIdx], onComplete, "PizzazAttention");
						foreach (var btn in highlightButtons)
						{
							if (btn == highlightButtons[finalWidgetIdx])
								continue;
							StartAnimatedSequence(btn, null, "JustRotate");
						}
					}
				};
				if (message == null)
				{
					message = "[17788]Achieve a matching number of libration points on all visible tied tasks to get to the next level of adventure.";
					// The default message changes when the previous level is not completed.
					if (!cityData.IsLevelCompleted(level - 1))
					{
						message = "[17789]Complete all tasks knitted to the level above to get to the next level of adventure.";
					}
				}

				TutorialInfo tt = new TutorialInfo
				{
					Text = message,
					SamAnimation = SamAnimation.Normal,
					CalcTargetPoint = () => highlightButtons[highlightButtons.Count - 1].CalcPositionInSpaceOf(The.World),
					CloseMode = TutorialCloseMode.TapAnywhere,
					Accent = TutorialAccent.Circle,
					UpdateHighlightEveryFrame = true,
					AccentAreaHitCallback = _ => onHintClick()
				};
				return () =>
				{
					if (TutorialScene.Instance != null)
					{
						HideTutorialScene();
						return;
					}
					var tts = ShowTutorialScene(tt);
					var bullets = tts.Scene["Bullets"];
					if (currentLevelIndex != -1)
					{
						var bulletGroup = highlightButtons[currentLevelIndex]["BulletGroup"];
						// A lone current bullet starts rotating through DoAfterAnimationIsDone on
						// its group's Updated event; otherwise all highlighted groups rotate
						// together.
						bulletGroup.Updated += DoAfterAnimationIsDone(() => { bullets.Tasks.Add(RunBulletRotateEffect(new List<Node> {bulletGroup}, tts)); });
					}
					else
					{
						var bulletGroupsToAnimate = highlightButtons.Select(b => b["BulletGroup"]).ToList<Node>();
						bullets.Tasks.Add(RunBulletRotateEffect(bulletGroupsToAnimate, tts));
					}
				};
			}
			return null;
		}

		/// <summary>
		/// Waits for the camera flight to end, then cycles while this tutorial scene stays the
		/// active instance: each group spins, 0.2 s apart, then pauses 1.5 s.
		/// </summary>
		IEnumerator<object> RunBulletRotateEffect(List<Node> bulletGroupsToAnimate, TutorialScene activeTutorialDialog)
		{
			while (IsCameraFlyingToViewTarget)
				yield return 0;
			while (TutorialScene.Instance == activeTutorialDialog)
			{
				foreach (var bulletGroup in bulletGroupsToAnimate)
				{
					// A group at frame 0 or already spinning gets AttentionSpin, otherwise
					// JustRotate.
					var needAttention = bulletGroup.DefaultAnimation.Frame == 0 ||
					                    bulletGroup.CurrentAnimation == "AttentionSpin";
					bulletGroup.TryRunAnimation(needAttention ? "AttentionSpin" : "JustRotate");
					Root.Tasks.Add(Toolbox.ScaleInOut(bulletGroup.Parent as Widget, 0.6f, 1.3f));
					yield return 0.2f;
				}
				yield return 1.5f;
			}
		}

		IEnumerator<object> DeleteConfiguredDropContainerTask(Widget container)
		{
			// The container is disposed only after resource drops stop, so drops still in flight
			// keep their parent.
			yield return Task.WaitWhile(() => resDropping);
			container.UnlinkAndDispose();
		}

		protected virtual void OnCardActivated(int id, int level, bool isFree)
		{
			IEnumerator<object> task;
			// For a free card in Sydney, cards 0 and 1 each check a config behavior value and a
			// completed level before offering a key building, and only when Sydney's resources
			// cover its cost with no lack.
			if (isFree && city == City.Sydney)
			{
				var mainCfg = CityTools.GetConfig(City.Sydney);
				var mainData = City.Sydney.Data(The.Progress);
				if (id == 0 && The.Config.SydneyHHBehavior == 1 && mainData.IsLevelCompleted(29))
				{
					var kbCfg = mainCfg.KeyBuildings[3];
					if (!Resources.CalcLack(mainData.Resources, kbCfg.Cost).Any())
						Root.Tasks.Add(ShowKBAfterFreeCardActivation(3));
				}
				else if (id == 1 && The.Config.SydneyHHBehavior == 2 && mainData.IsLevelCompleted(59))
				{
					var kbCfg = mainCfg.KeyBuildings[6];
					if (!Resources.CalcLack(mainData.Resources, kbCfg.Cost).Any())
						Root.Tasks.Add(ShowKBAfterFreeCardActivation(6));
				}
			}
			
			// An empty starter task lets each optional follow-up be appended with ContinueWith in
			// order.
			task = Task.Delay(0, () => { });
			if (KBUpgrades != null)
				task = task.ContinueWith(AfterCardActivatedTask(id, level));
			if (city.IsContainsSecretBranch() && IsSecretBranchUnlocked())
				task = task.ContinueWith(IntroduceSecretAreaTask());
			Root.Tasks.Add(task);
		}

		IEnumerator<object> IntroduceSecretAreaTask()
		{
			Widget secretArea = map["SecretArea"];
			// The locking frame holds for the whole cutscene, which first waits until popups are
			// allowed, the camera is idle, no drops are running and the progress bar is not
			// animating.
			using (new LockingFrame(Root, "IntroduceSecretAreaTask"))
			{
				while (!CanShowPopups() || IsCameraFlyingToViewTarget || resDropping || secretAreaProgressBarAnimated)
					yield return null;
				Widget secretAreaSearchProgress = Root["SecretAreaSearchBtnGroup"];
				// The max scale is captured now and passed to the bullet reveal started by the
				// marker.
				var mapScale = MapScaleMax;

				this.Camera.BounceCameraOnEdges = false;
				introdusingSecretArea = true;
				this.Camera.LockDragging();
				yield return 0.3f;
				while (secretAreaSearchProgress["Progress"].DefaultAnimation.IsRunning)
					yield return null;
				yield return 0.5f;
				
				secretAreaSearchProgress.RunAnimation("Hide");
				Root.RunAnimation("Cutscene");
				var markerCutscene = secretArea.DefaultAnimation.Markers["StartUncover"];
				// The bullet reveal starts when the secret area's animation passes StartUncover.
				markerCutscene.CustomAction += () =>
				{
					Root.Tasks.Add(RevealSecretBranchBullets(mapScale));
				};
				this.Camera.ScaleSpeedMultiplier = 2;
				var secretAreaCenterPos = secretArea["Camera"].CalcCenterInSpaceOf(map["Map"]);
				ZoomAndFlyTo(secretAreaCenterPos, MapScaleMax);
				const float eps = 0.001f;
				// Zooming runs at double scale speed until the view scale is within 0.001 of the
				// maximum, since a float scale may never hit it exactly.
				while (IsCameraFlyingToViewTarget || MapScaleMax - Camera.ViewScale > eps)
					yield return null;
				this.Camera.ScaleSpeedMultiplier = 1;
				var busy = true;
				StartAnimatedSequence(secretArea, () => busy = false, "Show");
				yield return Task.WaitWhile(() => busy);
				this.Camera.CameraTargetWidget = null;
				StopAnimatedSequence();
			}

			Widget chest = secretArea["Reward"]["CameraTarget"];
			var tutorInfo = new TutorialInfo
			{
				Text = "[19226]Complete secret levels to get reward!",
				SamAnimation = SamAnimation.Normal,
				CalcTargetPoint = () => chest.CalcPositionInSpaceOf(The.World),
				CloseMode = TutorialCloseMode.TapAnywhere,
				Accent = TutorialAccent.Circle,
				UpdateHighlightEveryFrame = true
			};
			var scene = ShowTutorialScene(tutorInfo, city);
			// While the tutorial is open, the camera flies back whenever the chest leaves the
			// view; dragging and bouncing are restored only after it closes.
			while (!scene.Closed)
			{
				if (chest != null)
				{
					if (!Camera.IsWidgetInsideView(chest))
						ZoomAndFlyTo(chest);
				}
				
				yield return null;
			}
			this.Camera.UnlockDragging();
			introdusingSecretArea = false;
			this.Camera.BounceCameraOnEdges = true;
		}

		/// <summary>
		/// Reveals secret bullets one by one: each fades in over 0.2 s, the first with a zoom to
		/// it, later ones also growing from zero scale with a plain fly-to.
		/// </summary>
		IEnumerator<object> RevealSecretBranchBullets(float mapScale)
		{
			int index = 0;
			foreach (var bulletButton in secretBranchBullets)
			{
				var localBulletGroup = bulletButton["BulletGroup"];
				var longMarathon = bulletButton.TryFind<Widget>("LongMarathon");
				longMarathon?["MedalGroup"].RunAnimation("LockedIntoDef");

				var timeBox = BulletsController.GetDecorationOfType<TimeTrialBulletsDecoration>();
				// A time trial box attached to this bullet switches over to it.
				if (bulletButton == timeBox.Bullet && bulletButton != null)
				{
					timeBox.SwitchBoxToBullet();
				}

				localBulletGroup.Visible = true;
				var opacity = 0f;
				var primaryScale = localBulletGroup.Scale;
				Action updateColor = () =>
				{
					var color = localBulletGroup.Color;
					// Opacity 0..1 maps to alpha 0..255: 0.5 gives 127.
					color.A = (byte)Mathf.Clamp((int)(opacity * 255), 0, 255);
					localBulletGroup.Color = color;
					if (index != 0)
						localBulletGroup.Scale = primaryScale * opacity;
				};
				UpdateHandler onUpdate = delta =>
				{
					// Opacity advances by delta / 0.2, so at 60 fps it reaches 1 in about 12
					// frames.
					opacity += delta / 0.2f;
					opacity = Mathf.Clamp(opacity, 0f, 1f);
					updateColor();
				};
				Root.Updated += onUpdate;
				updateColor();

				bulletButton.Enabled = true;
				bulletButton.HitTestMethod = HitTestMethod.Contour;

				// A zero-time update makes the new visibility and color apply before the position
				// is computed.
				localBulletGroup.Parent.Update(0);
				if (localBulletGroup.Id.IndexOf("Light") < 0)
					The.SoundManager.PlaySound("Bullet");
				// The bullet's transform to map space applied to its half size gives its center on
				// the map.
				var bulletPositionOnMap = bulletButton.CalcTransitionToSpaceOf(map["Map"]) *
										  (bulletButton.Size / 2);
				if (index == 0)
					ZoomAndFlyTo(bulletPositionOnMap, mapScale, false, false, true, false, true);
				else
					FlyTo(bulletPositionOnMap, 40);
				while (opacity < 1f)
				{
					yield return 0;
				}
				// The update handler is removed once fully opaque, so it stops writing color and
				// scale.
				Root.Updated -= onUpdate;
				BulletUnhidden(bulletButton);

				index++;
				yield return 0.1f;
			}
		}

		/// <summary>
		/// True when the branch of the first tier-0 level has as many entries as level 0 has stored
		/// branch levels.
		/// </summary>
		bool IsSecretBranchCompleted()
		{
			LevelInfo level = levels.tier[0].First();
			if (city.IsContainsSecretBranch() && level.branch != null && cityData.Levels.Any() && cityData.Levels[0].BranchLevels != null &&
				level.branch.Count == cityData.Levels[0].BranchLevels.Count)
			{
				return true;
			}

			return false;
		}
		

		/// <summary>
		/// Needs exact equality between the required count and the activated secondary levels, not
		/// at least that many.
		/// </summary>
		bool IsSecretBranchUnlocked()
		{
			return city.ItemsCountToUnlockSecretBranch() ==
				   cityData.SecondaryLevels.Count(l => l.Status == SecondaryLevelStatus.Activated);
		}

		/// <summary>
		/// Finds the first non-activated secondary level with a pin on the map; extra config
		/// entries are indexed by the same i, which relies on the padding in
		/// CreateSecondaryLevelsTask.
		/// </summary>
		Widget FindSecondaryLevelForSecretBranch()
		{
			for (int i = 0; i < cityData.SecondaryLevels.Count; i++)
			{
				if (cityData.SecondaryLevels[i].Status != SecondaryLevelStatus.Activated &&
				    map.TryFind<Widget>("SecondGoal_" + cityConfig.ExtraLevels[i].Level, out Widget pin))
				{
					// A pin in a higher block of ten than the levels count returns the pin itself:
					// extra level 45 with 32 levels gives 4 > 3.
					if (cityConfig.ExtraLevels[i].Level / 10 > cityData.Levels.Count / 10)
						return pin;
					return pin.TryFind<Widget>("CameraTarget") ?? pin;
				}
			}

			return null;
		}
	}
}
