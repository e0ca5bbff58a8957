/*
 * Handles what the map does after a key building is built, along with related key-building hints,
 * camera flights, bullet hiding and the secret area. AfterKeyBuildingConstructedTask either runs
 * the full city completion or asks subscribers whether to hold back zooming. City completion
 * grants the reward, shows the reward dialog, moves to the next town and fires the end event.
 * Bullets past an unbuilt key building are hidden and later faded back in, with the
 * hideGroupBulletsHidden flag shared between the two directions. Helper texts and tutorials wait
 * for the map to be free, fly the camera to a widget, then show a tutorial scene.
 */
#define UNITY
#define SKINNING
#define RESIZABLE_TEXTURES
#define iOS
#define MACOS
#define LEANPLUM
#define TUNE
#define EMBEDDED
#define NEW_AUTH
#define NETCORE
#define MINIMIZE_AVATAR_IMAGES
#define MAIN_PACK_300MB
#define MULTIWRITER_PROGRESS
#define GIFTBOX_INTRODUCTION
#define SHELL_LIBRARY
#define UNITY_EXCLUDE_CHANGEPLAYER
#define PLAYER_EXCLUDE_CHANGEPLAYER
#define SERVICE_EXLUDE_CHANGEPLAYER
#define BULLET_HINT_ENABLED
#define SHIPPING_DEBUG_ANDROID
#define RES_IN_KEYFRAMES
#define OFFLINE_CONTENT_EDITOR
#define FMOD_COMPRESSION
#define USE_REMOTE_CONFIG_DESIGN
#define SOUND_CONFIG
#define GDPR
#define PRIVACY_POLICY
#define FAKECODE
#define SHIPPING_BUILD
#define SP_PROTO_NET
using System;
using System.Collections.Generic;
using Lime;
using Match.AnimationAcceleration;
using Match.Bullets;
using Match.Components;
using Match.RewardDialogs.New;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using System.Linq;
using Match.BuildYourIsland.TicketMania;
using Match.Avatars;
using Task = Lime.Task;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, IIslandBadgeHandler
	{
		/// <summary>
		/// Plays the city block animation to its end, if there is one. Then, only when map progress
		/// replaces city blocks, it plays animName on common. This goes through the camera's
		/// animated sequence when a camera target widget exists, and runs directly otherwise.
		/// buildingId is not read.
		/// </summary>
		protected virtual IEnumerator<object> AnimateMapAfterKeyBuildingBuilt(int buildingId, Widget cityblockAnimation, Widget common, string animName)
		{
			if (cityblockAnimation != null)
			{
				animationAccelerator.RunAnimation(cityblockAnimation, "Ani");
				yield return cityblockAnimation;
			}

			if (usingMapProgressInsteadOfCityBlocks)
			{
				if (Camera.CameraTargetWidget != null)
				{
					// The completion callback stops the sequence, so the sequence lasts exactly as
					// long as the animation.
					StartAnimatedSequence(common, () => { StopAnimatedSequence(); }, animName);
					yield return common;
				}
				else
				{
					animationAccelerator.RunAnimation(common, animName);
					yield return common;
				}
			}
		}

		/// <summary>
		/// If every key building is built, runs city completion and turns off the zoom on the
		/// revealed bullets. Otherwise each OnAfterKeyBuildingContructed subscriber is called, and
		/// any one returning true also turns the zoom off. The passport refresh and the KbBuilt
		/// notification run in both cases.
		/// </summary>
		protected virtual IEnumerator<object> AfterKeyBuildingConstructedTask(int buildingId, bool allKeyBuildingsBuilt)
		{
			bool shouldShowCompletion = true;
			if (allKeyBuildingsBuilt)
			{
				yield return CityCompletionTask();
				shouldShowCompletion = false;
			}
			else if (OnAfterKeyBuildingContructed != null)
			{
				// The invocation list is walked so that every subscriber's return value is
				// checked; calling the delegate directly would yield only the last one. Each entry
				// is cast to Func<int, bool>.
				foreach (var action in OnAfterKeyBuildingContructed.GetInvocationList())
				{
					if (((Func<int, bool>)action)(buildingId))
						shouldShowCompletion = false;
				}
			}
			// shouldShowCompletion becomes the zoomOnBullet argument.
			ShowUncompleteBulletsIfNecessary(shouldShowCompletion);
			passportComponent.RefreshPassportIcon();
			passportComponent.RefreshRewardsCount();
			KbBuilt?.Invoke(buildingId, cityData.KeyBuildings.Count);
		}

		/// <summary>
		/// True when progress counts the city as completed but ClaimedReward is still false;
		/// RewardCompletionTask sets it when it applies the reward.
		/// </summary>
		protected virtual bool HasNotClaimedRewards => CityTools.IsCompleted(city, The.Progress) && cityData.ClaimedReward == false;

		protected virtual void OnKeyBuildingInfoDialogClosed(int id, bool built)
		{
			// Skips the refresh once the map is closed or closing. id and built are not read.
			if (IsClosed || closing)
			{
				return;
			}
			RefreshMoneyAndResources();
		}
		/// <summary>
		/// Both flags are set before the reward dialog, and cityCompletionActive is cleared only
		/// after the town transition and the end tracking event. The reward is computed by
		/// CalcCityCompletionReward and applied inside RewardCompletionTask.
		/// </summary>
		protected virtual IEnumerator<object> CityCompletionTask()
		{
			cityCompletionActive = true;
			nextTownTransitionInProgress = true;
			yield return RewardCompletionTask(boxType: GiftBoxType.Tier0, autoPop: false);
			// Dragging state is reset between the reward dialog and the transition to the next
			// town.
			Camera.ResetDragging();
			yield return StartNextTownTransition();
			FireEventCityEnd();
			cityCompletionActive = false;
		}

		/// <summary>
		/// Sends the "saga"/"world" tracking event with stage "start", using location and balance
		/// stats for the current city.
		/// </summary>
		protected virtual void FireEventCityStart ()
		{
			DataTracking.FireEvent ("saga", "world", "", "start", 0,
				new DataTracking.StandardStats (),
				new DataTracking.LocationStats (city),
				new DataTracking.UserStats (),
				new DataTracking.BalanceStats (city),
				new DataTracking.FlagStats (),
				new DataTracking.ABTestStats (),
				new DataTracking.EventStats ()
			);
		}
		
		/// <summary>
		/// Same event as FireEventCityStart but with stage "end"; CityCompletionTask calls it after
		/// the town transition.
		/// </summary>
		protected void FireEventCityEnd ()
		{
			DataTracking.FireEvent ("saga", "world", "", "end", 0,
				new DataTracking.StandardStats (),
				new DataTracking.LocationStats (city),
				new DataTracking.UserStats (),
				new DataTracking.BalanceStats (city),
				new DataTracking.FlagStats (),
				new DataTracking.ABTestStats (),
				new DataTracking.EventStats ()
			);
		}
		/// <summary>
		/// Returns true for the listed city and building pairs, for any city where
		/// IsSanFranciscoNew holds, and for every city whose enum value is at or above RioOld.
		/// </summary>
		private bool IsKBTooCloseToBorder(City city, int buildingId)
		{
			if (city == City.PhnomPenh && (buildingId == 3 || buildingId == 11))
			{
				return true;
			}
			if (city == City.Chengdu && (buildingId == 2 || buildingId == 10))
			{
				return true;
			}
			if (city == City.Philadelphia && buildingId == 9)
			{
				return true;
			}
			if (city == City.PanamaCity && buildingId == 10)
			{
				return true;
			}
			if (city.IsSanFranciscoNew())
			{
				return true;
			}
			if ((int)city >= (int)City.RioOld)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Polls once per frame until popups may be shown, then opens BuildingInfoNew. If a
		/// BuildingInfo is already the child dialog, it only waits for that one to disappear. The
		/// loop ends if the map starts closing. The rewards parameter is not read.
		/// </summary>
		public virtual IEnumerator<object> ShowBuildingInfoAfterConstructionTask(int buildingId, List<ChestBonus> rewards = null)
		{
			while (!closing)
			{
				if (ChildDialog != null && ChildDialog is BuildingInfo)
				{
					yield return ChildDialog.WaitForDisappear();
					yield break;
				}
				var isFirst = true;
				if (CanShowPopups())
				{
					ChildDialog = new BuildingInfoNew(city, buildingId, delegate
					{
						OnKeyBuildingInfoDialogClosed(buildingId, true);
					}, isFirst);
					// The quarter-second wait comes before the hook and the camera step;
					// ChildDialog is checked again because it may be gone by then.
					yield return 0.25f;
					OnBuildingInfoOpenedAfterConstruction(buildingId);
					if (ChildDialog == null)
					{
						yield break;
					}
					if (IsKBTooCloseToBorder(city, buildingId))
					{
						// For buildings flagged as near the border, edge bouncing is switched on
						// and the camera is re-flown immediately to its current position and
						// scale, with clamping off.
						Camera.BounceCameraOnEdges = true;
						ZoomAndFlyTo(Camera.ViewPos, Camera.ViewScale, false, true, false);
					}
					yield return ChildDialog.WaitForDisappear();
					yield break;
				}
				yield return 0;
			}
		}
		
		protected virtual void OnBuildingInfoOpenedAfterConstruction(int buildingId)
		{
		}

		protected virtual void SydneySeamanMethod(int buildingId)
		{
		}

		/// <summary>
		/// Event cities get a lives top-up (except challenge cities) plus their generated
		/// completion bonuses. Other cities get coins, a lives top-up, a random pack and any city
		/// avatar elements. For example, 2 lives out of 5 gives a bonus of 3 lives. Bingo balls and
		/// event replacements are applied last.
		/// </summary>
		protected List<ChestBonus> CalcCityCompletionReward(List<ChestBonusConfig> forceBonuses = null)
		{
			var rewards = new List<ChestBonus>();
			if (city.IsEventCity())
			{
				if (!city.IsChallengeCity())
				{
					if (The.Progress.Lives < The.Progress.GetMaxLives())
					{
						var livesBonus = new ChestBonus()
						{
							Amount = The.Progress.GetMaxLives() - The.Progress.Lives,
							Type = ChestBonusType.Lives
						};
						rewards.Add(livesBonus);
					}
				}
				
				var eventBonuses = city.GetEventCityCompletionBonuses();
				var generatedBonuses = ChestBonusExtensions.GenerateBonuses(eventBonuses, false);
				rewards.AddRange(generatedBonuses);

				rewards = rewards.WithBingoBalls();
			}
			else 
			{
				var totalGoldEquivalent = The.Config.CityCompleteRewardGoldEquivalent;
				// For example, a gold equivalent of 1000 with a percentage of 0.4 gives 400 coins,
				// leaving 600 for the random pack.
				var rewardCoinsAmount = (int)(totalGoldEquivalent * The.Config.CityCompleteRewardCoinPercentage);
				var rewardCoinsBonus = new ChestBonus()
				{
					Type = ChestBonusType.Coins,
					Amount = rewardCoinsAmount
				};
				rewards.Add(rewardCoinsBonus);

				var maxLives = The.Progress.GetMaxLives();
				if (The.Progress.Lives < maxLives)
				{
					var livesBonus = new ChestBonus() {
						Amount = maxLives - The.Progress.Lives,
						Type = ChestBonusType.Lives
					};
					rewards.Add(livesBonus);
				}
				// The types of the forced bonuses, or of the configured bonuses, are excluded from
				// the random pack. The pack's out amount is then added onto the coin bonus.
				var excludedTypes = (forceBonuses ?? The.Config.CityCompleteRewardBonuses).Select(bonus => bonus.Type).ToList();
				rewards.AddRange(The.Config.GenerateRandomPack(totalGoldEquivalent - rewardCoinsAmount, excludedTypes, out int actualAmount));
				rewardCoinsBonus.Amount += actualAmount;

				if (The.Config.NewAvatarsEnabled)
				{
					// Each of the three avatar element types is added only if its sprite exists in
					// the current asset bundle. Its id has the form "<city>.<type>".
					if (AssetBundle.Current.FileExists(Avatars.CityBased.CityAvatarElementModel.GetPath(city.ToString(), AvatarElementType.Portrait) + ".sprite"))
					{
						rewards.Add(new ChestBonus {
							AvatarElementId = $"{city}.{AvatarElementType.Portrait}",
							Type = ChestBonusType.AvatarElement,
							Amount = 1,
						});
					}
					if (AssetBundle.Current.FileExists(Avatars.CityBased.CityAvatarElementModel.GetPath(city.ToString(), AvatarElementType.Frame) + ".sprite"))
					{
						rewards.Add(new ChestBonus {
							AvatarElementId = $"{city}.{AvatarElementType.Frame}",
							Type = ChestBonusType.AvatarElement,
							Amount = 1,
						});
					}
					if (AssetBundle.Current.FileExists(Avatars.CityBased.CityAvatarElementModel.GetPath(city.ToString(), AvatarElementType.Background) + ".sprite"))
					{
						rewards.Add(new ChestBonus {
							AvatarElementId = $"{city}.{AvatarElementType.Background}",
							Type = ChestBonusType.AvatarElement,
							Amount = 1,
						});
					}
				}
			}

			// The bingo completion reward is added only if no bingo ball bonus is in the list yet
			// and bingo is active, and only when its amount is positive.
			if (!rewards.Any(r => r.Type == ChestBonusType.BingoBall))
			{
				if (The.EventManager.ActualBingo.IsActive())
				{
					var bonus = The.EventManager.ActualBingo.GetCityCompletionBingoBallsReward();
					if (bonus.Amount > 0)
					{
						rewards.Add(bonus);
					}
				}
			}

			return rewards.WithBingoBalls().ReplaceEventBonusesIfNeeded();
		}

		protected IEnumerator<object> RewardCompletionTask(string customDescription = null, GiftBoxType boxType = GiftBoxType.Tier0, List<ChestBonus> customReward = null, bool applyReward = true, bool autoPop = false, bool preloadGlobalMap = true)
		{
			// Uses customReward when given; otherwise the reward is computed here.
			var rewards = customReward ?? CalcCityCompletionReward();
			if (preloadGlobalMap)
			{
				TryPreloadGlobalMap();
			}
			
			if (applyReward)
			{
				// The reward is applied, marked as claimed and saved before the dialog appears.
				// Lives-changed notifications stay off until the dialog's OnAfterShow turns them
				// back on and fires one.
				rewards.Apply();
				cityData.ClaimedReward = true;
				The.ApplicationData.Save();
				livesComponent.DisableLivesChanged();
				DataTracking.FireEventCollectChestBonus(rewards, "city_complete", city, "");
			}

			CityCompletionRewardDialog dialog = new CityCompletionRewardDialog(city, rewards, boxType, true)
			{
				Title = "[4021]Congratulations!",
				AutoOpen = autoPop			
			};
			if (customDescription != null)
			{
				dialog.Description = customDescription;
			}
			// This runs even when applyReward is false, so EnableLivesChanged can be called
			// without a prior disable.
			dialog.OnAfterShow = delegate
			{
				OnAfterShowRewardDialog();
				livesComponent.EnableLivesChanged();
				livesComponent.LivesChanged();
			};
			// Order: wait for load, wait for close, run the close hook, wait for disappear, then
			// show the resource tip unless the city is in flow.
			yield return dialog.WaitTillLoaded();
			yield return dialog.WaitTillClosed();
			OnAfterCloseRewardDialog();
			yield return dialog.WaitForDisappear();
			if (!city.IsInFlow())
			{
				PopupTip.ShowIfHasResources(The.Progress.GetCurrentCity(), rewards);
			}
		}

		protected virtual void OnAfterShowRewardDialog()
		{
		}

		protected virtual void OnAfterCloseRewardDialog()
		{
		}

		/// <summary>
		/// The global map is created at most once and kept in preloadedGlobalMap for later use.
		/// </summary>
		protected void TryPreloadGlobalMap()
		{
			if (preloadedGlobalMap == null)
			{
				preloadedGlobalMap = GlobalMap.Create(showManually: true);
			}
		}

		/// <summary>
		/// Waits until a highlight is allowed, no coin flight is running, the map is the top dialog
		/// and no key building animations are playing. Then, if building id is unbuilt or beyond
		/// the list and has a helper message, it flies to the widget and shows a click-through
		/// tutorial.
		/// </summary>
		private IEnumerator<object> ShowKBHintHighlightTask(int id, Widget anim)
		{
			while (!CanShowHighlight() || coinFlyEffect != null || !IsTopDialog() || kbBuildAnims > 0)
			{
				yield return 0; 
			}
			if (!closing)
			{
				if (cityData.KeyBuildings.Count <= id || !cityData.KeyBuildings[id])
				{
					var message = city.BuildingHelperMessage(id);
					if (message == null)
					{
						yield break;
					}
					
					ZoomAndFlyToFromGoal(anim);
					// Gives the camera flight one frame before the tutorial scene opens.
					yield return null;
					
					var info = new TutorialInfo
					{
						Accent = TutorialAccent.None,
						Text = message,
						Highlight = TutorialHighlight.None,
						CloseMode = TutorialCloseMode.ClickThrough
					};

					yield return ShowTutorialScene(info, city).WaitClickThrough();
				}
			}
		}

		protected virtual IEnumerator<object> ShowHelperKeyBuildingTextTask(int id, Widget anim, bool skipShownCheck = false)
		{
			// Waits one second, then checks closing and shouldShowKBText, since either may change
			// during the wait.
			yield return 1f;

			if (closing || !shouldShowKBText)
			{
				yield break;
			}
			
			if (cityData.KeyBuildings.Count <= id || !cityData.KeyBuildings[id])
			{
				yield return ShowHelperTextForKeyBuilding(id, anim, skipShownCheck);
			}
		}

		/// <summary>
		/// Shows a key building's helper text once. It exits if a tutorial scene is already up or
		/// the building has no message. The building is marked as shown before the
		/// dontShowKeyBuildingTutorials check, so a suppressed text still counts as shown.
		/// </summary>
		protected IEnumerator<object> ShowHelperTextForKeyBuilding(int id, Widget anim, bool skipShownCheck = false)
		{
			if (TutorialScene.Instance != null)
			{
				yield break;
			}

			var message = city.BuildingHelperMessage(id);
			if (message == null)
			{
				yield break;
			}
			
			if (!skipShownCheck)
			{
				var buildingsShownInvitations = cityData.ShownKeyBuildingsInvitations;

				if (id < buildingsShownInvitations.Count && buildingsShownInvitations[id])
				{
					yield break;
				}

				// Pads the shown list with false up to id. For example, with 2 entries and id 4,
				// it adds entries for indices 2, 3 and 4, and then index 4 is set to true.
				while (buildingsShownInvitations.Count <= id)
				{
					buildingsShownInvitations.Add(false);
				}

				buildingsShownInvitations[id] = true;
			}

			if (dontShowKeyBuildingTutorials) {
				yield break;
			}

			// This is the one-time first key building tutorial. It flies to 250 units left of the
			// widget at maximum scale, limits input to BtnResourse_1, and locks dragging and
			// bullets. ReleaseCallback undoes these locks unless the map has closed.
			if (city == City.TelAviv && id == 1 && !TutorialType.FirstKeyBuilding.IsShown())
			{
				TutorialType.FirstKeyBuilding.SetAsShown();
				var info = new TutorialInfo
				{
					Text = message,
					Highlight = TutorialHighlight.Arrow,
					CalcTargetPoint = () => anim.CalcPositionInSpaceOf(The.World),
					Accent = TutorialAccent.Circle,
					UpdateHighlightEveryFrame = true,
					SamAnimation = SamAnimation.Idle,
					ReleaseCallback = scene =>
					{
						if (closing || IsClosed)
						{
							return;
						}
						Root.Button("BtnResourse_1")
							.Input.DerestrictScope();
						UnlockBullets(BulletLockKey.KeyBuildingTutorial);
						Camera.UnlockDragging();
					}
				};
				var offset = new Vector2(250, 0);
				ZoomAndFlyTo(anim.Position - offset, MapScaleMax, false, false, true, false);
				Root.Button("BtnResourse_1")
					.Input.RestrictScope();
				Camera.LockDragging();
				LockBullets(BulletLockKey.KeyBuildingTutorial);
				var tutorialScene = ShowTutorialScene(info, city);
				yield return tutorialScene.Dialog.WaitForDisappear();
			}
			else
			{
				yield return HighlightKbWithTutorialTask(anim, message);
			}
		}

		/// <summary>
		/// Waits until no resources are dropping and the map is the top dialog, flies to the
		/// widget's pivot, and shows a plain tutorial with no highlight.
		/// </summary>
		protected virtual IEnumerator<object> HighlightKbWithTutorialTask(Widget anim, string text)
		{
			var info = new TutorialInfo
			{
				Text = text,
				Highlight = TutorialHighlight.None
			};
			yield return Task.WaitWhile(() => resDropping || !IsTopDialog());
			ZoomAndFlyToFromGoal(anim, useWidgetPivot: true);
			yield return null;
			var tutorialScene = ShowTutorialScene(info);
			yield return tutorialScene.Dialog.WaitForDisappear();
		}

		/// <summary>
		/// Returns false without moving while the view target or dragging is locked. The target is
		/// the widget's centre, or its pivot, in the space of the "Map" widget. The highlight
		/// radius is 270 below MapScaleMiddle and 400 otherwise, or the widget's world height times
		/// the view scale for non-legacy cities.
		/// </summary>
		protected bool ZoomAndFlyToFromGoal(Widget w, bool useWidgetPivot = false, bool showUnderOtherDialogs = false, bool forceCentering = false, bool showHighlight = true)
		{
			if (Camera.IsViewTargetLocked)
			{
				return false;
			}
	
			if (!Camera.IsDraggingLocked)
			{
				var transition = w.CalcTransitionToSpaceOf(map["Map"]);
				Vector2 viewPosition;
				if (useWidgetPivot)
				{
					viewPosition = transition * (w.Size * w.Pivot);
				}
				else
				{
					viewPosition = transition * (w.Size / 2);
				}

				if (showHighlight)
				{
					var radius = (Camera.ViewScale < MapScaleMiddle) ? 270 : 400;
					if (!city.UseLegacyHighlightForSO())
					{
						radius = (int)(w.CalcAABBInSpaceOf(The.World).Height * Camera.ViewScale);
					}
					ShowHighlight(viewPosition, radius, showUnderOtherDialogs);
				}
				
				// In portrait with goals open, the target shifts right by a quarter of the root
				// width times the target scale. For example, 768 × 1 gives +192.
				if (!forceCentering && goals != null && goals.Opened && The.Application.IsPortraitOrientation)
				{
					var rootBaseSize = RealRootSize() * Camera.TargetViewScale;
					viewPosition.X += rootBaseSize.X * 0.25f;
				}

				var flightDone = ZoomAndFlyTo(viewPosition, -1f);

				// Starts the goals check right away by advancing it once with zero delta.
				Root.Tasks.Add(CloseGoalsIfCoveringTask(w)).Advance(0f);
				return flightDone;
			}
			return false;
		}

		protected internal bool ZoomAndFlyTo(Widget w, float scale = -1f, bool immediately = false, bool isFlyingSlow = false, bool useRealRootSize = true)
		{
			return Camera.ZoomAndFlyTo(w, scale, immediately, isFlyingSlow, useRealRootSize);
		}

		protected internal bool ZoomAndFlyTo(Vector2 position, float scale = -1f, bool isScalingSlow = false, bool immediately = false, bool clamp = true, bool isFlyingSlow = false, bool useRealRootSize = true, float? flySpeed = null)
		{
			return Camera.ZoomAndFlyTo(position, scale, isScalingSlow, immediately, clamp, isFlyingSlow, useRealRootSize, flySpeed);
		}

		/// <summary>
		/// Keeps the default scale of -1 with clamping on, and passes only the optional fly speed.
		/// </summary>
		protected bool FlyTo(Vector2 position, float? speed = null)
		{
			return Camera.ZoomAndFlyTo(position, -1, false, false, true, false, true, speed);
		}

		/// <summary>
		/// Groups bullets ten per key building, with keyIndex = count / 10 - 1, and the new Sydney
		/// adds ten. For example, 25 levels gives index 1, and the bullets are hidden if key
		/// building 1 is unbuilt. With 5 levels the index is -1, so nothing is hidden.
		/// </summary>
		public virtual bool AreUncompletedBulletsShouldBeHidden()
		{
			var bulletsCount = cityData.Levels.Count;
			if (city.IsSydneyNew())
			{
				bulletsCount += 10;
			}
			
			var keyIndex = (bulletsCount / 10) - 1;
			if (keyIndex >= 0 && keyIndex < cityData.KeyBuildings.Count && !cityData.KeyBuildings[keyIndex])
			{
				return true;
			}
			return false;
		}

		internal void HideUncompleteBulletsIfNecessary()
		{
			var shouldBeHidden = AreUncompletedBulletsShouldBeHidden();
			// Returns early when the bullets are already hidden, so repeated calls do nothing.
			if (!shouldBeHidden || hideGroupBulletsHidden)
			{
				return;
			}

			HideUncompleteBulletsByForce();
		}

		/// <summary>Hides the uncompleted bullets as HideUncompleteBulletsIfNecessary does, whether or not they should be.</summary>
		protected void HideUncompleteBulletsByForce()
		{
			// The flag lets ShowUncompleteBulletsIfNecessary know a reveal is due. The current
			// level goal removed here is added back there.
			hideGroupBulletsHidden = true;
			if (currentLevelGoal != null)
			{
				goals.RemoveGoal(currentLevelGoal);
			}
			
			foreach (var bullet in hideGroup)
			{
				var bulletGroup = bullet["BulletGroup"];
				bulletGroup.Visible = false;
				// Alpha is set to zero so the fade in UnhideHideGroupTask starts from fully
				// transparent.
				bulletGroup.Color = new Color4(bullet.Color.R, bullet.Color.G, bullet.Color.B, 0);
				bullet.Enabled = false;
				bullet.HitTestMethod = HitTestMethod.Skip;
			}
		}

		/// <summary>
		/// Runs only for cities with a secret branch. While fewer secondary levels are activated
		/// than required, the secret bullets are hidden and disabled. The search button then starts
		/// the introduction task unless a task with that tag is already running.
		/// </summary>
		private void SetupSecretArea()
		{
			if (!city.IsContainsSecretBranch())
			{
				return;
			}
			var secretArea = map["SecretArea"];
			var searchButtonGroup = Root["SecretAreaSearchBtnGroup"];
			var secretBranchFinishedCount = cityData.SecondaryLevels.Count(l => l.Status == SecondaryLevelStatus.Activated);
			var totalSecretBranchItemsCount = city.ItemsCountToUnlockSecretBranch();
			UpdateSecretAreaProgressBar(true);

			if (totalSecretBranchItemsCount > secretBranchFinishedCount)
			{
				foreach (var bullet in secretBranchBullets)
				{
					var bulletGroup = bullet["BulletGroup"];
					bulletGroup.Visible = false;
					bulletGroup.Color = new Color4(bullet.Color.R, bullet.Color.G, bullet.Color.B, 0);
					bullet.Enabled = false;
					bullet.HitTestMethod = HitTestMethod.Skip;
				}
				secretArea.RunAnimation("Hide");
				searchButtonGroup.RunAnimation("Shown");
				searchButtonGroup["SecretAreaSearchBtn"].Clicked = () => 
				{
					if (!Root.Tasks.AnyTagged(SecretBranchFeatureIntroductionTag))
					{
						Root.Tasks.Add(SecretBranchFeatureIntroductionTask(), SecretBranchFeatureIntroductionTag);
					}
				};
			}
			else
			{
				secretArea.RunAnimation("Shown");
				searchButtonGroup.RunAnimation("Hidden");
			}

			// The chest shows as opened once collected. If completed but not collected, it is
			// uncovered and a click opens the reward. Otherwise a click shows a reward preview,
			// but only when the branch is unlocked.
			var chest = secretArea["Reward"];
			if (cityData.SecretBranchRewardCollected)
			{
				chest.RunAnimation("Opened");
			}
			else if (IsSecretBranchCompleted())
			{
				chest["RewardChest"].RunAnimation("Uncovered");
				var button = chest["ChestButton"];
				button.Clicked += () => 
				{
					if (!cityData.SecretBranchRewardCollected)
					{
						OpenSecretAreaReward(chest);
					}
				};
			}
			else
			{
				var button = chest["ChestButton"];
				button.Clicked += () => 
				{
					if (IsSecretBranchUnlocked())
					{
						new CityRewardInfo(city, The.Config.SecretBranchRewardKeyWest.GenerateBonuses(false, true))
						.Title = "[19228]Secret branch reward";
					}
				};
			}
		}

		/// <summary>
		/// Generates and applies the reward, marks it collected and saves before the dialog opens.
		/// On close, unless the map has closed, the chest loses its handler and stays opened.
		/// </summary>
		private void OpenSecretAreaReward(Widget chest)
		{
			var rewards = The.Config.SecretBranchRewardKeyWest.GenerateBonuses(false, true);
			rewards.Apply();
			cityData.SecretBranchRewardCollected = true;
			The.ApplicationData.Save();
			var infoWindow = new UniversalRewardDialog($"Game/Levels/{city.Id()}/GiftBoxTier0", "Shell/UiScenes/CoolShadeLess", rewards, true, false)
			{
				Description = $"[19227]Get your reward for completing secret branch!"
			};
			infoWindow.Closed += () => 
			{
				if (closing || IsClosed)
				{
					return;
				}
				chest.Clicked = null;
				chest.RunAnimation("Opened");
				RefreshMoneyAndResources();
				if (!city.IsInFlow())
				{
					PopupTip.ShowIfHasResources(The.Progress.GetCurrentCity(), rewards);
				}
			};
			ChildDialog = infoWindow;
		}

		/// <summary>
		/// Shows "finished / total". When they are equal it plays Complete and clears
		/// secretAreaProgressBarAnimated once that animation stops. Otherwise it clears the flag at
		/// once and plays Collect only when not immediate.
		/// </summary>
		private void UpdateSecretAreaProgressBar(bool immediate = true)
		{
			var searchProgress = Root["SecretAreaSearchProgress"];
			var secretBranchFinishedCount = cityData.SecondaryLevels.Count(l => l.Status == SecondaryLevelStatus.Activated);
			var totalSecretBranchItemsCount = city.ItemsCountToUnlockSecretBranch();
			if (secretBranchFinishedCount == totalSecretBranchItemsCount)
			{
				searchProgress["Progress"].RunAnimation("Complete");
				searchProgress["Text"].Text = $"{totalSecretBranchItemsCount} / {totalSecretBranchItemsCount}";
				searchProgress["Progress"].AnimationStopped += () => 
				{
					secretAreaProgressBarAnimated = false;
				};
				return;
			}
			searchProgress["Text"].Text = $"{secretBranchFinishedCount} / {totalSecretBranchItemsCount}";
			if (!immediate)
			{
				searchProgress["Progress"].RunAnimation("Collect");
			}
			secretAreaProgressBarAnimated = false;
		}
		/// <summary>
		/// Reveals only when the bullets should be visible but are marked hidden. It re-adds the
		/// level goal at default priority and starts the fade-in task.
		/// </summary>
		protected internal void ShowUncompleteBulletsIfNecessary(bool zoomOnBullet = false)
		{
			var shouldHideBullets = AreUncompletedBulletsShouldBeHidden();
			if (!shouldHideBullets && hideGroupBulletsHidden)
			{
				hideGroupBulletsHidden = shouldHideBullets;
				if (currentLevelGoal != null)
				{
					goals.AddGoal(currentLevelGoal, Goal.Priorities.Default);
				}

				Root.Tasks.Add(UnhideHideGroupTask(zoomOnBullet));
			}
		}

		/// <summary>
		/// Lowers opacity by delta × speed each frame until it reaches zero; a speed of 2 fades
		/// from full opacity in half a second.
		/// </summary>
		protected IEnumerator<object> HideWidget(Widget w, float speed)
		{
			float opacity = w.Opacity;
			while (opacity > 0.0f)
			{
				opacity = Mathf.Clamp(opacity - Task.Current.Delta * speed, 0.0f, 1.0f);
				w.Opacity = opacity;
				yield return null;
			}
		}

		/// <summary>
		/// Optionally flies to the first hidden bullet and waits for the flight. Then it reveals
		/// the bullets one at a time, each fading alpha and scale from 0 to 1 over 0.2 seconds
		/// through Root.Updated. A bullet must finish before the next one starts.
		/// </summary>
		private IEnumerator<object> UnhideHideGroupTask(bool zoomOnBullet)
		{
			if (hideGroup.Count > 0 & zoomOnBullet)
			{
				ZoomAndFlyTo(hideGroup[0], MapScaleMax);
				while (IsCameraFlyingToViewTarget)
				{
					yield return 0;
				}
			}

			BulletsController.RevealCurrentFadingPartBullets();
			int index = 0;
			// When fading part bullets exist, the first bullet's scale is left untouched and only
			// its alpha fades.
			bool scaleFirstBullet = currentFadingPartBullets == null || currentFadingPartBullets.Count == 0;

			foreach (var b in hideGroup)
			{
				var bulletGroup = b["BulletGroup"];
				var localBulletGroup = bulletGroup;

				var medalGroup = b.TryFind<Widget>("LongMarathon/MedalGroup");
				if (medalGroup != null && IsMarathonActive() && The.Progress.MarathonType == MarathonType.Long)
				{
					medalGroup.RunAnimation("LockedIntoDef");
				}

				var bulletDecoration = BulletsController.GetDecorationOfType<TimeTrialBulletsDecoration>();
				if (b == bulletDecoration.Bullet && b != null)
				{
					bulletDecoration.SwitchBoxToBullet();
				}
				bulletGroup.Visible = true;
				float weight = 0;
				Vector2 scale = bulletGroup.Scale;
				var updateColor = new Action(() =>
					{
						var color = localBulletGroup.Color;
						// For example, a weight of 0.5 gives alpha 127.
						color.A = (byte)Lime.Mathf.Clamp((int)(weight * 255), 0, 255);
						localBulletGroup.Color = color;
						if (scaleFirstBullet || index != 0)
						{
						   localBulletGroup.Scale = scale * weight;
						}
						});
				UpdateHandler onUpdate = delegate(float delta)
				{
					// For example, a delta of 0.05 adds 0.25, so four such frames reach full
					// weight.
					weight += delta / 0.2f;
					weight = Mathf.Clamp(weight, 0.0f, 1.0f);
					updateColor();
				};
				Root.Updated += onUpdate;
				updateColor();

				b.Enabled = true;
				b.HitTestMethod = HitTestMethod.Contents;
				bulletGroup.Parent.Update(0.0f);
				// Plays the bullet sound unless the group id contains "Light".
				if (bulletGroup.Id.IndexOf("Light") < 0)
				{
					The.SoundManager.PlaySound("Bullet");
				}
				while (weight < 1.0)
				{
					yield return 0;
				}
				// The handler is detached once weight reaches 1, before the per-bullet hook runs.
				Root.Updated -= onUpdate;
				BulletUnhidden(b);
				index++;
			}
			// After every bullet is shown, the fading part list is emptied and the hook for all
			// bullets being revealed is called.
			currentFadingPartBullets.Clear();
			AllBulletsUnhidden();
		}

		protected virtual void AllBulletsUnhidden()
		{
		}

		protected virtual void BulletUnhidden(Widget w)
		{
		}
	}
}
