/*
 * Builds the map screen's developer cheat menu and holds the map's helpers for shop opening,
 * resource-building plates, tutorials, UI hiding and badge updates. AddCheats fills one
 * RainbowDash section with buttons that mostly edit The.Progress, the current city's data or
 * static config, then call RefreshMoneyAndResources and/or Reopen so the map shows the new state.
 * Several helpers run as coroutines on Root.Tasks and wait for map state (loaded and shown, a
 * tutorial dialog closing, tickets collected) before acting. The shop path sets isStoreOpened in
 * OpenShop and clears it only at the end of OnExitShopTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TravelMatch;
using TravelMatch.Types;

using Lime;
using Match.BuildYourIsland.TicketMania;

using Match;
using Match.Advertisement;
using Match.Bullets;
using Match.Components;
using static Match.Config;
using Match.Events;
using Match.SocialManager;
using Match.RewardDialogs.New;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, Match.BuildYourIsland.TicketMania.IIslandBadgeHandler
	{
		/// <summary>
		/// Adds every map cheat to the given section in a fixed order; local functions
		/// AddReefCheats and AddIntegerCheat are called before their declarations, which C# allows,
		/// and both write into the same sResources section.
		/// </summary>
		protected virtual void AddCheats(RainbowDash.Section sResources)
		{
			sResources.Item("Report Progress", () => new RewardCalendar.StreakSaver(city, rewardBonus =>
			{
				// Event, challenge and reskinnable cities take the reward into the player's
				// current city instead, so a gift tip is shown only when that redirect happened
				// and the reward is a resource.
				City resourceCity = city.IsEventCity() || city.IsChallengeCity() || city.IsReskinnableCity() ?
					The.Progress.GetCurrentCity() : city;
				if (resourceCity != city && rewardBonus != null && rewardBonus.IsResource)
				{
					PopupTip.Show(resourceCity.GetGiftAlertMessage());
				}
				RefreshMoneyAndResources();
			}));
			
			sResources.Item("Show Character Text Cheat", () =>
			{
				foreach (var basicCollectible in basicCollectibles)
				{
					basicCollectible.ShowCharacterInitialTextCheat();
				}
			});
			
			sResources.Item("Toggle Forced starter pack offer state", () =>
			{
				The.Application.StarterPackActiveForcedly = !The.Application.StarterPackActiveForcedly;
				// The end time is pushed to DateTime.MaxValue on every toggle, and the starter
				// pack purchase is removed only when forcing is switched on.
				The.Progress.StarterPackOfferEndTime = DateTime.MaxValue;
				if (The.Application.StarterPackActiveForcedly)
				{
					The.Progress.PermanentPurchases.Remove(Purchases.GetStarterPackId());
				}
				Reopen();
			});
			
			sResources.Item("Restart Current Mode", () =>
			{
				city.ResetCurrentProgress(The.Progress);
				// Drops every accepted map offer whose key contains the city's string form, so
				// offers of this city are accepted afresh after the reset.
				The.Progress.AcceptedMapOffers.RemoveWhere(s => s.Contains(city.ToString()));

				foreach (var basicCollectible in basicCollectibles)
				{
					// Looks up each collectible's private static fields by name and resets
					// "characterIntroduced" to false; for a static field the instance passed to
					// SetValue is ignored.
					FieldInfo[] staticFieldInfos = basicCollectible.GetType().GetFields(BindingFlags.Static | BindingFlags.NonPublic);
					foreach (FieldInfo staticFieldInfo in staticFieldInfos)
					{
						if (staticFieldInfo.Name == "characterIntroduced") 
						{
							staticFieldInfo.SetValue(this, false);
						}
					}
				}

				Reopen(-2, false);
			});

			
			sResources.Item("Set resource levels to 0", () =>
			{
				foreach (var b in cityData.ResourceBuildings)
				{
					b.Level = 0;
				}
				Reopen();
			});
			
			
			sResources.Item("Clear all resource buildings", () =>
			{
				cityData.ResourceBuildings.Clear();
				Reopen();
			});

			
			sResources.Item("Clear secondary levels", () =>
			{
				cityData.SecondaryLevels = new List<SecondaryLevel>();

				Reopen();
			});

			
			sResources.Item("Clear rewarded collectibles", () =>
			{
				cityData.RewardedCollectibles.Clear();
				Reopen();
			});

			
			sResources.Item("Clear completed missions", () =>
			{
				cityData.SharedBuildingInfo.Clear();
			});

			
			sResources.Item("Clear key builiding info", () =>
			{
				// Sydney-new cities get a single true entry back right after the clear, while
				// other cities keep an empty list.
				cityData.KeyBuildings.Clear();
				if (city.IsSydneyNew())
				{
					cityData.KeyBuildings.Add(true);
				}
				Reopen();
			});

			
			// Section cheats from GetSectionCheats("map") are added as they come, keyed by their
			// label.
			foreach (var item in GetSectionCheats("map"))
			{
				sResources.Item(item.Key, item.Value);
			}

			sResources.Item("Complete City", () => CityTools.CheatComplete(city, The.Progress, null, null, null, null, null));
			
			sResources.Item("Win 10 Levels", () => CheatWinNLevels(10));
			
			sResources.Item("Build All Key Buildings", () => CheatBuildAllKeyBuildings(false));
			
			sResources.Item("Build All Key Buildings (with confirm)", () => CheatBuildAllKeyBuildings(true));

			sResources.Item("Reset WelcomeBack lapsed", () =>
			{
				The.ApplicationData.WelcomeBackGiftGivenTimes = 0;
				// Resets the given-gift count to zero and sets days since last play to the
				// configured WelcomeBackGiftRewards1LapsedStartDay before trying the dialog, with
				// RefreshMoneyAndResources as its callback.
				The.Application.DaysSinceLastPlayed = The.Config.WelcomeBackGiftRewards1LapsedStartDay;
				
				WelcomeBack.TryShowWelcomeBackDialog(city, RefreshMoneyAndResources);
			});

			// Uses the last level index, for example 39 when there are 40 levels.
			sResources.Item("Unlock last level", () => BulletClicked(levels.Count - 1));

			sResources.Item(new Button {
				Text = "- Life",
				Clicked = () =>
				{
					// Lives are only taken while above zero, so the count never goes negative
					// through this button.
					if(The.Progress.Lives > 0) {
						The.Progress.AddLives(-1);
						RefreshMoneyAndResources(true);
						Reopen();
					}
					else
						PopupTip.Show("Not enough Lives!");
				}
			});

			sResources.Item(new Button {
				Text = "- all Lives",
				Clicked = () =>
				{
					// Subtracts exactly the current count, e.g. 5 lives gives AddLives(-5) and
					// ends at 0.
					The.Progress.AddLives(-The.Progress.Lives);
					RefreshMoneyAndResources(true);
					Reopen();
				}
			});

			
			sResources.Item(new Button {
				Text = "- gold",
				Clicked = () =>
				{
					The.Progress.Gold = 0;
					RefreshMoneyAndResources(true);
					Reopen();
				}
			});

			
			sResources.Item(new Button {
				Text = "- art",
				Clicked = () =>
				{
					cityData.ArtResources = 0;
					RefreshMoneyAndResources(true);
					Reopen();
				}
			});

			
			sResources.Item(new Button {
				Text = "- science",
				Clicked = () =>
				{
					cityData.ScienceResources = 0;
					RefreshMoneyAndResources(true);
					Reopen();
				}
			});

			
			sResources.Item(new Button {
				Text = "- industry",
				Clicked = () =>
				{
					cityData.TechResources = 0;
					RefreshMoneyAndResources(true);
					Reopen();
				}
			});
			sResources.Item(new Button {
				Text = "- gems",
				Clicked = () =>
				{
					The.Progress.GemsResources = 0;
					RefreshMoneyAndResources(true);
					Reopen();
				}
			});

			
			sResources.Item(new Button {
				Text = "- Power ups",
				Clicked = () =>
				{
					The.Progress.PowerUpShovelCount = 0;
					The.Progress.PowerUpExtraMovesCount = 0;
					The.Progress.PowerUpExtraTimeCount = 0;
					The.Progress.PowerUpEarthquakeCount = 0;
					The.Progress.PowerUpFreezerCount = 0;
					The.Progress.PowerUpWindCount = 0;
					The.Progress.PowerUpWaterfallCount = 0;
					The.Progress.PowerUpStripesCount = 0;
					The.Progress.PowerUpCloudCount = 0;
					The.Progress.PowerUpOasisCount = 0;
					The.Progress.PowerUpFrozenTimeCount = 0;
					The.Progress.PowerUpSonicWaveCount = 0;
					The.Progress.PowerUpColorBombCount = 0;
					The.Progress.PowerUpShuffleCount = 0;
					The.Progress.PowerUpSunshineCount = 0;
					The.Progress.BoosterEnergyCount = 0;
					The.Progress.BoosterKitesCount = 0;
					The.Progress.BoosterLightningCount = 0;
					The.Progress.BoosterPlasmaBallCount = 0;
					RefreshMoneyAndResources(true);
					Reopen();
				}
			});

			
			sResources.Item(new Button {
				Text = "+ Life All",
				Clicked = () =>
				{
					// The life lifter purchase and its trial discount ids are removed before
					// GetMaxLives is read, so the maximum is taken after that removal.
					if (The.Progress.IsLifeLifterPurchased())
					{
						The.Progress.PermanentPurchases.Remove(Purchases.GetLifeLifterId());
						foreach (var id in Purchases.GetTrialLifeLifterDiscountIds())
						{
							The.Progress.PermanentPurchases.Remove(id);
						}
					}
					The.Progress.Lives = The.Progress.GetMaxLives();
					RefreshMoneyAndResources(true);
					Reopen();
				}
			});

			sResources.Item(new Button
			{
				Text = "Check levels for duplicates",
				Clicked = () =>
				{
					Debug.Write("#start check duplicate key tiers#");

					// Walks each level through all common tiers and records the first key tier in
					// prevTier; any later key tier for that level only logs a warning and keeps
					// prevTier, with levels and tiers printed one-based. Example: level index 0
					// with key tiers at 1 and 3 logs "Found ... level 1 on tier 2", then a warning
					// for tier 4 with previous key tier 2.
					for (var l = 0; l < levels.Count; l++)
					{
						int prevTier = -1;
						for (var t = 0; t < levels.CommonTierCount; t++)
						{
							if (levels.tier[t][l].isKeyTier)
							{
								if (prevTier > -1)
								{
									Debug.Write("[WARNING]: duplicate key tier found for level {0} on tier {1}, previous key tier {2}", l + 1, t + 1, prevTier + 1);
									continue;
								}
								prevTier = t;

								Debug.Write("Found key tier for level {0} on tier {1}", l + 1, prevTier + 1);
							}
						}
					}

					Debug.Write("#finish check duplicate key tiers#");
				}
			});
			
			sResources.Item("Show city completion cheer", () =>
			{
				var cheer = new CityCompletionRewardDialog(city, UniversalRewardDialog.GenerateRandomCheatRewards(), GiftBoxType.Tier0, true);
			});

			// The check box reads its state from the city each time and flips it through
			// TogglePrelevelSpeedUp.
			sResources.CheckBox("Toggle prelevels speedup", isChecked: () => city.IsPrelevelSpeedUpEnabledInCity(), onSwitch: () => {
				city.TogglePrelevelSpeedUp();
			});

			for (var i = 0; i < cityData.KeyBuildings.Count; i++)
			{
				// A for-loop variable is one variable shared by all closures in C#, so each item
				// copies it into index to keep its own building number.
				var index = i;
				sResources.Item("Show key building " + (index + 1) + " construction", () =>
				{
					// Animation nodes are named one-based, so index 0 looks up "Building_1Ani".
					var anim = Root[string.Format("Building_{0}Ani", index + 1)];
					var dialog = new BuildingConstructionDialog(city, index, new KeyBuildingDesc(), null);
					dialog.AnimationAccelerated += () => animationAccelerator.Accelerate();
					dialog.GoldBarProvider = GetGoldBar;
					ChildDialog = dialog;
					dialog.AnimationCompletedCallback = () => UniversalBuildingAnimationCompleted(index);
					dialog.CenterScreenCallback = (pic, scale) => UniversalBuildingAnimationCenterScreenCallback(index, pic, anim, scale);
					// The zoom limit is MapScaleMax divided by GetMagicScale(), scaling the
					// dialog's maximum relative to the map's current magic scale.
					dialog.MaxScaleMultiplier = MapScaleMax / GetMagicScale();
				});
			}

			// Adds two reef cheats per branch; the branch is fetched through a delegate when the
			// cheat runs.
			AddReefCheats("EASY", () => ReefCityMap.ReefBranch.Easy);
			AddReefCheats("HARD", () => ReefCityMap.ReefBranch.Hard);

			foreach (var kb in basicCollectibles)
			{
				sResources.Item("Collectibles left from level " + (kb.BaseLevel + 1), () =>
				{
					new AlertDialog(FlowTestingGetCollectiblesLeft(kb.BaseLevel).ToString(), Layer.Alert);
				});
			}

			foreach (var soId in GetMapCharacterIds())
			{
				sResources.Item("Click map character " + soId, () => MapCharacterClicked(soId));
			}

			// One item per Everest level pack; the second lambda is true only for packs other than
			// the active one, and choosing a pack also clears ChallengeFirstTime before reopening.
			for (var i = 0; i < Toolbox.GetEverestLevelPacksCount(city); i++)
			{
				var pack = i;
				sResources.Item("Everest level pack " + pack, () =>
				{
					The.Config.SetEverestLevelPack(city, pack);
					cityData.ChallengeFirstTime = false;
					Reopen();
				}, () => pack != Toolbox.GetActiveEverestLevelPack(city));
			}

			// Same pattern as the Everest packs, but through Toolbox.SetActiveLevelPack and
			// GetActiveLevelPack.
			for (var i = 0; i < Toolbox.GetLevelPacksCount(city); i++)
			{
				var pack = i;
				sResources.Item("Level pack " + pack, () =>
				{
					Toolbox.SetActiveLevelPack(city, pack);
					cityData.ChallengeFirstTime = false;
					Reopen();
				}, () => pack != Toolbox.GetActiveLevelPack(city));
			}

			// Each pair names a resource and adds the entered amount to it; Gold and Gems live in
			// The.Progress, Tech, Science and Art in the city data.
			var commonResources = new (string, Action<int>)[]
			{
				("Gold", count => The.Progress.Gold += count),
				("Gems", count => The.Progress.GemsResources += count),
				("Tech", count => cityData.TechResources += count),
				("Science", count => cityData.ScienceResources += count),
				("Art", count => cityData.ArtResources += count)
			};
			foreach (var (name, callback) in commonResources) {
				AddIntegerCheat(name, callback);
			}

			// Stores the branch in the city data first, then uses tier arguments 3 or 5 for "+2"
			// and 4 or 6 for "+3", with Easy taking the lower value.
			void AddReefCheats(string result, Func<ReefCityMap.ReefBranch> getBranch)
			{
				sResources.Item("Reef: level +2, result " + result, () =>
				{
					ReefCityMap.ReefBranch branch = getBranch();
					The.Progress.GetCityData(city).CurrentReefBranch = (int)branch;
					if (branch == ReefCityMap.ReefBranch.Easy)
					{
						AdjustTierCheat(3, 0, true, branch, false);
						return;
					}
					AdjustTierCheat(5, 0, true, branch, false);
				});

				sResources.Item("Reef: level +3, result " + result, () =>
				{
					ReefCityMap.ReefBranch branch = getBranch();
					The.Progress.GetCityData(city).CurrentReefBranch = (int)branch;
					if (branch == ReefCityMap.ReefBranch.Easy)
					{
						AdjustTierCheat(4, 0, true, branch, true);
						return;
					}
					AdjustTierCheat(6, 0, true, branch, true);
				});
			}

			void AddIntegerCheat(string name, Action<int> callback) {
				sResources.Item("Add " + name, () => {
					// The regex allows an optional minus and digits only, so negative amounts
					// subtract from the resource.
					var integerRegex = new System.Text.RegularExpressions.Regex(@"^-?\d+$");
					var dialog = new TextInputDialog("Add " + name, integerRegex, "");
					dialog.Closed += strValue => {
						// A string such as "99999999999" matches the regex but fails TryParse on
						// Int32 overflow, and then nothing is added or refreshed.
						if (Int32.TryParse(strValue, out var value)) {
							callback.Invoke(value);
							RefreshMoneyAndResources(true);
						}
					};
				});
			}
		}

		#region Tasks
		/// <summary>
		/// Queues a coroutine on Root.Tasks that waits until the map is both loaded and shown
		/// before calling ProgressUpdated with the same manual flag.
		/// </summary>
		private void ScheduleProgressUpdate(bool manual)
		{
			Root.Tasks.Add(WaitShownAndUpdateProgress);

			IEnumerator<object> WaitShownAndUpdateProgress()
			{
				yield return Task.WaitWhile(() => !IsLoaded || !IsShown);
				ProgressUpdated(manual);
			}
		}
		#endregion Tasks

		#region UI visibility
		/// <summary>
		/// Both handlers share the captured shown flag, so repeated hides or shows after the first
		/// do nothing; the hide handler still marks the prelevel interaction on every call.
		/// </summary>
		private (Action hideUI, Action showUI) CreateUIVisibilityHandlers()
		{
			var shown = true;

			Action hideUI = () =>
			{
				autoOpenPrelevelInteractionHappend = true;
				if (shown)
				{
					shown = false;
					HideUI();
					// The quest wheel ad proposal is tracked at most once while
					// wasQuestWheelAdvertisementProposed stays true, and only if the wheel ad was
					// set up.
					if (isWheelAdvertisementSetuped && !wasQuestWheelAdvertisementProposed)
					{
						wasQuestWheelAdvertisementProposed = true;
						The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(AdvertisementLocation.QuestWheel, null, city, null, null);
					}
					The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
				}
			};

			Action showUI = () =>
			{
				if (!shown)
				{
					shown = true;
					ShowUI();
					The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
				}
			};

			return (hideUI, showUI);
		}
		#endregion UI visibility

		#region Build your island. Ticket
		/// <summary>
		/// Shows the badge with the ticket count minus the pending reward items, waits until the
		/// ticket item is collected, animates to the full count, then waits for all dropping
		/// resources to finish before hiding the claim part. Example: 12 tickets with 3 reward
		/// items shows 9, then 12.
		/// </summary>
		private IEnumerator<object> UpdateTicketManiaBadge(MapBadge badge, TicketMania @event)
		{
			// Disable automatic control
			badge.SetManualControl(true);
			badge.SetShown(true);

			badge.SetCount(@event.IslandEvent.EconomyManager.Tickets - ticketManiaRewardItemsCount, true);
			badge.ClaimShowHide.Show(false);
			yield return Task.WaitWhile(() => !ticketManiaItemCollected);
			yield return badge.SetCount(@event.IslandEvent.EconomyManager.Tickets);
			yield return Task.WaitWhile(() => unfinishedDroppingResources != 0);
			yield return badge.ClaimShowHide.Hide(false);

			// Turn on automatic control
			badge.SetManualControl(false);
		}
		#endregion Build your island. Ticket
		#region Bullets
		public void BulletActOnTapped(Bullet bullet)
		{
			ZoomAndFlyToFromGoal(bullet.Button);
		}
		#endregion Bullets
		#region Shop
		/// <summary>
		/// Marks the store as open until OnExitShopTask ends; a pending exchange hint overrides the
		/// page to Resources scrolled to Gems, and postProcessShop runs after that, so it can
		/// change the builder again.
		/// </summary>
		private void OpenShop(ShopPages page, Action<ShopBuilder> postProcessShop = null)
		{
			isStoreOpened = true;
			var shop = new ShopBuilder()
			.SetCity(City)
			.SetRequestedPage(page)
			.SetOnExitTask(OnExitShopTask)
			.SetAfterShowAction(() =>
			{
				CloseAllResourceTutorials();

				The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
			});

			if (exchangeResourceHintPending)
			{
				shop = shop.SetRequestedPage(ShopPages.Resources)
				.RequestScrollToResources(ResourceType.Gems, false);
			}

			postProcessShop?.Invoke(shop);
			ChildDialog = shop.Build(ShopType.City);
			shopButtonHighlight = false;
		}

		/// <summary>
		/// If this map closed while the shop was up, the first visible Map is refreshed instead;
		/// with none found, the refresh is skipped but logging and the isStoreOpened reset still
		/// happen.
		/// </summary>
		private IEnumerator<object> OnExitShopTask(Dialog sender, bool auto)
		{
			var scene = this;
			if (scene.IsClosed)
			{
				scene = (from d in Dialog.VisibleDialogs.OfType<Map>() select d).FirstOrDefault();
			}
			if (scene != null)
			{
				// Waits for the chosen map to finish loading before touching its money display,
				// lives and exchange state.
				yield return scene.WaitTillLoaded();
				scene.RefreshMoneyAndResources();
				scene.livesComponent.LivesChanged();
				scene.UpdateResourceExchangeState();
			}
			Toolbox.LogCustomPlacement("map_open");
			The.LeanplumManager.PostTrackingEvent("navigateMapEnter");
			isStoreOpened = false;
		}
		#endregion Shop

		#region Building animations
		private void OnNotEnoughCoinsForResourceBuilding()
		{
			Root["ResBar/CoinsIcon"].RunAnimation("NotEnough");
			Toolbox.LogCustomPlacement("Purchase_inability");
		}

		/// <summary>
		/// Scans at most ten levels starting at level, e.g. 20 through 29, for the first bullet
		/// whose tier is at or below its key tier, that exists in the bullet list and is visible;
		/// with no match the camera flies to the new plate.
		/// </summary>
		private void FlyToResourceBuildingGoal(int level, Lime.Widget newPlate)
		{
			var bulletIndex = -1;
			var bullets = BulletsController.Bullets;
			for (var i = level; i < level + 10; i++)
			{
				if (GetTier(i) <= levels.GetKeyTier(i) && i < bullets.Count && bullets[i].Button.GloballyVisible)
				{
					bulletIndex = i;
					break;
				}
			}
			if (bulletIndex != -1)
			{
				ZoomAndFlyToFromGoal(bullets[bulletIndex].Button, false, false, false, true);
				return;
			}
			ZoomAndFlyToFromGoal(newPlate, false, false, false, true);
		}

		/// <summary>
		/// Plates with a fixed building type are built at once; other plates open BuildRB, where
		/// each buy refreshes resources and then constructs the chosen type, and the HUD add
		/// buttons stay hidden until the dialog closes.
		/// </summary>
		private void ResourceBuildingPlateClicked(int id, ResourceBuildingDesc cfg, Lime.Widget plate, Lime.Widget newPlate, Goal goal, bool ready)
		{
			if (cfg.SpecificType != ResourceBuildingType.None)
			{
				ConstructResourceBuilding(id, cfg.SpecificType, plate, newPlate, goal);
				return;
			}

			var hud = Root[city.UsingSmallResourceBar() ? "ResBarSmall" : "ResBar"];
			HUD.HideResAddButtons(hud);
			var dialog = new BuildRB(city, cfg, ready);
			ChildDialog = dialog;
			dialog.BuySci = () =>
			{
				RefreshMoneyAndResources();
				ConstructResourceBuilding(id, ResourceBuildingType.Science, plate, newPlate, goal);
			};
			dialog.BuyTech = () =>
			{
				RefreshMoneyAndResources();
				ConstructResourceBuilding(id, ResourceBuildingType.Industrial, plate, newPlate, goal);
			};
			dialog.BuyArt = () =>
			{
				RefreshMoneyAndResources();
				ConstructResourceBuilding(id, ResourceBuildingType.Art, plate, newPlate, goal);
			};
			dialog.NotEnoughCoinsHandler = OnNotEnoughCoinsForResourceBuilding;
			dialog.Closed += () => HUD.ShowResAddButtons(hud);
			dialog.GoldBarProvider = GetGoldBar;
		}

		/// <summary>
		/// Clears the exchange-built callback, removes the placeholder plate and its goal, then
		/// sets up the real building on the original plate.
		/// </summary>
		private void ResourceExchangeBuilt(int id, Lime.Widget plate, Lime.Widget newPlate, Goal goal)
		{
			MakeResourceExchangeBuilt = null;
			newPlate.Unlink();
			goals.RemoveGoal(goal);
			SetupResourceBuilding(id, plate);
		}

		private void ShowResourceBuildingHelperMessage(string message, int level)
		{
			// The message gets a one-based level and that level plus nine, e.g. level 4 gives 5
			// and 14.
			ChildDialog = new MapHelperMessage(message.Localize(level + 1, level + 10), null, null, null, null, TravelMatch.Types.Sam.SamSkin.Scientist, TravelMatch.Types.Sam.SamAnimation.Talk, LoginPlacement.Unknown, "");
		}
		#endregion

		#region Toolbox
		private void ShowLevelTutorial(int level, Lime.Widget finalWidget, string message, int branchLength, int finalWidgetIdx, int currentLevelIndex, List<Lime.Widget> highlightButtons, Action onComplete)
		{
			var scale = MapScaleMax;
			// Flies to the target shifted down by scale * 30 on the y axis at the maximum map
			// scale.
			var offset = new Vector2(0f, scale * 30f);
			ZoomAndFlyTo(finalWidget.CalcPositionInSpaceOf(map) + offset, scale, false, false, true, false, true, null);

			var tutorialInfo = new TutorialInfo();
			// Falls back to the side-path text when branchLength is positive, otherwise to the
			// plain play text; a given message is localized with the one-based level.
			tutorialInfo.Text = message?.Localize(level + 1)
				?? (branchLength > 0
					? "[5762]Play through the side path at level {0}".Localize(level + 1)
					: "[15021]Play at level {0}".Localize(level + 1));
			var tutorialScene = ShowTutorialScene(tutorialInfo, city, null, null);

			var bulletGroups = new List<Node>();
			// Skips the final and current buttons, unfreezes culling on the rest and gathers their
			// BulletGroup nodes for the rotate effect.
			for (var i = 0; i < highlightButtons.Count; i++)
			{
				if (i != finalWidgetIdx && i != currentLevelIndex)
				{
					if (highlightButtons[i].Components.TryGet<ViewCullerComponent>(out var culler))
					{
						culler.FreezeCulled = false;
					}
					var bulletGroup = highlightButtons[i].TryFindNode("BulletGroup");
					if (bulletGroup != null)
					{
						bulletGroups.Add(bulletGroup);
					}
				}
			}

			// onComplete is only scheduled when at least one bullet group was found; with none, it
			// is never called here.
			if (bulletGroups.Count > 0)
			{
				Root.Tasks.Add(RunBulletRotateEffect(bulletGroups, tutorialScene));
				if (onComplete != null)
				{
					Root.Tasks.Add(TutorialSceneCloseHandler);
				}
			}

			// Polls once per frame until the tutorial dialog is gone or closed, then calls
			// onComplete.
			IEnumerator<object> TutorialSceneCloseHandler()
			{
				while(tutorialScene.Dialog != null && !tutorialScene.Dialog.IsClosed) yield return 0;

				onComplete();
			}
		}
		#endregion Toolbox

		#region GenerateMapConfig
		private void MapCharacterButtonClicked(int id)
		{
			// Closes any open tutorial scene before handling the character click.
			if (TutorialScene.Instance != null && !TutorialScene.Instance.Closed)
			{
				TutorialScene.Instance.Close(true);
			}
			MapCharacterClicked(id);
		}

		/// <summary>
		/// Character ids run from 0 to one less than the secondary level count, and none are
		/// produced when that list is empty.
		/// </summary>
		private IEnumerable<int> GetMapCharacterIds() => Enumerable.Range(0, cityData.SecondaryLevels.Count);

		private void FlyToScientist(Lime.Widget widget)
		{
			ZoomAndFlyToFromGoal(widget["ScientistBtn"], false, false, false, true);
		}

		private void ResetScientistAnimation(Lime.Widget widget)
		{
			widget.RunAnimation("ScientistNormal");
		}
		#endregion GenerateMapConfig
	}
}
