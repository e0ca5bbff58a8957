/*
 * Drives the map dialog from key-building construction through city completion, and handles camera
 * moves, hidden level bullets and the daily event goal. The build-button coroutine locks input,
 * plays the build animation in four freeze/smoothing rounds, marks the building built, then either
 * runs the completion reward and next-town transition or hands off to
 * AfterKeyBuildingConstructedTask. Camera requests go through ZoomAndFlyTo and FlyTo, which only
 * set the shared target fields viewTarget, targetViewScale, flyingToViewTarget and
 * flyingToViewTargetSpeed; coroutines here poll flyingToViewTarget to wait for arrival. Bullets in
 * hideGroup stay hidden while the current ten-level group's key building is unbuilt, and fade back
 * in one at a time once it is built. InitDailyEvent refreshes daily event state and creates or
 * removes its goal slot and per-bullet markers.
 */
#pragma warning disable 436
using System;
using Lime;
using Match;
using Match.Tutorial;
using System.Collections.Generic;
using Sam;
using PBConfig;
using System.Linq;
using Centrum.Facebook;
using Centrum.Facebook.Graph;
using Match.Dialogs;
using Match.RewardDialogs;
using Match.World;
using Match.Granny;
using Match.WeeklyRace;
using Match.ExtensionsPack;
using Match.ScreensAndDialogs.Map;
using Match.Effects;
using Match.Tournament;
using Match.Monetization;
using Match.ScreensAndDialogs.QueenShop;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, IMapInternalsForTournament
	{
		/// <summary>
		/// Clones the BtnResourseAni template, inserts the clone before insertBefore at double
		/// scale and returns the inner BtnInfo button. The caller gets the child, so moving or
		/// removing the preview has to go through that button's parent.
		/// </summary>
		private Widget SetupKeyBuilding_CreatePreviewButton(int id, Widget insertBefore, Vector2 position)
		{
			Widget newStuffRoot = cityStuff["BtnResourseAni"].DeepCloneFast() as Widget;
			Widget newStuff = newStuffRoot["BtnInfo"];
			newStuffRoot.InsertBefore(insertBefore);
			newStuffRoot.Position = position;
			newStuffRoot.Scale = new Vector2(2f, 2f);
			newStuffRoot.RunAnimation("Def");
			(newStuff as Button).Draggable = true;
			return newStuff;
		}

		protected virtual void OnBuildBuildingClicked(int id)
		{
		}

		/// <summary>
		/// After a two-second wait, starts a slow, clamped zoom to MapScaleMax centred on pos.
		/// </summary>
		IEnumerator<object> KBAnimZoomOutTask(Vector2 pos)
		{
			yield return 2f;
			ZoomAndFlyTo(pos, MapScaleMax, isScalingSlow: true, clamp: true, isFlyingSlow: true);
		}

		/// <summary>
		/// Runs one key-building construction with input locked. Rounds 0 to 2 each wait for
		/// Freeze, play Smoothing and spawn flying parts, then re-enable the description buttons
		/// until the next Freeze. Round 3 stops at the IncreaseOpacity marker, so
		/// OnKeyBuildingBuildAnim runs three times. Afterwards the building is marked built,
		/// follow-up work is run or queued, locks are released and a tracking event is fired.
		/// </summary>
		private IEnumerator<object> SetupKeyBuilding_BuildButtonClick(Widget button, int buildingId, Widget buildAnimation, Widget cityblockAnimation, Goal goal, List<Widget> descButtons)
		{
			// Closes an open BuildingInfo so it is not left over the build animation.
			if (childDialog != null && childDialog is BuildingInfo)
				(childDialog as BuildingInfo).Close();
			// These locks are paired with the releases after the loop. Bullets are unlocked with
			// the same BulletLockKey.KeyBuildingAnim key, so another holder of a different key
			// keeps its own lock.
			lockDragging = true;
			LockBullets(BulletLockKey.KeyBuildingAnim, null);
			SetCurrentBulletsLocked(true);
			goals.TopBarEnabled = false;
			if (goal != null)
				goal.Enabled = false;
			(button["HighlightAnim"] as Lime.Audio).Play();
			buildAnimation.Visible = true;
			buildAnimation.RunAnimation("Start");
			cityblockAnimation.RunAnimation("Start");
			descButtons.ForEach(x => (x as Button).Enabled = false);
			yield return Node.WaitForAnimationToStop(buildAnimation);
			// The hint coroutines wait while kbBuildAnims is above zero. It is raised here and
			// lowered after the loop, so overlapping builds stack and hints wait for all of them.
			kbBuildAnims++;
			SetupFlyingPartsAlpha(buildingId);
			RefreshMoneyAndResources();
			(button["BoxAnim"] as Lime.Audio).Play();
			(cityblockAnimation["Audio"] as Lime.Audio).Play();
			for (int i = 0; i < 4; i++)
			{
				yield return Frame.WaitForAnimationStartedOrJump(buildAnimation, "Freeze");
				buildAnimation.RunAnimation("Smoothing");
				SetupFlyingParts(buildingId);
				yield return Node.WaitForAnimationToPassMarker(buildAnimation, "IncreaseOpacity");
				if (i == 3)
				{
					break;
				}
				descButtons.ForEach(x => (x as Button).Enabled = true);
				OnKeyBuildingBuildAnim(buildingId);
				// Between rounds the description buttons are disabled again and the pin and
				// fading-bullet state is reset before the next Smoothing pass.
				yield return Node.WaitForAnimationToStart(buildAnimation, "Freeze");
				descButtons.ForEach(x => (x as Button).Enabled = false);
				FadeOutCurrentFadingPartBullets();
				pinNode = null;
				FreezePins();
			}
			kbBuildAnims--;
			lockDragging = false;
			goals.TopBarEnabled = true;
			OnBuildBuildingClicked(buildingId);
			// The result picks the branch below. True (last key building) runs the completion task
			// inline, so unlocking waits for the reward dialog. False queues the follow-up on
			// tasks, so unlocking happens at once.
			bool last = MarkKeyBuildingBuilt(buildingId);
			DataTracking.OnCityProgress("saga");
			screensHistory.RemoveAll(x => x is MapToArea);
			if (last)
			{
				yield return AfterKeyBuildingConstructedTask(buildingId, true);
			}
			else
			{
				tasks.Add(AfterKeyBuildingConstructedTask(buildingId, false));
			}
			UnlockBullets(BulletLockKey.KeyBuildingAnim);
			SetCurrentBulletsLocked(false);
			ShowUncompleteBulletsIfNecessary(true);
			buildAnimation.Visible = false;
			descButtons.ForEach(x => (x as Button).Enabled = true);
			UpdateDailyEventLabels();
			if (goal != null)
				goal.Enabled = true;
			// The gatherer is built and then called immediately, so the stats reflect the state
			// after construction.
			DataTracking.StatsGatherer gatherer = () => new DataTracking.StatGroup[] {
				new DataTracking.StandardStats (),
				new DataTracking.LocationStats (city, "", buildingId, 0, "", "", 0),
				new DataTracking.BalanceStats (city),
				new DataTracking.FlagStats (),
				new DataTracking.ABTestStats(),
				new DataTracking.EventStats()
			};
			DataTracking.FireEvent("saga", "keybuilding", "", "end", 0, gatherer());
		}

		protected virtual void OnKeyBuildingBuildAnim(int id)
		{
		}

		/// <summary>
		/// After the last building, runs city completion and does not zoom to the bullets.
		/// Otherwise it calls every OnAfterKeyBuildingContructed handler one by one through
		/// GetInvocationList, because invoking the multicast delegate directly would only yield the
		/// last handler's result. Any handler returning true turns off the zoom-to-bullet step.
		/// </summary>
		protected virtual IEnumerator<object> AfterKeyBuildingConstructedTask(int buildingId, bool allKeyBuildingsBuilt)
		{
			bool showCompletedBullets = true;
			if (allKeyBuildingsBuilt)
			{
				yield return CityCompletionTask();
				showCompletedBullets = false;
			}
			else if (OnAfterKeyBuildingContructed != null)
			{
				foreach (Func<int, bool> dlg in OnAfterKeyBuildingContructed.GetInvocationList())
				{
					if (dlg(buildingId))
						showCompletedBullets = false;
				}
			}
			ShowUncompleteBulletsIfNecessary(showCompletedBullets);
			RefreshPassportIcon(true);
		}

		/// <summary>
		/// Shows the completion reward and waits until its dialog closes, then stops dragging,
		/// starts the next-town transition and fires the world end event with building id 0.
		/// </summary>
		protected virtual IEnumerator<object> CityCompletionTask()
		{
			yield return RewardCompletionTask();
			dragging = false;
			StartNextTownTransition();
			DataTracking.FireEvent(
				"saga", "world", "", "end", 0,
				new DataTracking.StandardStats (),
				new DataTracking.LocationStats (city, "", 0, 0, "", "", 0),
				new DataTracking.BalanceStats(city),
				new DataTracking.FlagStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.EventStats()
			);
		}

		/// <summary>
		/// Polls once per frame until the map starts closing. If a BuildingInfo is already open, it
		/// waits for that one to close instead of opening another. Otherwise it waits until popups
		/// are allowed, opens BuildingInfoNew and waits for it to disappear.
		/// </summary>
		public virtual IEnumerator<object> ShowBuildingInfoAfterConstructionTask(int buildingId)
		{
			while (!closing)
			{
				if (childDialog != null && childDialog is BuildingInfo)
				{
					yield return childDialog.WaitForDisappear();
					break;
				}

				if (CanShowPopups())
				{
					bool autocloseOnCalm = true;

					childDialog = new BuildingInfoNew(city, buildingId, () => RefreshMoneyAndResources(), autocloseOnCalm);

					// The quarter-second delay and the hook below can both leave childDialog null,
					// so the check guards the wait on it.
					yield return 0.25f;
					OnBuildingInfoOpenedAfterConstruction(buildingId);
					if (childDialog == null)
						break;

					// For these specific city/building pairs, the camera jumps at once to
					// MapScaleMin at the current viewPos without clamping, and edge bouncing is
					// turned on.
					if (city == City.PhnomPenh)
					{
						if (buildingId == 3 || buildingId == 11)
						{
							bounceCameraOnEdges = true;
							ZoomAndFlyTo(viewPos, MapScaleMin, immediately: true, clamp: false);
						}
					}
					if (city == City.Chengdu)
					{
						if (buildingId == 2 || buildingId == 10)
						{
							bounceCameraOnEdges = true;
							ZoomAndFlyTo(viewPos, MapScaleMin, immediately: true, clamp: false);
						}
					}

					yield return childDialog.WaitForDisappear();
					break;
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
		/// Event cities refill lives to max (unless a challenge city) and add each configured event
		/// bonus that generates non-null. Other cities split CityCompleteRewardGoldEquivalent into
		/// a coin share and a random pack, refill lives, then add the pack's reported value to the
		/// coins. Lives example: max 5, current 2, gives a Lives bonus of 3. No lives bonus is
		/// added at full lives.
		/// </summary>
		protected List<ChestBonus> CalcCityCompletionReward(List<ChestBonusConfig> forceBonuses = null)
		{
			var results = new List<ChestBonus>();
			if (city.IsEventCity())
			{
				if (!city.IsChallengeCity() && The.Progress.Lives < The.Progress.GetMaxLives())
				{
					results.Add(new ChestBonus
					{
						Amount = The.Progress.GetMaxLives() - The.Progress.Lives,
						Type = ChestBonusType.Lives,
					});
				}
				results.AddRange(city.GetEventCityCompletionBonuses().Select(cfg => cfg.TryGenerateBonus(false)).Where(b => b != null));
			}
			else
			{
				int total = The.Config.CityCompleteRewardGoldEquivalent;
				// The cast truncates toward zero. Example: total 1000 and percentage 0.3 give 300
				// coins and a 700 budget for the random pack. If the pack then reports a value of
				// 50, the coin amount becomes 350.
				int coins = (int)((float)total * The.Config.CityCompleteRewardCoinPercentage);

				var coins_bonus = new ChestBonus { Type = ChestBonusType.Coins, Amount = coins };
				results.Add(coins_bonus);

				int maxLives = The.Progress.GetMaxLives();
				if (The.Progress.Lives < maxLives)
				{
					results.Add(new ChestBonus
					{
						Amount = maxLives - The.Progress.Lives,
						Type = ChestBonusType.Lives,
					});
				}

				// When forceBonuses is given, it replaces the configured bonus list. Only the Type
				// of each entry is used.
				var types = (forceBonuses ?? The.Config.CityCompleteRewardBonuses).Select(bonus => bonus.Type).ToList();

				int value;
				results.AddRange(The.Config.GenerateRandomPack(total - coins, types, out value));
				coins_bonus.Amount += value;
			}

			return results;
		}

		/// <summary>
		/// Uses customReward when given, otherwise calculates the reward. With applyReward false,
		/// the dialog shows the reward but nothing is applied, saved or tracked. LivesChanged runs
		/// after the dialog closes, since the reward can include lives.
		/// </summary>
		protected IEnumerator<object> RewardCompletionTask(string customDescription = null, string customBox = null, List<ChestBonusConfig> forceBonuses = null, Action onAfterShowDialog = null, List<ChestBonus> customReward = null, bool applyReward = true)
		{
			var reward = customReward ?? CalcCityCompletionReward(forceBonuses);
			if (applyReward)
			{
				Toolbox.Apply(reward);
				The.ApplicationData.Save();
				DataTracking.FireEventCollectChestBonus(reward, "city_complete", city);
			}

			string description = "[4021]Congratulations!";
			string box = customBox ?? RewardDialog.BoxType.Small.ToString();
			string dlg_description = description;
			var widget = new CityCompletion(city, reward, box, dlg_description.Localize(), customDescription, suppressCarnival: SuppressCarnival);
			widget.OnAfterShow = onAfterShowDialog;

			yield return widget.WaitForDisappear();
			LivesChanged();
		}

		/// <summary>
		/// Runs only when the map has at least 20 bullets. It waits 0.2 s and for the map to be the
		/// top dialog, then marks the tutorial shown before displaying it, so an interrupted run is
		/// not repeated. It flies to bullets[13] and flashes bullets 10 to 19 that are in Normal or
		/// Flashing.
		/// </summary>
		IEnumerator<object> ShowReplayLevelsTutorial()
		{
			if (bullets.Count >= 20)
			{
				yield return 0.2f;
				while (!IsTopDialog())
					yield return 0;
				if (closing)
					yield break;
				TutorialTypeExtensions.SetAsShown(TutorialType.ReplayLevels, null);
				dragging = false;
				lockDragging = true;
				ZoomAndFlyTo(bullets[13], MapScaleMax);

				var data = new TutorialData
				{
					Text = "[711]Replay levels to earn more resources!",
					Highlight = Highlight.None,
					ForceLeftHighTarget = true,
				};
				NewTutorialDialog(data, city: city);

				while (flyingToViewTarget)
					yield return 0;

				List<Widget> flashingList = new List<Widget> { };
				for (int i = 10; i < 20; i++) // 11 - 20. i
				{
					Widget w = bullets[i]["BulletGroup"];
					if (w.CurrentAnimation == "Normal" || w.CurrentAnimation == "Flashing")
					{
						// Setting FlashLoop to Jump makes Flashing loop. Setting it back to Stop
						// below lets each animation end at that marker instead of looping.
						w.Markers.Find("FlashLoop").Action = MarkerAction.Jump;
						w.RunAnimation("Flashing");
						flashingList.Add(w);
					}
				}

				// Flashing continues until the map becomes the top dialog again.
				while (!IsTopDialog())
					yield return 0;

				foreach (Widget w in flashingList)
				{
					w.Markers.Find("FlashLoop").Action = MarkerAction.Stop;
				}

				lockDragging = false;
			}
		}

		/// <summary>
		/// Waits until a highlight may be shown, no coin fly effect runs, the map is on top and no
		/// build animation is running. It then shows the hint only if the building is unbuilt. An
		/// id beyond the KeyBuildings list counts as unbuilt.
		/// </summary>
		IEnumerator<object> ShowKBHintHighlightTask(int id, Widget anim)
		{
			// ждем пока закончится очередная анимация или откроется диалог2
			while (!CanShowHighlight() || coinFlyEffect != null || !IsTopDialog() || kbBuildAnims > 0)
			{
				yield return 0;
			}
			if (closing)
				yield break;

			if (cityData.KeyBuildings.Count <= id || !cityData.KeyBuildings[id]) // постройка не достроена
			{
				string message = city.BuildingHelperMessage(id);
				if (message == null)
					yield break;
				ZoomAndFlyToFromGoal(anim);
				// Waits one frame between starting the fly and opening the tutorial scene.
				yield return null;
				TutorialInfo info = new TutorialInfo
				{
					Accent = TutorialAccent.None,
					Text = message,
					Highlight = TutorialHighlight.None,
					CloseMode = TutorialCloseMode.ClickThrough,
				};
				ShowTutorialScene(info, city);
			}
		}

		/// <summary>
		/// Same waiting rules as ShowKBHintHighlightTask, except CanShowHighlight is not checked.
		/// The shown-check handling is passed on to ShowHelperTextForKeyBuilding.
		/// </summary>
		private IEnumerator<object> ShowHelperKeyBuildingTextTask(int id, Widget anim, bool skipShownCheck = false)
		{
			yield return 1;
			while (coinFlyEffect != null || !IsTopDialog() || kbBuildAnims > 0)
			{
				yield return 0;
			}
			if (closing)
				yield break;

			if (cityData.KeyBuildings.Count <= id || !cityData.KeyBuildings[id]) // постройка не достроена
			{
				ShowHelperTextForKeyBuilding(id, anim, skipShownCheck);
			}
		}

		/// <summary>
		/// Returns early when a tutorial dialog is open or the building has no helper message.
		/// Unless skipShownCheck is set, each invitation shows once per id, recorded in
		/// ShownKeyBuildingsInvitations. The flag is set before the dontShowKeyBuildingTutorials
		/// check, so a suppressed invitation still counts as shown.
		/// </summary>
		protected void ShowHelperTextForKeyBuilding(int id, Widget anim, bool skipShownCheck = false)
		{
			if (TutorialDialog.Instance != null)
				return;
			string message = city.BuildingHelperMessage(id);
			if (message == null)
				return;
			if (!skipShownCheck)
			{
				var shownList = cityData.ShownKeyBuildingsInvitations;
				if (id < shownList.Count && shownList[id])
					return;
				// Pads the list with false up to id. Example: a list of length 1 and id 3 gets
				// three entries added, giving length 4, and then index 3 is set.
				while (id >= shownList.Count)
					shownList.Add(false);
				shownList[id] = true;
			}
			if (dontShowKeyBuildingTutorials)
				return;
			// The first Las Vegas key building gets a full arrow tutorial with toolbar buttons
			// disabled and dragging and bullets locked. Every other case just highlights the
			// building and shows the message.
			if (city == Match.City.LasVegas && id == 1 && !TutorialTypeExtensions.IsShown(TutorialType.FirstKeyBuilding))
			{
				var data = new TutorialData { Text = message };
				TutorialTypeExtensions.SetAsShown(TutorialType.FirstKeyBuilding, null);
				data.Highlight = Highlight.Arrow;
				data.HighlightPositionFunc = () => { return anim.CalcPositionInSpaceOf(The.World); };
				ZoomAndFlyTo(anim.Position - new Vector2(250, 0), MapScaleMax);
				Root.Button("BtnStore").Enabled = false;
				Root.Button("BtnLives").Enabled = false;
				Root.Button("BtnMenu").Enabled = false;
				if (city != City.LasVegas)
				{
					Root.Button("BtnExchange").Enabled = false;
				}
				Root.Button("BtnPassport").Enabled = false;
				lockDragging = true;
				LockBullets(BulletLockKey.KeyBuildingTutorial, null);

				// Reverses exactly the buttons and locks set above, using the same
				// KeyBuildingTutorial bullet lock key.
				data.UnlockHandler = () =>
				{
					Root.Button("BtnStore").Enabled = true;
					Root.Button("BtnLives").Enabled = true;
					Root.Button("BtnMenu").Enabled = true;
					if (city != City.LasVegas)
					{
						Root.Button("BtnExchange").Enabled = true;
					}
					Root.Button("BtnPassport").Enabled = true;
					UnlockBullets(BulletLockKey.KeyBuildingTutorial);
					lockDragging = false;
				};
				NewTutorialDialog(data, city: city);
			}
			else
				Root.Tasks.Add(HighlightKbWithTutorialTask(anim, message));
		}

		/// <summary>
		/// Highlights and flies to the widget, waits one frame, then shows a click-through-free
		/// tutorial scene with the text.
		/// </summary>
		protected IEnumerator<object> HighlightKbWithTutorialTask(Widget anim, string text)
		{
			var info = new TutorialInfo { Text = text, Highlight = TutorialHighlight.None };
			ZoomAndFlyToFromGoal(anim);
			yield return null;
			ShowTutorialScene(info);
		}

		/// <summary>
		/// Does nothing and returns false while dragging is locked. Otherwise it targets the
		/// widget's centre (or its pivot point) in Map space and draws a highlight there. The
		/// highlight size is 270 below MapScaleMiddle, 400 otherwise, or for cities from
		/// KyotoBonusCity on the widget's world height times viewScale. Scale -1 keeps the current
		/// zoom.
		/// </summary>
		protected bool ZoomAndFlyToFromGoal(Widget w, bool useWidgetPivot = false, bool showUnderOtherDialogs = false)
		{
			if (!lockDragging)
			{
				Matrix32 widgetToMap = w.CalcTransitionToSpaceOf(map["Map"]);
				Vector2 pos;
				if (useWidgetPivot)
				{
					pos = widgetToMap * (w.Size * w.Pivot);
				}
				else
				{
					pos = widgetToMap * (w.Size / 2);
				}

				int highlightSize = viewScale < MapScaleMiddle ? 270 : 400;
				// Relies on the City enum order: every value at or after KyotoBonusCity takes this
				// branch.
				if (city >= City.KyotoBonusCity)
				{
					highlightSize = (int) (w.CalcAABBInSpaceOf(The.World).Height * viewScale);
				}

				ShowHighlight(pos, highlightSize, showUnderOtherDialogs);
				// In portrait with the goals panel open, the target X is shifted by a quarter of
				// the scaled root width. Example: width 768 at scale 1 adds 192.
				if (goals.Opened && The.Application.IsPortraitOrientation)
				{
					var rootSize = RealRootSize() * targetViewScale;
					pos.X += rootSize.X * 0.25f;
				}
				return ZoomAndFlyTo(pos, -1f);
			}
			return false;
		}

		/// <summary>
		/// Targets the widget's centre in Map space, always clamped. Slow flying here means an
		/// explicit speed of 40, not the 15 that isFlyingSlow gives in the overload below.
		/// </summary>
		protected internal bool ZoomAndFlyTo(Widget w, float scale = -1, bool immediately = false, bool isFlyingSlow = false)
		{
			var widgetToMap = w.CalcTransitionToSpaceOf(map["Map"]);
			var pos = widgetToMap * (w.Size / 2);
			return ZoomAndFlyTo(pos, scale, immediately: immediately, clamp: true,
				flySpeed: isFlyingSlow ? (float?) 40 : null);
		}

		// position - where map point must be
		// scale - how big map should be (viewScale)
		protected bool ZoomAndFlyTo(
			Vector2 position, float scale, bool isScalingSlow = false,
			bool immediately = false, bool clamp = true,
			bool isFlyingSlow = false, bool useRealRootSize = true, float? flySpeed = null)
		{
			// Returns false only when no fly is in progress and viewPos already matches the
			// (clamped) target within 0.001 on both axes. Otherwise it returns true and starts a
			// fly. Example: immediately=true and not already flying copies the target into
			// viewPos, so the result is false.
			bool result = true;
			this.isScalingSlow = isScalingSlow;
			viewTarget = position;

			// A scale of zero or less leaves targetViewScale unchanged. A positive scale is
			// clamped to the range MapScaleMin to MapScaleMax.
			if (scale > 0)
			{
				targetViewScale = Mathf.Clamp(scale, MapScaleMin, MapScaleMax);
				if (immediately)
					viewScale = targetViewScale;
			}

			Vector2 rootSize = Root.Size;

			if (useRealRootSize)
				rootSize = RealRootSize();

			// Scroll limits are computed for the view size at forcedScale when it is set,
			// otherwise at the target scale.
			var constraintHelperViewScale = forcedScale.GetValueOrDefault(targetViewScale);
			var constraintHelperViewSize = rootSize * constraintHelperViewScale;
			Vector2 mapGlobalMin, mapGlobalMax;
			CalcScrollMinMax(constraintHelperViewSize, out mapGlobalMin, out mapGlobalMax, targetViewScale);
			
			if (clamp)
			{
				// Ограничиваем positionTarget
				viewTarget.X = viewTarget.X.Clamp(mapGlobalMin.X, mapGlobalMax.X);
				viewTarget.Y = viewTarget.Y.Clamp(mapGlobalMin.Y, mapGlobalMax.Y);
				// При флае положение камеры уже мы ограничили, поэтому сразу прыгаем туда
			}

			if (immediately)
			{
				viewPos.X = viewTarget.X;
				viewPos.Y = viewTarget.Y;
			}

			// если точка назначения не изменилась, то поида не нужен
			if (!flyingToViewTarget && Mathf.Abs(viewPos.X - viewTarget.X) < 0.001f && Mathf.Abs(viewPos.Y - viewTarget.Y) < 0.001f)
				result = false;

			flyingToViewTarget = true;

			// An explicit flySpeed wins. Otherwise the speed is 15 when isFlyingSlow is set and
			// 100 when it is not.
			flyingToViewTargetSpeed = flySpeed == null ? 
				isFlyingSlow ? 15 : 100
				: flySpeed.Value;
			return result;
		}

		// ZoomAndFlyTo without scale change
		protected bool FlyTo(Vector2 position, float speed)
		{
			// Always clamps, always uses RealRootSize, leaves scale and isScalingSlow untouched,
			// and always returns true.
			bool result = true;
			viewTarget = position;

			var constraintHelperViewScale = forcedScale.GetValueOrDefault(targetViewScale);
			var constraintHelperViewSize = RealRootSize() * constraintHelperViewScale;
			Vector2 mapGlobalMin, mapGlobalMax;
			CalcScrollMinMax(constraintHelperViewSize, out mapGlobalMin, out mapGlobalMax, targetViewScale);
			
			// Ограничиваем positionTarget
			viewTarget.X = viewTarget.X.Clamp(mapGlobalMin.X, mapGlobalMax.X);
			viewTarget.Y = viewTarget.Y.Clamp(mapGlobalMin.Y, mapGlobalMax.Y);

			flyingToViewTarget = true;
			flyingToViewTargetSpeed = speed;
			return result;
		}

		/// <summary>
		/// Levels form groups of ten, and key building (group - 1) must be built before the next
		/// group appears. Example: 30 levels gives group 3 and kbIndex 2. The Sydney-new adjustment
		/// turns 30 into 40, giving kbIndex 3. Under 10 levels, kbIndex is -1 and the check is
		/// skipped. Las Vegas instead hides unless its config state for the group equals 4.
		/// </summary>
		protected virtual bool AreUncompletedBulletsShouldBeHidden()
		{
			int totalLevels = cityData.Levels.Count;
			if (city.IsSydneyNew())
				totalLevels += 10;
			int currentGroup = totalLevels / 10;
			int kbIndex = currentGroup - 1;

			if (city == City.LasVegas)
			{
				return CityConfigs.GetLVConfig().KBBuildStates[currentGroup] != 4;
			}

			if (kbIndex >= 0 && kbIndex < cityData.KeyBuildings.Count && !cityData.KeyBuildings[kbIndex])
				return true;

			if (bulletsLockedByHavanaIcePiecesCollectible)
				return true;

			return false;
		}

		/// <summary>
		/// Acts only on the change to hidden. It removes the level goal and sets each hideGroup
		/// bullet to invisible, alpha 0, disabled and skipped by hit testing. UnhideHideGroupTask
		/// later fades up from that alpha 0.
		/// </summary>
		internal void HideUncompleteBulletsIfNecessary()
		{
			bool shouldHide = AreUncompletedBulletsShouldBeHidden();

			if (shouldHide && !hideGroupBulletsHidden)
			{
				hideGroupBulletsHidden = shouldHide;
				if (currentLevelGoal != null) goals.RemoveGoal(currentLevelGoal);
				foreach (var bullet in hideGroup)
				{
					var bulletGroup = bullet["BulletGroup"];
					bulletGroup.Visible = false;
					bulletGroup.Color = new Color4(bullet.Color.R, bullet.Color.G, bullet.Color.B, 0);
					bullet.Enabled = false;
					bullet.HitTestMethod = HitTestMethod.Skip;
				}
			}
		}

		/// <summary>
		/// Same hiding as above, but it skips both the rule check and the already-hidden check.
		/// </summary>
		protected void HideUncompleteBulletsByForce()
		{
			hideGroupBulletsHidden = true;
			if (currentLevelGoal != null) goals.RemoveGoal(currentLevelGoal);
			foreach (var bullet in hideGroup)
			{
				var bulletGroup = bullet["BulletGroup"];
				bulletGroup.Visible = false;
				bulletGroup.Color = new Color4(bullet.Color.R, bullet.Color.G, bullet.Color.B, 0);
				bullet.Enabled = false;
				bullet.HitTestMethod = HitTestMethod.Skip;
			}
		}

		/// <summary>
		/// Acts only on the change from hidden to shown. It re-adds the level goal and queues the
		/// fade-in, passing on whether to zoom first.
		/// </summary>
		protected internal void ShowUncompleteBulletsIfNecessary(bool zoomOnBullet)
		{
			bool shouldHide = AreUncompletedBulletsShouldBeHidden();

			if (!shouldHide && hideGroupBulletsHidden)
			{
				hideGroupBulletsHidden = shouldHide;
				if (currentLevelGoal != null) goals.AddGoal(currentLevelGoal);
				tasks.Add(UnhideHideGroupTask(zoomOnBullet));
			}
		}

		/// <summary>
		/// Lowers opacity by speed per second until it reaches exactly 0. Example: speed 2 from
		/// full opacity takes about half a second. The widget is neither hidden nor removed.
		/// </summary>
		IEnumerator<object> HideWidget(Widget w, float speed)
		{
			var opacity = w.Opacity;
			while (opacity > 0)
			{
				opacity = Mathf.Clamp(opacity - Task.Current.Delta * speed, 0, 1);
				w.Opacity = opacity;
				yield return null;
			}
		}

		IEnumerator<object> UnhideHideGroupTask(bool zoomOnBullet)
		{
			if (hideGroup.Count > 0 & zoomOnBullet)
			{
				ZoomAndFlyTo(hideGroup[0], MapScaleMax);
				while (flyingToViewTarget)
					yield return 0;
			}

			// Old placeholder bullets fade out in parallel over about half a second. They are
			// disposed only after every hideGroup bullet has appeared.
			currentFadingPartBullets.ForEach(b => Root.Tasks.Add(HideWidget(b, 2f)));

			int bulletCounter = 0;
			// With no placeholders, every bullet grows from zero scale. With placeholders, the
			// first bullet only fades in alpha at its own scale.
			bool scaleFirstBullet = currentFadingPartBullets == null || currentFadingPartBullets.Count == 0;
			foreach (var bullet in hideGroup)
			{
				var bulletGroup = bullet["BulletGroup"];
				var localBulletGroup = bulletGroup;

				bulletGroup.Visible = true;
				var t = 0f;
				var scale = bulletGroup.Scale;

				// Each bullet gets its own t and scale. t goes from 0 to 1 over 0.2 s. Example:
				// after one 0.05 s update, t is 0.25, alpha is 63 and scale is a quarter.
				Action updateColor = () =>
				{
					var c = localBulletGroup.Color;
					c.A = (byte)Mathf.Clamp((int)(t * 255), 0, 255);
					localBulletGroup.Color = c;
					if (scaleFirstBullet || bulletCounter != 0)
						localBulletGroup.Scale = scale * t;
				};
				UpdateHandler onUpdate = delta =>
				{
					t += delta / 0.2f;
					t = Mathf.Clamp(t, 0f, 1f);
					updateColor();
				};
				// The handler is removed once t reaches 1, so the bullets reveal strictly one
				// after another.
				Root.Updated += onUpdate;
				// The first call sets alpha (and scale) to 0 before any update runs.
				updateColor();

				bullet.Enabled = true;
				bullet.HitTestMethod = HitTestMethod.Contents;
				bulletGroup.Parent.Update(0);

				// The sound plays only for bullet groups whose Id does not contain "Light".
				if (bulletGroup.Id.IndexOf("Light") < 0)
					The.SoundManager.PlaySound("Bullet", null);

				while (t < 1f)
				{
					yield return 0;
				}

				Root.Updated -= onUpdate;
				BulletUnhidden(bullet);
				bulletCounter++;
			}

			currentFadingPartBullets.ForEach(b => b.UnlinkAndDispose());
			currentFadingPartBullets.Clear();

			// Each pair holds a bullet and a target opacity fraction. Example: 0.5 gives
			// targetAlpha 127, so alpha goes up to 127 over 0.2 s. Hit testing is not changed
			// here, and BulletUnhidden is not called for these bullets.
			foreach (var item in nextFadingPartBullets)
			{
				var bullet = item.Item1;
				var bulletGroup = bullet["BulletGroup"];
				byte targetAlpha = (byte)(item.Item2 * 255);
				var localBulletGroup = bulletGroup;

				bulletGroup.Visible = true;
				var t = 0f;
				var scale = bulletGroup.Scale;

				Action updateColor = () =>
				{
					var c = localBulletGroup.Color;
					c.A = (byte)Mathf.Clamp((int)(t * targetAlpha), 0, 255);
					localBulletGroup.Color = c;
					localBulletGroup.Scale = scale * t;
				};

				UpdateHandler onUpdate = delta =>
				{
					t += delta / 0.2f;
					t = Mathf.Clamp(t, 0f, 1f);
					updateColor();
				};
				Root.Updated += onUpdate;
				updateColor();

				bullet.Enabled = true;
				bulletGroup.Parent.Update(0);

				while (t < 1f)
				{
					yield return 0;
				}

				Root.Updated -= onUpdate;
			}
		}

		protected virtual void BulletUnhidden(Widget w)
		{
		}

		/// <summary> Return true, if daily event was switched. </summary>
		bool InitDailyEvent()
		{
			// The event counts as active only when it exists, does not need switching, and is
			// neither expired nor completed. The refreshed progress is saved only when
			// RefreshDailyEvents reports a switch.
			haveDailyEvent = false;
			additionalDailyEventLabel = null;
			bool switched = The.Progress.RefreshDailyEvents();

			haveDailyEvent =
				cityData.DailyEvent != null &&
				!cityData.DailyEvent.MustBeSwitched() &&
				!cityData.DailyEvent.IsExpired() &&
				!cityData.DailyEvent.IsCompleted();

			if (switched)
			{
				The.ApplicationData.Save();
			}
			var dailyEventGroup = Root["DailyEventGroup"];
			((IText)dailyEventGroup["TimeLeft"]).OverflowMode = TextOverflowMode.Minify;
			if (!haveDailyEvent)
			{
				// With no active event, all bullet markers are hidden. The goal is removed and the
				// Hide animation plays only if a goal existed.
				foreach (var bullet in bullets)
					bullet["DailyEvent"].Visible = false;
				if (dailyEventGoal != null)
				{
					goals.RemoveGoal(dailyEventGoal);
					dailyEventGoal = null;
					dailyEventGroup.RunAnimation("Hide");
				}
				dailyEventGroup.Visible = false;
			}
			else
			{
				var symbols = cityData.DailyEvent.Symbols;
				// Bullet i shows a marker when any uncollected symbol has LevelIndex i.
				for (int i = 0; i < bullets.Count; i++)
					bullets[i]["DailyEvent"].Visible = symbols.Any(symbol => symbol.LevelIndex == i && !symbol.Collected);

				// The goal is created on the first call only and reused by later calls, which just
				// refresh its contents.
				if (dailyEventGoal == null)
				{
					dailyEventGoal = goals.CreateGoal(10f, "DailyEvent");
					dailyEventGoal.Slot.RunAnimation("Def");
					dailyEventGroup.RunAnimation("Show");
					((IText)dailyEventGoal.Slot["Timer"]).OverflowMode = TextOverflowMode.Minify;
				}

				// Slots Letter1 to Letter7 show the first seven symbols, and unused slots play
				// Empty.
				const int maxSymbols = 7;
				for (int i = 0; i < maxSymbols; i++)
				{
					Widget letter = dailyEventGoal.Slot["Letter" + (i + 1)];
					if (symbols != null && i < symbols.Count)
					{
						letter.RunAnimation(symbols[i].Collected ? "LetterGot" : "Letter");
						letter["Letter"].Text = symbols[i].Symbol.ToString();
					}
					else
						letter.RunAnimation("Empty");
				}

				// Box size follows the symbol count: 6 or more is Large, 4 to 5 is Medium, up to 3
				// is Small.
				if (symbols.Count > 5)
					dailyEventGoal.Slot["BoxGroup"].RunAnimation("Large");
				else if (symbols.Count > 3)
					dailyEventGoal.Slot["BoxGroup"].RunAnimation("Medium");
				else
					dailyEventGoal.Slot["BoxGroup"].RunAnimation("Small");

				dailyEventGoal.Slot["IsGoldFever"].Visible = cityData.DailyEvent.IsGoldFever;

				// The closure keeps zoomLevelIndex between clicks and adds one per click. Wrap
				// maps it into the sorted list, so repeated clicks step through the levels that
				// still have uncollected symbols.
				int zoomLevelIndex = 0;
				dailyEventGoal.Clicked = () =>
				{
					if (!lockDragging && cityData.DailyEvent != null)
					{
						// Indexes of bullets.Count or more are dropped, so the lookup into bullets
						// stays valid.
						var levelsWithSymbol = cityData.DailyEvent.Symbols
							.Where(symbol => !symbol.Collected && symbol.LevelIndex < bullets.Count)
							.Select(symbol => symbol.LevelIndex)
							.ToList();
						if (levelsWithSymbol.Any())
						{
							levelsWithSymbol.Sort();
							ZoomAndFlyToFromGoal(bullets[levelsWithSymbol[zoomLevelIndex.Wrap(0, levelsWithSymbol.Count - 1)]]);
							zoomLevelIndex++;
						}
					}
				};

				// Progress is the collected fraction. Example: 2 of 5 collected gives 0.4.
				dailyEventGoal.Progress = (float)symbols.Count(sym => sym.Collected) / symbols.Count;

				additionalDailyEventLabel = dailyEventGroup["TimeLeft"];

				dailyEventGroup["IsGoldFever"].Visible = cityData.DailyEvent.IsGoldFever;
				// The button shares the same delegate, so it also shares the same zoomLevelIndex.
				dailyEventGroup["BtnDailyEvent"].Clicked = dailyEventGoal.Clicked;
				if (!TutorialTypeExtensions.IsShown(TutorialType.DailyEvent))
				{
					// The tutorial is queued on each call until it has been marked shown.
					tasks.Add(DailyEventTutorial(dailyEventGroup));
				}

				UpdateDailyEventLabels();
				dailyEventGroup.Visible = true;
			}
			return switched;
		}
	}
}
