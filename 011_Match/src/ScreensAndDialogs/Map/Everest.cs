/*
 * Runs the Everest event city and its hard variant, using a "Common" widget whose numbered
 * animations show how far the player has climbed. SetupArrival decides whether the arrival flow
 * runs. If it does, a LockingFrame holds input until StartTutorialTask shows the start message and
 * unlocks the bullets. OnLevelCompleted records whether the last level was won and waits for the
 * rewards to be shown. It then runs either FinishTask (statistics, win animation, completion
 * reward, next town) or AfterLevelCompletionTask (camera cutscene toward the next bullet).
 * TryCompleteCity also reaches FinishTask when every level is done but the reward is still
 * unclaimed.
 */
using System.Collections.Generic;
using Lime;
using Match.Bullets;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs.SceneElements;
using Match.Social;

namespace Match.ScreensAndDialogs.Map
{
	public class Everest : EventCityMap
	{
		public static bool AllowSecretaryGroup;
		
		/// <summary>
		/// One class serves both cities; this flag switches the texts and the visibility of every
		/// "HardEverest" node.
		/// </summary>
		private bool IsHard => city == City.HardEverest;

		/// <summary>
		/// Result of base.SetupArrival; SetupControlsAsync reads it to start Common at "0" instead
		/// of at the current level.
		/// </summary>
		private bool arrival;
		private Widget common;
		/// <summary>
		/// Holds two locks in turn: the one from SetupArrival, and a short one that
		/// StartTutorialTask takes while it saves and builds the start dialog.
		/// </summary>
		private LockingFrame arrivalLocker;
		/// <summary>
		/// True only after the final level is won; it suppresses the reward calendar and sends the
		/// rewards handler to FinishTask.
		/// </summary>
		private bool finish;

		/// <summary>
		/// Shows the completion reward, then undoes the drag lock taken in FinishTask before moving
		/// to the next town, and only then fires the city-end event.
		/// </summary>
		protected override IEnumerator<object> CityCompletionTask()
		{
			yield return RewardCompletionTask(IsHard
				? "[12649] hard everest description"
				: "[9781] everest description", GiftBoxType.Tier0, null, true, false, true);
			
			Camera.ResetDragging();
			yield return StartNextTownTransition();
			FireEventCityEnd();
		}
		
		public override BulletsController BulletsController { get; } = new EverestBulletsController();

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0.48f, 0.56f);
			startPoint.TangentAngle = startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}
		
		/// <summary>
		/// The avatar jump is skipped; arrival motion comes from the ArrivalAni marker hooked in
		/// SetupArrival.
		/// </summary>
		protected override void RunAvatarJumpArrivalAnimation()
		{
			// Do nothing
		}
		
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			
			common = Root["Common"];
			
			if (arrival) {
				common.RunAnimation("0");
			} else {
				// Example: with 2 recorded levels and 5 map levels this plays "3"; Min caps it at
				// levels.Count, so a fully cleared city does not ask for a label past the last
				// one.
				common.RunAnimation(Mathf.Min(cityData.Levels.Count + 1, levels.Count).ToString());
			}
			
			common.Parent.RunAnimation("Start");
			common["Reward"].DraggableClicked(ShowRewardInfo);

			map.TryFindNode("SoundMarkers").Unlink();
			
			// Hard-only decorations are shown in the hard city and hidden in the normal one.
			foreach (var node in Root.DescendantsOf<Widget>("HardEverest")) {
				node.Visible = IsHard;
			}

			SetupFriendsWhoFinishedEverest();
		}
		
		private void ShowRewardInfo()
		{
			// Taps on the reward are ignored while popups are blocked; the info dialog is created
			// and not kept.
			if (!CanShowPopups()) {
				return;
			}
			new CityRewardInfo(city, null, true) {Title = "[10199]Beat all 5 levels to win the prize!"};
		}

		protected override bool SetupArrival()
		{
			arrival = base.SetupArrival();
			// When arrival runs, input is locked and the "RunGummyGuyHere" marker moves Common
			// from "0" to "1" in step with the arrival animation.
			if (arrival) {
				arrivalLocker = new LockingFrame(Root, RootLayer);
				map["ArrivalAni"].DefaultAnimation.Markers["RunGummyGuyHere"].CustomAction = () => {
					common.RunAnimation("0to1");
				};
			}
			return arrival;
		}
		
		protected override void ArrivalAnimationFinished()
		{
			Root.Tasks.Add(StartTutorialTask());
		}

		/// <summary>
		/// Waits half a second, releases the arrival lock and waits until popups are allowed. It
		/// relocks while saving and creating the message, then waits for the dialog to close. Only
		/// then are the Arrival bullets unlocked and ArrivalAnimationsAreRunning cleared.
		/// </summary>
		private IEnumerator<object> StartTutorialTask()
		{
			yield return 0.5f;
			
			arrivalLocker.Dispose();
			
			while (!CanShowPopups()) {
				yield return null;
			}
			
			arrivalLocker = new LockingFrame(Root, RootLayer);
			
			The.ApplicationData.Save();
			var text = IsHard 
				? "[12648]Hard Everest start tutorial message placeholder" 
				: "[9780]Everest start tutorial message placeholder";
			ChildDialog = new SpecialCityMessage(city, text);
			
			arrivalLocker.Dispose();
			yield return ChildDialog.WaitForDisappear();
			
			UnlockBullets(BulletLockKey.Arrival);
			
			ArrivalAnimationsAreRunning = false;
		}

		public override bool CanShowRewardCalendar(bool won, int loseCount)
		{
			// After the final win FinishTask takes over, so no calendar is offered.
			return !finish && base.CanShowRewardCalendar(won, loseCount);
		}

		public override void OnLevelCompleted(LevelTrackerPayload payload)
		{
			// Levels are zero-based: with 5 levels, only a win on level 4 sets finish.
			finish = payload.Won && payload.Level == levels.Count - 1;
			var firstFailure = !payload.Won && payload.LoseCount > 0;
			
			// Example: a win on level 1 plays "2"; a loss with LoseCount above 0 also plays level
			// + 1. A final win plays nothing here, because FinishTask plays "Win".
			if (payload.Won && !finish || firstFailure) {
				common.RunAnimation((payload.Level + 1).ToString());
			}

			// One-shot handler: it unsubscribes itself, so each completion reacts only to its own
			// rewards.
			void RewardsAreShownHandler()
			{
				if (finish) {
					TryPreloadGlobalMap();
					Root.Tasks.Add(FinishTask()).Advance();
				} else {
					Root.Tasks.Add(AfterLevelCompletionTask(payload.Level, payload.Won)).Advance();
				}

				RewardsShown -= RewardsAreShownHandler;
			}
	
			// Subscribing before ShowRewards means the handler is attached even if the event is
			// raised during that call.
			RewardsShown += RewardsAreShownHandler;
			ShowRewards(payload.Rewards);
		}
		
		/// <summary>
		/// True once every map level has an entry in cityData.Levels and the reward is not yet
		/// claimed.
		/// </summary>
		protected override bool HasNotClaimedRewards => cityData.Levels.Count == levels.Count && !cityData.ClaimedReward;

		protected override IEnumerator<object> TryCompleteCity()
		{
			if (!HasNotClaimedRewards) {
				yield break;
			}
			
			TryPreloadGlobalMap();
			yield return WaitForMapActivitiesTask();
			
			Root.Tasks.Add(FinishTask()).Advance();
		}

		/// <summary>
		/// Waits until the map is the top dialog, dragging is unlocked and no camera target is set
		/// (AfterLevelCompletionTask sets one). Results are saved before the animation starts.
		/// </summary>
		private IEnumerator<object> FinishTask()
		{
			while (!IsTopDialog() || Camera.IsDraggingLocked || Camera.CameraTargetWidget != null) {
				yield return null;
			}

			cityData.ChallengeFinishDate = TimeServer.GetTime();
			cityData.ChallengeWinCount++;
			The.ApplicationData.Save();

			Camera.LockDragging();
			common.RunAnimation("Win");
			yield return common;
			yield return CityCompletionTask();
		}

		private IEnumerator<object> AfterLevelCompletionTask(int level, bool won)
		{
			using (new LockingFrame(Root, RootLayer)) {
				void OnFinish()
				{
					ZoomAndFlyTo(
						Camera.CameraTargetWidget.CalcCenterInSpaceOf(map["Map"]),
						cityData.MapViewScale,
						clamp: false
					);
					StopAnimatedSequence();
					SaveViewPosAndApplicationData();
				}
					
				Root.RunAnimation("Cutscene");
				Camera.CameraTargetWidget = common["Camera"];
				
				// Example: a win on level 1 aims at Bullet_3; any loss aims at Bullet_1.
				var bullet = map.TryFind<Button>($"Bullet_{(won ? level + 2 : 1)}");
				if (bullet != null) {
					cityData.MapViewPos = GetViewPosForPosition(bullet.CalcCenterInSpaceOf(map["Map"]));
					The.ApplicationData.Save();
				} else {
					Logger.Write(LogLevel.Warning, $"(Everest) Bullet_{level + 2} not found, something is wrong!");
				}

				// The whole cutscene runs inside the LockingFrame, which is disposed only after
				// the animated sequence ends.
				yield return 1;
				
				while (!IsTopDialog()) {
					yield return null;
				}

				if (won) {
					// Example: a win on level 1 plays "2to3"; a loss on level 1 plays "2Fall".
					// OnFinish then flies back to the camera target and saves the view.
					StartAnimatedSequence(common, OnFinish, $"{level + 1}to{level + 2}");
				} else {
					StartAnimatedSequence(common, OnFinish, $"{level + 1}Fall");
				}
				yield return Task.WaitWhile(() => IsAnimationSequencePlaying());
				yield return Root;
			}
		}

		private void SetupFriendsWhoFinishedEverest()
		{
			// A config value of 0 turns the friends panel off.
			if (The.Config.ShowFriendsWhoFinishedEverest == 0) {
				return;
			}
			
			var parent = Root["FBFriendsGroup"];
			// At most 9 friends, filling slots FBFriendSlot1 onward.
			var friends = GetFriendsWhoFinishedEverest(9);

			if (friends.Count > 0) {
				parent.RunAnimation("Shown");

				for (var i = 0; i < friends.Count; ++i) {
					var friend = friends[i];
					var slot = parent["FBFriendSlot" + (i + 1)];
					AvatarElement.Create(slot["Avatar"], friend.GameProgress ?? new GameProgress(), friend.AvatarSprite);

					var hint = slot["Hint"];
					var hintText = (SimpleText) hint["Text"];
					var hintShown = false;

					hintText.Text = friend.LocalizedName;
					hint.Size = hintText.MeasureText().Size + new Vector2(30, 10);
					// A tap on this slot toggles its hint, and a tap elsewhere hides it if it is
					// shown.
					slot.Updated += delta => {
						if (Dialog.Input.WasMousePressed()) {
							if (slot.IsMouseOver()) {
								hintShown = !hintShown;
								hint.RunAnimation(hintShown ? "Show" : "Hide");
							} else if (hintShown) {
								hintShown = false;
								hint.RunAnimation("Hide");
							}
						}
					};
				}

				// Example: 3 friends play "Top3".
				parent["FBFriends"].RunAnimation("Top" + friends.Count);
			} else {
				parent.RunAnimation("Hidden");
			}
		}

		private List<SocialUser> GetFriendsWhoFinishedEverest(int maxFriends)
		{
			var friends = new List<SocialUser>();

			foreach (var user in The.SocialDatabase.Users) {
				// Keeps the first maxFriends matches in database order; users without progress are
				// skipped.
				if (friends.Count < maxFriends && user.GameProgress != null && CityTools.IsChallengeFinished(city, user.GameProgress)) {
					friends.Add(user);
				}
			}

			return friends;
		}

		public class Events : CityEvents
		{
		}
	}
}
