/*
 * Builds the city map scene as a coroutine and creates click handlers for resource-building
 * plates. LoadMapScene first wires the resource bar, the unlock countdown, the flying-resource
 * templates and the score counters. It then yields while the map frame loads, attaches the frame
 * under the "BG" widget, and sets up culling, masks, buttons, the view position, characters,
 * buildings, events and goals, yielding again for secondary levels and the daily event. Fields
 * filled here, such as bullets, CulledWidgets, viewPos and viewScale, are read by the rest of the
 * class. OnBuildResourceBuildingButtonClicked returns a delegate that checks coins and state,
 * links a matching goal, and then either builds directly, defers an exchange trade center, or
 * opens a BuildRB dialog.
 */
using System;
using System.Linq;
using Lime;
using Match.Tutorial;
using Match.Tournament;
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, IMapInternalsForTournament
	{
		/// <summary>
		/// Coroutine: the steps after each yield (frame load, secondary levels, daily event) run
		/// only once that task completes, and they rely on fields set before the yield, such as map
		/// and highlight.
		/// </summary>
		IEnumerator<object> LoadMapScene()
		{
			// Marathon progress is refreshed only when the shown city is the player's current one.
			if (city == The.Progress.GetCurrentCity()) {
				The.Progress.UpdateMarathon(city, levels);
			}
			var small = Root.TryFind<Widget>("ResBarSmall");
			var big = Root["ResBar"];
			var resbar = big;
			// The small bar is used only when the scene has one and the city asks for it;
			// otherwise the big bar stays in use.
			if (small != null && city.UsingSmallResourceBar()) {
				big.Visible = false;
				small.Visible = true;
				resbar = small;
			}
			// The layer values set in this method (19 for the bar, 11 for the countdown, 1 for the
			// frame) order these widgets against each other.
			resbar.Layer = 19;
			bool isClassic = !city.IsLasVegas();
			// The callback ignores its arguments and opens the purchase dialog for this city.
			HUD.EnableResAddButtons(resbar, isClassic, (x, onShop) => {
				The.Navigation.Push(() => new PurchaseIapDialog(city, true));
			}, !isClassic, false);
			var tooltip = resbar["ResToFurtherCityTip"];
			// ToArray snapshots the text nodes, so the loop never enumerates Nodes while the
			// tooltip is being reinserted into it.
			foreach (var item in resbar.Nodes.Where(n => n is IText).ToArray())
				item.InsertAfter(tooltip);
			// Event cities take their timer from the resource bar and have no add-time button; Las
			// Vegas sets none of these fields, which is why the null check follows.
			if (city != City.LasVegas) {
				if (city.IsEventCity()) {
					unlockCountdownGroup = resbar["EventCityTimerGroup"];
					unlockCountdownFlash = unlockCountdownGroup["EventCityTimer"];
				} else {
					unlockCountdownGroup = Root["TemporaryUnlockedTimerGroup"];
					unlockCountdownFlash = unlockCountdownGroup["TemporaryUnlockedTimer"];
					unlockCountdownAddTimeBtn = unlockCountdownGroup["BtnAddMoreTime"];
				}
				unlockCountdownString = unlockCountdownGroup["Timer"];
				(unlockCountdownString as IText).OverflowMode = TextOverflowMode.Minify;
			}
			if (unlockCountdownGroup != null) {
				unlockCountdownGroup.Layer = 11;
			}
			// Any one of these conditions counts as a permanent unlock; otherwise the countdown is
			// shown and updated.
			if (city == City.LasVegas || city.IsUnlockedInFlow(The.Progress) || cityData.UnlockedUntil.Permanently() ||
				EnteredWithACheat || GlobalMap.AllCitiesAreUnlocked) {
				unlockedPermanently = true;
			} else {
				// While time remains, the timeout-handled flag is cleared so that expiry can be
				// processed later; once expired, the share flag is cleared instead.
				if (city.GetUnlockRemainingTime().TotalSeconds > 0) {
					cityData.UnlockTimeoutHandled = false;
				} else {
					cityData.FacebookEventCityCompletedShared = false;
				}
				unlockedPermanently = false;
				UpdateUnlockCountdown(true);
				if (unlockCountdownAddTimeBtn != null) {
					unlockCountdownAddTimeBtn.Clicked = AddMoreTimeBtnClick;
				}
			}
			LivesChanged();
			lifeAddTimer = Root["Lives"];
			lifePlusSign = Root["LifePlusGroup"];
			flyingResourcesContainer = Root["FlyingResources"];
			flyingTechProto = flyingResourcesContainer.PrepareFlyingAnimationTemplate("FlyingTech", true);
			flyingSciProto = flyingResourcesContainer.PrepareFlyingAnimationTemplate("FlyingSci", true);
			flyingArtProto = flyingResourcesContainer.PrepareFlyingAnimationTemplate("FlyingArt", true);
			flyingGemProto = flyingResourcesContainer.PrepareFlyingAnimationTemplate("FlyingGem", true);
			flyingGoldProto = flyingResourcesContainer.PrepareFlyingAnimationTemplate("FlyingGold", true);
			flyingTournamentScoreProto = flyingResourcesContainer.PrepareFlyingAnimationTemplate("FlyingTournamentScore", true);
			flyingGoldScaledProto = flyingResourcesContainer.PrepareFlyingAnimationTemplate("FlyingGoldScaled", false);
			// The art, tech, science and gem counters exist only on the big bar outside Everest,
			// while the gold counter is created in every case.
			if (!city.IsEverest() && !city.UsingSmallResourceBar()) {
				scoreArt = new ScoreUpdater(resbar["ArtAmount"], 100000000);
				scoreTech = new ScoreUpdater(resbar["TechAmount"], 100000000);
				scoreScience = new ScoreUpdater(resbar["ScienceAmount"], 100000000);
				scoreGems = new ScoreUpdater(resbar["GemsAmount"], 1000);
			}
			scoreGold = new ScoreUpdater(resbar["CoinsAmount"], 10000000);
			RefreshMoneyAndResources();
			map = Root["BG"];
			highlight = new HighlightWidget();
			highlight.Color = new Color4(30, 100, 153, 130);
			map.AddNode(highlight);
			highlight.Position = Vector2.Zero;
			highlight.Size = map.Size;

			// Control returns to the caller until the frame has loaded.
			var frameTask = Toolbox.LoadFrameAsync(city.MapScenePath());
			yield return frameTask;
			var frame = frameTask.Result;

			PreProcessMapScene(frame);

			if (UseLayersForCharacterBubbles()) {
				frame.Layer = 1;
			}

			map.Size = frame["Map"].Size;
			map.AddNode(frame);

			// For example, with Map at (1000,800) and size (400,200), the offset is (800,700) and
			// the frame moves to (-800,-700), so that point of the frame lands on the BG origin.
			var offset = frame["Map"].Position - frame["Map"].Size / 2;
			frame.Position = offset * -1;

			ApplyMapSkin();

			CulledWidgets = new HashSet<Widget>();

			var commonGroup = frame.TryFindNode("Common");
			if (commonGroup != null) {
				// Non-widget children would break the sort below, which reads AsWidget.
				if (commonGroup.Nodes.Any(node => node.AsWidget == null)) {
					throw new Lime.Exception("Common group must contain only widgets (it's automatically sorted by Y position)");
				}
				// This sorts by Y, largest first; the int cast truncates differences under 1 to 0,
				// so those widgets compare as equal.
				commonGroup.Nodes.Sort((x, y) => (int)(y.AsWidget.Position.Y - x.AsWidget.Position.Y));
				// Strips a "(Cull r)" tag from the id. For example, "Tree(Cull 250)" gives a start
				// of 4, a radius text from 10 to 13 of "250", and an id of "Tree"; float.TryParse
				// uses the current culture.
				foreach (var widget in commonGroup.Nodes.Where(node => node.Id.Contains("(Cull ")).Select(node => node.AsWidget)) {
					var cullOpenTagStart = widget.Id.IndexOf("(Cull ");
					var cullOpenTagEnd = cullOpenTagStart + 6;
					var cullCloseTag = widget.Id.IndexOf(')', cullOpenTagEnd);
					if (cullCloseTag < 0) {
						throw new Lime.Exception("Can't find closing bracket for widget \"{0}\"", widget.Id);
					}
					float radius;
					if (!float.TryParse(widget.Id.Substring(cullOpenTagEnd, cullCloseTag - cullOpenTagEnd), out radius)) {
						throw new Lime.Exception("Invalid radius in widget \"{0}\"", widget.Id);
					}
					widget.Id = widget.Id.Substring(0, cullOpenTagStart);
					AttachViewCuller(widget, radius);
					CulledWidgets.Add(widget);
				}
			}

			// The Start animation runs only when SetMapProgress returns false.
			if (!SetMapProgress(frame)) {
				frame.TryRunAnimation("Start");
			}
			var airplaneGroup = frame.TryFindNode("AirplaneGroup");
			if (airplaneGroup != null) {
				plane = airplaneGroup as Lime.Widget;
			}
			if (EnableMasks() && !city.IsEverest() && city != City.LasVegas) {
				gridUnlocked = SetupGrid(map["Map"]["MapGroup"]);
			}
			if (EnableMasks()) {
				if (city != City.Sydney || Toolbox.UsingSydneyNew) {
					if (!city.IsEverest() && city != City.Casablanca && city != City.LasVegas && !city.IsReef())
					{
						gridLocked = SetupGrid(map["Map"]["MapGroupLocked"]);
						UpdateGridMask();
					}	
				}
			}
			(frame["BorderLayer"] as Frame).Rendered += DrawBorder;
			Root.Rendered += Render;
			Root["BtnLives"].Clicked = OnBtnLivesClick;
			Root["BtnStore"].Clicked = OnBtnStoreClick;
			Root["BtnStarterPack"].Clicked = OnBtnStarterPackClick;
			if (city != City.LasVegas && city.IsTradeCenterAllowed()) {
				// The exchange button starts a conversation on every city collectible.
				Root["BtnExchange"].Clicked = delegate {
					foreach (var collectible in cityCollectibles) {
						collectible.StartConversation();
					}
				};
				if (!RewardCalendar.Enabled) {
					InitChest();
				} else {
					HideChest();
				}
				CreateBullets();
			}
			// A saved scale above zero is restored and clamped. Otherwise the view starts at
			// minimum scale, centred on the last bullet that is both visible and enabled.
			if (cityData.MapViewScale > 0) {
				viewScale = cityData.MapViewScale.Clamp(MapScaleMin, MapScaleMax);
				viewPos = cityData.MapViewPos;
			}
			else {
				viewScale = MapScaleMin;
				var lastVisibleBullet = bullets.LastOrDefault(b => b.Visible && b.Enabled);
				if (lastVisibleBullet != null) {
					viewPos = lastVisibleBullet.Position;
				}
			}
			targetViewScale = viewScale;

			// The limo is hidden when Las Vegas is disabled; when Las Vegas is available, it plays
			// the promo task until seen and the Opened animation afterwards.
			if (city == City.Sydney) {
				var limo = map["Limo"];
				if (!The.Config.IsLasVegasEnabled()) {
					limo.Visible = false;
				} else if (CityExtensions.IsLasVegasAvailable()) {
					if (!The.Progress.SeenLasVegasPromo) {
						Root.Tasks.Add(LVLimoOpenTask());
					} else {
						limo.RunAnimation("Opened");
					}
				}
			}
			var charactersScene = city.GetCharactersScenePath();
			// Falls back to the shared character scene when the city has none.
			if (!AssetsBundle.Instance.FileExists(charactersScene + ".scene")) {
				charactersScene = "Shell/AllChars";
			}
			allChars = new Frame(charactersScene);
			SetupArrival();
			cityEvents = CreateCityEvents(city);
			cityEvents.m = this;
			CreateCollectiblesHelper();
			CreateResourceBuildings();
			yield return CreateSecondaryLevelsTask(CulledWidgets);
			CreateKeyBuildings();
			cityEvents.CreateEvents();
			// Regular cities wait for the daily event and then create tier and passport goals;
			// Everest hides ControlPanelGroup, and the remaining cities hide
			// ControlPanelGroupGroup.
			if (city != Match.City.LasVegas && !city.IsEverest() && !city.IsReef() && !city.IsChallengeCity()) {
				var res = new TaskResult<bool>();
				yield return InitDailyEventAsync(res);
				CreateTierGoals();
				CreatePassportGoals();
			} else if (city.IsEverest()) {
				Root["ControlPanelGroup"].Visible = false;
			} else {
				Root["ControlPanelGroupGroup"].Visible = false;
			}
			InitPlane();
			HideUncompleteBulletsIfNecessary();
			InitResourcesPort();
			// A branch value of -2 skips this step, -1 selects the main bullets, and any other
			// value is looked up in branchBullets; the view moves to that branch's last visible
			// bullet.
			if (camera == null && progressAdvancedBranch != -2) {
				List<Button> advancedBranch;
				if (progressAdvancedBranch == -1) {
					advancedBranch = bullets;
				} else if (!branchBullets.TryGetValue(progressAdvancedBranch, out advancedBranch)) {
					advancedBranch = null;
				}
				Widget nextUnlockedLevel = null;
				if (advancedBranch != null) {
					nextUnlockedLevel = advancedBranch.LastOrDefault(bullet => bullet.Visible);
				}
				if (nextUnlockedLevel != null) {
					viewPos = GetViewPosForPosition(nextUnlockedLevel.Position);
				}
			}
			workflow.Add(ShowOnEnterMapTutorials());

			Root["EditorTip"].Visible = LevelsGroup.AreEditableLevelsAvailable(city, 0);

			// The highlight is aimed at the first bullet, in map space.
			if (City != City.LasVegas && !City.IsEverest() && bullets.Count > 0) {
				highlight.Target = bullets[0].CalcPositionInSpaceOf(map);
			}

			(Root["StoreGroup/DealTag/Text"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["StarterPack/TimeLeftToGet"] as IText).OverflowMode = TextOverflowMode.Minify;


			if (!city.IsEverest() && City != City.LasVegas) {
				new InviteFriendsCTAController(Root, city.KontagentName(), null).OnRewardTaken = () => RefreshMoneyAndResources(true);
			}

			foreach (BasicCollectible collectible in basicCollectibles) {
				collectible.OnMapLoaded();
			}

			if (city != City.LasVegas) {
				// The auto popup is queued here only when the config trigger is 0.
				if (The.Config.RewardCalendarTriggerAutoPopupOnLevelCompletion == 0) {
					Root.Tasks.Add(ShowRewardCalendarPopupIfNeedTask());
				}

				if (city.IsShowingGoalsList()) {
					(Root["DailyReward"]["TimeLeft"] as IText).OverflowMode = TextOverflowMode.Minify;
					rewardCalendarGroup = Root["DailyReward"];
					rewardCalendarGroup.RunAnimation("Hidden");
					rewardCalendarGroup["DailyRewardBtn"].Clicked = OnDailyRewardButtonClick;
					RefreshRewardCalendarIco();
					RefreshRewardCalendarGoal();
					Root.Tasks.Add(UpdateRewardCalendarTask());
				}
			}
			InitTravelJar();
			InitBuildingRush();
			InitDeeplink();
			Root["BtnGlobe"].Clicked = OnBtnExitToMenuClick;
			Root["ControlPanelGroup"].RunAnimation("Shown");
			if (city.IsShowingGoalsList()) {
				Root.Tasks.Add(VideoGoalsTask);
				Root["GlobalGoalsGroup"].RunAnimation("Shown");
			}
			// Clicks are ignored once the map is closing.
			Root["BtnPassport"].Clicked = () => {
				if (closing) {
					return;
				}
				The.Navigation.Push(() => new PassportDialog(city));
			};
			RefreshPassportIcon(true);
			var cpanel = Root["ControlPanel"];
			// Fixing each child at its current size keeps the VBox from resizing it; the layout
			// stacks only visible children whose first child is a visible widget.
			foreach (var n in cpanel.Nodes) {
				var w = n as Widget;
				if (w == null) continue;
				w.MinMaxSize = w.Size;
			}
			cpanel.Layout = new VBoxLayout {
				ChildrenFilter = c => c.Visible && c.Nodes[0].AsWidget != null && c.Nodes[0].AsWidget.Visible
			};
			// While the rail moves and the root is visible, the panel eases toward d.min*d.dir
			// when within 50 units of the exit button's centre, and otherwise back to zero. The
			// default Distance also yields zero.
			cpanel.Updating += delta => {
				Toolbox.Distance d;
				if (railMoving && ((Widget)Root).Visible) {
					d = cpanel.Position.Distance(Root["BtnExitToMenu"].CalcPositionInSpaceOf(cpanel) + Root["BtnExitToMenu"].Size / 2);
				} else {
					d = default(Toolbox.Distance);
				}
				// The lerp factor is delta*10, so at a delta of 0.016 the panel covers 16% of the
				// gap each frame.
				cpanel.Position = Vector2.Lerp(delta * 10, cpanel.Position, d.min < 50 ? d.min * d.dir : Vector2.Zero);
			};
			RefreshMarathonIco();
			if (IsMarathonActive()) {
				Root.Tasks.Add(ClaimUnclaimedMarathonRewardTask());
				Root.Tasks.Add(WatchMarathonEndTask());
			}
			if (city.IsInFlow()) {
				// Advance(0) steps the task once straight away.
				Root.Tasks.Add(UpdateOutbackChallengeIconTask()).Advance(0);
			}
			SetupKBUpgrades();
			Widget storeGroup = Root.TryFind<Widget>("StoreGroup");
			if (storeGroup != null) {
				Widget starterPack = storeGroup.TryFind<Widget>("InfiniteLives");
				if (starterPack != null) {
					starterPack.AttachSimpleAnimationBlender(3);
					starterPack["Fx"].AttachSimpleAnimationBlender(2);
				}
			}
			SetupBalloonRace();
		}

		/// <summary>
		/// Returns a click handler that captures the plate's id, level, config and widget.
		/// </summary>
		public Action OnBuildResourceBuildingButtonClicked(int id, int level, ResourceBuildingDesc cfg, Widget plate) {
			return delegate {
				// The threshold is the first coin choice clamped to [0, last choice]. For example,
				// {500, 2000} needs 500 and {-5, 2000} needs 0; below it, the coin icon blinks.
				if (cfg.Type == ResourceBuildingType.Coin && cityData.Resources.Coin < Lime.NumericExtensions.Clamp(cfg.CoinChoices[0], 0, cfg.CoinChoices[cfg.CoinChoices.Length - 1])) {
					Root["ResBar/CoinsIcon"].RunAnimation("NotEnough"); // blink
					Toolbox.LogCustomPlacement("Purchase_inability");
					return;
				}
				if (closing || CheckVacationIsOver(false)) {
					return;
				}
				GoalTsa goal = null;
				bool ready = false;
				// Takes the first TSA goal matching this id and type, reads its readiness, and
				// aims it at this plate.
				foreach (var g in goals.Where(i => i is GoalTsa)) {
					var tsa = g as GoalTsa;
					if (tsa.CityId == id && tsa.TsaType == (TsaType)cfg.SpecificType) {
						goal = tsa;
						ready = goal.Ready;
						goal.AimTarget = plate;
						break;
					}
				}
				// The new plate is created up front so that the actions below and the dismiss path
				// share it.
				var newPlate = ResourceBuilding.CreateConstructionPlate();
				Action leadsTo = delegate {
					int convertedCfgLevel = -1;
					// Scans up to ten levels from level; for level 5, indices 5 to 14 are checked
					// for a visible bullet within its key tier, falling back to the new plate.
					for (int index = level; index < level + 10; index++) {
						if (GetTier(index) <= levels.GetKeyTier(index) && index < bullets.Count && bullets[index].GloballyVisible) {
							convertedCfgLevel = index;
							break;
						}
					}
					if (convertedCfgLevel != -1) {
						ZoomAndFlyToFromGoal(bullets[convertedCfgLevel]);
					}
					else {
						ZoomAndFlyToFromGoal(newPlate);
					}
				};
				// These three buy handlers refresh money and then build a fixed type; BuildRB
				// invokes them.
				Action action2 = delegate {
					RefreshMoneyAndResources ();
					ConstructResourceBuilding(id, ResourceBuildingType.Science, plate, newPlate, goal);
				};
				Action action3 = delegate {
					RefreshMoneyAndResources ();
					ConstructResourceBuilding(id, ResourceBuildingType.Industrial, plate, newPlate, goal);
				};
				Action action4 = delegate {
					RefreshMoneyAndResources ();
					ConstructResourceBuilding(id, ResourceBuildingType.Art, plate, newPlate, goal);
				};
				// A specific type builds at once. Otherwise BuildRB opens with the resource add
				// buttons hidden until it closes.
				Action action = delegate {
					if (cfg.SpecificType != ResourceBuildingType.None) {
						ConstructResourceBuilding(id, cfg.SpecificType, plate, newPlate, goal);
						return;
					}
					var hud = Root[city.UsingSmallResourceBar()? "ResBarSmall" : "ResBar"];
					Action onClose = () => HUD.ShowResAddButtons(hud);
					HUD.HideResAddButtons(hud);
					childDialog = new BuildRB(city, cfg, ready) {
						BuySci = action2,
						BuyTech = action3,
						BuyArt = action4,
						NotEnoughCoinsHandler = () => {
							Root["ResBar/CoinsIcon"].RunAnimation("NotEnough");
							Toolbox.LogCustomPlacement("Purchase_inability");
						},
						OnClose = onClose,
						GoldBarProvider = GetGoldBar
					};
				};
				Action onDismiss = delegate {
					MakeResourceExchangeBuilt = null;
					newPlate.Unlink();
					goals.RemoveGoal(goal);
					SetupResourceBuilding(id, plate);
				};
				// An exchange trade center defers building to MakeResourceExchangeBuilt, discards
				// the new plate, drops the goal and resets the plate.
				if (cfg.SpecificType == ResourceBuildingType.ExchangeTradeCenter) {
					MakeResourceExchangeBuilt = action;
					newPlate.Unlink();
					goals.RemoveGoal(goal);
					SetupResourceBuilding(id, plate);
					return;
				}
				action();
			};
		}
	}
}
