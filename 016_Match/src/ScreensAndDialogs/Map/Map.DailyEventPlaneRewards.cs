/*
 * Map dialog logic that runs after the map opens and after each level. It refreshes the daily
 * event and shows its letter goal, countdown and tutorial, and flies a message plane carrying the
 * user's social event text. It shows the reward dialog and chains gift, travel jar, Building Rush
 * and resource-drop effects through the dialog's afterClose handlers. It also runs cutscene
 * animation sequences and locks map bullets while they play. Most steps are coroutines added to
 * the Root or map task lists and polled every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using CA = Lime.CA;
using TravelMatch.Controls;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, Match.Tournament.IMapInternalsForTournament
	{
		private IEnumerator<object> InitDailyEventAsync(TaskResult<bool> taskResult)
		{
			// Both fields are cleared first, so a failed refresh or an ended event leaves the map
			// in the no-event state.
			haveDailyEvent = false;
			additionalDailyEventLabel = null;
			var refreshDailyEventsAsyncTaskResult = new TaskResult<bool>();
			yield return The.Progress.RefreshDailyEventsAsync(refreshDailyEventsAsyncTaskResult);
			bool shouldSave = refreshDailyEventsAsyncTaskResult.Value;
			// The event counts as active only when it exists and is not due for a switch, not
			// expired and not completed.
			haveDailyEvent = cityData.DailyEvent != null && !cityData.DailyEvent.MustBeSwitched() && !cityData.DailyEvent.IsExpired() && !cityData.DailyEvent.IsCompleted();
			if (shouldSave)
			{
				The.ApplicationData.Save();
			}
			var dailyEventGroup = Root["DailyEventGroup"];
			var timeLeftLabel = (IText)dailyEventGroup["TimeLeft"];
			timeLeftLabel.OverflowMode = TextOverflowMode.Ignore;
			// Removing the goal and playing Hide happens only when a goal was created on an
			// earlier call, so a map opened without an event only hides the group.
			if (!haveDailyEvent) 
			{
				// If there is no daily event, hide "daily event" bullets and the daily event group, if shown.
				foreach (var bullet in bullets)
				{
					bullet["DailyEvent"].Visible = false;
				}
				if (dailyEventGoal != null) {
					goals.RemoveGoal(dailyEventGoal);
					dailyEventGoal = null;
					dailyEventGroup.RunAnimation("Hide");
				}
				dailyEventGroup.Visible = false;
			} 
			else 
			{
				// If there is, display "event" for bullet with appropriate index, if the symbol is not collected.
				// Then run corresponding animation, show countdown and set Goal's callback.

				var symbols = cityData.DailyEvent.Symbols;
				for (int i = 0; i < bullets.Count; ++i) {
					// A bullet shows the event marker only while some uncollected symbol points at
					// its level index.
					bullets[i]["DailyEvent"].Visible = symbols.Any(symbol => symbol.LevelIndex == i && !symbol.Collected);
				}
				if (dailyEventGoal == null)
				{
					// The goal is created once and reused on later refreshes, so the Show
					// animation plays only on the first activation.
					dailyEventGoal = goals.CreateGoal(10, "DailyEvent");
					dailyEventGoal.Slot.RunAnimation("Def");
					dailyEventGroup.RunAnimation("Show");
					((IText)dailyEventGoal.Slot["Timer"]).OverflowMode = TextOverflowMode.Ignore;
				}
				// The goal has seven letter slots; slots beyond the symbol count play Empty, and
				// collected letters use the LetterGot state.
				for (int j = 0; j < 7; ++j) {
					var letterWidget = dailyEventGoal.Slot["Letter" + (j + 1)];
					if (symbols != null && j < symbols.Count)
					{
						letterWidget.RunAnimation(symbols[j].Collected ? "LetterGot" : "Letter");
						letterWidget["Letter"].Text = symbols[j].Symbol.ToString();
					}
					else
					{
						letterWidget.RunAnimation("Empty");
					}
				}
				// The box size follows the symbol count: 6 or 7 symbols give Large, 4 or 5 give
				// Medium, and 3 or fewer give Small.
				if (symbols.Count > 5)
				{
					dailyEventGoal.Slot["BoxGroup"].RunAnimation("Large");	
				}
				else if (symbols.Count > 3)
				{
					dailyEventGoal.Slot["BoxGroup"].RunAnimation("Medium");
				}
				else
				{
					dailyEventGoal.Slot["BoxGroup"].RunAnimation("Small");
				}
				dailyEventGoal.Slot["IsGoldFever"].Visible = cityData.DailyEvent.IsGoldFever;
					
				// Clicking on goal zooms to next level missing the needed letter
				int zoomLevelIndex = 0;
				dailyEventGoal.Clicked = () => {
					if (lockDragging || cityData.DailyEvent == null)
						return;

					// Symbols whose level index lies beyond the bullet list are dropped, so
					// indexing bullets below cannot go out of range.
					var notCollectedLevels =
						cityData.DailyEvent.Symbols
							.Where(symbol => !symbol.Collected && symbol.LevelIndex < bullets.Count)
							.Select(symbol => symbol.LevelIndex)
							.ToList();

					if (!notCollectedLevels.Any()) {
						return;
					}
					
					notCollectedLevels.Sort();
					// With uncollected levels [2, 5, 8], successive clicks fly to 2, 5, 8 and then
					// 2 again as the counter wraps into 0..Count-1.
					ZoomAndFlyToFromGoal(
						bullets[notCollectedLevels[
							zoomLevelIndex.Wrap(0, notCollectedLevels.Count - 1)]], false, false);
					zoomLevelIndex++;
				};
				// The goal's progress is the fraction of symbols collected, for example 3 of 7
				// gives about 0.43.
				dailyEventGoal.Progress 
					= cityData.DailyEvent.Symbols.Count(sym => sym.Collected) 
						/ (float)cityData.DailyEvent.Symbols.Count;

				additionalDailyEventLabel = dailyEventGroup["TimeLeft"];
				dailyEventGroup["IsGoldFever"].Visible = cityData.DailyEvent.IsGoldFever;
				// The group button reuses the goal's click handler, so both zoom through the same
				// cycle.
				dailyEventGroup["BtnDailyEvent"].Clicked = dailyEventGoal.Clicked;
				
				
				
				// The tutorial is queued only until it has been marked as shown, and
				// DailyEventTutorial sets that mark before displaying it.
				if (!Tutorial.TutorialTypeExtensions.IsShown(Tutorial.TutorialType.DailyEvent)) 
				{
					tasks.Add(DailyEventTutorial(dailyEventGroup));
				}
				UpdateDailyEventLabels();
				dailyEventGroup.Visible = true;
			}
			// The caller receives whether the refresh changed saved data.
			taskResult.Value = shouldSave;
		}

		private void UpdateDailyEvent() 
		{
			if (cityData.DailyEvent != null) 
			{
				// Re-initialisation runs when an event that was shown has expired, or whenever the
				// event must be switched. A social sync follows only when InitDailyEvent returns
				// true.
				if ((haveDailyEvent && cityData.DailyEvent.IsExpired())
					|| cityData.DailyEvent.MustBeSwitched()) 
				{
					if (InitDailyEvent()) 
					{
						The.SocialManager.TrySync();
					}
				}
			}
			UpdateDailyEventLabels();
		}
		private void UpdateDailyEventLabels() {
			if (haveDailyEvent && cityData.DailyEvent != null) {
				// The goal's timer text is written only while the goals panel is open, but the
				// group label is updated whenever it exists.
				if( goals.Opened )
					dailyEventGoal.Slot["Timer"].Text = cityData.DailyEvent.GetExpirationCountdownString();
				if (additionalDailyEventLabel != null)
					additionalDailyEventLabel.Text = cityData.DailyEvent.GetExpirationCountdownString();
			}
		}

		public IEnumerator<object> DailyEventTutorial(Widget dailyEventGroup) 
		{
			// With Lime tasks, yielding a node waits for its running animation, here the group's
			// Show animation, to stop.
			yield return dailyEventGroup; // most times daily event is not ready yet
			// The wait ends either at once or after the popup conditions have held both before and
			// after a half-second pause, so a brief free moment between popups is skipped.
			while (
				!(CanShowPopups() && !flyingToViewTarget)
			) 
			{
				yield return 0;
				if (!CanShowPopups() || flyingToViewTarget) {
					continue;
				}
				yield return 0.5f;
			}
			if (closing) {
				yield break;
			}
			// The tutorial is marked as shown before it is displayed, so it appears at most once
			// even if the map closes during it.
			Tutorial.TutorialTypeExtensions.SetAsShown(Tutorial.TutorialType.DailyEvent);
			var dailyEventTutorialInfo = new TutorialInfo {
				Text =
					"[371]Daily Event just started! Collect all characters and gather whole word for great award! Look for \"!\" above levels to participate!",
				Highlight = TutorialHighlight.Arrow,
				Accent = TutorialAccent.Circle,
				CalcTargetPoint = () => dailyEventGroup["TutorialTarget"].CalcPositionInSpaceOf(The.World),
				CloseMode = TutorialCloseMode.TapAnywhere,
				CalcHighlightOffset = () => new Vector2(100, 0),
				CalcHighlightRotationAngle = () => 90,
				UpdateHighlightEveryFrame = true,
			};
			ShowTutorialScene(dailyEventTutorialInfo, city);
		}

		private IEnumerator<object> InitPlaneTask()
		{
			// The plane runs only when none is already flying, a plane widget exists, and there is
			// an access token or forceFlyPlane is set.
			if (planeFlying || plane == null || The.SocialDatabase.AccessToken == null && !forceFlyPlane) {
				yield break;
			}
			string planeText;
			// Reads of the social database are locked on the database object itself.
			lock (The.SocialDatabase) {
				planeText = The.SocialDatabase.GetUserEvent(city);
			}
			if (string.IsNullOrEmpty(planeText)) {
				// When forceFlyPlane is set and no event text exists, a fixed text is flown
				// instead.
				if (forceFlyPlane) {
					planeText = "TESTzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzz!!!";
				} else {
					yield break;
				}
			}
			Logger.Write("Message: " + planeText);
			var planeAni = map["MessagePlaneAni"];
			RichText planeMessage = planeAni["PlaneMessage"] as RichText;
			planeMessage.Text = planeText;
			planeAni.Visible = true;
			planeAni.Layer = 10;
			// The banner is widened to fit the message, adding 120 units to the measured text
			// width.
			planeAni["AirLogo"].Width = planeMessage.MeasureText().Width + 120;
			planeAni.RunAnimation("Start");
			planeFlying = true;
			// This waits until the Start animation finishes. InitPlane then starts a fresh task,
			// so the plane keeps flying while event text is available.
			yield return planeAni;
			planeFlying = false;
			InitPlane();
		}

		public void DoCheckInboxLimit()
		{
			// The check runs only when CheckInboxLimit is armed (true) and resets it afterwards,
			// so each arming produces at most one warning.
			if (CheckInboxLimit != null && CheckInboxLimit.Value)
			{
				// The warning starts five gifts before the limit: with a limit of 50 it appears at
				// 45 or more gifts.
				if (The.SocialDatabase.GiftCount >= The.Config.InboxGiftLimit - 5)
				{
					var dlg = new AlertDialog(
						"[6493]You have {0} messages in your envelope and the limit is {1}".Localize(
							The.SocialDatabase.GiftCount, The.Config.InboxGiftLimit), city == City.LasVegas);
					dlg.WaitForDisappear();
				}
				CheckInboxLimit = false;
			}
		}

		public virtual void LevelCompleted(int level, int subLevel, bool won, int loseCount, Rewards rewards)
		{
			// The reward calendar popup is queued after a win or after a loss that carries a
			// nonzero lose count.
			if (won || loseCount > 0) {
				Root.Tasks.Add(ShowRewardCalendarPopupIfNeedTask());
			}
			ShowRewards(rewards);
			if (!won)
			{
				Toolbox.LogCustomPlacement("map_after_level_failed");
				placementForNextGlobeEnter = GlobalMap.PlacementAfterEnter.Failed;
			}
			else
			{
				placementForNextGlobeEnter = GlobalMap.PlacementAfterEnter.Won;
			}
		}

		public static void ImmediateHandleWin(City city, int level, int subLevel)
		{
			// Only calls with subLevel of -1 or lower go on; any non-negative subLevel returns at
			// once.
			if (subLevel > -1)
				return;
			if (city == City.BalloonRace)
			{
				if (BalloonRace.Instance.IsActive())
				{
					long fullBalloonRaceScore = BalloonRace.CalculateScore(city.Data(The.Progress));
					long balloonRaceDialogScore = Match.BalloonRace.Instance.MyScore;
					// The pending map score is the part not yet shown in the race dialog: a full
					// score of 1200 against a dialog score of 1000 leaves 200.
					pendingBallonMapScore = fullBalloonRaceScore - balloonRaceDialogScore;
					Match.BalloonRace.Instance.Submit(level, fullBalloonRaceScore);
				}
			}
		}

		public virtual void SOLevelCompleted(int id, bool won, int loseCount)
		{
			if (won || loseCount > 0) {
				Root.Tasks.Add(ShowRewardCalendarPopupIfNeedTask());
			}
		}


		public void OutbackChallengeLevelCompleted(int prevNumKeys) {
			try {
				childDialog = new OutbackChallenge(this, prevNumKeys);
			} catch (OutbackChallenge.NoActiveChallenge) {
				Lime.Logger.Write(LogLevel.Orange, "Can't open OutbackChallenge dialog: no active challenge");
			}
		}

		public void OpenShopForPowerUp(PowerUpType powerUp) {
		}

		// Helper functions
		private IEnumerator<object> ShowBoosterOrPowerUpGiftTask(Rewards rewards, Action done,
			Action onShow = null) {
			// The wait leaves the loop only when popups are allowed and no fly-to is running, both
			// before and after a half-second pause.
			while (!CanShowPopups() || flyingToViewTarget) {
				yield return null;
				if (!CanShowPopups() || flyingToViewTarget) {
					continue;
				}
				yield return 0.5f;
			}
			if (closing) {
				yield break;
			}

			// A presented booster takes priority, and a power-up is granted only when there is no
			// booster. The count is raised and saved after the gift dialog is created.
			if (rewards.presentedBooster != null) {
				var type = (BoosterType)rewards.presentedBooster;
				new GiftDialog(city, type, The.Config.BoosterPresentationRewardAmount, done);
				Boosters.SetCount(type, Boosters.GetCount(type) + The.Config.BoosterPresentationRewardAmount);
				The.ApplicationData.Save();
			} else if (rewards.powerUp != null) {
				var type = (PowerUpType)rewards.powerUp;
				new GiftDialog(city, type, rewards.powerUpAmount, done);
				PowerUps.SetCount(type, PowerUps.GetCount(type) + rewards.powerUpAmount);
				The.ApplicationData.Save();
			}
			// onShow is invoked one second after the gift, whether or not either gift type
			// applied.
			yield return 1f;
			onShow.SafeInvoke();
		}

		private IEnumerator<object> WaitForRewardScreenTask(Func<bool> getIsDone = null) {
			// With no completion check, the task ends at once and does not hold the queue.
			if (getIsDone == null) {
				yield break;
			}
			// The task polls every 0.1 s until the given check reports completion.
			while (!getIsDone()) {
				yield return 0.1f;
			}
			Logger.Debug("Done");
		}

		private void TryShowBuildingRushCityFinishedNotification(float multiplier) {
			var s = The.Progress.BuildingRushState;
			// The message counts as already shown only when it was shown after the current
			// Building Rush activation.
			var alreadyShown = s.CityFinishedMessageShownTime > s.ActivationTime;
			var dateOk = The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(TimeServer.GetTime());
			// The notification is queued only when the rush finished with a city completed, has
			// not been announced, falls inside the unlock range and moving is enabled.
			if (s.IsCompletedWithCityFinished() && !alreadyShown && dateOk && The.Config.BuildingRushEnableMove != 0) {
				Root.Tasks.Add(ShowBuildingRushCityFinishedNotification(multiplier));
			}
		}

		private IEnumerator<object> ShowBuildingRushCityFinishedNotification(float multiplier) {
			var text = "[]Get a new hard hat in the next city and continue a Building Rush!";
			var state = BuildingRush.BuildingRushNotificationState.NextCity;
			// The task polls every half second until the map is the top dialog, the arrival has
			// been shown, popups are allowed and any travel jar badge has UpdateBalance set.
			while (
				!IsTopDialog()
					|| !cityData.ArrivalShown
					|| !CanShowPopups()
					|| (travelJarBadge != null && !travelJarBadge.UpdateBalance)
			) {
				yield return 0.5f;
			}
			var dialog = new BuildingRush.Notification(text, false, true, false, state, multiplier);
			// The task stays alive until the notification closes, so anything waiting on it waits
			// for the user.
			while (!dialog.IsClosed) {
				yield return 0f;
			}
		}

		protected void SetupGenericGoldContainer(Widget target, Vector2 offset) {
			// The container is cloned from the city template on first use and reused after that.
			if (genericGoldContainer == null)	{
				genericGoldContainer = ((Widget)((Widget)cityStuff)["GenericGoldContainer"]).DeepCloneFast() as Widget;
			}
			// Unlinking first lets the same container move between bullets. It is inserted just
			// before the target, or before the target's ViewCuller parent, in that parent's child
			// list.
			genericGoldContainer.Unlink();
			genericGoldContainer.Position = target.Position + offset;
			Node parent = target;
			if (parent.Parent is ViewCuller) {
				parent = parent.Parent;
			}
			parent.Parent.Nodes.Insert(parent.Parent.Nodes.IndexOf(parent), genericGoldContainer);
		}

		protected void HandleResourceReward(out Action onAfterCloseRewardDialog, Widget bullet, 
				int gotArt, int gotTech, int gotSci) {
			// Each counter is reset to the value before this reward, so the later resource drop
			// can raise it to the current total.
			if (scoreArt != null) {
				scoreArt.Reset(cityData.ArtResources - gotArt);
			}
			if (scoreTech != null) {
				scoreTech.Reset(cityData.TechResources - gotTech);
			}
			if (scoreScience != null) {
				scoreScience.Reset(cityData.ScienceResources - gotSci);
			}
			onAfterCloseRewardDialog = () => {
				SetupGenericGoldContainer(bullet, new Vector2(0, -50));
				if (gotSci > 0) {
					// The number of drops is a tenth of the amount, clamped to 1..20: 5 gives 1,
					// 150 gives 15 and 400 gives 20.
					DropResourcesHelper(genericGoldContainer, (gotSci / 10).Clamp(1, 20), FlyResourceType.Science);
				}
				if (gotTech > 0) {
					DropResourcesHelper(genericGoldContainer, (gotTech / 10).Clamp(1, 20), FlyResourceType.Tech);
				}
				if (gotArt > 0) {
					DropResourcesHelper(genericGoldContainer, (gotArt / 10).Clamp(1, 20), FlyResourceType.Art);
				}
			};
		}

		private int GetResourceBuildingIdForLevel(int level) {
			var index = 0;
			foreach (var building in cityConfig.ResourceBuildings) {
				// Each building covers ten levels starting at Levels × 10; Levels = 3 covers
				// levels 30 to 39. The first matching building's index is returned, or -1 when
				// none matches.
				var minLevel = building.Levels * 10;
				if (level >= minLevel && level < (minLevel + 10)) {
					return index;
				}
				index++;
			}
			return -1;
		}

		private ResourceBuildingDesc GetResourceBuildingDescForLevel(int level) {
			var resourceBuildingId = GetResourceBuildingIdForLevel(level);
			if (resourceBuildingId < 0) {
				return null;
			}
			return city.GetConfig().ResourceBuildings[resourceBuildingId];
		}
		
		private ResourceBuildingType GetResourceBuildingTypeForLevel(int level) {
			var desc = GetResourceBuildingDescForLevel(level);
			if (desc == null) {
				return ResourceBuildingType.None;
			}
			return desc.SpecificType;
		}
		
		private IEnumerator<object> AnimateRewardDialogRewardVideoPercentageTask(RewardDialogs.ClaimRewards dialog, int goldBunch, int coins, int rewardedVideoPercentage) {
			yield return 0.5f;
			// The bonus is truncated to an integer: 250 coins at 20% gives 50, and both counters
			// then roll from 250 to 300.
			int bonusCoins = (int)(coins * (rewardedVideoPercentage / 100f));
			var baseCoinsWidget = dialog.Root["CoinsGroup/CoinsBase"] as RichText;
			var coinsWidget = dialog.Root["CoinsGroup/Coins"] as RichText;
			// Existing animators are cleared so they cannot overwrite the values the score
			// updaters roll.
			baseCoinsWidget.Animators.Clear();
			coinsWidget.Animators.Clear();
			var baseCoinsUpdater = new ScoreUpdater(baseCoinsWidget);
			var coinsUpdater = new ScoreUpdater(coinsWidget);
			// The doubled braces keep {0} as the updater's own placeholder, wrapped in a style tag
			// named after the gold bunch.
			baseCoinsUpdater.StyleFormat = coinsUpdater.StyleFormat = string.Format("<lvl0{0}>{{0}}</lvl0{0}>", goldBunch);
			baseCoinsUpdater.Set(coins);
			coinsUpdater.Set(coins);
			coins += bonusCoins;
			baseCoinsUpdater.RollTo(coins);
			coinsUpdater.RollTo(coins);
			dialog.Root["VideoAdd/Add"].Text = string.Format("+ {0}%", rewardedVideoPercentage);
			dialog.Root["VideoAdd"].RunAnimation("Start");
		}

		private void StopPlane()
		{
			// Disposing the task stops InitPlaneTask before it can reach InitPlane, so no new
			// plane is started.
			if (planeFlying)
			{
				planeFlying = false;
				planeTask.Dispose();
				map["MessagePlaneAni"].Visible = false;
			}
		}

		protected internal void StartAnimatedSequence(Widget ani, Action onFinish, string markerId = "Start")
		{
			animationSeqience = ani;
			ani.Visible = true;
			ani.RunAnimation(markerId);
			camera = ani["Camera"];
			tasks.Add(HandleAnimationSequence(ani, onFinish));
			// Bullets stay locked under the AnimationSequence key until StopAnimatedSequence
			// unlocks them.
			LockBullets(BulletLockKey.AnimationSequence);
		}

		protected bool IsAnimationSequencePlaying()
		{
			return animationSeqience != null && animationSeqience.IsRunning;
		}

		protected void SuspendAnimationSequence()
		{
			animationSequenceSuspended = true;
			// Stopping the animation together with the flag keeps HandleAnimationSequence looping
			// until ResumeAnimationSequence is called.
			animationSeqience.IsRunning = false;
		}

		protected void ResumeAnimationSequence()
		{
			animationSequenceSuspended = false;
			animationSeqience.IsRunning = true;
		}

		protected IEnumerator<object> HandleAnimationSequence(Widget ani, Action onFinish)
		{
			// The loop ends once the Break marker is passed or the animation stops, and only while
			// not suspended. Playback is frozen at speed 0 whenever another dialog covers the map.
			while (animationSequenceSuspended || !Toolbox.HasAnimationPassedMarkerOrStopped(ani, "Break")) {
				ani.AnimationSpeed = (animationSequenceSuspended || IsTopDialog()) ? 1 : 0;
				yield return 0;
			}
			ani.AnimationSpeed = 1;
			if (onFinish != null) {
				onFinish();
			} else {
				// With no onFinish callback, the sequence ends with the CutsceneEnd animation on
				// Root.
				StopAnimatedSequence();
			}
		}
		
		// If animation is null, no final animation is run on Root.
		protected internal void StopAnimatedSequence(string animation)
		{
			animationSeqience = null;
			animationSequenceSuspended = false;
			if (animation != null)
				Root.RunAnimation(animation);
			camera = null;
			UnlockBullets(BulletLockKey.AnimationSequence);
		}

		protected internal void StopAnimatedSequence()
		{
			StopAnimatedSequence("CutsceneEnd");
		}

		private void InitPlane()
		{
			if (city.IsEverest() || city.IsReef()) {
				return;
			}
			planeTask = Root.Tasks.Add(InitPlaneTask(), null);
			planeTask.Advance(0);
		}

		protected virtual void LockBullets(BulletLockKey lockKey, Button exclusiveButton = null)
		{
			int lockBit;
			// A lock key takes a bit from the queue only the first time. Locking again with the
			// same key reuses its bit and skips disabling the bullets a second time.
			if (!bulletLockBits.TryGetValue(lockKey, out lockBit)) {
				lockBit = buttonsLockKeyQueue.Dequeue();
				bulletLockBits[lockKey] = lockBit;
				foreach (var bullet in bullets) {
					var addBullet = bullet.TryFind<Widget>("BulletAdd");
					if (addBullet != null) {
						addBullet.Visible = false;
					}
					bullet.EnableMask[lockBit] = false;
				}
				for (var i = 0; i < cityConfig.ExtraLevels.Count; i++) {
					var frame = map.TryFind<Widget>("SecondGoal_" + cityConfig.ExtraLevels[i].Level);
					if (frame != null) {
						frame.SafeEnabled("ScientistBtn", false, lockBit);
						frame.SafeEnabled("Cardbtn", false, lockBit);
					}
				}
			}
			// An exclusive button is applied on every call, even when the key was already locked.
			if (exclusiveButton != null) {
				LockButtons(lockBit, map, new[] { exclusiveButton });
			}
		}

		protected virtual void UnlockBullets(BulletLockKey lockKey)
		{
			int lockBit;
			// Unlocking a key that is not locked does nothing. Otherwise the key's bit is freed
			// for its buttons and the BulletAdd markers reappear.
			if (bulletLockBits.TryGetValue(lockKey, out lockBit)) {
				bulletLockBits.Remove(lockKey);
				UnlockButtons(lockBit);
				foreach (var bullet in bullets) {
					var addBullet = bullet.TryFind<Widget>("BulletAdd");
					if (addBullet != null) {
						addBullet.Visible = true;
					}
				}
			}
		}

		protected int GetTier(int levelId) {
			// Level ids past the recorded levels get tier 0.
			if (levelId >= cityData.Levels.Count) {
				return 0;
			}
			return cityData.Levels[levelId].rating;
		}
		
		private bool IsResourceExchangeLevel(int level)
		{
            // Only Chocolate levels 40 to 49 count.
            return city == City.Chocolate && level >= 40 && level < 50;
		}
		
		public void ShowRewards(Rewards rewards, Action done = null, Action onGift = null) {
			
			bool runBuilingRushIncrementAnimation = false;
			if (buildingRushBadge != null && rewards.BuildingRushMultiplierApplied) {
				var newMultiplier = 1;
				var state = The.Progress.BuildingRushState;
				// The change is instant when no per-level multipliers exist, or when the current
				// multiplier is below the last level's one, meaning it fell.
				var instant = state.LevelMultipliers == null || state.LevelMultipliers.TryGetValue(state.LastLevel, out var lastMultiplier) && state.GetCurrentMultiplier() < lastMultiplier;
				// When not instant, the badge first shows one less than the current value, for
				// example 2 when the current is 3. The plus animation after the dialog closes then
				// reveals 3 and clears the forced value.
				newMultiplier = (int)(The.Progress.BuildingRushState.GetCurrentMultiplier() - (instant ? 0 : 1));
				if (newMultiplier >= 1) {
					runBuilingRushIncrementAnimation = !instant;
					buildingRushBadge.ForceMultiplier = newMultiplier;
				}
			}
			
			// Any gift dialog comes before the travel jar animation; done is called after the
			// gift, if any.
			Action doneHelper = () => {
				if (rewards.presentedBooster != null || rewards.powerUp != null) {
					Root.Tasks.Add(ShowBoosterOrPowerUpGiftTask(rewards, () => {
						if (rewards.TravelJarCoins > 0) {
							RunTravelJarAnimation(rewards.TravelJarCoins);
						}
						done.SafeInvoke();
					}, onGift)).Advance(0);
				} else {
					if (rewards.TravelJarCoins > 0) {
						RunTravelJarAnimation(rewards.TravelJarCoins);
					}
					done.SafeInvoke();
				}
			};
			// Empty rewards skip the dialog but still run the inbox check and the completion
			// chain.
			if (rewards.AreEmpty())
			{
				DoCheckInboxLimit();
				doneHelper();
				return;
			}

			var bullet = GetBullet(rewards.level, rewards.subLevel);
			// With no bullet, the chain runs without the inbox check.
			if (bullet == null) {
				doneHelper();
				return;
			}
			rewardBullet = bullet;

			var dialog = new RewardDialogs.ClaimRewards(rewards.lasVegasCinemaCoins > 0, city, rewards.BuildingRushMultiplier, rewards.IsHard);
			// Las Vegas cinema rewards skip the placement log and the Building Rush city-finished
			// check.
			if (rewards.lasVegasCinemaCoins == 0) {
				dialog.afterClose += () => {
					Toolbox.LogCustomPlacement("map_after_level_finished");
					TryShowBuildingRushCityFinishedNotification(rewards.BuildingRushMultiplier);
				};
			}
			// The reward queue is held until this dialog closes.
			AddToQueue(WaitForRewardScreenTask(() => dialog.IsClosed));

			// afterClose handlers run in the order they are added, so done can fire before the
			// tournament and resource drops added below.
			dialog.afterClose += () => {
				if (runBuilingRushIncrementAnimation) {
					buildingRushBadge.RunPlusAnimation(() => buildingRushBadge.ForceMultiplier = null);					
				}
				DoCheckInboxLimit();
				doneHelper();
			};

			if (rewards.TournamentScore > 0 && Match.Tournament.Tournament.ShouldDisplayEndLevelScore)
			{
				var tournamentPhotoGroup = dialog.Root["TornamentPhotoGroup"];
				tournamentPhotoGroup.Visible = true;
				tournamentPhotoGroup["LikeCounter"].Text = tournamentPhotoGroup["LikeCounter"].Text.Localize(rewards.TournamentScore);
				dialog.afterClose += () => {
					SetupGenericGoldContainer(bullet, new Vector2(0, -50));
					// Tournament drops are half the score, clamped to 1..20: a score of 10 gives 5
					// drops.
					DropResourcesHelper(genericGoldContainer, (rewards.TournamentScore / 2).Clamp(1, 20), FlyResourceType.Tournament);
				};
			}

				if (rewards.gotArt > 0 || rewards.gotTech > 0 || rewards.gotSci > 0) {
				dialog.SetResourceReward(rewards.gotArt, rewards.gotTech, rewards.gotSci, rewards.BuildingRushMultiplier, rewards.BuildingRushMultiplierApplied);
				Action onAfterCloseRewardDialog;
				HandleResourceReward(out onAfterCloseRewardDialog, bullet, rewards.gotArt, rewards.gotTech, rewards.gotSci);
				dialog.afterClose += onAfterCloseRewardDialog;
			}
			// The gold fever bonus counts only when the reward's event is completed and is a gold
			// fever event.
			var dailyEventGoldFeverReward = 
				rewards.dailyEvent != null && rewards.dailyEvent.IsCompleted() && rewards.dailyEvent.IsGoldFever
					? rewards.dailyEvent.GoldFeverReward
					: 0;
			if (rewards.goldBunch > 0) 
			{
				int gold = dailyEventGoldFeverReward;
				if (rewards.lasVegasCinemaCoins > 0)
				{
					gold += rewards.lasVegasCinemaCoins;
				}

				HandleGoldReward(dialog, rewards.level, rewards.subLevel, rewards.goldBunch, gold, rewards.RewardedVideoPercentageBonus);
			}
			else if (dailyEventGoldFeverReward > 0) 
			{
				// With no gold bunch, the gold counter is set back by the fever bonus and
				// refreshed to the real total after the dialog closes.
				scoreGold.Reset(The.Progress.Gold - dailyEventGoldFeverReward);
				dialog.afterClose += () => {
					RefreshMoneyAndResources(false, RefreshFlags.Gold);
				};
			}
			if (rewards.dailyEvent != null) 
			{
				dialog.SetDailyEventReward(rewards.dailyEvent);
			}
			this.childDialog = dialog;
			// The connect call-to-action task is added at most once per map instance.
			if (!connectCTATaskCreated) {
				connectCTATaskCreated = true;
				tasks.Add(ShowConnectCTATask());
			}
		}
	}
}
