/*
 * Shows and runs the resource-building slots on the city map. SetupResourceBuilding either builds
 * an unbuilt plate, with a worker counter, a hint button and a "BuildRes" goal, or hands a typed
 * slot to SetupConstructedResourceBuilding, which wraps the building in a ViewCuller.
 * ConstructResourceBuilding records the type and collection time, saves, and plays the build
 * animation. It then wires the building through InitResourceBuilding, which gives farm types a bar
 * from AddResourceBar that fills over time and offers collect, upgrade and demolish buttons.
 * Demolishing sets the slot back to None and calls SetupResourceBuilding again. The DropResources
 * overloads add resources to progress and city data, stamp activity time, optionally save, and
 * spawn flying icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tournament;
using Node = Lime.Node;
using Sam;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, IMapInternalsForTournament
	{
		/// <summary>
		/// Only a slot whose type is None and whose first level (Levels * 10) is within the city's
		/// level count gets a new plate; a typed slot is delegated, and an untyped slot beyond the
		/// unlocked levels shows nothing.
		/// </summary>
		void SetupResourceBuilding(int id, Widget plate)
		{
			// The original plate stays hidden on every path; its position is reused and it is kept
			// so a later demolish can rebuild the slot at the same spot.
			plate.Visible = false;

			ResourceBuildingDesc cfg = cityConfig.ResourceBuildings[id];
			// For example, Levels = 4 gives level 40, the base of the ten-level range this slot
			// covers.
			int level = cfg.Levels * 10;
			// The type used below is read from cfg.SpecificType after this Sydney override, so the
			// slot at level 40 in Sydney is treated as a Resource Exchange.
			if (city == City.Sydney && level == 40)
			{
				cfg.SpecificType = ResourceBuildingType.ResourceExchange;
			}

			int maxLevel = cityData.Levels.Count;
			ResourceBuildingType type = cfg.SpecificType;
			if (cityData.ResourceBuildings[id].Type == ResourceBuildingType.None)
			{
				if (level <= maxLevel)
				{
					Widget newPlate = (Widget)((Widget)cityStuff["ResourceBuildingBase"]).DeepCloneFast();
					// The Id carries the slot's ordinal, e.g. level 40 gives
					// "ExtendedBuildPlate4".
					newPlate.Id = string.Format("ExtendedBuildPlate{0}", level / 10);
					newPlate.Visible = true;
					newPlate.Position = plate.Position;
					newPlate.InsertBefore(plate);

					// Johannesburg shrinks every map building and bar by the same 1.6 factor, so a
					// new widget here must get it too.
					if (city == City.Johannesburg) newPlate.Scale /= new Vector2(1.6f);

					// Each matching hard-hat group plays an animation chosen by building type;
					// types not listed keep "ResourceBuilding".
					IEnumerable<Node> hardHats = ((Node)newPlate["HardHat"]).Nodes.Where(n => n.Id != null && n.Id == "HardHatSmGroup");

					string animationName = "ResourceBuilding";
					switch (type)
					{
						case ResourceBuildingType.GreenGemFactory:
							animationName = "GreenGem";
							break;

						case ResourceBuildingType.ResourceExchange:
							animationName = "ExchangeMarket";
							break;

						case ResourceBuildingType.Casino:
							animationName = "SlotMachine";
							break;
					}

					foreach (var hardHat in hardHats)
						hardHat.RunAnimation(animationName);

					// A slot marked AlreadyBuilt counts all ten workers as enabled whatever the
					// tiers are.
					bool enabled = cityData.ResourceBuildings[id].AlreadyBuilt;
					int enabledCount = 0;

					// Counts the ten consecutive level indices from level upward whose current
					// tier is above that level's key tier.
					for (var i = 0; i < 10; i++)
					{
						if (enabled || GetTier(level + i) > levels.GetKeyTier(level + i))
						{
							enabledCount++;
						}
					}

					// A Tokyo casino, where Tokyo has not been replaced by Shanghai, needs an
					// eleventh worker, which is granted when the Tokyo progress check (71, 2)
					// passes.
					bool isCasinoNow =
							city == City.Tokyo
						 && !Toolbox.TokyoReplacedWithShanghai()
						 && cfg.SpecificType == ResourceBuildingType.Casino
					;

					bool isCasinoCase = isCasinoNow && (The.Progress.TokyoData.IsLevelCompleted(71, 2));

					if (isCasinoCase)
					{
						enabledCount++;
					}

					int workersNow = isCasinoNow ? 11 : 10;
					// "Unlocked" only on an exact match, e.g. 11 / 11 for the casino case;
					// anything lower shows "Enabled".
					newPlate.RunAnimation(enabledCount == workersNow ? "Unlocked" : "Enabled");

					newPlate["Counter"].Text = string.Format("{0} / {1}", enabledCount, workersNow);
					// The second counter shows one less than the real count, e.g. "6 / 10" when
					// seven are enabled.
					newPlate["CounterNew"].Text = string.Format("{0} / {1}", enabledCount - 1, workersNow);

					// The hint button is wired only while workers are missing; its text shows the
					// range level + 1 to level + 10, e.g. 41 to 50 for level 40.
					if (enabledCount < workersNow)
					{
						string message;
						if (cfg.SpecificType == ResourceBuildingType.ResourceExchange)
						{
							message = "[362]Unlock all white office workers on levels from {0} to {1} to build Resource Exchange.";
						}
						else if (cfg.SpecificType == ResourceBuildingType.Casino)
						{
							message = "[542]Unlock all croupiers on levels from {0} to {1} to build Casino.";
						}
						else if (cfg.SpecificType == ResourceBuildingType.GreenGemFactory)
						{
							message = "[543]Unlock all yellow workers on levels from {0} to {1} to build Gem Factory.";
						}
						else
						{
							message = "[68]Unlock all blue workers on levels from {0} to {1} to build Resource Building.";
						}

						((Widget)newPlate["BtnNeedWorkers"]).DraggableClicked(() =>
						{
							childDialog = new MapHelperMessage(
								string.Format(
									StringExtensions.Localize(message),
									level + 1,
									level + 10
								),
								Sam.Animation.IdleSmiling,
								SuppressCarnival,
								false,
								null, null, null, city, null);
						});
					}

					// Falls back to the middle of the range when the config gives no road level,
					// e.g. level 40 gives 45.
					int roadLevel = cfg.RoadLevel > 0 ? cfg.RoadLevel : level + 5;

					// For example, 7 of 10 workers gives 0.7; a full set gives 0.95.
					float progress = enabledCount < workersNow ? (float)enabledCount / workersNow : 0.95f;

					Goal goal;
					if (cfg.SpecificType == ResourceBuildingType.ResourceExchange)
					{
						goal = goals.CreateGoal(0f, "BuildRes");
						goal.Text = StringExtensions.Localize("[363]Build resource exchange\nat level {0}", roadLevel);
						goal.Progress = progress;
						goal.Slot["IconGroup"].RunAnimation("ExchangeMarket");
					}
					else if (cfg.SpecificType == ResourceBuildingType.Casino)
					{
						goal = goals.CreateGoal(0f, "BuildRes");
						// The casino goal names a fixed Tokyo level, "72-3", instead of roadLevel.
						string tokyoLevel = string.Format("{0}-{1}", 72, 3);
						goal.Text = StringExtensions.Localize("[544]Build Casino\nat level {0}", tokyoLevel);
						goal.Progress = progress;
						goal.Slot["IconGroup"].RunAnimation("SlotMachine");
					}
					else if (cfg.SpecificType == ResourceBuildingType.GreenGemFactory)
					{
						goal = goals.CreateGoal(0f, "BuildRes");
						goal.Text = StringExtensions.Localize("[545]Build Gem Factory\nat level {0}", roadLevel);
						goal.Progress = progress;
						goal.Slot["IconGroup"].RunAnimation("GreenGem");
					}
					else
					{
						// For plain resource buildings, a full set of workers plays "ResReady" on
						// the goal slot and sets no progress value.
						goal = goals.CreateGoal(0f, "BuildRes");
						if (enabledCount < workersNow)
						{
							goal.Progress = (float)enabledCount / workersNow;
						}
						else
						{
							goal.Slot.RunAnimation("ResReady");
						}
						goal.Text = StringExtensions.Localize("[364]Build resource building\nat level {0}", roadLevel);
					}

					// The goal and the plate button both open the construct dialog; the goal also
					// passes the type. Each callback captures plate, newPlate and goal so
					// construction can remove the plate and goal.
					goal.Clicked = () =>
					{
						childDialog = new ConfigConstructSelectDialog(type, id, () => ConstructResourceBuilding(id, type, plate, newPlate, goal));
					};

					newPlate["BtnResourse"].DraggableClicked(() =>
					{
						childDialog = new ConfigConstructSelectDialog(id, () => ConstructResourceBuilding(id, type, plate, newPlate, goal));
					});

					if (cfg.SpecificType == ResourceBuildingType.ResourceExchange)
					{
						// Lets other Map code build the exchange directly through the same path as
						// the dialogs.
						MakeResourceExchangeBuilt = () => ConstructResourceBuilding(id, type, plate, newPlate, goal);
					}

					if (city == City.Sydney && id == 0)
					{
						// Reports the slot's worker progress as a percentage, e.g. 0.95 becomes
						// 95.
						Achievements.ReportAchievement("worldsagaF2P10_resourcemagnate", progress * 100f);
					}

					return;
				}
			}
			else
			{
				// A typed slot already has a building, so no plate or goal is made.
				SetupConstructedResourceBuilding(id, plate);
				return;
			}
		}

		/// <summary>
		/// Returns a fresh deep clone of the city template for the type. None and any other
		/// unlisted type throw.
		/// </summary>
		protected Widget ResourceBuildingTemplateForType(ResourceBuildingType type)
		{
			switch (type)
			{
				case ResourceBuildingType.Science:
					return (Widget)((Widget)cityStuff["ResourceBuildingScience"]).DeepCloneFast();

				case ResourceBuildingType.Industrial:
					return (Widget)((Widget)cityStuff["ResourceBuildingTech"]).DeepCloneFast();

				case ResourceBuildingType.Art:
					return (Widget)((Widget)cityStuff["ResourceBuildingArt"]).DeepCloneFast();

				case ResourceBuildingType.ResourceExchange:
					return (Widget)((Widget)cityStuff["MoneyExchangeBuilding"]).DeepCloneFast();

				case ResourceBuildingType.Casino:
					return (Widget)((Widget)cityStuff["SlotMachineBuilding"]).DeepCloneFast();

				case ResourceBuildingType.GreenGemFactory:
					return (Widget)((Widget)cityStuff["GreenGemBuilding"]).DeepCloneFast();

				default:
					throw new Lime.Exception("Invalid building type in ResourceBuildingTemplateForType ({0})", (int)type);
			}
		}

		/// <summary>
		/// Reads the type and upgrade level (0 to 2) from saved city data. The config's level base
		/// is passed on for the collect goal's road-level fallback.
		/// </summary>
		void SetupConstructedResourceBuilding(int id, Widget plate)
		{
			ResourceBuildingType type = cityData.ResourceBuildings[id].Type;
			int level = cityData.ResourceBuildings[id].Level;
			int functioningLevel = cityConfig.ResourceBuildings[id].Levels * 10;

			Widget building = ResourceBuildingTemplateForType(type);

			// In Sydney the collect icon of Art, Science and Industrial buildings is moved to
			// layer 4.
			if ((city == City.Sydney)
				&& ((type == ResourceBuildingType.Art) || (type == ResourceBuildingType.Science) || (type == ResourceBuildingType.Industrial)))
			{
				((Node)building["ResIndicator"]["BtnCollect/Ico"]).Layer = 4;
			}

			if (city == City.Johannesburg) building.Scale /= new Vector2(1.6f);

			building.Position = plate.Position;
			int insertPos = plate.Parent.Nodes.IndexOf(plate);
			// Culling bounds are plate.Position minus size and plus size2, 300 units each way; the
			// gem factory widens the Y extent on the minus side to 500.
			Vector2 size = new Vector2(300f, 300f);
			Vector2 size2 = new Vector2(300f, 300f);

			if (type == ResourceBuildingType.GreenGemFactory)
			{
				size.Y = 500f;
			}

			// The culler takes the plate's index in its parent, so the building keeps the plate's
			// draw order.
			Node culler = new ViewCuller(this, plate.Position - size, plate.Position + size2, true);
			plate.Parent.Nodes.Insert(insertPos, culler);
			plate.Visible = false;
			culler.AddNode(building);

			// Upgrade level picks the resting pose: level 0 or any exchange uses "Builded", level
			// 1 uses "Uped01", and higher levels use "Uped02".
			if (level == 0 || type == ResourceBuildingType.ResourceExchange)
			{
				building.RunAnimation("Builded");
			}
			else if (level == 1)
			{
				building.RunAnimation("Uped01");
			}
			else
			{
				building.RunAnimation("Uped02");
			}
			InitResourceBuilding(id, type, building, plate, functioningLevel);

			// Updates the culler once at zero delta so the chosen animation's first frame applies
			// immediately.
			building.Parent.Update(0);
		}

		/// <summary>
		/// Called from the construct dialogs or MakeResourceExchangeBuilt. The slot type is saved
		/// before any visuals, so a reload shows the building even if the animation is cut short.
		/// </summary>
		void ConstructResourceBuilding(int id, ResourceBuildingType type, Widget plate, Widget newPlate, Goal goal)
		{
			int level = cityConfig.ResourceBuildings[id].Levels * 10;
			cityData.ResourceBuildings[id].Type = type;
			// An already-built slot is back-dated by FillTime so its bar starts full; e.g.
			// FillTime 3600 sets the last collection one hour ago. A new slot starts empty.
			if (cityData.ResourceBuildings[id].AlreadyBuilt)
			{
				int li = cityConfig.ResourceBuildings[id].FillTime;
				cityData.ResourceBuildings[id].LastResourcesCollectedTime = TimeServer.GetTime(false).Subtract(TimeSpan.FromSeconds(li));
			}
			else
			{
				cityData.ResourceBuildings[id].LastResourcesCollectedTime = TimeServer.GetTime(false);
			}

			SaveViewPosAndApplicationData();

			RefreshPassportGoals();

			Widget building = ResourceBuildingTemplateForType(type);

			if ((city == City.Sydney)
				&& ((type == ResourceBuildingType.Art) || (type == ResourceBuildingType.Science) || (type == ResourceBuildingType.Industrial)))
			{
				((Node)building["ResIndicator"]["BtnCollect/Ico"]).Layer = 4;
			}
			building.Position = newPlate.Position;
			// The building takes the new plate's place in draw order, and the plate is then
			// unlinked. The original hidden plate is kept for a later demolish.
			building.InsertBefore(newPlate);

			building.RunAnimation("Build");
			// Applies the first "Build" frame now, before the Johannesburg scaling and the camera
			// fly-to.
			building.Update(0);

			if (city == City.Johannesburg) building.Scale /= new Vector2(1.6f);

			newPlate.Unlink();
			ZoomAndFlyTo(building.Position, MapScaleMin);
			// Removes the "BuildRes" goal created by SetupResourceBuilding.
			goals.RemoveGoal(goal);

			// Runs when an animation on the building stops. Except for the exchange, it restores
			// the upgrade pose from saved data and then wires buttons and the bar through
			// InitResourceBuilding.
			building.AnimationStopped += () =>
			{
				The.SoundManager.PlayVoice("WayToBuildIt", false, 2f, 0f, false, 1f, 0f, 1f);
				RefreshPassportIcon(true);
				if (type != ResourceBuildingType.ResourceExchange)
				{
					int upgradeLevel = cityData.ResourceBuildings[id].Level;
					if (upgradeLevel == 1)
					{
						building.RunAnimation("Up01");
					}
					else if (upgradeLevel == 2)
					{
						building.RunAnimation("Up02");
					}
					InitResourceBuilding(id, type, building, plate, level);
				}
			};

			if (type == ResourceBuildingType.ResourceExchange)
			{
				// The exchange building leaves the map once its build animation ends, and the
				// exchange button is refreshed instead.
				building.AnimationStopped += () =>
				{
					building.Unlink();
					UpdateResourceExchangeButton();
				};
			}
			else if (type == ResourceBuildingType.GreenGemFactory)
			{
				building.AnimationStopped += () =>
				{
					string bodyText;
					// The gem factory's tutorial text depends on whether an exchange exists or the
					// exchange ability was bought.
					if (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange"))
					{
						bodyText = "[691]From now on you can drill for green gems using other resources!";
					}
					else
					{
						bodyText = "[640]Green Gem Drill can't work without the Trade Center. Build one at Sydney.";
					}

					TutorialData tutorialData = new TutorialData();
					tutorialData.Text = bodyText;
					tutorialData.Highlight = Highlight.Arrow;
					tutorialData.HighlightPositionFunc = () => building.CalcPositionInSpaceOf(The.World);
					NewTutorialDialog(tutorialData, city);
				};
			}
		}

		/// <summary>
		/// Only resource-farm types get a fill bar. The gem factory button checks the exchange
		/// condition at click time rather than at setup, so building an exchange later takes effect
		/// without re-init.
		/// </summary>
		void InitResourceBuilding(int id, ResourceBuildingType type, Widget building, Widget plate, int level)
		{
			if (Toolbox.IsResourceFarm(type))
				AddResourceBar(id, building, plate, level);

			if (type == ResourceBuildingType.Casino)
			{
				building["BtnCasino"].DraggableClicked(ShowCasinoDialog);
			}

			if (type == ResourceBuildingType.GreenGemFactory)
			{
				building["BtnGemFactory"].DraggableClicked(() =>
				{
					bool isGreenGemExchangeBuilding = The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange");
					if (isGreenGemExchangeBuilding)
					{
						OnBtnExchangeClick((shop) => shop.ScrollToDrillOnLateUpdate(true), "green_gem_factory");
					}
					else
					{
						var message = "[640]Green Gem Drill can't work without the Trade Center. Build one at Sydney.";

						childDialog = new MapHelperMessage(StringExtensions.Localize(message),
												   Sam.Animation.IdleSmiling,
												   SuppressCarnival,
												   false, null, null, null, null, null);
					}
				});
			}

			if (type == ResourceBuildingType.ResourceExchange)
			{
				building["BtnExchangeBuilding"].DraggableClicked(() => OnBtnExchangeClick("resource_exchange"));
				// Runs on every init of an exchange, both after construction and on each map setup
				// that calls this for it.
				Achievements.ReportAchievement("worldsagaF2P10_broker", 100f);
			}

			if (city == City.Sydney && id == 0)
			{
				Achievements.ReportAchievement("worldsagaF2P10_resourcemagnate", 100f);
			}
		}

		/// <summary>
		/// Returns a per-frame handler that sets volume and pan from the camera's position.
		/// distFactor is 0.15 × (view width + height) / distance, clamped to 0..1. For example, a
		/// 1000 × 600 view gives 240 / dist, so 480 units away gives 0.5. At zero distance the
		/// division gives infinity, which clamps to 1.
		/// </summary>
		UpdateHandler CreateVolumeController(Audio audio, Vector2 sourcePos)
		{
			float defVol = audio.Volume;
			return delta =>
			{
				float dist = (viewPos - sourcePos).Length;
				var viewArea = RealRootSize() * viewScale;
				float distFactor = (viewArea.X + viewArea.Y) * 0.15f / dist;
				// Blends the zoom, normalised between MapScaleMin and MapScaleMax, with the values
				// 1 and 0.5 to scale the volume.
				float scaleFactor = Mathf.Lerp((viewScale - MapScaleMin) / (MapScaleMax - MapScaleMin), 1f, 0.5f);
				audio.Volume = distFactor.Clamp(0, 1) * defVol * scaleFactor;
				// Pan is the horizontal offset as a fraction of view width, clamped to -1..1.
				audio.Pan = ((sourcePos - viewPos).X / viewArea.X).Clamp(-1, 1);
			};
		}

		ResourceBuilding ResBuilding(int id)
		{
			return cityData.ResourceBuildings[id];
		}

		/// <summary>
		/// The bar is inserted just before the building in its parent. Its captured locals
		/// (atMaxAnimation, indicatorVisible, the cap flags and collectGoal) act as edge triggers,
		/// so each animation runs only when its state changes, not every frame.
		/// </summary>
		void AddResourceBar(int id, Widget building, Widget plate, int level)
		{
			var bar = (Widget)((Widget)cityStuff["ResourceBar"]).DeepCloneFast();
			bar.Position = building.Position;
			if (city == City.Johannesburg) bar.Scale /= 1.6f;
			Node insertHere = building;
			var insPos = insertHere.Parent.Nodes.IndexOf(insertHere);
			insertHere.Parent.Nodes.Insert(insPos, bar);
			bool atMaxAnimation = false;
			bool indicatorVisible = false;
			// Caps mark capacity that is not yet unlocked: cap 1 shows below level 1, cap 2 below
			// level 2.
			bool cap1Visible = ResBuilding(id).Level < 1;
			bool cap2Visible = ResBuilding(id).Level < 2;
			((Node)bar["BarCap1Group"]).RunAnimation(cap1Visible ? "On" : "Off");
			((Node)bar["BarCap2Group"]).RunAnimation(cap2Visible ? "On" : "Off");
			Goal collectGoal = null;
			// Marker times Min01..Min03 and Max01..Max03 give the bar's animation range for each
			// upgrade level 0 to 2, indexed by data.Level.
			int[] minTimes = new int[3];
			int[] maxTimes = new int[3];
			for (var i = 0; i < 3; i++)
			{
				minTimes[i] = ((Node)bar).Markers.Find("Min0" + (i + 1)).Time;
				maxTimes[i] = ((Node)bar).Markers.Find("Max0" + (i + 1)).Time;
			}
			ResourceBuildingType type = ResBuilding(id).Type;
			if (type == ResourceBuildingType.Science)
			{
				((Node)bar["Ico"]).RunAnimation("Science");
			}
			else if (type == ResourceBuildingType.Industrial)
			{
				((Node)bar["Ico"]).RunAnimation("Tech");
			}
			else if (type == ResourceBuildingType.Art)
			{
				((Node)bar["Ico"]).RunAnimation("Art");
			}
			// Advance(0) starts the fade in the same frame, so the bar does not appear at full
			// opacity first.
			tasks.Add(Toolbox.FadeIn(bar, 0.2f)).Advance(0);
			bar.Updating += delta =>
			{
				// Stops work while the dialog closes or after the slot list has shrunk below this
				// id.
				if (closing || id >= cityData.ResourceBuildings.Count)
				{
					return;
				}
				ResourceBuildingDesc resDesc = cityConfig.ResourceBuildings[id];
				ResourceBuilding data = ResBuilding(id);
				double secsFromLastCollect = (TimeServer.GetTime(false) - data.LastResourcesCollectedTime).TotalSeconds;

				// A stored time later than the server time counts as zero elapsed rather than a
				// negative fill.
				if (secsFromLastCollect < 0.0)
				{
					secsFromLastCollect = 0.0;
				}

				var timeMin = minTimes[data.Level];
				var timeMax = maxTimes[data.Level];
				// Maps elapsed time linearly onto the level's marker range. For example, min 0,
				// max 60, FillTime 3600 and 1800 s give frame 30; anything past FillTime clamps to
				// max.
				bar.AnimationTime = (timeMin + (int)(secsFromLastCollect * (timeMax - timeMin) / resDesc.FillTime)).Clamp(timeMin, timeMax);
				bool maxLevelReached = secsFromLastCollect >= resDesc.FillTime;
				// Integer arithmetic: the indicator shows after 5% of FillTime, e.g. 3600 gives
				// 180 s, and 30 gives 1 s.
				bool showIndicator = secsFromLastCollect >= resDesc.FillTime * 5 / 100;
				if (maxLevelReached && !atMaxAnimation)
				{
					((Node)bar["MaxReachedFX"]).RunAnimation("Start");
					atMaxAnimation = true;
				}
				else if (!maxLevelReached && atMaxAnimation)
				{
					((Node)bar["MaxReachedFX"]).RunAnimation("Stop");
					atMaxAnimation = false;
				}
				// A full bar adds one "ReapRes" goal. numCollectGoals counts these across all bars
				// so the goal panel keeps flashing while any is full.
				if (maxLevelReached && collectGoal == null)
				{
					int roadLevel = resDesc.RoadLevel > 0 ? resDesc.RoadLevel : level + 5;
					collectGoal = goals.CreateGoal(0f, "ReapRes");
					if (type == ResourceBuildingType.Science)
					{
						((Node)collectGoal.Slot["ResIco"]).RunAnimation("Science");
					}
					else if (type == ResourceBuildingType.Industrial)
					{
						((Node)collectGoal.Slot["ResIco"]).RunAnimation("Tech");
					}
					else if (type == ResourceBuildingType.Art)
					{
						((Node)collectGoal.Slot["ResIco"]).RunAnimation("Art");
					}
					collectGoal.Text = StringExtensions.Localize("[365]Collect resources from Resource Building at level {0}", roadLevel);
					collectGoal.Clicked = () => ZoomAndFlyToFromGoal(building);
					numCollectGoals++;
					goals.PermanentFlashing = numCollectGoals > 0;
				}
				else if (!maxLevelReached && collectGoal != null)
				{
					goals.RemoveGoal(collectGoal);
					collectGoal = null;
					numCollectGoals--;
					goals.PermanentFlashing = numCollectGoals > 0;
				}
				if (showIndicator && !indicatorVisible)
				{
					((Node)building["ResIndicator"]).RunAnimation("Show");
					indicatorVisible = true;
				}
				else if (!showIndicator && indicatorVisible)
				{
					((Node)building["ResIndicator"]).RunAnimation("Hide");
					indicatorVisible = false;
				}
				// Caps are removed once, when an upgrade raises the level past them; they are
				// never shown again here.
				if (cap1Visible && data.Level >= 1)
				{
					((Node)bar["BarCap1Group"]).RunAnimation("Remove");
					cap1Visible = false;
				}
				if (cap2Visible && data.Level >= 2)
				{
					((Node)bar["BarCap2Group"]).RunAnimation("Remove");
					cap2Visible = false;
				}
			};
			// One handler serves both the bar's and the building's collect buttons. It also
			// reveals the upgrade button below level 2 and the demolish button if the demolition
			// ability was bought.
			Action onCollectClick = () =>
			{
				ResourceBuildingDesc resDesc = cityConfig.ResourceBuildings[id];
				ResourceBuilding data = ResBuilding(id);
				if (data.Level < 2)
				{
					((Node)bar["BtnUpgradeGroup"]).RunAnimation("Show");
				}
				if (The.Progress.IsPurchased("AbilityDemolitionBall"))
				{
					((Node)bar["BtnDestroyGroup"]).RunAnimation("Show");
				}
				DateTime timeNow = TimeServer.GetTime(false);
				double secsFromLastCollect = (timeNow - data.LastResourcesCollectedTime).TotalSeconds;
				if (secsFromLastCollect < 0.0)
				{
					secsFromLastCollect = 0.0;
				}
				int reaped;
				// A full bar yields the level's whole capacity; otherwise the yield is
				// proportional and truncated. For example, capacity 100, FillTime 3600 and 900 s
				// give 25.
				if (secsFromLastCollect >= resDesc.FillTime)
				{
					reaped = resDesc.Capacity[data.Level];
				}
				else
				{
					reaped = (int)(secsFromLastCollect * ((double)resDesc.Capacity[data.Level] / (double)resDesc.FillTime));
				}
				// The timer resets only when something is reaped, so an early click that truncates
				// to 0 keeps the time already accumulated.
				if (reaped > 0)
				{
					bar["AddScore"]["ScoreText"].Text = "+" + reaped.Localize();
					((Node)bar["AddScore"]).RunAnimation("Start");
					data.LastResourcesCollectedTime = timeNow;
					int drop;
					// The icon count is the amount itself below 4; otherwise it is 3 + reaped × 20
					// / capacity. For example, 25 of 100 gives 8 and a full 100 gives 23.
					if (reaped < 4)
					{
						drop = reaped;
					}
					else
					{
						drop = 3 + (reaped * 20) / resDesc.Capacity[data.Level];
					}
					// This overload adds the amount to city data and saves, so the collection
					// persists.
					DropResources(bar["DropsContainer"], reaped, drop, ResBuildingTypeToFlyResType(data.Type));
					string unlockMessage = $"resource_mart_{resDesc.RoadLevel}";
					string action;
					if (data.Type == ResourceBuildingType.Art)
					{
						action = "art_collect";
						DataTracking.FireEventCollectSoft(reaped, 0, 0, 0, unlockMessage, city);
					}
					else if (data.Type == ResourceBuildingType.Industrial)
					{
						action = "tech_collect";
						DataTracking.FireEventCollectSoft(0, reaped, 0, 0, unlockMessage, city);
					}
					else if (data.Type == ResourceBuildingType.Science)
					{
						action = "science_collect";
						DataTracking.FireEventCollectSoft(0, 0, reaped, 0, unlockMessage, city);
					}
					else
					{
						action = "collect";
					}
					// Sends the collection to analytics, keyed by city, the config's level numbers
					// and the new level counted from 1.
					Kontagent.FireEvent($"{city.KontagentName()}_{(resDesc.Levels + 1)}-{(resDesc.Levels + 10)}", reaped, data.Level + 1, "economy", action, "resource_mart");
				}
			};
			bar["BtnCollect"].DraggableClicked(onCollectClick);
			building["BtnCollect"].Clicked = onCollectClick;

			// The guard keeps data.Level + 1 a valid index into Capacity and UpgradeCost. The
			// confirm callback deducts gold, raises the level, saves and plays the matching
			// upgrade animation.
			bar["BtnUpgrade"].Clicked = () =>
			{
				((Node)bar["BtnUpgradeGroup"]).RunAnimation("Hide");
				ResourceBuildingDesc resDesc = cityConfig.ResourceBuildings[id];
				ResourceBuilding data = ResBuilding(id);
				if (data.Level < 2)
				{
					int cost = resDesc.UpgradeCost[data.Level];
					childDialog = new ResUpgradeDialog(city, resDesc.Capacity[data.Level], resDesc.Capacity[data.Level + 1], cost, data.Type, () =>
					{
						The.Progress.Gold -= cost;
						data.Level++;
						SaveViewPosAndApplicationData();
						RefreshPassportGoals();
						RefreshMoneyAndResources(false);
						if (data.Level == 1)
						{
							building.RunAnimation("Up01");
						}
						else if (data.Level == 2)
						{
							building.RunAnimation("Up02");
						}

						Kontagent.FireEvent($"{city.KontagentName()}_{(resDesc.Levels + 1)}-{(resDesc.Levels + 10)}", cost, data.Level + 1, "economy", "premium_currency_spend", "resource_mart_upgrade");
						DataTracking.FireEventSpendGold(cost, "upgrade_res", city);
						RefreshPassportIcon(true);
						RefreshPassportGoals();
					});
				}
			};
			// Demolish saves the slot as None first and clears the bar's three handlers so no
			// further clicks act on it. It then fades the bar out and plays the demolish effect.
			bar["BtnDestroy"].Clicked = () =>
			{
				cityData.ResourceBuildings[id].Type = ResourceBuildingType.None;
				SaveViewPosAndApplicationData();

				((Node)bar["BtnDestroyGroup"]).RunAnimation("Hide");
				((Node)bar["BtnUpgradeGroup"]).RunAnimation("Hide");
				bar["BtnCollect"].Clicked = null;
				bar["BtnUpgrade"].Clicked = null;
				bar["BtnDestroy"].Clicked = null;
				tasks.Add(Toolbox.FadeOutAndKill(bar, FlyingSpeedDampTime));
				// At the effect's "HideBuilding" point the building fades out, and
				// SetupResourceBuilding rebuilds the slot. Since the type is now None, it creates
				// a fresh plate at the original plate's position.
				tasks.Add(AnimateResourceBuildingDestroy(plate, () =>
				{
					tasks.Add(Toolbox.FadeOutAndKill(insertHere as Widget, FlyingSpeedDampTime));
					SetupResourceBuilding(id, plate);
				}));
			};
		}

		/// <summary>
		/// A coroutine for the task list. It polls each frame until the effect passes the
		/// "HideBuilding" marker or stops, then calls the callback, yields the effect widget to the
		/// task runner, and unlinks it.
		/// </summary>
		IEnumerator<object> AnimateResourceBuildingDestroy(Widget plate, Action onBuildingRemove)
		{
			var anim = (Widget)((Widget)cityStuff["DemolishedAni"]).DeepCloneFast();
			((Node)map["KeyBuildingBuildButtonContainer"]).AddNode(anim);
			anim.Position = plate.Position;
			((Node)anim).RunAnimation("Start");
			while (!Toolbox.HasAnimationPassedMarkerOrStopped(anim, "HideBuilding"))
			{
				yield return 0;
			}
			onBuildingRemove.SafeInvoke();
			yield return anim;
			((Node)anim).Unlink();
		}

		/// <summary>
		/// Uses the configured requirement for the level only when one exists with a positive
		/// total; otherwise returns the given default.
		/// </summary>
		protected Resources RequiresResources(int level, Resources defResources)
		{
			var cfg = cityConfig.SpotByLevel(level);
			if (cfg == null || cfg.Requires.Total <= 0)
			{
				return defResources;
			}
			return cfg.Requires;
		}

		/// <summary>
		/// Same rule as RequiresResources, applied to the spot's Gives.
		/// </summary>
		protected Resources GiftResourcesOrDefault(int level, Resources defResources)
		{
			var cfg = cityConfig.SpotByLevel(level);
			if (cfg == null || cfg.Gives.Total <= 0)
			{
				return defResources;
			}
			return cfg.Gives;
		}

		/// <summary>
		/// Same rule, applied to the collectible's Reward for the level.
		/// </summary>
		protected Resources CollectibleResourcesOrDefault(int level, Resources defResources)
		{
			var cfg = cityConfig.CollectibleByLevel(level);
			if (cfg == null || cfg.Reward.Total <= 0)
			{
				return defResources;
			}
			return cfg.Reward;
		}

		/// <summary>
		/// Caps flying icons at 30 per type. Gold shows one icon per 10, with at least 1 when
		/// positive: 5 gives 1, 250 gives 25 and 1000 gives 30. The full amounts are still
		/// credited.
		/// </summary>
		protected void DropResources(Lime.Widget dropLayer, Resources resources, bool save = true)
		{
			Resources dropParam = new Resources(
				System.Math.Min(resources.GreenGem, 30),
				System.Math.Min(resources.Tech, 30),
				System.Math.Min(resources.Science, 30),
				System.Math.Min(resources.Art, 30),
				resources.Gold > 0 ? Mathf.Clamp(resources.Gold / 10, 1, 30) : 0);
			DropResources(dropLayer, resources, dropParam, save);
		}

		/// <summary>
		/// Credits without visuals or an activity stamp, and saves through ApplicationData.Save
		/// rather than the view-position save.
		/// </summary>
		void ApplyResources(Resources resources, bool save = true)
		{
			The.Progress.Gold += resources.Gold;
			The.Progress.GemsResources += resources.GreenGem;
			cityData.TechResources += resources.Tech;
			cityData.ScienceResources += resources.Science;
			cityData.ArtResources += resources.Art;
			if (save)
			{
				The.ApplicationData.Save();
			}
		}

		/// <summary>
		/// onlyVisual skips crediting but still stamps activity time and may save. Icons fly only
		/// for types with a non-zero amount, using the counts in drop.
		/// </summary>
		void DropResources(Lime.Widget dropLayer, Resources resources, Resources drop, bool save = true, bool onlyVisual = false)
		{
			if (!onlyVisual)
			{
				The.Progress.Gold += resources.Gold;
				The.Progress.GemsResources += resources.GreenGem;
				cityData.TechResources += resources.Tech;
				cityData.ScienceResources += resources.Science;
				cityData.ArtResources += resources.Art;
			}
			The.ApplicationData.ActivityTimestamp = TimeServer.GetTime(false);
			if (save)
			{
				SaveViewPosAndApplicationData();
			}
			if (resources.GreenGem != 0)
			{
				DropResourcesHelper(dropLayer, drop.GreenGem, FlyResourceType.GreenGem);
			}
			if (resources.Tech != 0)
			{
				DropResourcesHelper(dropLayer, drop.Tech, FlyResourceType.Tech);
			}
			if (resources.Science != 0)
			{
				DropResourcesHelper(dropLayer, drop.Science, FlyResourceType.Science);
			}
			if (resources.Art != 0)
			{
				DropResourcesHelper(dropLayer, drop.Art, FlyResourceType.Art);
			}
			if (resources.Gold != 0)
			{
				DropResourcesHelper(dropLayer, drop.Gold, FlyResourceType.Gold);
			}
		}

		/// <summary>
		/// Credits one resource type; a type not listed here adds nothing but still spawns icons.
		/// </summary>
		protected void DropResources(Lime.Widget dropLayer, int resources, int drop, FlyResourceType resourceType, bool save = true)
		{
			if (resourceType == FlyResourceType.Gold)
			{
				The.Progress.Gold += resources;
			}
			else if (resourceType == FlyResourceType.Science)
			{
				cityData.ScienceResources += resources;
			}
			else if (resourceType == FlyResourceType.Tech)
			{
				cityData.TechResources += resources;
			}
			else if (resourceType == FlyResourceType.Art)
			{
				cityData.ArtResources += resources;
			}
			else if (resourceType == FlyResourceType.GreenGem)
			{
				The.Progress.GemsResources += resources;
			}
			The.ApplicationData.ActivityTimestamp = TimeServer.GetTime(false);
			if (save)
			{
				SaveViewPosAndApplicationData();
			}
			DropResourcesHelper(dropLayer, drop, resourceType);
		}
	}
}
