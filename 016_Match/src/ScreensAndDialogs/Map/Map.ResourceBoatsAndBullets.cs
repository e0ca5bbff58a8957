/*
 * Runs three map features. The first is moving resources between cities by boat: one boat per city
 * at a time, with arrivals detected by a polling task. The second is the treasure chest: its icon,
 * a dig spot, the countdown and the reward dialog. The third is building the level bullets along
 * the map path. SendResourcesToCurrentCity records a trip in cityData. CheckArrivingBoatsTask
 * waits for arrivals, shows ResCargoGet, then hands the chosen source cities to
 * ReceiveResourcesFromOtherCities, which clears each trip. CreateBullets walks every level and
 * calls CreateBullet, which clones a template into a ViewCuller and, for tracked bullets, fills
 * the bullet arrays and sets up each bullet's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Generated.GameplayGenerated;
using Match.Generated.ModelGenerated;

using Match.ScreensAndDialogs.Dialogs;
using Match.ScreensAndDialogs.Raid;

using Match.Events.Halloween;
using Match.Events.Halloween.Scene;
using Match.Events.Halloween.Ui;
using Match.Events.Christmas.Methods.Animation.Stars;

using Match.TournamentScripts;
using Match.Tournament;
using Match.Tournament.Social.Clans.Competition.UI.Summary;
using Match.Tournament.UI;
using Match.Tournament.UI.Dialog;

using Lime.ExportTasks;
using System.Collections;
using Match.ScreensAndDialogs.Map.Tooltips;
using Match.UI;
using TravelMatch.Trips;
using TravelMatch.Trips.TripClock;
using Match.ScreensAndDialogs.Chests;
using Match.ScreensAndDialogs.Map.Dialogs;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, IMapInternalsForTournament
	{
		/// <summary>
		/// Loads at most one boat's capacity of the chosen resource and records the trip. For
		/// example, 750 tech with a capacity of 500 sends 500 and leaves 250. A zero stock or an
		/// unknown type returns before any state changes, so no sound, timestamp or save happens.
		/// </summary>
		private void SendResourcesToCurrentCity(ResourceBuildingType resource, City destination, int time)
		{
			// The timestamp stays set while the boat is in transit, so a second send is refused
			// until the receiving side clears it.
			if (cityData.BoatSentTimeStamp.HasValue)
				// just return if boat is in progress
				return;

			var boatCapacity = GetBoatCapacity();
			int sentAmount;

			switch(resource)
			{
				case ResourceBuildingType.Industrial:
					var resTech = Math.Min(cityData.TechResources, boatCapacity);
					if (resTech <= 0)
					{
						return;
					}
					cityData.TechResources -= resTech;
					sentAmount = resTech;
					portRoot["TankerResource"].RunAnimation("Tech");
					// Each resource type's amount goes into a different argument position of the
					// spend event: art second, tech third, science fourth.
					DataTracking.FireEventSpendSoft(0, 0, resTech, 0, "port", city, "", 0);
					break;
				case ResourceBuildingType.Science:
					var resScience = Math.Min(cityData.ScienceResources, boatCapacity);
					if (resScience <= 0)
					{
						return;
					}
					cityData.ScienceResources -= resScience;
					sentAmount = resScience;
					portRoot["TankerResource"].RunAnimation("Science");
					DataTracking.FireEventSpendSoft(0, 0, 0, resScience, "port", city, "", 0);
					break;
				case ResourceBuildingType.Art:
					var resArt = Math.Min(cityData.ArtResources, boatCapacity);
					if (resArt <= 0)
					{
						return;
					}
					cityData.ArtResources -= resArt;
					sentAmount = resArt;
					portRoot["TankerResource"].RunAnimation("Art");
					DataTracking.FireEventSpendSoft(0, resArt, 0, 0, "port", city, "", 0);
					break;
				default:
					return;
			}

			this.PlaySoundForSendResources();

			// These fields describe the trip that the receiving city later reads through the
			// source city's data in ReceiveResourcesFromOtherCities.
			cityData.BoatSentTimeStamp = TimeServer.GetTime();
			cityData.BoatSentDestination = (int)destination;
			cityData.BoatSentResourceType = resource;
			cityData.BoatSentResourceAmount = sentAmount;
			cityData.BoatArrivalHandled = false;
			// Saving right after the deduction keeps the lowered stock and the in-transit trip
			// persisted together.
			SaveViewPosAndApplicationData(true);
			portRoot["Tanker"].RunAnimation("Go");
			RefreshMoneyAndResources(false, RefreshFlags.Resources);
		}

		/// <summary>
		/// Returns how much one boat carries. Level 0, or an empty upgrade table, gives the initial
		/// capacity. Level n reads upgrade entry n-1 and is capped at the last entry. For example,
		/// with 3 upgrades, level 5 reads index 2.
		/// </summary>
		private int GetBoatCapacity()
		{
			var maxLevel = The.Config.ResCargoUpgradeCapacities == null ? 0 : The.Config.ResCargoUpgradeCapacities.Length;
			var level = city.Data(The.Progress).ResourcePortLevel;

			// Las Vegas indexes its own capacity table directly by port level, so level 0 reads
			// the first entry there.
			if (city.IsLasVegas())
				return new LasVegasConfig(city).Capacities[level];
			
			if (level == 0 || maxLevel == 0)
				return The.Config.ResCargoInitialCapacity;

			return level <= maxLevel ?
				The.Config.ResCargoUpgradeCapacities[level - 1] :
				The.Config.ResCargoUpgradeCapacities[maxLevel - 1];
		}

		/// <summary>
		/// Endless task that first yields 3 and then yields 2 between checks. It only acts when
		/// this map is the top dialog, no camera is set, dragging is not locked, the map is not
		/// closing, and at least one boat has arrived here.
		/// </summary>
		IEnumerator<object> CheckArrivingBoatsTask()
		{
			yield return 3f;

			while (true)
			{
				yield return 2f;

				if (!IsTopDialog())
				{
					continue;
				}

				if (camera != null)
				{
					continue;
				}

				if (lockDragging)
				{
					continue;
				}

				if (closing)
				{
					continue;
				}

				if (!The.Progress.ArrivedBoats(city).Any())
				{
					continue;
				}

				bool closed = false;
				City[] sourceCities = null;

				// Assigning childDialog ties the arrival dialog to this map. Its callback provides
				// the chosen source cities and ends the wait below.
				childDialog = new ResCargoGet(city, (City[] srcCities) =>
				{
					sourceCities = srcCities;
					closed = true;
				});

				The.SoundManager.PlayVoice("GirlCheering/YourShipIsComingIn");

				// Yields each frame until the dialog reports back. Without this wait, the
				// resources would be received while sourceCities is still null.
				while (!closed)
					yield return 0;

				ReceiveResourcesFromOtherCities(sourceCities);
			}
		}

		/// <summary>
		/// Drops flying resource icons for each source city's cargo and clears that city's
		/// BoatSentTimeStamp, which frees its port to send again. The icon count is the amount
		/// divided by 200, clamped to 1..30, or 1..5 once that type was already dropped in this
		/// batch. For example, 1500 art gives 7 icons, and a second art boat of 3000 gives 5.
		/// </summary>
		void ReceiveResourcesFromOtherCities(City[] sourceCities)
		{
			var dropContainer = portRoot["DropContainer"];
			var sentResTypes = new HashSet<ResourceBuildingType>();
			int artDeliveredAmount = 0, scienceDeliveredAmount = 0, techDeliveredAmount = 0;
			foreach (var sourceCity in sourceCities)
			{
				var sourceCityData = The.Progress.GetCityData(sourceCity);
				int estimateNewResCount = (sourceCityData.BoatSentResourceAmount / 200).Clamp(1, sentResTypes.Contains(sourceCityData.BoatSentResourceType) ? 5 : 30);

				DropResources(dropContainer, sourceCityData.BoatSentResourceAmount, estimateNewResCount, ResBuildingTypeToFlyResType(sourceCityData.BoatSentResourceType));

				sentResTypes.Add(sourceCityData.BoatSentResourceType);
				sourceCityData.BoatSentTimeStamp = null;
				switch (sourceCityData.BoatSentResourceType)
				{
					case ResourceBuildingType.Art:
						artDeliveredAmount += sourceCityData.BoatSentResourceAmount;
						break;
					case ResourceBuildingType.Science:
						scienceDeliveredAmount += sourceCityData.BoatSentResourceAmount;
						break;
					case ResourceBuildingType.Industrial:
						techDeliveredAmount += sourceCityData.BoatSentResourceAmount;
						break;
				}
			}

			// Saving, syncing and zooming only happen when at least one boat was processed. The
			// collect event below fires either way, with zeros for an empty array.
			if (sentResTypes.Count > 0)
			{
				The.ApplicationData.Save();
				The.SocialManager.TrySync();
				ZoomAndFlyTo(dropContainer, -1, false, false);
			}
			DataTracking.FireEventCollectSoft(artDeliveredAmount, techDeliveredAmount, scienceDeliveredAmount, 0, "port", city, "", 0);
		}

		/// <summary>
		/// Returns the hint for where the chest is. It gives a fixed text for this city and the
		/// destination city's own message for another defined city, and an empty string otherwise.
		/// </summary>
		string GetTreasureLocationMessage()
		{
			var chestCity = The.Progress.ChestData.City;
			if (chestCity == (int)city)
				return "[1998]There’s a treasure chest hidden somewhere in this city!";
			if (CityTools.IsDefined(chestCity))
				return ((City)chestCity).TreasureLocationMessage();
			return "";
		}

		/// <summary>
		/// Hides the chest panel and every dig spot on the map.
		/// </summary>
		void HideChest()
		{
			(Root as Widget)["Chest"].Visible = false;
			foreach (var spot in map["TreasureSpots"].Nodes)
			{
				spot.AsWidget.Visible = false;
			}
		}

		/// <summary>
		/// Wires the chest button, then shows the chest according to its status. A Done chest, or
		/// one in an undefined city, is hidden. A not-activated chest shows a gold icon and, in its
		/// own city, one dig spot. Other statuses show the icon and timer only in the chest's city.
		/// </summary>
		void InitChest()
		{
			((Root as Widget)["Chest"]["TimeLeft"] as IText).OverflowMode = TextOverflowMode.Minify;

			(Root as Widget)["BtnChest"].Clicked = () =>
			{
				// Clicks are ignored while the icon is flagged hidden, which includes the time the
				// chest dialog is open.
				if (!chestIcoShown)
					return;
				if (The.Progress.ChestData.Status == ChestStatus.NotActivated)
				{
					new ChestTipDialog(GetTreasureLocationMessage());
					return;
				}

				// An activated chest can only be opened from its own city; clicking elsewhere does
				// nothing.
				if (The.Progress.ChestData.City == (int)city)
				{
					(Root as Widget)["Chest"].RunAnimation("Hide");
					(Root as Widget)["Chest"]["Timer"].RunAnimation("Hide");
					ShowChestDialog();
				}
			};

			The.Progress.UpdateChest();
			var chest = The.Progress.ChestData;
			var cestContainer = (Root as Widget)["Chest"];
			var treasureSpots = map["TreasureSpots"].Nodes;
			foreach (var treasureSpot in treasureSpots)
			{
				treasureSpot.AsWidget.Visible = false;
			}
			// With no dig spots on this map no spot can be chosen, so the chest is marked Done and
			// ends up hidden below.
			if (treasureSpots.Count == 0) // Can't select treasure spot, so hide chest
				chest.Status = ChestStatus.Done;

			if (chest.Status == ChestStatus.Done || !CityTools.IsDefined(chest.City))
			{
				cestContainer.RunAnimation("Hidden");
				cestContainer["Timer"].RunAnimation("Hidden");
			}
			else if (chest.Status == ChestStatus.NotActivated)
			{
				cestContainer.RunAnimation("Show");
				cestContainer["Ico"].RunAnimation("Gold");
				if (chest.City == (int)city)
				{
					// An unset index or one past the current spot count is replaced by a random
					// spot. Saving it keeps the same spot on later visits.
					if (chest.SpotIndex == -1 || chest.SpotIndex >= treasureSpots.Count)
					{
						chest.SpotIndex = Mathf.RandomInt(treasureSpots.Count);
						The.ApplicationData.Save();
					}
					var spot = treasureSpots[chest.SpotIndex].AsWidget;
					spot.Visible = true;
					spot.RunAnimation("Def");

					var spotBtn = spot.Find<Button>("Button");
					// Disables both the spot and the chest button so the chest can't be dug twice.
					// DigOutChestTask enables the chest button again after the dig.
					spotBtn.Clicked = () =>
					{
						spotBtn.Enabled = false;
						Root.Find<Button>("BtnChest").Enabled = false;
						Kontagent.FireEvent(chest.Kind.ToString().ToLower(), 0, 0, "chest", city.KontagentName(), "dug_up");
						tasks.Add(DigOutChestTask(spot));
					};
				}

				chestIcoShown = true;
			}
			else
			{
				if (chest.City == (int)city)
				{
					cestContainer.RunAnimation("Show");
					cestContainer["Ico"].RunAnimation(chest.GetAppearanceId());
					cestContainer["Timer"].RunAnimation("Show");
					chestIcoShown = true;
				}
			}
		}
		
		/// <summary>
		/// Hides the chest panel, plays the spot's dig animation and waits on the spot widget
		/// before opening the chest dialog. If the map is closing by then, the task ends and the
		/// dialog is never shown.
		/// </summary>
		private IEnumerator<object> DigOutChestTask(Widget spot)
		{
			(Root as Widget)["Chest"].RunAnimation("Hide");
			spot.RunAnimation("Action");

			yield return spot;
			
			if (closing)
			{
				yield break;
			}

			Root.Find<Button>("BtnChest").Enabled = true;
			ShowChestDialog(spot);
		}

		/// <summary>
		/// Opens the chest dialog and flags the icon hidden, so clicks and UpdateChestTime do
		/// nothing while it is open. When a dig spot is given, the reward drop is deferred until
		/// the dialog closes; otherwise the counters refresh at once. The icon count is half the
		/// amount, clamped to 1..30. For example, 60 gives 30, 100 also gives 30, and 1 gives 1.
		/// </summary>
		private void ShowChestDialog(Widget spot = null)
		{
			var chestDialog = new ChestDialog(city, spot);

			chestDialog.OnRefreshUI += () =>
			{
				LivesChanged();
				RefreshMoneyAndResources(false, RefreshFlags.All);
			};

			// Stays null if no reward arrives or no spot was given. A later OnRefreshUIEx call
			// replaces an earlier one.
			Action afterClose = null;
			chestDialog.OnRefreshUIEx += (type, amount) =>
			{
				if (spot != null)
				{
					afterClose = () =>
					{
						SetupGenericGoldContainer(spot, new Vector2(0.0f, 0.0f));
						DropResourcesHelper(genericGoldContainer, (amount / 2).Clamp(1, 30), ResBuildingTypeToFlyResType(type));
					};
				}
				else
				{
					RefreshMoneyAndResources(false, RefreshFlags.All);
					GetCollectFXGroup(ResBuildingTypeToFlyResType(type)).RunAnimation("Collected");
				}
			};

			chestDialog.OnClose = () =>
			{
				// A chest that is not finished gets its icon, timer and current appearance back
				// after the dialog closes.
				if (The.Progress.ChestData.Status != ChestStatus.Done)
				{
					(Root as Widget)["Chest"].RunAnimation("Show");
					(Root as Widget)["Chest"]["Timer"].RunAnimation("Show");
					(Root as Widget)["Chest"]["Ico"].RunAnimation(The.Progress.ChestData.GetAppearanceId());

					chestIcoShown = true;
				}

				afterClose.SafeInvoke();
			};

			chestIcoShown = false;
		}

		/// <summary>
		/// Per-update countdown for an activated chest in this city while its icon is shown. At
		/// zero it marks the chest Done and hides the panel; otherwise it writes the formatted
		/// remaining time.
		/// </summary>
		private void UpdateChestTime()
		{
			if (!chestIcoShown || The.Progress.ChestData.City != (int)city
				|| The.Progress.ChestData.Status != ChestStatus.Activated)
				return;

			int timeLeft = The.Progress.ChestData.GetTimeLeft();
			if (timeLeft == 0)
			{
				The.Progress.ChestData.Status = ChestStatus.Done;
				(Root as Widget)["Chest"].RunAnimation("Hide");
				(Root as Widget)["Chest"]["Timer"].RunAnimation("Hide");
				return;
			}

			(Root as Widget)["Chest"]["TimeLeft"].Text = Toolbox.GetFormattedTime(timeLeft);
		}

		protected virtual int[] IgnoredBulletsForLayerBatching => new int[0];

		/// <summary>
		/// Creates a bullet for each level placeholder found on the map, plus its branch bullets.
		/// Each bullet's state comes from the completed level count, the visible window, marathon
		/// data and the fog rules.
		/// </summary>
		private void CreateBullets()
		{
			// lockedTiers counts the first bullets whose GoldGroup stays hidden. On the Test city
			// with fewer than 3 key buildings that is 20, and they are shown once key building 2
			// is constructed. On a single-tier city it covers every level.
			var lockedTiers = 0;
			if (city == City.Test && cityData.KeyBuildings.Count(b => b) < 3)
			{
				lockedTiers = 20;
				OnAfterKeyBuildingContructed += (kbId) =>
				{
					if (kbId == 2)
					{
						for (int i = 0; i < lockedTiers; ++i)
						{
							bullets[i]["GoldGroup"].RunAnimation("Show");
						}
					}
					return false;
				};
			}
			else if (city.IsSingleTierCity())
			{
				lockedTiers = levels.Count;
			}

			var cityCompletedLevelsCount = cityData.Levels.Count;
			// Rounds the visible window up to the next multiple of 10. For example, 0 completed
			// shows 10, 23 shows 30, and 30 shows 40.
			var maxVisibleLevelsCount = (cityCompletedLevelsCount / 10 + 1) * 10;

			// These caps hold until enough levels are completed. Tokyo stops at 96 unless it was
			// replaced, Moscow at 3, and BalloonRace always uses its tournament level count.
			if (city == Match.City.Tokyo && cityCompletedLevelsCount < 96 && !Toolbox.TokyoReplacedWithShanghai())
				maxVisibleLevelsCount = Math.Min(maxVisibleLevelsCount, 96);

			if (city == Match.City.Moscow && cityCompletedLevelsCount < 3)
				maxVisibleLevelsCount = Math.Min(maxVisibleLevelsCount, 3);

			if (city == Match.City.BalloonRace)
				maxVisibleLevelsCount = city.GetTournamentLevelsCount().Value;

			bool showUncompletedBullets = AreUncompletedBulletsShouldBeHidden();

			// True only when the completed count is a nonzero multiple of 10 and the call above
			// returns true. Then the partial fog range is [count, count+1), which covers exactly
			// one bullet. For example, 20 completed puts fog on index 20, the 21st level.
			var animateAutocompleteBullet = cityCompletedLevelsCount != 0 && cityCompletedLevelsCount % 10 == 0 && showUncompletedBullets;
			var goldBulletOnAutocomplete = animateAutocompleteBullet ? cityCompletedLevelsCount : -1;
			var nextGoldBulletOnAutocomplete = goldBulletOnAutocomplete != -1 ? goldBulletOnAutocomplete + 1 : -1;

			var goldenBulletOnAutocomplete = -1;
			var nextGoldenBulletOnAutocomplete = -1;
			// The building rush icon only goes on that fogged bullet, and only while the rush is
			// active in this city.
			var buildingRushBullet = animateAutocompleteBullet && showUncompletedBullets && BuildingRush.IsActive(The.Progress, city) ? goldBulletOnAutocomplete : -1;
			
			var numCompletedKb = 0;
			// Counts fully built key buildings. The count picks the BtnResourse_ button that fog
			// bullets highlight when clicked.
			for (int i = 0; i < cityConfig.KeyBuildings.Count; i++)
			{
				if (CityTools.IsKeybuildingFullyConstructed(city, i))
					numCompletedKb++;
			}

			var universalBulletTemplate = cityStuff["BtnUniversalBullet"];
			var specialBulletTemplate = cityStuff["BtnHardLevelBullet"];
			// Shrinks the shared templates by 1.6, so every bullet cloned from them in this call
			// is smaller.
			if (city == City.Johannesburg)
			{
				universalBulletTemplate.Scale /= new Vector2(1.6f);
				specialBulletTemplate.Scale /= new Vector2(1.6f);
			}

			bool isMarathonActive = IsMarathonActive();
			
			for (int i = 0; i < levels.Count; ++i)
			{
				// Placeholders are named by 1-based level. The first missing one stops bullet
				// creation for that level and all later ones.
				var bulletPlaceholder = (Widget)map.TryFindNode("Bullet_" + (i + 1));
				if (bulletPlaceholder == null)
				{
					Logger.Write(LogLevel.Warning, "Bullet for level {0} not found.", i + 1);
					break;
				}

				// Tier is capped at 2 before indexing the tier table.
				var levelInfo = levels.tier[Math.Min(GetTier(i), 2)][i];
				var specialLevel = levelInfo.IsHard;
				var marathonLevel = GetMarathonLevel(i);
				bool marathonBullet = isMarathonActive && marathonLevel >= 0;
				bool marathonTargetBullet = isMarathonActive && GetMarathonTarget(i) >= 0;
				// For example, with 5 completed, index 4 is current and index 5 is golden. Indices
				// 0..5 count as completed because golden is included, and 5 onward count as
				// uncompleted.
				bool currentBullet = i == cityCompletedLevelsCount - 1;
				bool goldenBullet = i == cityCompletedLevelsCount;
				bool completedBullet = i <= cityCompletedLevelsCount;
				bool lockedBullet = i >= maxVisibleLevelsCount;
				bool uncompletedBullet = i >= cityCompletedLevelsCount;
				bool paritalFogOn = i >= goldBulletOnAutocomplete && i < nextGoldBulletOnAutocomplete;
				bool paritalFogOff = i >= goldenBulletOnAutocomplete && i < nextGoldenBulletOnAutocomplete;

				// The fog bullet is an extra untracked clone placed after the placeholder. Its
				// alpha is 255 times fade, and fade is 1 for the single fogged index. It stays
				// enabled so a click highlights the next key building to build.
				if (paritalFogOn)
				{
					var bullet = CreateBullet(specialLevel ? specialBulletTemplate : universalBulletTemplate, bulletPlaceholder, i, -1, false, true);

					var fade = (1f * (1 - (float)(i - goldBulletOnAutocomplete) / (nextGoldBulletOnAutocomplete - goldBulletOnAutocomplete)));
					var startBulletColor = 255; 
					bullet["BulletGroup"].Color = new Color4((byte)startBulletColor, (byte)startBulletColor, (byte)startBulletColor, (byte)(startBulletColor * fade));

					currentFadingPartBullets.Add(bullet);

					bullet["BulletGroup"].RunAnimation("SuperLocked", 0);
					bullet.Enabled = true;

					bullet.Clicked = () =>
					{
						var kbBtn = map.TryFind<Widget>($"BtnResourse_{numCompletedKb}");
						if (kbBtn != null)
						{
							Root.Tasks.Add(ShowKBHintHighlightTask(numCompletedKb, kbBtn));
						}
					};

					if (i == buildingRushBullet)
					{
						ShowBuildingRushIcon(bullet, false);
					}

					// Plays the avatar jump onto the fog bullet when no branch progress is being
					// shown.
					if (i == goldBulletOnAutocomplete && progressAdvancedBranch == -1)
					{
						RunFbAvatarAnimation(bullet, i);
					}
				}

				if (paritalFogOff)
				{
					var bullet = CreateBullet(specialLevel ? specialBulletTemplate : universalBulletTemplate, bulletPlaceholder, i, -1, false, true);
					
					var fade = (1f * (1 - (float)(i - goldenBulletOnAutocomplete) / (nextGoldenBulletOnAutocomplete - goldenBulletOnAutocomplete)));
					var startBulletColor = 255;
					// Starts fully transparent. The computed fade is stored with the bullet in
					// nextFadingPartBullets for a later fade.
					bullet["BulletGroup"].Color = new Color4((byte)startBulletColor, (byte)startBulletColor, (byte)startBulletColor, 0);

					nextFadingPartBullets.Add(new Tuple<Button, float>(bullet, fade));

					bullet["BulletGroup"].RunAnimation("SuperLocked", 0);
					bullet.Enabled = true;

					bullet.Clicked = () =>
					{
						var kbBtn = map.TryFind<Widget>($"BtnResourse_{numCompletedKb}");
						if (kbBtn != null)
						{
							Root.Tasks.Add(ShowKBHintHighlightTask(numCompletedKb, kbBtn));
						}
					};

					if (i == buildingRushBullet)
					{
						ShowBuildingRushIcon(bullet, false);
					}
				}

				// The placeholder is hidden in every case. For locked, non-marathon levels it
				// stays in the tree as the level's node.
				bulletPlaceholder.Visible = false;

				// A normal bullet is made for each level inside the visible window, and for
				// marathon levels even beyond it. On a fogged index its avatar jump is suppressed,
				// because the fog bullet handles it.
				if (marathonBullet || !lockedBullet)
				{
					var bulletToMarathonTarget = GetMarathonTarget(i);
					var medalToUnlock = GetMarathonMedalName(bulletToMarathonTarget);
					var flagToUnlock = GetMarathonFlagNameByLevel(i);
					
					var bullet = CreateBullet(specialLevel ? specialBulletTemplate : universalBulletTemplate, bulletPlaceholder, i, -1, true, false, !paritalFogOn);
					// Unlinking after cloning leaves the new bullet, created with the same Bullet_
					// id, as the level's node in the map.
					bulletPlaceholder.Unlink();
					bullet["GoldGroup"].RunAnimation(i >= lockedTiers ? "Shown" : "Hidden");

					if (marathonBullet)
					{
						// Shows a flag on levels not yet done, on the next level, and where the
						// marathon level is 0. Bullets beyond the window use the locked flag group
						// and hide their body.
						if (!completedBullet || goldenBullet || marathonLevel == 0)
						{
							var flagGroup = lockedBullet ? bullet["Marathon"]["FlagLockedGroup"] : bullet["Marathon"]["FlagGroup"];
							flagGroup["Flag"].RunAnimation(flagToUnlock);
							flagGroup.RunAnimation("Show");
						}

						if (marathonTargetBullet && The.Progress.MarathonBeginningHandled && (!completedBullet || goldenBullet))
						{
							bullet["Marathon"]["MedalGroup"]["Medal"].RunAnimation(medalToUnlock);
							bullet["Marathon"]["MedalGroup"].RunAnimation("Show");
						}

						bullet["Marathon"].RunAnimation((goldenBullet || currentBullet) ? "Current" : "Def");

						// Bullets ahead of progress, and marathon level 0, get a task that removes
						// the marathon marks once the marathon is over.
						if (i >= cityCompletedLevelsCount || marathonLevel == 0)
						{
							Root.Tasks.Add(MarathonBulletUpdate(bullet, marathonTargetBullet));
						}

						if (lockedBullet)
						{
							bullet["BulletGroup"].Visible = false;
						}
					}

					// Bullets from the next playable level onward are collected in hideGroup.
					if (uncompletedBullet)
					{
						hideGroup.Add(bullet);
					}
				}

				int numBranches;
				// Branch placeholders are named Bullet_n-m. They are always hidden, but branch
				// bullets are only built when the parent level is inside the visible window.
				if (branches.TryGetValue(i, out numBranches))
				{
					for (int j = 0; j < numBranches; ++j)
					{
						bulletPlaceholder = (Widget)map.TryFindNode(string.Format("Bullet_{0}-{1}", i + 1, j + 1));
						if (bulletPlaceholder == null)
						{
							Logger.Write(LogLevel.Warning, "Bullet for level {0}-{1} not found.", i + 1, j + 1);
							break;
						}

						bulletPlaceholder.Visible = false;

						if (!lockedBullet)
						{
							var specialBranchLevel = levelInfo.branch[j].IsHard;
							var bullet = CreateBullet(specialBranchLevel ? specialBulletTemplate : universalBulletTemplate, bulletPlaceholder, i, j);
							bulletPlaceholder.Unlink();
							bullet["GoldGroup"].RunAnimation("Shown");

							if (uncompletedBullet)
							{
								hideGroup.Add(bullet);
							}
						}
					}
				}
			}

			// Subscribes before the first call so friends that load later still appear.
			// UpdateFriendsOnMap unsubscribes once any avatar has been created.
			The.SocialManager.Synced += UpdateFriendsOnMap;
			UpdateFriendsOnMap();
		}

		/// <summary>
		/// Looks up each level's node by its Bullet_ name, which matches either the created bullet
		/// or the remaining placeholder, and adds friend avatars. It stops at the first missing
		/// node.
		/// </summary>
		void UpdateFriendsOnMap()
		{
			var isFriendsLoaded = false;
			var fbButton = cityStuff["BtnFBFriends"];
			for (int i = 0; i < levels.Count; ++i)
			{
				var bulletPlaceholder = (Widget)map.TryFindNode("Bullet_" + (i + 1));
				if (bulletPlaceholder == null)
				{
					Logger.Write(LogLevel.Warning, "Bullet for level {0} not found.", i + 1);
					return;
				}

				// The flag makes sure the Synced handler is removed only once, even when several
				// levels get avatars.
				if (CreateFriendAvatars(fbButton, bulletPlaceholder, i) != null && !isFriendsLoaded)
				{
					The.SocialManager.Synced -= UpdateFriendsOnMap;
					isFriendsLoaded = true;
				}
			}
		}
		
		/// <summary>
		/// Yields every frame until the marathon is inactive and no reward claim is running, then
		/// hides this bullet's flags and, for a target bullet, its medal.
		/// </summary>
		private IEnumerator<object> MarathonBulletUpdate(Widget bullet, bool target)
		{
			while (IsMarathonActive() || marathonRewardClaiming)
			{
				yield return null;
			}

			if (target)
			{
				bullet["Marathon"]["MedalGroup"].RunAnimation("Hide");
			}
			bullet["Marathon"]["FlagGroup"].RunAnimation("Hide");
			bullet["Marathon"]["FlagLockedGroup"].RunAnimation("Hide");
		}
		
		/// <summary>
		/// Clones the template as a locked, disabled button. Its id is built from 1-based numbers,
		/// so level 4, sub-level 1 becomes Bullet_5-2, with _NotTracked added for untracked
		/// bullets. Only the completed levels, the next level and existing or next branch levels
		/// become enabled and get a click handler.
		/// </summary>
		private Button CreateBullet(Widget bulletTemplate, Widget placeholder, int level, int subLevel, bool trackBullet = true, bool insertAfterPlaceholder = false, bool runJumpAnimation = true)
		{
			var bullet = bulletTemplate.DeepCloneFast() as Button;
			bullet.Enabled = false;
			bullet["BulletGroup"].RunAnimation("Locked");
			bullet.Id = "Bullet_" + (level + 1) + (subLevel != -1 ? "-" + (subLevel + 1) : "");

			if (!trackBullet)
				bullet.Id += "_NotTracked";

			var bulletOffset100 = new Vector2(100f, 300f);
			var bulletOffset30 = new Vector2(100f, 30f);
			// In these cities the bullet is anchored at its bottom center and takes the
			// placeholder's scale. The pivot difference times the size moves it to the same spot,
			// so a centered 100x80 placeholder shifts it by (0,40).
			if (city.IsMutableCity() || (int) city >= 97)
			{
				bullet.Pivot = new Vector2(0.5f, 1.0f);
				bullet.Scale = placeholder.Scale;
				bullet.Position = placeholder.Position + (bullet.Pivot - placeholder.Pivot) * placeholder.Size;

				bulletOffset100 = bulletOffset100 * bullet.Scale;
				bulletOffset30 = bulletOffset30 * bullet.Scale;
			}
			else
			{
				bullet.Position = placeholder.Position;
			}

			var localBulletPos = placeholder.CalcPositionInSpaceOf(map);
			// The culler's box reaches 100 to each side, 300 up and 30 down from the placeholder's
			// map position, scaled with the bullet in the cities above.
			var viewCuller = new ViewCuller(this, localBulletPos - bulletOffset100, localBulletPos + bulletOffset30);

			if (insertAfterPlaceholder)
			{
				viewCuller.InsertAfter(placeholder);
			}
			else
			{
				viewCuller.InsertBefore(placeholder);
			}

			viewCuller.AddNode(bullet);
			bullet["FbAvatar"].Layer = 6;

			bullet["Number"].Text = (level + 1).ToString();

			if (trackBullet)
			{
				AddButtonToArrays(bullet, level, subLevel, allBullets, allBranchBullets);
			}

			var numCompletedLevels = cityData.Levels.Count;
			// A level past the next playable one returns still locked. A level equal to the
			// completed count is the current level.
			if (level > numCompletedLevels)
			{
				return bullet;
			}

			var previousBullet = level < numCompletedLevels;
			var branchLevels = previousBullet ? cityData.Levels[level].BranchLevels : null;
			var branchLevelsCount = branchLevels != null ? branchLevels.Count : 0;

			// Branch bullets unlock only under a completed parent and up to one past its recorded
			// branch levels. The entry equal to that count is the current branch.
			if (subLevel >= 0)
			{
				if (!previousBullet)
				{
					return bullet;
				}
				if (subLevel > branchLevelsCount)
				{
					return bullet;
				}
			}

			// Untracked bullets still become enabled here but skip state setup, the click handler
			// and the bullets arrays, so fog bullets keep their own handlers.
			bullet.Enabled = true;
			
			if (trackBullet)
			{
				if (subLevel < 0)
				{
					if (previousBullet)
					{
						InitPreviousBullet(bullet, level);
					}
					else
					{
						InitCurrentBullet(bullet, level, progressAdvancedBranch == -1, runJumpAnimation);
					}
				}
				else
				{
					bool previousBranchBullet = subLevel < branchLevelsCount;
					int rating = previousBranchBullet ? branchLevels[subLevel].rating : 0;
					InitBranchBullet(bullet, level, subLevel, rating, !previousBranchBullet);
				}

				bullet.Clicked = () => { BulletClicked(level, subLevel); };
				// The bullets list is read by level index in InitCurrentBullet, so trunk bullets
				// must be added in level order.
				AddButtonToArrays(bullet, level, subLevel, bullets, branchBullets);
			}

			bullet.Draggable = true;
			return bullet;
		}

		/// <summary>
		/// A trunk button is appended to the list. A branch button goes into a per-level list that
		/// is created the first time that level is seen.
		/// </summary>
		private void AddButtonToArrays(Button button, int level, int subLevel, List<Button> trunkCollection, Dictionary<int, List<Button>> branchCollection)
		{

			if (subLevel < 0)
			{
				trunkCollection.Add(button);
				return;
			}


			List<Button> branchButtons;
			if (branchCollection.TryGetValue(level, out branchButtons))
			{
				branchButtons.Add(button);
			}
			else
			{
				branchButtons = new List<Button>();
				branchButtons.Add(button);
				branchCollection[level] = branchButtons;
			}
		}

		/// <summary>
		/// Clamps the stored rating to 0..3. Only 3 gives the Major look, and the Gold animation is
		/// named by the rating.
		/// </summary>
		protected virtual void InitPreviousBullet(Widget button, int index)
		{
			int rating = cityData.Levels[index].rating;
			rating = rating.Clamp(0, 3);

			button["BulletGroup"].RunAnimation(rating < 3 ? "Normal" : "Major");
			button["Gold"].RunAnimation(rating.ToString());
		}

		/// <summary>
		/// Keeps the older signature, with the avatar jump enabled.
		/// </summary>
		protected virtual void InitCurrentBullet(Widget button, int index, bool isNewLevelUnlocked)
		{
			InitCurrentBullet(button, index, isNewLevelUnlocked, true);
		}
		
		/// <summary>
		/// For a newly unlocked level, points the jump spline's start at the previous bullet. The
		/// start is given in the spline parent's size fractions, lowered by 0.51 of its height. It
		/// also marks the bullet current, adds a goal that flies to it, and moves the rush icon
		/// forward when building rush is active.
		/// </summary>
		protected virtual void InitCurrentBullet(Widget button, int index, bool isNewLevelUnlocked, bool runJumpAnimation)
		{
			if (isNewLevelUnlocked)
			{
				var splinePointStart = button.Find<SplinePoint>("SplinePointJumpStart");

				if (index > 0 && bullets.Count > 0)
				{
					var parent = bullets[index - 1];
					var displacement = ((Widget)parent).CalcPositionInSpaceOf(button);
					displacement -= splinePointStart.Parent.AsWidget.Size * new Vector2(0f, 0.51f);

					splinePointStart.Position = displacement / splinePointStart.Parent.AsWidget.Size;
					
					if (BuildingRush.IsActive(The.Progress, city))
					{
						HideBuildingRushIcon(parent);
					}
						
                    if (runJumpAnimation) {
                        button["FbAvatar"].RunAnimation("Jump");
                    }
				}
			}

			button["BulletGroup"].RunAnimation("Current");

			currentLevelGoal = goals.CreateGoal(5f, null);
			currentLevelGoal.Text = "[359]Complete level {0}".Localize(index + 1);
			currentLevelGoal.Clicked = () => { ZoomAndFlyToFromGoal(button); };

			button["Gold"].RunAnimation("0");
			if (BuildingRush.IsActive(The.Progress, city))
			{
				ShowBuildingRushIcon(button, true);
			}
		}

		/// <summary>
		/// Sets up the same jump start from the previous bullet as InitCurrentBullet and plays the
		/// jump. It skips the goal and state changes and does nothing for the first level or before
		/// any trunk bullet exists.
		/// </summary>
		private void RunFbAvatarAnimation(Button bullet, int index)
		{
			var splinePointStart = bullet.Find<SplinePoint>("SplinePointJumpStart");

			if (index > 0 && bullets.Count > 0)
			{
				var parent = bullets[index - 1];
				var displacement = ((Widget)parent).CalcPositionInSpaceOf(bullet);
				displacement -= splinePointStart.Parent.AsWidget.Size * new Vector2(0f, 0.51f);

				splinePointStart.Position = displacement / splinePointStart.Parent.AsWidget.Size;
				
				bullet["FbAvatar"].RunAnimation("Jump");
			}
		}
		
		/// <summary>
		/// Clamps stars to 0..3 and shows the same rating look as trunk bullets. It replaces the
		/// number with an n-m label and rescales the label to fit the width.
		/// </summary>
		private void InitBranchBullet(Widget button, int level, int subLevel, int stars, bool current)
		{
			stars = stars.Clamp(0, 3);
			button["BulletGroup"].RunAnimation(stars < 3 ? "Normal" : "Major");
			button["Gold"].RunAnimation(stars.ToString());
			var bulletName = $"{level + 1}-{subLevel + 1}";
			var number = button["Number"] as RichText;
			number.Text = bulletName;
			number.RescaleToFitWidth(0);
		}
	}
}
