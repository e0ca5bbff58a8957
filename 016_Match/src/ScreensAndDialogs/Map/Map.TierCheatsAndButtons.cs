/*
 * Debug cheats that raise or lower a level's star rating on the city map, plus tutorial,
 * button-locking, view-recovery, town-transition and cutscene-menu helpers for the Map dialog. A
 * cheat starts from the node under the cursor. The bullet id is parsed into level and sublevel
 * numbers, and the main AdjustTierCheat grows cityData to hold that level, changes its rating and
 * grants gold and resources. It then closes this map and creates a fresh one that plays the reward
 * animations. Button locking shares buttonsLockKeyQueue: LockButtons takes a key and clears that
 * EnableMask slot, and UnlockButtons must later get the same key to set it back and return it to
 * the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match;
using Match.Scoreboards;
using Match.Tutorial;
using Match.RewardDialogs;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.ChestOfTreasures;
using Match.ScreensAndDialogs.Everest;
using Match.Steam;
using Match.Tournament;
using Match.UI;
using Match.World;
using Sam.Services.CloudConnectors.PlayerStorage;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, IMapInternalsForTournament
	{
		/// <summary>
		/// Takes 1-based numbers, where sublevel 0 means the main level. For example, level 3 with
		/// sublevel 2 becomes indices 2 and 1, and level 3 with sublevel 0 becomes 2 and -1.
		/// </summary>
		private void AdjustTierCheat(int level, int sublevel, bool up, BigBarrierReef.ReefBranch? branch = default(BigBarrierReef.ReefBranch?), bool callLevelComplete = false)
		{
			level--;
			sublevel--;
			// Computed before the padding below, so it tells whether the level had no stats yet.
			bool isNewLevel = cityData.Levels.Count <= level;
			// Only the Hard reef branch reads tier 1. Math.Min keeps the tier index at most 2.
			int tier = (branch == BigBarrierReef.ReefBranch.Hard) ? 1 : 0;
			LevelInfo levelInfo = levels.tier[Math.Min(tier, 2)][level];
			if (sublevel >= 0)
			{
				levelInfo = levelInfo.branch[sublevel];
			}
			bool isHard = levelInfo.IsHard;
			// An uncompleted level cannot be lowered. Raising one pads Levels and BranchLevels
			// with empty LevelStats so the indexing below is valid.
			if (!cityData.IsLevelCompleted(level, sublevel))
			{
				if (!up)
				{
					return;
				}
				while (cityData.Levels.Count <= level)
				{
					cityData.Levels.Add(new LevelStats());
				}
				if (sublevel >= 0)
				{
					if (cityData.Levels[level].BranchLevels == null)
					{
						cityData.Levels[level].BranchLevels = new List<LevelStats>();
					}
					while (cityData.Levels[level].BranchLevels.Count <= sublevel)
					{
						cityData.Levels[level].BranchLevels.Add(new LevelStats());
					}
				}
			}
			float multiplier = 1f;
			bool buildingRush = false;
			// Building rush applies only to tier 0, and it records the current level count as the
			// rush's last level.
			if (BuildingRush.IsActive(The.Progress, city) && tier < 1)
			{
				buildingRush = true;
				multiplier = (float)The.Progress.BuildingRushState.GetMultiplier(level);
				BuildingRush.SetLastLevel(The.Progress, city, cityData.Levels.Count);
			}
			LevelStats levelStats = ((sublevel < 0) ? cityData.Levels[level] : cityData.Levels[level].BranchLevels[sublevel]);
			// Keeps the rating within 0..3. Returning here happens before Close, so the map stays
			// open.
			if ((levelStats.rating >= 3 && up) || (levelStats.rating <= 0 && !up))
			{
				return;
			}
			// Everest and reef ratings are left unchanged, but the bound check above still applies
			// to them.
			if (!city.IsEverest() && !city.IsReef())
			{
				levelStats.rating += (up ? 1 : (-1));
			}
			int rating = levelStats.rating;
			Close();
			Resources rewards = default(Resources);
			if (up && !city.IsEverest() && !city.IsReef() && !city.IsSingleTierCity())
			{
				// Gold depends on the new rating, so each step pays separately. Raising from 0 to
				// 3 takes three calls and pays 10 + 30 + 60 = 100.
				if (rating == 1)
				{
					The.Progress.Gold += 10;
				}
				else if (rating == 2)
				{
					The.Progress.Gold += 30;
				}
				else if (rating == 3)
				{
					The.Progress.Gold += 60;
				}
				LevelInfo tierLevelInfo = levels.tier[Math.Min(tier, 2)][level];
				LevelInfo sublevelInfo = ((sublevel >= 0) ? tierLevelInfo.branch[sublevel] : tierLevelInfo);
				rewards = Toolbox.ResourcesFromStatistics(city, level, sublevel, Math.Min(tier, 2), sublevelInfo);
				// The multiplier is cast to int, so a fractional value is truncated; 1.5 becomes
				// 1.
				if (buildingRush)
				{
					rewards.Art *= (int)multiplier;
					rewards.Tech *= (int)multiplier;
					rewards.Science *= (int)multiplier;
				}
				cityData.ArtResources += rewards.Art;
				cityData.TechResources += rewards.Tech;
				cityData.ScienceResources += rewards.Science;
			}
			// Stays -2 for an existing level. For a new level it is the level index when a branch
			// level is used, otherwise -1, and it is passed to Create.
			int focusLevel = -2;
			if (isNewLevel)
			{
				focusLevel = ((sublevel >= 0) ? level : (-1));
			}
			// An explicit branch decides. Without one, level indices up to 4 count as the Easy
			// branch.
			if (up && city.IsReef())
			{
				bool easyBranch;
				if (branch.HasValue)
				{
					BigBarrierReef.ReefBranch? reefBranch = branch;
					BigBarrierReef.ReefBranch valueOrDefault = BigBarrierReef.ReefBranch.Easy;
					easyBranch = (reefBranch.GetValueOrDefault() == valueOrDefault && reefBranch.HasValue);
				}
				else
				{
					easyBranch = ((level <= 4) ? true : false);
				}
				if (easyBranch)
				{
					BigBarrierReef.SetLastSelectedBranch(city, BigBarrierReef.ReefBranch.Easy);
				}
				else
				{
					BigBarrierReef.SetLastSelectedBranch(city, BigBarrierReef.ReefBranch.Hard);
				}
				BigBarrierReef.ReportLevelCompleted(level, 0, true, levels, city);
			}
			if (city.IsEligibleForTravelJar() && The.Config.IsTravelJarAvailable())
			{
				int piggyBankBalance = The.Progress.PiggyBankBalance;
				// The travel-jar reward is looked up from the rating after the change.
				int reward = The.Config.GetTravelJarReward(levelStats.rating);
				The.Progress.AddTravelJarCoins(reward);
				_ = The.Progress.PiggyBankBalance;
			}
			// Runs before Create, so the new map is built from the updated progress.
			ImmediateHandleWin(city, level, sublevel);
			Map map = Create(city, focusLevel);
			if (up && !city.IsEverest() && !city.IsReef() && !city.IsSingleTierCity())
			{
				Button bullet = map.GetBullet(level, sublevel);
				// The rush multiplier is kept only when this level is the one SetLastLevel
				// recorded. For example, index 4 matches a stored count of 5; any other level gets
				// -1.
				if (!buildingRush || level + 1 != The.Progress.BuildingRushState.LastLevel)
				{
					multiplier = -1f;
				}
				ClaimRewards claimRewards = new ClaimRewards(false, city, multiplier, isHard);
				Action claimResourcesRewardCb = null;
				// The resource animation needs both a bullet and a non-zero reward. Otherwise the
				// callback stays null, and adding null to afterClose adds no handler.
				if (bullet != null && rewards.Total > 0)
				{
					claimRewards.SetResourceReward(rewards.Art, rewards.Tech, rewards.Science, multiplier, buildingRush);
					map.HandleResourceReward(out claimResourcesRewardCb, bullet, rewards.Art, rewards.Tech, rewards.Science);
				}
				map.HandleGoldReward(claimRewards, level, sublevel, rating);
				claimRewards.afterClose += claimResourcesRewardCb;
			}
			if (callLevelComplete)
			{
				map.LevelCompleted(level, sublevel, true, 0, new Rewards());
			}
		}

		/// <summary>
		/// Parses ids such as "Bullet_12" into level 12, sublevel 0, and "Bullet_12-3" into level
		/// 12, sublevel 3. The id must be longer than the prefix, and any failed parse drops the
		/// cheat.
		/// </summary>
		private void AdjustTierCheat(Node node, bool up)
		{
			string bulletId = node.Id;
			if (bulletId.Length > 7 && bulletId.Substring(0, 7) == "Bullet_")
			{
				bulletId = bulletId.Substring(7);
				int levelNumber = 1;
				int sublevelNumber = 0;
				int dashIndex = bulletId.IndexOf('-');
				if (dashIndex == -1)
				{
					if (!int.TryParse(bulletId, out levelNumber))
					{
						return;
					}
				}
				else
				{
					if (!int.TryParse(bulletId.Substring(0, dashIndex), out levelNumber))
					{
						return;
					}
					if (!int.TryParse(bulletId.Substring(dashIndex + 1), out sublevelNumber))
					{
						return;
					}
				}
				BigBarrierReef.ReefBranch? branch = default(BigBarrierReef.ReefBranch?);
				// On the reef, the branch comes from the grandparent or great-grandparent id
				// containing "Easy" or "Hard". If neither matches, branch stays null and the level
				// index decides later.
				if (city.IsReef())
				{
					if (node.Parent.Parent.Id.Contains("Easy") || node.Parent.Parent.Parent.Id.Contains("Easy"))
					{
						branch = BigBarrierReef.ReefBranch.Easy;
					}
					else if (node.Parent.Parent.Id.Contains("Hard") || node.Parent.Parent.Parent.Id.Contains("Hard"))
					{
						branch = BigBarrierReef.ReefBranch.Hard;
					}
				}
				AdjustTierCheat(levelNumber, sublevelNumber, up, branch);
			}
		}

		private void AdjustTierCheat(bool up)
		{
			// Acts only when this map is the open top dialog and the cursor is really over the
			// node's widget.
			if (WidgetContext.Current.NodeUnderCursor != null && !closing && GetTopDialog() == this && WidgetContext.Current.NodeUnderCursor.AsWidget.IsMouseOver())
			{
				AdjustTierCheat(WidgetContext.Current.NodeUnderCursor, up);
			}
		}

		private IEnumerator<object> ShowTreasureSpotTutorialTask()
		{
			// Skips the tutorial if it was already shown, the chest is not on this city's map, or
			// the map is closing.
			if (TutorialTypeExtensions.IsShown(TutorialType.TreasureSpot) || The.Progress.ChestData.City != (int)city || The.Progress.ChestData.Status != PersistingChestData.ChestStatus.OnMap || closing)
			{
				yield break;
			}
			Widget spot = map["TreasureSpots"].Nodes[The.Progress.ChestData.SpotIndex].AsWidget;
			// Waits until no other dialog, tutorial, camera, drag lock or worker is active and the
			// spot is in view.
			while (!IsTopDialog() || TutorialDialog.Instance != null || camera != null || lockDragging || handlingRunningWorker || !IsInsideView(spot))
			{
				yield return 0;
			}
			// Checked again because the chest state may have changed while waiting.
			if (The.Progress.ChestData.City != (int)city || The.Progress.ChestData.Status != PersistingChestData.ChestStatus.OnMap || closing)
			{
				yield break;
			}
			// Marked as shown before the camera flight, so an abort later in this task does not
			// bring the tutorial back.
			TutorialTypeExtensions.SetAsShown(TutorialType.TreasureSpot);
			int buttonsLockKey = LockButtons(spot);
			lockDragging = true;
			ZoomAndFlyTo(spot, -1f, flyToLocked: false, immediately: false);
			while (flyingToViewTarget || !IsTopDialog())
			{
				yield return 0;
			}
			if (The.Progress.ChestData.City != (int)city || The.Progress.ChestData.Status != PersistingChestData.ChestStatus.OnMap || closing)
			{
				// Aborting after locking must release both the drag lock and the button key.
				lockDragging = false;
				UnlockButtons(buttonsLockKey);
				yield break;
			}
			TutorialData tutorialData = new TutorialData();
			tutorialData.Text = "[1999]You’ve found the treasure! Tap the X to dig it up!";
			tutorialData.Highlight = Match.Tutorial.Highlight.Arrow;
			tutorialData.HighlightPositionFunc = () => spot.CalcPositionInSpaceOf(The.World);
			// Dismissing the tutorial releases the same lock taken above.
			tutorialData.UnlockHandler = delegate
			{
				lockDragging = false;
				UnlockButtons(buttonsLockKey);
			};
			TutorialData data = tutorialData;
			TutorialDialog dialog = NewTutorialDialog(data, city);
			Button spotBtn = spot.Find<Button>("Button");
			while (!spotBtn.WasClicked())
			{
				// Flies back to the spot whenever it leaves the view before it is clicked.
				if (!flyingToViewTarget && !IsInsideView(spot))
				{
					ZoomAndFlyTo(spot, -1f, flyToLocked: false, immediately: false);
				}
				yield return 0;
			}
			dialog.Close();
		}

		protected int LockButtons(params Node[] exceptContainers)
		{
			return LockButtons(Root, exceptContainers.AsEnumerable());
		}

		protected int LockButtons(Node root, IEnumerable<Node> exceptContainers)
		{
			// Dequeue throws if every key is in use, so each lock needs a matching UnlockButtons
			// call.
			int key = buttonsLockKeyQueue.Dequeue();
			LockButtons(key, root, exceptContainers);
			return key;
		}

		protected void LockButtons(int key, Node root, IEnumerable<Node> exceptContainers)
		{
			// Excluded containers are skipped and not descended into, so all buttons inside them
			// stay enabled.
			foreach (Node item in root.Nodes.Except(exceptContainers))
			{
				Button button = item as Button;
				if (button != null)
				{
					button.EnableMask[key] = false;
				}
				LockButtons(key, item, exceptContainers);
			}
		}

		protected void UnlockButtons(int key)
		{
			// Re-enables this key's slot on every button under Root, not only on those that were
			// locked.
			foreach (Button item in Root.DescendantsOf<Button>())
			{
				item.EnableMask[key] = true;
			}
			buttonsLockKeyQueue.Enqueue(key);
		}

		public bool CanShowPopups()
		{
			// Popups need a loaded, open, top-most map with no tutorial, child dialog, camera,
			// drag lock, running worker or balloon-race animation.
			if (loaded && !closing && IsTopDialog() && TutorialDialog.Instance == null && childDialog == null && camera == null && !lockDragging && !handlingRunningWorker && !balloonRaceAnimationSequence)
			{
				return true;
			}
			return false;
		}

		private bool IsNaN(float value)
		{
			return Toolbox.IsNaN(value);
		}

		private void CheckViewForBrokenValues()
		{
			// Target and zoom distance are checked only while flying or zooming, since they are
			// not in use otherwise.
			if (IsNaN(viewPos.X) || IsNaN(viewPos.Y) || IsNaN(viewSpeed.X) || IsNaN(viewSpeed.Y) || IsNaN(viewScale) || IsNaN(targetViewScale) || (flyingToViewTarget && (IsNaN(viewTarget.X) || IsNaN(viewTarget.Y))) || (zooming && IsNaN(zoomDistance)))
			{
				Vector2 position = Vector2.Zero;
				// Centres the view on the last visible bullet, or on the origin if none is
				// visible.
				Button lastVisibleBullet = bullets.LastOrDefault((Button bullet) => bullet.Visible);
				if (lastVisibleBullet != null)
				{
					position = lastVisibleBullet.Position;
				}
				viewPos = position;
				viewSpeed = Vector2.Zero;
				viewScale = MapScaleMin;
				targetViewScale = MapScaleMin;
				dragging = false;
				dragPoint = Vector2.Zero;
				initialDragPoint = Vector2.Zero;
				// Clears all three drag history entries so a later fling does not reuse NaN
				// samples.
				for (int i = 0; i < 3; i++)
				{
					dragHistory[i] = Vector2.Zero;
					dragTimeHistory[i] = 0f;
				}
				zooming = false;
				zoomDistance = 0f;
				Lime.Logger.Write("Recovered view settings from invalid values.");
			}
		}

		protected virtual void StartNextTownTransition()
		{
			// The locking frame is held until the transition finishes and is disposed in the final
			// callback.
			LockingFrame locker = new LockingFrame(Root, RootLayer);
			leaveMusicOnClose = true;
			OnClosing();
			OnUiHide();
			Root["UI"].RunAnimation("Hide");
			Root["UI"].AnimationStopped += delegate
			{
				// The global map is built on the next update, after the UI hide animation stops.
				The.Application.BeforeUpdateOnce += delegate
				{
					GlobalMap globalMap = new GlobalMap(default(bool), playMusic: true);
					globalMap.PreTransit(city);
					city.CreateTransition(Root).OnFinish = delegate
					{
						// This map closes only after the transition finishes, then the global map
						// takes over.
						locker.Dispose();
						Close();
						globalMap.Transit(city);
					};
				};
			};
		}

		private void OnMapClick()
		{
			// Runs only while the goals list is shown, and only for clicks outside the goals
			// group.
			if (!city.IsShowingGoalsList())
			{
				return;
			}
			if (!Root["GlobalGoalsGroup"].HitTest(Root.Input.MousePosition))
			{
				if (exclusiveButtonData != null)
				{
					if (TutorialDialog.Instance == null)
					{
						// Once exclusiveButtonData is cleared, the position function returns a
						// fixed fallback point instead of dereferencing null.
						TutorialDialog.ShowHighlight(Match.Tutorial.Highlight.Arrow, () => (exclusiveButtonData == null) ? new Vector2(-666f, -666f) : exclusiveButtonData.ExclusiveButton.CalcPositionInSpaceOf(The.World), 3f, this, city);
						if (makingTopLayerForSomeTimeTask != null)
						{
							// The previous raise task is stopped so only one task restores the
							// layer.
							tasks.StopTask(makingTopLayerForSomeTimeTask);
						}
						makingTopLayerForSomeTimeTask = tasks.Add(MakeTopLayerForSomeTime(Root["GlobalGoalsGroup"], 4f));
					}
					Vector2 point = exclusiveButtonData.ExclusiveButton.CalcPositionInSpaceOf(map);
					ZoomAndFlyTo(point, MapScaleMin);
				}
				if (goals.Opened)
				{
					goals.Opened = false;
				}
			}
		}

		private IEnumerator<object> MakeTopLayerForSomeTime(Widget widget, float time)
		{
			// Sets layer 17, waits on the yielded time, then sets layer 0 rather than restoring
			// the earlier value.
			widget.Layer = 17;
			yield return time;
			widget.Layer = 0;
		}

		private void FillCutsceneTestMenu(RainbowDash.Section section)
		{
			// Extra unlock cutscenes exist only for Step and Tokyo. Every city gets Arrival and
			// the transition item.
			if (city == Match.City.Step)
			{
				section.Item("\"Energy Tokes\" unlock (level 5)", delegate
				{
					CheatShowCutscene(5);
				});
				section.Item("\"Lightning Tokes\" unlock (level 7)", delegate
				{
					CheatShowCutscene(7);
				});
				section.Item("\"Shovel\" unlock (level 8)", delegate
				{
					CheatShowCutscene(8);
				});
				section.Item("\"Extra Moves\" unlock (level 12)", delegate
				{
					CheatShowCutscene(12);
				});
				section.Item("\"Kites\" unlock (level 14)", delegate
				{
					CheatShowCutscene(14);
				});
				section.Item("\"Stripes\" unlock (level 18)", delegate
				{
					CheatShowCutscene(18);
				});
				section.Item("\"Earthquake\" unlock (level 23)", delegate
				{
					CheatShowCutscene(23);
				});
				section.Item("\"Wind of Change\" unlock (level 32)", delegate
				{
					CheatShowCutscene(32);
				});
				section.Item("\"Waterfall\" unlock (level 39)", delegate
				{
					CheatShowCutscene(39);
				});
				section.Item("\"Wheel\" unlock (level 42)", delegate
				{
					CheatShowCutscene(42);
				});
				section.Item("\"Extra Time\" unlock (level 47)", delegate
				{
					CheatShowCutscene(47);
				});
				section.Item("\"Bomb Freezer\" unlock (level 92)", delegate
				{
					CheatShowCutscene(92);
				});
			}
			else if (city == Match.City.Tokyo)
			{
				section.Item("\"Cloud\" unlock (level 24)", delegate
				{
					CheatShowCutscene(24);
				});
				section.Item("\"Oasis\" unlock (level 83)", delegate
				{
					CheatShowCutscene(83);
				});
			}
			section.Item("Arrival", delegate
			{
				// -1 requests the arrival cutscene instead of a level number.
				CheatShowCutscene(-1);
			});
			section.Item("Transition to the next city", delegate
			{
				// Open tutorials and child dialogs are closed first so they do not stay above the
				// transition.
				if (TutorialDialog.Instance != null)
				{
					TutorialDialog.Instance.Close();
				}
				if (childDialog != null)
				{
					childDialog.Close();
					childDialog = null;
				}
				StartNextTownTransition();
			});
		}
	}
}
