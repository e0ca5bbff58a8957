/*
 * Runs the map's key-building flow. It lays out each key building's widgets from saved city state,
 * wires their buttons to info dialogs or build tasks, and runs coroutines that fly the camera,
 * show tutorial scenes and play reward or resource animations. CreateKeyBuildingsTask pads the
 * saved built-flags to the configured count and calls SetupKeyBuilding for each index.
 * SetupKeyBuilding picks a built, current or locked presentation, and may create goals and build
 * buttons. Several coroutines lock dragging or take a LockingFrame while the camera flies, wait on
 * IsCameraFlyingToViewTarget, and release the lock afterwards. Virtual hooks and the
 * CustomKeyBuildingClick and CustomBuiltKeyBuildingSetup delegates let other code take over clicks
 * and built-state setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Newtonsoft.Json.Linq;
using TravelMatch.Types.Sam;
using Yuzu;


namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals
	{
		/// <summary>
		/// Waits until no resource drop, popup block or collectible animation is active. It then
		/// points a tutorial at the progress bar's search button when onArrival is true, or
		/// otherwise at the level returned by FindSecondaryLevelForSecretBranch.
		/// </summary>
		private IEnumerator<object> SecretBranchFeatureIntroductionTask(float delay = 0, bool onArrival = false)
		{
			// When a condition was blocking, the inner loop waits it out and then the delay runs,
			// and the outer loop checks again. A condition that comes back during the delay is
			// therefore waited out too. The delay after the loop runs in every case.
			while (resDropping || !CanShowPopups() || AnyCollectibleAnimationRunning())
			{
				while (resDropping || !CanShowPopups() || AnyCollectibleAnimationRunning())
				{
					yield return null;
				}
				yield return delay;
			}
			yield return delay;

			var progressBar = Root["SecretAreaSearchProgress"];
			var target = onArrival ? progressBar["SecretAreaSearchBtnGroup"] : FindSecondaryLevelForSecretBranch();
			if (!onArrival)
			{
				var vectorToTarget = target.CalcTransitionToSpaceOf(map["Map"]) * (target.Size / 2);
				ZoomAndFlyTo(target, MapScaleMax);
				// The progress bar is raised to the ShopCoinEffect layer and its button skips hit
				// tests, so it shows above the tutorial but takes no taps. Both settings are
				// restored after the tutorial closes.
				progressBar.Layer = (int)Layer.ShopCoinEffect;
				progressBar["SecretAreaSearchBtn"].HitTestMethod = HitTestMethod.Skip;
			}
			else
			{
				// On arrival the camera is locked in place instead of flown, and a half-second
				// pause comes before the tutorial.
				Camera.LockDragging();
				yield return 0.5f;
			}

			// The count in the text comes from ItemsCountToUnlockSecretBranch. With
			// UpdateHighlightEveryFrame, the highlight follows the target while the camera moves.
			var tutorialInfo = new TutorialInfo
			{
				Text = "[19225]Every SO-card purchased will grant you the special item. Get {0} of them to receive the secret reward hidden here!".Localize(city.ItemsCountToUnlockSecretBranch()),
				SamAnimation = SamAnimation.Idle,
				ForcePlacement = TutorialPlacement.Bottom,
				CalcTargetPoint = () => target.CalcPositionInSpaceOf(The.World),
				CloseMode = TutorialCloseMode.TapAnywhere,
				Accent = TutorialAccent.Circle,
				UpdateHighlightEveryFrame = true,
			};
			var tutorialScene = ShowTutorialScene(tutorialInfo, city: city);
			// Camera and progress bar are restored only after the tap-anywhere dialog has
			// disappeared.
			yield return tutorialScene.Dialog.WaitForDisappear();

			Camera.UnlockDragging();
			if (!onArrival)
			{
				progressBar.Layer = (int)Layer.Default;
				progressBar["SecretAreaSearchBtn"].HitTestMethod = HitTestMethod.Contents;
			}
		}

		/// <summary>
		/// For a finished secret branch, flies to the reward's CameraTarget and uncovers the chest.
		/// It then shows a blocking tutorial whose accent tap opens the reward.
		/// </summary>
		private IEnumerator<object> ShowSecretBranchCompletedTutorial()
		{
			var target = Root["SecretArea"]["Reward"]["CameraTarget"];
			// Half the target's size is its center, converted into map space for FlyTo.
			var vectorToTarget = target.CalcTransitionToSpaceOf(map["Map"]) * (target.Size / 2);

			var chest = Root["SecretArea"]["RewardChest"];
			chest.RunAnimation("Idle");

			// The root stays locked through the flight, the half-second pause and the Uncover
			// animation. The using block releases the lock before the tutorial is shown.
			using (new LockingFrame(Root, nameof(ShowSecretBranchCompletedTutorial)))
			{
				FlyTo(vectorToTarget);
				while (IsCameraFlyingToViewTarget) yield return null;
				yield return 0.5f;
				chest.RunAnimation("Uncover");
				while (chest.DefaultAnimation.IsRunning) yield return null;
			}

			var tutorialInfo = new TutorialInfo
			{
				Text = "[19224]Get your reward!",
				SamAnimation = SamAnimation.Idle,
				ForcePlacement = TutorialPlacement.Top,
				CalcTargetPoint = () => target.CalcPositionInSpaceOf(The.World),
				CloseMode = TutorialCloseMode.ManualBlocking,
				Accent = TutorialAccent.Circle,
				UpdateHighlightEveryFrame = true,
				AccentAreaHitCallback = delegate(TutorialScene scene)
				{
					// Taps are ignored once the map is closing or closed.
					if (IsClosed || closing) return;
					scene.Close(false);
					// The reward opens only while SecretBranchRewardCollected is still false.
					if (!cityData.SecretBranchRewardCollected)
					{
						OpenSecretAreaReward(chest);
					}
				},
			};
			var tutorialScene = ShowTutorialScene(tutorialInfo, city: city);
			yield return tutorialScene.Dialog.WaitForDisappear();
		}

		/// <summary>
		/// After a free card activation, waits two seconds with dragging locked. It then flies to
		/// the key building's build button and shows a tap-anywhere tutorial on it.
		/// </summary>
		private IEnumerator<object> ShowKBAfterFreeCardActivation(int keyBuildingId)
		{
			Camera.LockDragging();
			yield return 2f;

			// The name matches the BtnResourse_{id} renaming in
			// SetupKeyBuilding_CreateBuildButton. With no such button, dragging is unlocked and
			// nothing is shown.
			var building = map.TryFind<Widget>($"BtnResourse_{keyBuildingId}");
			if (building == null)
			{
				Camera.UnlockDragging();
				yield break;
			}

			ZoomAndFlyTo(building.CalcPositionInSpaceOf(map["Map"]));
			while (IsCameraFlyingToViewTarget)
				yield return null;

			// Dragging is unlocked before the tutorial appears, and the task does not wait for the
			// tutorial to close.
			Camera.UnlockDragging();
			var tutorialInfo = new TutorialInfo
			{
				Text = "[17172]Now you could complete the KB".Localize(),
				CloseMode = TutorialCloseMode.TapAnywhere,
				Accent = TutorialAccent.Circle,
				CalcTargetPoint = () => building.CalcPositionInSpaceOf(The.World),
				UpdateHighlightEveryFrame = true
			};
			ShowTutorialScene(tutorialInfo, city: city);
		}

		/// <summary>
		/// Flies to the upgrade widget tied to an activated card id and plays its Show animation.
		/// </summary>
		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// KBUpgrades entries are tuples: Item2 is matched against the card id and Item1
			// against a widget Id. With no match the task ends.
			var upgradeInfo = KBUpgrades.FirstOrDefault(t => t.Item2 == id);
			if (upgradeInfo == null)
				yield break;

			Widget upgrade;

			// In Minsk the upgrade widget is found by id. Other cities take entry
			// CalcNumberOfUpgrades() - 1 of the cache, so three upgrades give index 2.
			if (city == City.Minsk)
			{
				upgrade = kbUpgradeWidgetsCache.FirstOrDefault(w => w.Id == upgradeInfo.Item1);
			}
			else
			{
				upgrade =
					kbUpgradeWidgetsCache[CalcNumberOfUpgrades() - 1];
			}

			// After two seconds it also waits until popups are allowed and any running camera
			// flight has ended.
			yield return 2f;
			while (!CanShowPopups() || IsCameraFlyingToViewTarget)
				yield return null;

            ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));
			while (IsCameraFlyingToViewTarget)
				yield return null;
			
			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// Fills a goal's reward slot with one animation per resource pair, then runs the slot's
		/// count animation.
		/// </summary>
		private void SetupSecondaryLevelGoalReward(Goal goal, int id, List<(string, int)> resources)
		{
			// With no pairs given, they are built by MakeResourcePairs from the science, tech and
			// art flags of levels.tier[3][id].
			if (resources.Count == 0)
			{
				var info = levels.tier[3][id];
				resources = Toolbox.MakeResourcePairs(info.HasScienceResource ? 1 : 0, info.HasTechResource ? 1 : 0, info.HasArtResource ? 1 : 0, 0 , 0);
			}
			var goalReward = goal.Slot["Reward"];
			for (var i = 0; i < resources.Count; i++)
			{
				// Nodes GetResource1, GetResource2 and so on are matched by position, and missing
				// nodes are skipped.
				var node = goalReward.TryFindNode($"GetResource{i + 1}");
				node?.RunAnimation(resources[i].Item1);
			}
			// The count is clamped to 1–3: an empty list still runs "1", and five pairs run "3".
			goalReward.RunAnimation(resources.Count.Clamp(1, 3).ToString());
		}

		/// <summary>
		/// Uses the Common node's progress animation instead of city blocks when that animation has
		/// every required marker. Returns whether the switch was made.
		/// </summary>
		private bool SetMapProgress(Widget mapInner)
		{
			Node progress = mapInner.TryFindNode("Common");
			if (progress == null)
				return false;

			int count = cityConfig.KeyBuildings.Count;
			// Markers "0" through count inclusive are required, so 5 key buildings need "0" to
			// "5". Any missing marker returns false and leaves city blocks in use.
			for (int i = 0; i <= count; i++)
			{
				if (progress.DefaultAnimation.Markers.TryFind(i.ToString()) is null)
					return false;
			}

			// Transition markers such as "0to1" are only logged when missing; they do not stop the
			// switch.
			for (int i = 0; i < count; i++)
			{
				var markerName = string.Format("{0}to{1}", i, i + 1);

				if (progress.DefaultAnimation.Markers.TryFind(markerName) is null)
				{
					Logger.Write(LogLevel.Warning, "Marker {0} is missing in Common group. Game will crash after KB construction!", markerName);
				}
			}

			// val is the number of built key buildings. Markers "0" up to val are run in turn and
			// each is advanced 0.05 s, so with 2 built the animation steps through "0", "1" and
			// "2".
			int val = cityData.KeyBuildings.Count(b => b);
			for (int i = 0; i <= val; i++)
			{
				progress.RunAnimation(i.ToString());
				progress.Update(0.05f);
			}
			// With this flag set, SetupKeyBuilding skips CityBlock widgets.
			usingMapProgressInsteadOfCityBlocks = true;

			return true;
		}

		/// <summary>
		/// Pads the saved built-flags with false so every configured key building has an entry,
		/// then sets each one up.
		/// </summary>
		private IEnumerator<object> CreateKeyBuildingsTask()
		{
			int count = cityConfig.KeyBuildings.Count;
			while (cityData.KeyBuildings.Count < count)
			{
				cityData.KeyBuildings.Add(false);
			}

			// The level passed is idOffset * 10 + 9, with idOffset rising by one per index.
			// Indices 0, 1 and 2 get -1, 9 and 19 in KB0 cities, and 9, 19 and 29 elsewhere.
			int idOffset = city.IsCityWithKB0() ? -1 : 0;

			for (int i = 0; i < count; i++)
			{
				SetupKeyBuilding(i, idOffset * 10 + 9);
				idOffset++;
			}
			yield return null;
		}

		/// <summary>
		/// Handles a tap on a key building's description button.
		/// </summary>
		private void KeyBuildingClick(int id)
		{
			// The tap is ignored while closing, or when CheckVacationIsOver(false) returns true.
			if (closing || CheckVacationIsOver(false))
			{
				return;
			}

			bool done = false;
			if (CustomKeyBuildingClick != null)
			{
				// Handlers run in subscription order, and the first that returns true consumes the
				// click. If none does, BuildingInfoNew opens as the child dialog.
				var invocationList = CustomKeyBuildingClick.GetInvocationList();
				foreach (Func<int, bool> func in invocationList)
				{
					if (func(id) == true)
					{
						done = true;
						break;
					}
				}
			}

			if (done == false)
			{
				ChildDialog = new BuildingInfoNew(city, id, delegate ()
				{
					OnKeyBuildingInfoDialogClosed(id, false);
				});
			}
		}

		internal void CreateKBOpenPassportGoalIfNeeded(int kbId)
		{
			// Creates at most one passport Claim goal per map. The claimKbStampGoalExists flag
			// blocks further goals even for a different kbId.
			if (!city.IsReskinnableCity() && Toolbox.IsPassportAvailable() && !claimKbStampGoalExists && !cityData.IsKeyBuildingStampClaimed(kbId) && city.IsKeybuildingFullyConstructed(kbId) && city.IsShowingGoalsList())
			{
				var goal = goals.CreateGoal(Goal.Priorities.Default, "BuildKB");
				goal.Slot.RunAnimation("Claim");
				goal.Clicked = OpenPassportAtThisCity;
				goal.Slot.Id = "BuildKBPassport";

				claimKbStampGoalExists = true;
			}
		}

		protected virtual void HandleBuiltKBInitialization(int id, Widget widget)
		{
		}

		/// <summary>
		/// Puts key building id into one of three states: built, current (unlocked by level
		/// progress but not built) or locked. It then sets its widgets, buttons, goals and culling
		/// to match.
		/// </summary>
		protected virtual void SetupKeyBuilding(int id, int level)
		{
			var buildingBuilt = cityData.KeyBuildings[id];

			var isAlwaysEnabledKeyBuilding = city == City.Cape && id == 0; // is first KB of this type cities...

			// This key building counts as built, and its buttons get no click handler below.
			if (isAlwaysEnabledKeyBuilding)
			{
				buildingBuilt = true;
			}

			// tier is the finished level count divided by 10, with 10 added in KB0 cities. For
			// example, 23 levels give tier 2: ids 0 and 1 are current, id 2 is next, and higher
			// ids are locked.
			var levelsCount = cityData.Levels.Count;
			if (city.IsCityWithKB0())
			{
				levelsCount += 10; 
			}


			var tier = levelsCount / 10; 
			var isCurrent = id < tier;
			var isNext = id == tier;

			// Widget names are 1-based (Build1, Locked1), while id is 0-based.
			var kb = map.TryFind<Widget>("Build{0}", id + 1);
			var kbl = map["Locked{0}", id + 1];

			List<Widget> descButtons = new List<Widget>();
			// A single BuildBtn{n} is used when present. Otherwise up to four buttons,
			// BuildBtn{n}_1 to _4, are collected, stopping at the first gap.
			var descButton = map.TryFind<Widget>($"BuildBtn{id + 1}");
			if (descButton == null)
			{
				for (var i = 1; i < 5; i++)
				{
					var button = map.TryFind<Widget>($"BuildBtn{id + 1}_{i}");
					if (button == null) break;

					descButtons.Add(button);
				}
			}
			else
			{
				descButtons.Add(descButton);
			}


			Widget cityBlockAni = null;
			if (!usingMapProgressInsteadOfCityBlocks)
			{
				cityBlockAni = map["CityBlock" + (id + 1)];
			}
			
			var buildingAni = map.TryFindNode($"Building_{id + 1}Ani");

			if (isAlwaysEnabledKeyBuilding == false)
			{
				foreach (var descBtn in descButtons)
				{
					descBtn.DraggableClicked(() => KeyBuildingClick(id));

				}
			}

			if (kb != null) kb.Visible = false;

			// Built branch: hides the reward animation, unlinks the lock widget and unlocks the
			// city block.
			if (buildingBuilt)
			{
				var rewardAni = Root.TryFind<Widget>($"RewardAni{id + 1}");
				if (rewardAni != null)
				{
					rewardAni.Visible = false;
				}

				kbl.Unlink();

				if (cityBlockAni != null)
				{
					cityBlockAni.RunAnimation("Unlock");
					cityBlockAni.AttachAABBViewCuller().HideCulled = false;
				}

				var customBuilt = false;
				// The first CustomBuiltKeyBuildingSetup handler that returns true takes over.
				// Otherwise the Building_{n}Ani node tries its "Built" animation.
				if (buildingAni != null && CustomBuiltKeyBuildingSetup != null)
				{
					var invocationList = CustomBuiltKeyBuildingSetup.GetInvocationList();
					foreach (Func<int, Node, bool> func in invocationList)
					{
						if (func(id, buildingAni))
						{
							customBuilt = true;
							break;
						}
					}
				}

				// If neither a handler nor a "Built" animation applies, the static Build widget is
				// shown. The animation node is then hidden in cities using the new animation, or
				// unlinked in others.
				if (!customBuilt && (buildingAni == null || !buildingAni.TryRunAnimation("Built")))
				{
					if (kb != null)
					{
						kb.Visible = true;
						kb.TryRunAnimation("Start");
						kb.AttachAABBViewCuller().HideCulled = false;
					}

					if (buildingAni != null)
					{
						if (city.UsingNewKeyBuildingAnimation())
						{
							buildingAni.AsWidget.Visible = false;
						}
						else
						{
							buildingAni.Unlink();
						}
					}
				}

				HandleBuiltKBInitialization(id, buildingAni?.AsWidget);
				CreateKBOpenPassportGoalIfNeeded(id);
			}
			else
			{
				// Current but unbuilt: the first such id is recorded in
				// firstNotBuiltKeyBuildingId.
				if (isCurrent)
				{
					if (firstNotBuiltKeyBuildingId == -1)
						firstNotBuiltKeyBuildingId = id;

					if (!city.UsingNewKeyBuildingAnimation())
					{
						kbl.Visible = false;
					}

					foreach (var descBtn in descButtons)
					{
						descBtn.Visible = false;
					}
					var anim = buildingAni?.AsWidget;

					// Holds when no branch progress was advanced and level is the last finished
					// level. For example, 20 levels outside KB0 cities match level 19, which
					// CreateKeyBuildingsTask passes for index 1.
					bool seeFirstTime = progressAdvancedBranch == -1 && level == levelsCount - 1 - (city.IsCityWithKB0() ? 10 : 0);

					KeyBuildingDesc kbDesc = cityConfig.KeyBuildings[id];
					// A key building with no cost and a non-empty reward gets the gift button
					// variant.
					bool freeKBWithGift = kbDesc.Cost.Any() == false && kbDesc.Reward != null && kbDesc.Reward.Any();
					Widget buildButtonTarget = city.PlaceKBBuildButtonToAnimation() ? anim : descButton;
					var button = SetupKeyBuilding_CreateBuildButton(id, buildButtonTarget, buildButtonTarget.Position, seeFirstTime, freeKBWithGift);

					var goalPriority = Goal.Priorities.Default;
					// Goal priority is KeyBuilding only when the check returns true; false or null
					// keep Default.
					bool? enoughResources = IsEnoughResourcesToBuildKb(id);
					if (enoughResources.HasValue && enoughResources.Value)
						goalPriority = Goal.Priorities.KeyBuilding;

					Goal goal = null;
					// Without a goal list, goal stays null and is passed as null to the
					// build-click task.
					if (goals != null)
					{
						goal = goals.CreateGoal(goalPriority, "BuildKB");
						goal.Text = "[368]Build {0}".Localize(city.KeyBuildingName(id).LocalizeAndApplyBracketsWithText());
						// For output Nizhniy Tagil RU-localization
						if (The.Application.CurrentLanguage == "RU" && city == City.Nizhny_Tagil && id == 8)
						{
							((SimpleText)goal.Slot["GoalText"]).FontHeight -= 2;
						}
						goal.Clicked = delegate
						{
							goals.Opened = false;
							ZoomAndFlyToFromGoal(buildButtonTarget);
						};
					}

					// The tag limits build-click work to one task at a time, so a tap while one is
					// running is ignored.
					button.Clicked += new Action( () =>
					{
						if (Root.Tasks.AnyTagged(KeyBuilding_BuildButtonClickTag)) return;
						Root.Tasks.Add(
							SetupKeyBuilding_BuildButtonClick(button, id, anim, cityBlockAni, goal, descButtons),
							KeyBuilding_BuildButtonClickTag).Advance(0);
					} );
				}
				else
				{
					// Locked branch: for ids above 0 that have a RewardAni widget, the gift
					// animation plays when two things hold. The previous key building must be
					// built, and the server time must be past the promo unlock start plus that
					// building's UnlockedAfter seconds.
					if (Root.TryFind<Widget>($"RewardAni{id + 1}", out var rewardAni) && id > 0)
					{
						var currentTimeUTC = TimeServer.GetTime(throwExceptionIfTimeIsNotValid: false);
						var previousBuildingIsConstructedAfter = city.PromoUnlock().Begin.AddSeconds(cityConfig.KeyBuildings[id - 1].UnlockedAfter);

						if (cityData.KeyBuildings[id - 1] && currentTimeUTC > previousBuildingIsConstructedAfter)
						{
							rewardAni.RunAnimation("Gift");
						}

						var chest = rewardAni["GiftBox"];
						// The gift box click is wired whether or not the Gift animation was run.
						chest.Clicked += () => SetupKeyBuilding_ClickedOnLockedKB(id);
					}

					// Only the next key building to unlock shows its lock widget; later ones hide
					// it.
					kbl.Visible = isNext;

					foreach (var descBtn in descButtons)
					{
						descBtn.Visible = false;
					}

					kbl.AttachAABBViewCuller().HideCulled = false;
					if (cityBlockAni != null)
					{
						cityBlockAni.RunAnimation("Locked");
						cityBlockAni.AttachAABBViewCuller().HideCulled = false;
					}

					buildingAni?.Unlink();
				}
			}

			// Hint state is refreshed after every key building setup, whichever branch ran.
			UpdateKeyBuildingHintState();
		}

		protected virtual void SetupKeyBuilding_ClickedOnLockedKB(int id)
		{
		}

		/// <summary>
		/// Clones the gift or resource button template and inserts it before buildAnim at position.
		/// Returns the inner BtnResourse child renamed to BtnResourse_{id}, which other code looks
		/// up by that name.
		/// </summary>
		protected virtual Widget SetupKeyBuilding_CreateBuildButton(int id, Widget buildAnim, Vector2 position, bool seeFirstTime, bool freeKBWithGift)
		{
			var bn = (freeKBWithGift ? cityStuff["BtnGiftAni"].Clone() : cityStuff["BtnResourseAni"].Clone()) as Widget;
			var btnRes = bn["BtnResourse"];
			btnRes.Id = $"{btnRes.Id}_{id}";
			bn.Layer = (int)Layer.CityBuilding;
			bn.InsertBefore(buildAnim);
			bn.Position = position;
			// The base scale of 2 is divided by 1.6 for Johannesburg, and replaced by 4 or 3 for
			// the listed event cities.
			bn.Scale = new Vector2(2, 2);
			if (city == City.Johannesburg)
			{
				bn.Scale /= new Vector2(1.6f);
			}
			else if (city == City.HalloweenCandyFactory || city == City.HalloweenCandyFactory2023)
			{
				bn.Scale = new Vector2(4); 
			}
			else if (city == City.Nutcracker2021)
			{
				bn.Scale = new Vector2(3);
			}
			// On first sight with tutorials enabled, the Normal animation is not run and
			// showingFirstTimeSeeKBAnimation is set instead.
			if (seeFirstTime && !dontShowKeyBuildingTutorials)
			{
				showingFirstTimeSeeKBAnimation = true;
			}
			else
			{
				bn.RunAnimation("Normal");
			}
			return btnRes;
		}

		protected virtual void OnBuildBuildingClicked(int id)
		{

		}

		/// <summary>
		/// Two seconds after the build animation is framed, zooms back out toward pos at maximum
		/// map scale.
		/// </summary>
		private IEnumerator<object> KBAnimZoomOutTask(Vector2 pos)
		{
			yield return 2f;
			ZoomAndFlyTo(pos, MapScaleMax);
		}

		/// <summary>
		/// Restores camera bounce and finite scrolling, except for key buildings that
		/// IsKBTooCloseToBorder reports.
		/// </summary>
		private void UniversalBuildingAnimationCompleted(int index)
		{
			if (IsKBTooCloseToBorder(city, index))
				return;

			Camera.BounceCameraOnEdges = true;
			Camera.InfinityScroll = false;
		}

		/// <summary>
		/// Returns a fixed camera scale, multiplied by 1.6 for every city except Johannesburg.
		/// </summary>
		private float GetMagicScale()
		{
			var scale = 1.117231f;
			if (city != City.Johannesburg)
			{
				scale *= 1.6f;
			}
			return scale;
		}

		/// <summary>
		/// Frames a building animation: shows the Build widget, finds the KB_nn target, and flies
		/// so the picture's center lands on the target's center.
		/// </summary>
		private void UniversalBuildingAnimationCenterScreenCallback(int index, Widget pic, Widget anim, float scaleMultiplier)
		{
			if (closing || IsClosed) return;

			var scale = GetMagicScale();
			scale /= scaleMultiplier;
			var kb = Root["Common"][$"Build{index + 1}"];
			kb.Visible = true;
			kb.TryRunAnimation("Start");

			// The index is 1-based and zero-padded, so index 0 looks up KB_01.
			var tag = $"KB_{index + 1:00}"; // generic naming for all target anim widgets
			// Only cities at or after Johannesburg in the City enum use the KB_nn widget. Others
			// keep the passed anim and log a warning.
			if (city >= City.Johannesburg && kb.TryFind(tag, out Widget animWidget))
			{
				anim = animWidget;
			}
			else
			{
				Logger.Warn($"[Map] Unable to find widget {tag} for universal building animation");
			}

			var pos = anim.CalcCenterInSpaceOf(map["Map"]);
			var picAABB = pic.CalcAABBInSpaceOf(The.World);
			// imageCenter is the picture's offset from the world center. It is scaled and
			// subtracted so the picture ends up centered on the target.
			var imageCenter = picAABB.Center - The.World.Size / 2;

			pos -= imageCenter * scale;

			// not essential, but nice to have for narrow screen devices
			if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14())
			{
				// On these devices the target shifts by the notch offset divided by
				// scaleMultiplier, with a further 1.6 division for Johannesburg. The shift is
				// vertical in portrait, and right and up in landscape.
				if (The.Application.IsPortraitOrientation)
				{
					var d = (float)(Toolbox.NotchOffset - 40) / scaleMultiplier;
					if (city == City.Johannesburg)
					{
						d /= 1.6f;
					}
					pos.Y += d * Magic;
				}
				else
				{
					var d = Magic * (float)Toolbox.NotchOffset / scaleMultiplier;
					var d2 = 35.8028f / scaleMultiplier;
					if (city == City.Johannesburg)
					{
						d /= 1.6f;
						d2 /= 1.6f;
					}
					pos.X += d;
					pos.Y -= d2;
				}
			}


			if (map.TryFind<Widget>($"Locked{index + 1}", out var locked))
			{
				locked.Visible = false;
			}

			// Bounce is switched off and infinite scroll on while framing;
			// UniversalBuildingAnimationCompleted switches them back.
			ZoomAndFlyTo(pos, scale);
			Camera.BounceCameraOnEdges = false;
			Camera.InfinityScroll = true;

			// When the picture reaches above the world top, a delayed zoom-out is scheduled toward
			// pos, offset by the picture's distance from the world center.
			if (picAABB.Top < 0)
			{
				Root.Tasks.Add(KBAnimZoomOutTask(pos - ((The.World.Center) - picAABB.Center)));
			}
		}

		/// <summary>
		/// Waits for the build animation widget, then clears the camera's follow target.
		/// </summary>
		protected virtual IEnumerator<object> WaitBuildAnimationTask(Widget buildAnimation)
		{
			yield return buildAnimation;
			Camera.CameraTargetWidget = null;
		}

		/// <summary>
		/// Shows the resource offer dialog with the UI hidden and stores it in offerResult. After a
		/// purchase it plays fireworks, drops the bought resources and points at the next key
		/// building.
		/// </summary>
		private IEnumerator<object> ShowResourceOfferPackDialog(Match.CityResourceOfferPack.IOfferProgress resourcesOffer, TaskResult<Match.CityResourceOfferPack.CityResourceOfferPackDialog> offerResult)
		{
			HideAllUI();

            var offerDialog = new Match.CityResourceOfferPack.CityResourceOfferPackDialog(The.EventManager.CityResourceOfferPack, resourcesOffer, City, OpenStore);
			Widget dialogRoot = GetResBar();
			// The resource bar sits on the ShopCoinEffect layer only while the dialog is open.
			using(dialogRoot.PushToLayer(Layer.ShopCoinEffect))
			{
				yield return offerDialog.WaitForDisappear();
				offerResult.Value = offerDialog;
			}

			ShowAllUI();

			if(offerDialog.IsPurchased)
			{
				try
				{
					// refreshKbOnResourceUpdate stays false during the drop and highlight. The
					// finally block sets it back even if the sequence throws.
					refreshKbOnResourceUpdate = false;
					using (new LockingFrame(The.World, nameof(ShowResourceOfferPackDialog)))
					{
						var fireworks = new Match.CityResourceOfferPack.FireworksDialog(The.EventManager.CityResourceOfferPack);
						var bullet = GetCurrentBullet();

						ZoomAndFlyTo(bullet);
						yield return Camera.WaitForCameraFlyingToViewTarget();

						yield return fireworks.WaitTillLoaded();
						fireworks.Show("Show");
						DropOfferPackResources(bullet, resourcesOffer);
						// Fireworks close only after resDropping clears.
						yield return Task.WaitWhile(() => resDropping);
						fireworks.Close();
						yield return fireworks.WaitForDisappear();
					}

					// The next key building is the first unbuilt one. The camera moves only if the
					// offer was generated for that index.
					int indexOfNextKB = cityData.KeyBuildings.IndexOf(false);
					if (indexOfNextKB != -1 && indexOfNextKB == resourcesOffer.GeneratedForKbIndex)
					{
						Widget target;

						// Time-gate cities target the gift box; others target the build button.
						if (City.IsTimeGateCity())
						{
							target = Root[$"RewardAni{indexOfNextKB + 1}"]["GiftBox"];
						}
						else
						{
							target = Root[$"BtnResourse_{indexOfNextKB}"];
						}

						ZoomAndFlyTo(target);

						var button = Root.TryFind<Widget>("BtnResourse_{0}", indexOfNextKB);

						// The AniShow highlight sits two levels above the button, so both parents
						// are checked first. It plays "Def" and then "Show".
						if (button != null && button.Parent != null && button.Parent.Parent!= null)
						{
							var highlightWidget = button.Parent.Parent.TryFind<Widget>("AniShow");
							if (highlightWidget != null)
							{
								yield return highlightWidget.RunAnimation("Def");
								yield return highlightWidget.RunAnimation("Show");
							}
						}

						UpdateKeyBuildingHintState();
					}
				}
				finally
				{
					refreshKbOnResourceUpdate = true;
				}
			}
		}

		/// <summary>
		/// Drops flying resources from the current bullet. Returns at once if the map is closing or
		/// closed, or if there is no bullet.
		/// </summary>
		private void DropOfferPackResources(Widget bullet, Match.CityResourceOfferPack.IOfferProgress resourcesOffer)
		{
			if(closing || IsClosed || bullet == null) return;

			SetupGenericGoldContainer(bullet, new Vector2(0, -50));

			if(resourcesOffer.Resources.Science > 0)
			{
				// Science, tech and art drop one icon per 200 units, clamped to 1–30: 150 gives 1,
				// 1000 gives 5, 10000 gives 30. Green gems use the raw count with the same clamp.
				DropResourcesHelper(genericGoldContainer, (resourcesOffer.Resources.Science / 200).Clamp(1, 30), FlyResourceType.Science);
			}

			if(resourcesOffer.Resources.Tech > 0)
			{
				DropResourcesHelper(genericGoldContainer, (resourcesOffer.Resources.Tech / 200).Clamp(1, 30), FlyResourceType.Tech);
			}

			if(resourcesOffer.Resources.Art > 0)
			{
				DropResourcesHelper(genericGoldContainer, (resourcesOffer.Resources.Art / 200).Clamp(1, 30), FlyResourceType.Art);
			}

			if(resourcesOffer.Resources.GreenGem > 0)
			{
				DropResourcesHelper(genericGoldContainer, resourcesOffer.Resources.GreenGem.Clamp(1, 30), FlyResourceType.GreenGem);
			}

			RefreshMoneyAndResources(false, RefreshFlags.Gold);
		}

		/// <summary>
		/// Plays a subtraction animation, with the localized amount, for each nonzero cost type.
		/// All money and resources are refreshed when the cost list has any entry.
		/// </summary>
		protected virtual void AnimateResourceBarAfterKeyBuildingPurchased(KeyBuildingDesc desc)
		{
            if (desc.CostTech > 0)
            {
                Root["TechSubstract"]["Amount"].Text = desc.CostTech.Localize("N0");
                Root["TechSubstract"].RunAnimation("Start");
            }

            if (desc.CostScience > 0)
            {
                Root["ScienceSubstract"]["Amount"].Text = desc.CostScience.Localize("N0");
                Root["ScienceSubstract"].RunAnimation("Start");
            }

            if (desc.CostArt > 0)
            {
                Root["ArtSubstract"]["Amount"].Text = desc.CostArt.Localize("N0");
                Root["ArtSubstract"].RunAnimation("Start");
            }

            if (desc.CostGems > 0)
            {
                Root["GemsSubstract"]["Amount"].Text = desc.CostGems.Localize("N0");
                Root["GemsSubstract"].RunAnimation("Start");
            }

            if (desc.Cost.Any())
            {
                RefreshMoneyAndResources(false, RefreshFlags.All);
            }
		}

		/// <summary>
		/// Closes collectible bubbles and, if a handler is set, hides offer bubbles when the build
		/// animation starts.
		/// </summary>
		protected virtual void OnKeyBuildingBuildAnim(int id)
		{
			CloseAllCollectibleBubbles();

			hideOfferBubbles?.Invoke();
		}

		protected virtual void OnKeyBuildingPurchased(int id)
		{
			
		}
	}
}
