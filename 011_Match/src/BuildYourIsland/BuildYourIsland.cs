/*
 * Runs an island-building event made of child events: ticket mania, starter pack, special offer,
 * one statue offer per id passed in, and a seasonal offer. All of them share one EconomyManager
 * and one map model held in ModelStorage. The model is rebuilt from the current progress and
 * config when the event's bundle attaches, when progress loads, or when config reloads, but only
 * while the event is enabled. Whether the event is active depends on the config flag, a completed
 * level, the minigame and an attached bundle. Most of the code builds a debug cheat menu whose
 * helpers first satisfy each action's prerequisites.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Lime;
using Match.Tutorial;
using Match.BuildYourIsland.IslandMap;
using Match.BuildYourIsland.StarterPack;
using Match.BuildYourIsland.SpecialOffer;
using Match.BuildYourIsland.SeasonalSpecialOffer;
using Match.BuildYourIsland.TicketMania;
using static Match.Analytics.StatisticsSchema.Data;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.Source.Game;
using static Match.Source.Utility.DumpManager;
using RainbowDash;
using ProtoEvent = Match.Analytics.StatisticsSchema.Data.EventData.Event;
using Match.BuildYourIsland.MonumentStatueIAP;

namespace Match.BuildYourIsland
{
	public class BuildYourIsland : CompoundEvent
	{
		/// <summary>
		/// Toggled by the "Auto claim thresholds when cheating" checkbox. While true, every cheat's
		/// shared callback keeps completing thresholds until none is left.
		/// </summary>
		private bool claimThresholdsOnCheating;

		/// <summary>
		/// Filled once in the constructor, in this order: ticket mania, starter pack, special
		/// offer, statue offers, seasonal offer.
		/// </summary>
		public override List<CompoundEvent.CompoundChildEvent> Events { get; } = new List<CompoundEvent.CompoundChildEvent>();

		public const string BundlePrefix = "BuildYourIsland_Areas";

		public DLCBundle Bundle
		{
			get => DLCBundles.BuildYourIsland;
		}

		public Progress Progress
		{
			get => The.Progress.BuildYourIslandProgress;
		}

		public Config Config
		{
			get => The.Config.BuildYourIslandConfig;
		}

		public EconomyManager EconomyManager { get; private set; }

		public TicketMania.TicketMania TicketMania { get; }
		public SpecialOffer.SpecialOffer SpecialOffer { get; }
		public StarterPack.StarterPack StarterPack { get; }
		public IReadOnlyList<MonumentStatueIAP.MonumentStatueIAP> MonumentStatueIAPs { get; }
		public SeasonalSpecialOffer.SeasonalSpecialOffer SeasonalSpecialOffer { get; }

		public bool UpgradesReminderTutorial1Shown;
		public bool UpgradesReminderTutorial2Shown;

		public override string DataTrackingName => "buildyourisland";
		protected override string CheatsSectionName => "Build Your Island";

		public string PinName => "[26853]Private Island";

		public ModelStorage ModelStorage { get; }
		/// <summary>
		/// Throws UninitializedModelAccessException until ModelStorage has been built. Code that
		/// can run before that should use TryGetModel.
		/// </summary>
		public EconomyManager.MapModel Model
		{
			get
			{
				if (ModelStorage.IsBuilt)
				{
					return ModelStorage.Model;
				}

				throw new UninitializedModelAccessException();
			}
		}

		/// <summary>
		/// Builds one statue offer per id. The ids are enumerated once through ToArray and
		/// duplicates are not filtered, so a repeated id yields two child events.
		/// </summary>
		public BuildYourIsland(IEnumerable<string> islandStatueIds)
		{
			ModelStorage = new ModelStorage();
			EconomyManager = new EconomyManager(this);

			TicketMania = new TicketMania.TicketMania(this);
			Events.Add(TicketMania);
			StarterPack = new StarterPack.StarterPack(this);
			Events.Add(StarterPack);
			SpecialOffer = new SpecialOffer.SpecialOffer(this);
			Events.Add(SpecialOffer);
			MonumentStatueIAPs = islandStatueIds.Select(id => new MonumentStatueIAP.MonumentStatueIAP(this, id)).ToArray();
			Events.AddRange(MonumentStatueIAPs);
			SeasonalSpecialOffer = new SeasonalSpecialOffer.SeasonalSpecialOffer(this);
			Events.Add(SeasonalSpecialOffer);

			// None of the three handlers below is removed here, so they live as long as the source
			// events keep this instance. Each one rebuilds the model only while IsEnabled() is
			// true.
			DLCBundle.BundleAttached += b =>
			{
				// Other bundles attaching are ignored; only this event's bundle triggers a
				// rebuild.
				if (b == Bundle && IsEnabled())
				{
					RefreshModel();
				}
			};
			The.SocialManager.ProgressLoaded += (_) =>
		{
			if (IsEnabled())
			{
				RefreshModel();
			}
		};

			CfgManager.OnConfigReload += () =>
			{
				if (IsEnabled())
				{
					RefreshModel();
				}
			};

		}

		/// <summary>
		/// Progress and Config read through The.Progress and The.Config on every call. A progress
		/// object replaced wholesale, as in CheatResetProgress, is therefore picked up by the next
		/// refresh.
		/// </summary>
		public void RefreshModel()
		{
			ModelStorage.Refresh(Progress, Config, EconomyManager);
		}

		public bool TryGetModel(out EconomyManager.MapModel model)
		{
			if (ModelStorage.IsBuilt)
			{
				model = ModelStorage.Model;
				return true;
			}

			model = null;
			return false;
		}

		/// <summary>
		/// Reports false while the model is not built. Otherwise the current server time is passed
		/// to the economy check.
		/// </summary>
		public bool IsEoCPlayer()
		{
			if (!TryGetModel(out var model))
			{
				return false;
			}
			return EconomyManager.IsEoCPlayer(model, TimeServer.GetTime());
		}

		/// <summary>
		/// The third argument of Item is the predicate that enables the entry. The checkbox toggles
		/// the global config flag and rebuilds the model right away when the event ends up enabled.
		/// </summary>
		protected override void AddCheats(Section section)
		{
			section.CheckBox("Enable event", () => The.Config.BuildYourIslandEnabled, () =>
			{
				The.Config.BuildYourIslandEnabled = !The.Config.BuildYourIslandEnabled;
				if (IsEnabled())
				{
					RefreshModel();
				}
			});

			section.Item("Run minigame on restart", () => CheatResetMiniGame(), null);
			// This entry is enabled only while the globe dialog is on top and the event is
			// enabled. The alert branch covers the dialog changing between the menu being built
			// and the click.
			section.Item("Reopen globe with minigame", () =>
			{
				CheatResetMiniGame();
				if (Dialog.Top is GlobalMap globalMap)
				{
					globalMap.ReopenWithIslandMiniGame();
				}
				else
				{
					new AlertDialog("GlobalMap is not top dialog. Try again!");
				}
			}, () => Dialog.Top is GlobalMap && IsEnabled());

			section.Item("Emulate monument purchase restore", () => EconomyManager.MonumentIAPPurchased());
			// Passes the current server time as the validity time, so area availability is judged
			// at the moment the menu is built.
			AddCommonCheats(section, TimeServer.GetTime(), null);
			AddSkipMinigameCheckBoxCheatToSection(section);
		}

		public static void AddSkipMinigameCheckBoxCheatToSection(Section section)
		{
			section.CheckBox("Should skip BuildYourIsland minigame",
				() => The.Progress.BuildYourIslandProgress.ShouldSkipMinigame,
				() => The.Progress.BuildYourIslandProgress.ShouldSkipMinigame =
				!The.Progress.BuildYourIslandProgress.ShouldSkipMinigame);
		}

		/// <summary>
		/// Both flags are cleared and the data is saved at once, so the minigame runs again after a
		/// restart even when the skip flag had been set.
		/// </summary>
		private void CheatResetMiniGame()
		{
			Progress.ShouldSkipMinigame = false;
			Progress.IsMiniGameCompleted = false;
			The.ApplicationData.Save();
		}

		/// <summary>
		/// validityTime decides which areas count as available. mapReloadCallback runs first inside
		/// the shared callback. Entries that read Model are added only if the model was built when
		/// this menu was created.
		/// </summary>
		public void AddCommonCheats(Section section, DateTime validityTime, Action? mapReloadCallback = null)
		{
			Action callback = () =>
			{
				mapReloadCallback?.Invoke();

				if (claimThresholdsOnCheating)
				{
					// The threshold loop waits until the model reports built and then runs on the
					// next update. Cheats that call RefreshModel just before the callback
					// therefore complete thresholds against the rebuilt model.
					InvokeAfterModelBuilt(ModelStorage, () =>
					{
						// Completes thresholds one by one until TryCompleteNextThreshold returns
						// false. For example, fame that crosses three thresholds gives three
						// passes followed by a fourth that stops.
						while (EconomyManager.TryCompleteNextThreshold(Model, out _))
						{
						}
					});
				}
			};

			section.Item("Schedule random skins", () =>
			{
				// The regex limits input to digits. A value too large for int makes int.TryParse
				// fail, so nothing is scheduled and the callback does not run.
				var dialog = new TextInputDialog("Skins count", new System.Text.RegularExpressions.Regex(@"\d+"), "");
				dialog.Closed += strValue =>
				{
					if (int.TryParse(strValue, out var count))
					{
						for (int i = 0; i < count; i++)
						{
							// These rewards carry no area, spot or skin id.
							EconomyManager.ScheduleReward(new SpotSkinRewardData());
						}
						callback();
					}
				};
			});

			section.Item("Schedule premium rewards", () =>
			{
				// Schedules one reward for every premium skin in every area, regardless of whether
				// the area is available, followed by premium upgrades and then all effects.
				foreach (var spotSkin in Model.Areas.SelectMany(a => a.Spots.SelectMany(s => s.Skins).Where(s => s.IsPremium)))
				{
					EconomyManager.ScheduleReward(new SpotSkinRewardData()
					{
						AreaId = spotSkin.Spot.Area.Id,
						SpotId = spotSkin.Spot.Id,
						SkinId = spotSkin.Id,
					});
				}
				foreach (var upgrade in Model.Areas.SelectMany(a => a.Upgrades.Where(u => u.IsPremium)))
				{
					EconomyManager.ScheduleReward(new SpotSkinRewardData()
					{
						AreaId = upgrade.Area.Id,
						UpgradeId = upgrade.Id,
					});
				}
				foreach (var effect in Model.Areas.SelectMany(a => a.Effects))
				{
					EconomyManager.ScheduleReward(new SpotSkinRewardData()
					{
						AreaId = effect.Area.Id,
						EffectId = effect.Id,
					});
				}
				// Adds three more rewards that carry no ids.
				EconomyManager.ScheduleReward(new SpotSkinRewardData());
				EconomyManager.ScheduleReward(new SpotSkinRewardData());
				EconomyManager.ScheduleReward(new SpotSkinRewardData());
				callback();
			});

			section.Item("Add fame", () =>
			{
				var dialog = new TextInputDialog("Add fame", new System.Text.RegularExpressions.Regex(@"\d+"), "");
				dialog.Closed += strValue =>
				{
					if (int.TryParse(strValue, out var value))
					{
						EconomyManager.IncreaseFame(value);
						callback();
					}
				};
			});

			section.Item("Add tickets", () =>
			{
				var dialog = new TextInputDialog("Add tickets", new System.Text.RegularExpressions.Regex(@"\d+"), "");
				dialog.Closed += strValue =>
				{
					if (int.TryParse(strValue, out var value))
					{
						EconomyManager.IncreaseTickets(value);
						callback();
					}
				};
			});

			section.Item("Remove tickets", () =>
			{
				var dialog = new TextInputDialog($"Remove tickets, current {EconomyManager.Tickets}", new System.Text.RegularExpressions.Regex(@"\d+"), "");
				dialog.Closed += strValue =>
				{
					if (int.TryParse(strValue, out var value))
					{
						// The amount removed is clamped to the current balance. With 50 tickets
						// and an input of 80, exactly 50 are removed, so the balance never drops
						// below zero here.
						EconomyManager.DecreaseTickets(NumericExtensions.Min(value, EconomyManager.Tickets));
						callback();
					}
				};
			});

			section.Item("Add pearls", () =>
			{
				var dialog = new TextInputDialog("Add pearls", new System.Text.RegularExpressions.Regex(@"\d+"), "");
				dialog.Closed += strValue =>
				{
					if (int.TryParse(strValue, out var value))
					{
						EconomyManager.IncreasePearls(value);
						callback();
					}
				};
			});

			section.Item("Remove pearls", () =>
			{
				var dialog = new TextInputDialog($"Remove pearls, current {EconomyManager.Pearls}", new System.Text.RegularExpressions.Regex(@"\d+"), "");
				dialog.Closed += strValue =>
				{
					if (int.TryParse(strValue, out var value))
					{
						EconomyManager.DecreasePearls(NumericExtensions.Min(value, EconomyManager.Pearls));
						callback();
					}
				};
			});

			section.CheckBox("Auto claim thresholds when cheating", () => claimThresholdsOnCheating, () =>
			{
				claimThresholdsOnCheating = !claimThresholdsOnCheating;
			});

			section.CheckBox("Enable monuments purchase", () => Config.EnableMonumentsPurchase, () =>
			{
				Config.EnableMonumentsPurchase = !Config.EnableMonumentsPurchase;
			});

			section.CheckBox("Enable pearls", () => Config.PearlsEnabled, () =>
			{
				Config.PearlsEnabled = !Config.PearlsEnabled;
			});

			section.CheckBox("Enable monument charging", () => Config.MonumentChargeEnabled, () =>
			{
				Config.MonumentChargeEnabled = !Config.MonumentChargeEnabled;
			});

			section.CheckBox("Revert 4+ area progress", () => Config.RevertProgressAfterArea3, () =>
			{
				Config.RevertProgressAfterArea3 = !Config.RevertProgressAfterArea3;
			});

			// Sets the flag back to true so the revert of progress beyond the third area can apply
			// again.
			section.Item("Reset revert 4+ area flag", () => Progress.ShouldRevert4AreaProgress = true);

			AddOffersCheats(section, callback);

			if (ModelStorage.IsBuilt)
			{
				section.Item("Complete all areas", () =>
				{
					foreach (var area in Model.Areas)
					{
						// Skips areas that are already completed or not available at validityTime.
						// CheatCompleteArea pulls in whatever earlier areas an area needs.
						if (!area.IsCompleted && area.IsAvailiableAtTime(validityTime))
						{
							CheatCompleteArea(area, EconomyManager);
						}
					}

					callback();
				}, () => !Model.Areas.All(a => a.IsCompleted));

				section.Item("Reset progress", () =>
				{
					CheatResetProgress();
					callback();
				});

				section.Item("Reset tutorials", () =>
				{
					CheatResetTutorials();
					callback();
				});

				section.Item("Reset progress and tutorials", () =>
				{
					CheatResetProgress();
					CheatResetTutorials();
					callback();
				});

				section.Item("Unlock all skins for all spots for all areas", () =>
				{
					foreach (var skin in Model.Areas.Where(a => a.IsAvailiableAtTime(validityTime)).SelectMany(a => a.Spots).SelectMany(s => s.Skins).Where(s => !s.IsUnlocked))
					{
						CheatUnlockSkin(skin, EconomyManager);
					}
					callback();
				}, () => Model.Areas.Where(a => a.IsAvailiableAtTime(validityTime)).Any(a => a.Spots.Any(s => s.Skins.Any(a => !a.IsUnlocked))));

				section.Item("Unlock all monument spots for all areas", () =>
				{
					// Allowing purchase with fewer than two statues is forced on for the loop and
					// then restored to its cached value.
					var allowToPurchaseMonumentHasLessThanTwoStatuesCachedValue = Config.AllowToPurchaseMonumentsWhenHasLessThanTwoStatues;
					Config.AllowToPurchaseMonumentsWhenHasLessThanTwoStatues = true;

					foreach (var area in Model.Areas.Where(a => a.IsAvailiableAtTime(validityTime)))
					{
						// Last() needs every available area to have at least one monument; an
						// empty list throws. CheatPurchaseMonument buys the whole chain up to the
						// monument it is given, so buying the last one covers the area's earlier
						// ones.
						CheatPurchaseMonument(area.Monuments.Last(), EconomyManager);
					}
					Config.AllowToPurchaseMonumentsWhenHasLessThanTwoStatues = allowToPurchaseMonumentHasLessThanTwoStatuesCachedValue;

					callback();
				}, () => Model.Areas.Where(a => a.IsAvailiableAtTime(validityTime)).Any(a => a.Monuments.Any(m => !m.IsPurchased)));

				section.Item("Randomize skins on spots", () =>
				{
					foreach (var spot in Model.Areas.Where(a => a.IsUnlocked).SelectMany(a => a.Spots.Where(s => s.IsBuilt)))
					{
						// Picks a random unlocked skin for every built spot in an unlocked area.
						// UseSpotSkin is called only when the pick differs from the skin already
						// in use.
						var unlockedSkin = spot.Skins.Where(s => s.IsUnlocked).ToArray().RandomItem();
						if (spot.CurrentSkin != unlockedSkin)
						{
							EconomyManager.UseSpotSkin(spot, unlockedSkin);
						}
					}
					callback();
				});

				section.Item("Regenerate seed", () =>
				{
					// Stores a new random seed. For every unbuilt spot it then drops the progress
					// entries of non-premium skins and the chosen skin id, and rebuilds the model
					// from that state.
					Progress.SpotBuildSkinsRandomSeed = Mathf.RandomGenerator.Next();
					foreach (var spot in Model.Areas.SelectMany(a => a.Spots).Where(s => !s.IsBuilt))
					{
						foreach (var skin in spot.Skins.Where(s => !s.IsPremium))
						{
							spot.Progress.Skins.Remove(skin.Id);
						}
						spot.Progress.SkinId = null;
					}
					RefreshModel();
					callback();
				});

				section.Item("Dump config to desktop", () =>
				{
					// Both dumps go to the user's desktop folder. The trailing Platform.Desktop
					// argument limits this entry to desktop builds.
					JsonDumpingPersistence.WriteToFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "IslandConfig.json"), Config);
					JsonDumpingPersistence.WriteToFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "IslandDailyOffersConfig.json"), Config.DailyOffersMap);
				}, null, false, RainbowDash.Platform.Desktop);

				var statuesSection = section.SubSection("Monument statues");
				statuesSection.Item("Unlock all monument statues", () =>
				{
					foreach (var statue in Model.MonumentStatues)
					{
						EconomyManager.TryUnlockMonumentStatue(statue);
					}

					callback();
				}, () => Model.MonumentStatues.Any(s => EconomyManager.CanUnlockMonumentStatue(s)));

				foreach (var statue in Model.MonumentStatues)
				{
					var statueSection = statuesSection.SubSection(statue.Id);

					statueSection.Item("Aquire", () =>
					{
						EconomyManager.TryUnlockMonumentStatue(statue);
						callback();
					}, () => EconomyManager.CanUnlockMonumentStatue(statue));

					statueSection.Item("Make IAP", () =>
					{
						// Sets the IAP window to run from ten days before to ten days after the
						// local clock, not the server time, so it covers the present.
						statue.Config.IapUnlockRange = new UnlockRange
						{
							Begin = DateTime.Now - TimeSpan.FromDays(10),
							End = DateTime.Now + TimeSpan.FromDays(10),
						};
					}, () => !statue.IsUnlocked);

					statueSection.Item("Charge", () =>
					{
						// Credits gold equal to the cost of the first charge pack before buying
						// that pack. First() requires at least one charge pack config.
						var chargeConfig = statue.Config.ChargePackConfigs.First();
						The.Progress.Gold += chargeConfig.Cost;
						EconomyManager.PurchaseMonumentStatueCharge(statue, chargeConfig);
					}, () => EconomyManager.CanChargeMonumentStatue(statue));

					statueSection.Item("Discharge", () =>
					{
						// Sets the charge end time, uses and duration back to their defaults,
						// which discharges the statue directly without going through the economy
						// manager.
						statue.Progress.ChargedUntil = new ProtoDateTime();
						statue.Progress.ChargedUses = 0;
						statue.Progress.ChargeSecondsDuration = 0;
						callback();
					}, () => EconomyManager.IsMonumentStatueCharged(statue, TimeServer.GetTime()));
				}

				foreach (var area in Model.Areas)
				{
					var areaSection = section.SubSection(area.Id);
					// An area that is locked at validityTime, or whose assets are missing, gets
					// one disabled label and no other entries.
					if (!area.IsAvailiableAtTime(validityTime))
					{
						areaSection.Item($"AREA IS LOCKED UNTILL {area.UnlockTime}", () => { }, () => false);
						continue;
					}

					if (!area.IsAssetsAvailiable())
					{
						areaSection.Item("AREA ASSETS UNAVAILABLE", () => { }, () => false);
						continue;
					}

					areaSection.Item("Unlock", () =>
					{
						CheatUnlockArea(area, EconomyManager);
						callback();
					}, () => !area.IsUnlocked);

					areaSection.Item("Finish", () =>
					{
						CheatFinishArea(area, EconomyManager);
						callback();
					}, () => !area.IsFinished);

					areaSection.Item("Complete", () =>
					{
						CheatCompleteArea(area, EconomyManager);
						callback();
					}, () => !area.IsCompleted);

				areaSection.Item("Unlock all skins for all spots", () =>
				{
					foreach (var spot in area.Spots)
					{
						foreach (var skin in spot.Skins.Where(s => !s.IsUnlocked))
						{
							CheatUnlockSkin(skin, EconomyManager);
						}
					}
					callback();
				}, () => area.Spots.Where(s => s.Skins.Any(skin => !skin.IsUnlocked)).Any());

				areaSection.Item("Build all spots except one", () =>
				{
					// Picks the spots that have no next spots. All of them are unlocked and all
					// but the last are built. The query is lazy, so it is evaluated again for the
					// second loop after the unlocks.
					var spotsToUnlock = area.Spots.Where(s => !s.GetNextSpots().Any());
					foreach (var spot in spotsToUnlock)
					{
						CheatUnlockSpot(spot, EconomyManager);
					}

					foreach (var spot in spotsToUnlock.SkipLast(1))
					{
						CheatBuildSpot(spot, EconomyManager);
					}
					callback();
				}, () => !area.IsFinished);

				areaSection.Item("Unlock all monument spots", () =>
				{
					CheatPurchaseMonument(area.Monuments.Last(), EconomyManager);
					callback();
				}, () => area.Monuments.Any(m => !m.IsPurchased));

				var spotsSection = areaSection.SubSection("Spots");
				foreach (var spot in area.Spots)
				{
					var spotSection = spotsSection.SubSection(spot.Id);

					spotSection.Item("Unlock", () =>
					{
						CheatUnlockSpot(spot, EconomyManager);
						callback();
					}, () => !spot.IsUnlocked);

					spotSection.Item("Build", () =>
					{
						CheatBuildSpot(spot, EconomyManager);
						callback();
					}, () => !spot.IsBuilt);

					spotSection.Item("Unlock all skins", () =>
					{
						foreach (var skin in spot.Skins.Where(s => !s.IsUnlocked))
						{
							CheatUnlockSkin(skin, EconomyManager);
						}
						callback();
					}, () => spot.Skins.Any(s => !s.IsUnlocked));

					spotSection.Item("Rollback", () =>
					{
						CheatRollbackSpot(spot);
						RefreshModel();
						callback();
					}, () => spot.IsBuilt);

					var skinsSection = spotSection.SubSection("Skins");
					foreach (var skin in spot.Skins)
					{
						var skinSection = skinsSection.SubSection(skin.Id);

						skinSection.Item("Unlock", () =>
						{
							CheatUnlockSkin(skin, EconomyManager);
							callback();
						}, () => !skin.IsUnlocked);

						// Unlocking can leave the skin already in use. In that case the callback
						// runs and UseSpotSkin is skipped; otherwise the skin is applied after
						// unlocking.
						skinSection.Item("Apply", () =>
						{
							if (!skin.IsUnlocked)
							{
								CheatUnlockSkin(skin, EconomyManager);
								if (spot.CurrentSkin == skin)
								{
									callback();
									return;
								}
							}
							EconomyManager.UseSpotSkin(spot, skin);
							callback();
						}, () => spot.CurrentSkin != skin);

					}
				}

				var upgradesSection = areaSection.SubSection("Upgrades");
				foreach (var upgrade in area.Upgrades)
				{
					var upgradeSection = upgradesSection.SubSection(upgrade.Id);

					upgradeSection.Item("Build", () =>
					{
						CheatBuildUpgrade(upgrade, EconomyManager);
						callback();
					}, () => !upgrade.IsBuilt);
				}

				if (area.Monuments.Any())
				{
					var monumentsSection = areaSection.SubSection("Monuments");
					foreach (var monument in area.Monuments)
					{
						var monumentSection = monumentsSection.SubSection(monument.Id);

						monumentSection.Item("Purcahse", () =>
						{
							CheatPurchaseMonument(monument, EconomyManager);
							callback();
						}, () => !monument.IsPurchased);
					}
				}
			}
			}
			// Added whether or not the model is built. Each tutorial's reset entry is enabled only
			// once that tutorial has been shown.
			var tutorialSection = section.SubSection("Tutorials");
			foreach (var tutor in GetIslandTutorialTypes())
			{
				tutorialSection.Item(tutor.ToString(), () =>
				{
					tutor.Reset();
				}, () => tutor.IsShown());
			}
		}

		/// <summary>
		/// Polls IsBuilt on a thread-pool task, yielding between checks. The action is then handed
		/// to the main update loop through InvokeOnNextUpdate, so it never runs on the background
		/// thread.
		/// </summary>
		public void InvokeAfterModelBuilt(ModelStorage modelStorage, Action action)
		{
			Task.Run(async () =>
			{
				while (!modelStorage.IsBuilt)
				{
					await Task.Yield();
				}
				Lime.Application.InvokeOnNextUpdate(action);
			});
		}

		public void AddOffersCheats(Section section, System.Action callback)
		{
			section.Item("Regenerate offers", () =>
			{
				// force: true regenerates the daily offers even when the current set would
				// otherwise be kept.
				EconomyManager.TryGenerateNewDailyOffers(Model, force: true);
				callback();
			});

			section.Item("Remove offers increasement", () =>
			{
				// Clears the extended flag before regenerating so the new set is built without the
				// extension.
				Progress.EconomyProgress.HasExtendedDailyOffers = false;
				EconomyManager.TryGenerateNewDailyOffers(Model, force: true);
				callback();
			}, () => EconomyManager.HasExtendedDailyOffers);

			section.Item("Add special offer", () =>
			{
				// The key is "cheat" followed by the current frame index; frame 1200 gives
				// "cheat1200". Tickets, vouchers and a lifetime of 1 to 36 hours are random, and
				// the offer starts at the current server time.
				Config.SpecialOffers.Add("cheat" + The.Application.CurrentFrameIndex, new SpecialOfferConfig()
				{
					Tickets = Mathf.RandomInt(1000, 20000),
					Vouchers = Mathf.RandomInt(100, 2000),
					UnlockRange = new UnlockRange()
					{
						Begin = TimeServer.GetTime(),
						End = TimeServer.GetTime() + TimeSpan.FromHours(Mathf.RandomInt(1, 36))
					}
				});
				callback();
			});

		}

		/// <summary>
		/// Hides the debug overlay when it is in island map mode. The whole progress object is then
		/// replaced with a fresh one, the starter pack purchase is reset and the model is rebuilt
		/// from the new state.
		/// </summary>
		private void CheatResetProgress()
		{
			if (The.Application.DebugOverlayManager.CurrentMode is IslandMapDialog.OverlayMode)
			{
				The.Application.ShowDebugOverlay = false;
			}

			The.Progress.BuildYourIslandProgress = new Progress();
			StarterPack.CheatResetPurchase();
			RefreshModel();
		}

		/// <summary>
		/// Also resets ticket mania's tutorials, which the island tutorial list does not include.
		/// </summary>
		private void CheatResetTutorials()
		{
			foreach (var tutor in GetIslandTutorialTypes().Concat(Match.BuildYourIsland.TicketMania.TicketMania.GetTutorialTypes()))
			{
				tutor.Reset();
			}
		}

		/// <summary>
		/// When an earlier area is unfinished, this finishes that area and returns without calling
		/// UnlockArea. CheatFinishArea then unlocks the following area when it can. Unlocking area
		/// 3 with area 1 unfinished works like this: area 2 is finished, which first finishes area
		/// 1 and unlocks area 2; area 2's spots are built; then area 3 is unlocked.
		/// </summary>
		private void CheatUnlockArea(EconomyManager.AreaModel area, EconomyManager economyManager)
		{
			if (area.PreviousArea?.IsFinished == false)
			{
				CheatFinishArea(area.PreviousArea, economyManager);
				return;
			}

			economyManager.UnlockArea(area);
		}

		private void CheatFinishArea(EconomyManager.AreaModel area, EconomyManager economyManager)
		{
			if (!area.IsUnlocked)
			{
				CheatUnlockArea(area, economyManager);
			}

			// The query is lazy and is checked again after every pass. Each pass builds a
			// snapshot, and each spot is re-checked because building one spot can already have
			// built it as a dependant of another.
			var unbuildedSpots = area.Spots.Where(s => !s.IsBuilt);
			while (unbuildedSpots.Any())
			{
				foreach (var spot in unbuildedSpots.ToArray())
				{
					if (!spot.IsBuilt)
					{
						CheatBuildSpot(spot, economyManager);
					}
				}
			}

			// Unlocking the next area from here is what lets CheatUnlockArea walk forward through
			// a chain of unfinished areas.
			if (area.NextArea != null && economyManager.CanUnlockArea(area.NextArea))
			{
				CheatUnlockArea(area.NextArea, economyManager);
			}
		}

		/// <summary>
		/// Completing an area means finishing it, which builds every spot, and then building every
		/// upgrade not yet built.
		/// </summary>
		private void CheatCompleteArea(EconomyManager.AreaModel area, EconomyManager economyManager)
		{
			if (!area.IsFinished)
			{
				CheatFinishArea(area, economyManager);
			}

			foreach (var upgrade in area.Upgrades.Where(u => !u.IsBuilt))
			{
				CheatBuildUpgrade(upgrade, economyManager);
			}
		}

		/// <summary>
		/// A spot is unlocked here by building every one of its dependant spots that is not yet
		/// built. This can recurse through CheatBuildSpot down the dependency tree.
		/// </summary>
		private void CheatUnlockSpot(EconomyManager.SpotModel spot, EconomyManager economyManager)
		{
			if (!spot.Area.IsUnlocked)
			{
				CheatUnlockArea(spot.Area, economyManager);
			}

			foreach (var child in spot.DependantSpots)
			{
				if (!child.IsBuilt)
				{
					CheatBuildSpot(child, economyManager);
				}
			}
		}

		/// <summary>
		/// Exactly the spot's build cost in tickets is credited before BuildSpot, so the build is
		/// always affordable.
		/// </summary>
		private void CheatBuildSpot(EconomyManager.SpotModel spot, EconomyManager economyManager)
		{
			if (!spot.IsUnlocked)
			{
				CheatUnlockSpot(spot, economyManager);
			}

			economyManager.IncreaseTickets(spot.BuildCost);
			economyManager.BuildSpot(spot);
		}

		/// <summary>
		/// Premium upgrades skip the finished-area requirement; only the area's unlock is ensured
		/// for them.
		/// </summary>
		public void CheatBuildUpgrade(EconomyManager.UpgradeModel upgrade, EconomyManager economyManager)
		{
			if (!upgrade.Area.IsUnlocked)
			{
				CheatUnlockArea(upgrade.Area, economyManager);
			}

			if (!upgrade.Area.IsFinished && !upgrade.IsPremium)
			{
				CheatFinishArea(upgrade.Area, economyManager);
			}

			economyManager.BuildUpgrade(upgrade);
		}

		public void CheatBuildEffect(EconomyManager.EffectModel effect, EconomyManager economyManager)
		{
			if (!effect.Area.IsUnlocked)
			{
				CheatUnlockArea(effect.Area, economyManager);
			}

			economyManager.BuildEffect(effect);
		}

		/// <summary>
		/// Makes sure the statue keyed "TV_Monument" is unlocked. It then walks the monument chain
		/// from the first monument of the first area through NextMonument until it reaches the
		/// target, buying every unpurchased monument on the way. The purchase switch is forced on
		/// for each buy and restored afterwards.
		/// </summary>
		private void CheatPurchaseMonument(EconomyManager.MonumentModel monument, EconomyManager economyManager)
		{
			if (!monument.Area.IsUnlocked)
			{
				CheatUnlockArea(monument.Area, economyManager);
			}

			var tvStatue = monument.Area.Map.MonumentStatues["TV_Monument"];
			if (!tvStatue.IsUnlocked)
			{
				economyManager.UnlockMonumentStatue(tvStatue);
			}

			var initialMonument = monument.Area.Map.Areas[0].Monuments.First();
			var current = initialMonument;

			while (true)
			{
				if (!current.IsPurchased)
				{
					var forceEnable = Config.EnableMonumentsPurchase;
					Config.EnableMonumentsPurchase = true;

					economyManager.MonumentIAPPurchased();
					economyManager.PurchaseMonument(current);
					Config.EnableMonumentsPurchase = forceEnable;
				}

				if (current == monument)
				{
					break;
				}
				current = current.NextMonument;
			}
		}

		/// <summary>
		/// Builds the spot first, even when the skin is already unlocked. The skin is unlocked as
		/// unseen.
		/// </summary>
		public void CheatUnlockSkin(EconomyManager.SpotSkinModel spotSkin, EconomyManager economyManager)
		{
			if (!spotSkin.Spot.IsBuilt)
			{
				CheatBuildSpot(spotSkin.Spot, economyManager);
			}

			if (spotSkin.IsUnlocked)
			{
				return;
			}

			economyManager.UnlockSpotSkin(spotSkin, unseen: true);
		}

		/// <summary>
		/// Rolls back later unlocked areas first, so that the furthest area is reset before the
		/// ones before it.
		/// </summary>
		private void CheatRollbackArea(EconomyManager.AreaModel area)
		{
			if (area.NextArea?.IsUnlocked == true)
			{
				CheatRollbackArea(area.NextArea);
			}

			ResetFields(area.Progress);
		}

		private void CheatRollbackUpgrade(EconomyManager.UpgradeModel upgrade)
		{
			ResetFields(upgrade.Progress);
		}

		/// <summary>
		/// Clears, in order, the next area, the area's upgrades if the area was finished, this
		/// spot's progress, and each unlocked next spot. When all dependants are still built, the
		/// spot gets the current server time as its unlock time.
		/// </summary>
		public void CheatRollbackSpot(EconomyManager.SpotModel spot)
		{
			if (spot.Area.NextArea?.IsUnlocked == true)
			{
				CheatRollbackArea(spot.Area.NextArea);
			}

			if (spot.Area.IsFinished)
			{
				foreach (var upgrade in spot.Area.Upgrades)
				{
					CheatRollbackUpgrade(upgrade);
				}
			}
			ResetFields(spot.Progress);

			foreach (var nextSpot in spot.GetNextSpots().Where(s => s.IsUnlocked))
			{
				CheatRollbackSpot(nextSpot);
			}

			if (spot.DependantSpots.All(d => d.IsBuilt))
			{
				spot.Progress.UnlockTime = TimeServer.GetTime();
			}
		}

		/// <summary>
		/// Creates a blank instance through the type's parameterless constructor and copies each
		/// public instance field from it onto obj. Properties and non-public fields are left
		/// unchanged.
		/// </summary>
		private void ResetFields(object obj)
		{
			var type = obj.GetType();
			var blank = Activator.CreateInstance(type);

			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				field.SetValue(obj, field.GetValue(blank));
			}
		}

		/// <summary>
		/// Checks level index LevelsCompletedToUnlock - 1 in the city; a setting of 20 checks level
		/// 19. Unlike IsActiveByProgress, it does not require the minigame to be finished.
		/// </summary>
		public bool CanAccessIsland()
		{
			return IsEnabled() && The.Progress.GetCityData(City.Sydney).IsLevelCompleted(Config.LevelsCompletedToUnlock - 1);
		}

		public bool ShouldPlayMinigame()
		{
			return CanAccessIsland() && Progress.IsMiniGameCompleted == false;
		}

		/// <summary>
		/// Attaches the bundle only when it is installed and not yet attached. The model itself is
		/// built by the handlers set up in the constructor.
		/// </summary>
		protected override IEnumerator<object> InitSelf()
		{
			if (Bundle.Installed && !Bundle.Attached)
			{
				Bundle.Attach();
			}
			yield break;
		}

		/// <summary>
		/// Requires enabled progress, an attached bundle and a built model, so Model is safe to
		/// read whenever the event counts as active.
		/// </summary>
		protected override bool IsSelfActive()
		{
			return IsActiveByProgress() && IsAssetsAvailable() && ModelStorage.IsBuilt;
		}

		public bool IsActiveByProgress()
		{
			return
				IsEnabled()
				&& The.Progress.GetCityData(City.Sydney).IsLevelCompleted(Config.LevelsCompletedToUnlock - 1)
				&& Progress.IsMiniGameCompleted
				;
		}

		public override bool IsAssetsAvailable()
		{
			return Bundle.Installed && Bundle.Attached;
		}

		public override bool IsEnabled()
		{
			return The.Config.BuildYourIslandEnabled;
		}

		/// <summary>
		/// Reading Model below needs the built-model check here, since Model throws when it is not
		/// built.
		/// </summary>
		public override bool ShouldBeInEventStats()
		{
			return IsActive() && ModelStorage.IsBuilt;
		}
		protected override void FillSelfDebugOverlay(Action<string> writeLine)
		{
			writeLine($"IsActive: {IsActive()}");
			writeLine($"ShouldPlayMinigame: {ShouldPlayMinigame()}");
			writeLine($"CanAccessPearls: {EconomyManager.CanAccessPearls()}");
		}

		protected override void PopulateSelfEventData(ProtoEvent data)
		{
			data.buildyourisland = new ProtoEvent.Buildyourisland()
			{
				prestige = EconomyManager.Fame,
				current_level = EconomyManager.GetCurrentThreshold(Model).Level,
				built_spots = Model.Areas.SelectMany(a => a.Spots).Where(s => s.IsBuilt).Count(),
				current_region = ((Func<float>)(() => {
					// IndexOf is zero-based, so the first area reports 1. An area that is not in
					// the list gives -1 and reports 0.
					var result = 1f;
					var currentArea = Model.GetCurrentArea(TimeServer.GetTime(), false);
					result = Model.Areas.IndexOf(currentArea) + 1;
					return result;
				}))(),
				monument_spots = Model.Areas.SelectMany(a => a.Monuments).Where(m => m.IsPurchased).Count(),
				monuments = Model.Areas.SelectMany(a => a.Monuments).Where(m => m.IsPurchased).Where(m => m.CurrentStatue != null).Count()
			};
		}

		protected override string GetEventPath()
		{
			return "BuildYourIsland";
		}

		/// <summary>
		/// Every path is built by joining with "/". For example, GetSpotSkinDirectory("a1", "s2",
		/// "k3") yields GetFolderPath() + "/Data/Areas/a1/Spots/s2/Skins/k3".
		/// </summary>
		public string GetMonumentStatuesDirectory()
		{
			return GetFolderPath() + "/Data/MonumentStatues";
		}

		public string GetMonumentStatueDirectory(string statueId)
		{
			return GetMonumentStatuesDirectory() + "/" + statueId;
		}

		#region Areas
		public string GetAreasDirectory()
		{
			return GetFolderPath() + "/Data/Areas";
		}

		public string GetAreaDirectory(string areaId)
		{
			return GetAreasDirectory() + "/" + areaId;
		}

		public string GetSpotsDirectory(string areaId)
		{
			return GetAreaDirectory(areaId) + "/Spots";
		}

		public string GetSpotDirectory(string areaId, string spotId)
		{
			return GetSpotsDirectory(areaId) + "/" + spotId;
		}

		public string GetUpgradesDirectory(string areaId)
		{
			return GetAreaDirectory(areaId) + "/Upgrades";
		}

		public string GetUpgradeDirectory(string areaId, string upgradeId)
		{
			return GetUpgradesDirectory(areaId) + "/" + upgradeId;
		}

		public string GetMonumentsDirectory(string areaId)
		{
			return GetAreaDirectory(areaId) + "/Monuments";
		}

		public string GetMonumentDirectory(string areaId, string monumentId)
		{
			return GetMonumentsDirectory(areaId) + "/" + monumentId;
		}

		public string GetEffectsDirectory(string areaId)
		{
			return GetAreaDirectory(areaId) + "/Effects";
		}

		public string GetEffectDirectory(string areaId, string effectId)
		{
			return GetEffectsDirectory(areaId) + "/" + effectId;
		}

		public string GetSpotSkinsDirectory(string areaId, string spotId)
		{
			return GetSpotDirectory(areaId, spotId) + "/Skins";
		}

		public string GetSpotSkinDirectory(string areaId, string spotId, string skinId)
		{
			return GetSpotSkinsDirectory(areaId, spotId) + "/" + skinId;
		}

		#endregion

		/// <summary>
		/// Returns 0 while the model is not built instead of throwing.
		/// </summary>
		public int GetUnseenActivityCount()
		{
			if (!TryGetModel(out var model))
			{
				return 0;
			}
			return EconomyManager.GetUnseenActivityCount(model);
		}

		/// <summary>
		/// Selects every TutorialType whose name starts with "BuildYourIsland", so a new enum value
		/// with that prefix is picked up here without other changes.
		/// </summary>
		public static IEnumerable<TutorialType> GetIslandTutorialTypes()
		{
			return Enum.GetValues(typeof(TutorialType)).Cast<TutorialType>().Where(v => v.ToString().StartsWith("BuildYourIsland"));
		}

		public string TutorialSilentScenePath => GetFolderPath() + "/TutorialsStuff/SilentTutorial";
		public string TutorialNoSamScenePath => GetFolderPath() + "/TutorialsStuff/NoSamTutorial";
		public string TutorialTicketManiaBadgeAccentPath => GetFolderPath() + "/TutorialsStuff/TicketManiaBadgeAccent";
	}
}
