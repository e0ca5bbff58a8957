/*
 * Game screen for a multi-board intro level played inside the CruiseShipIntro scene. After
 * initialization IntroTask waits for a tap, hides the intro and starts tutorials. A non-soft board
 * change runs IntroBoardTransitionTask, which shows a reward message, lets bonus finish turns play
 * out, reinitializes the board and runs a numbered Transition animation. The win runs PerfectMatch
 * and a fade once the field settles, and ShowWinBar then chains the Outro and the level-complete
 * call. Several base hooks are left empty, so perfect-match, finish-turn and event-item logic does
 * nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Match.City;
using Match.Testing;
using RainbowDash;
using Lime;
using Debug = Lime.Debug;
using Match.BuildYourIsland;


namespace Match.ScreensAndDialogs.GameScreen
{
	public sealed class IntroGameScreen : GameScreen
	{
		public const string Path = @"Game/Levels/SydneyNew/SydneyIntro/SydneyIntro";
		public const string TransitionPath = @"Game/Levels/SydneyNew/SydneyIntro/CloudsIntro";
		/// <summary>
		/// Starts at 1 and is incremented after each board transition, so the first transition runs
		/// "Transition1", the next "Transition2".
		/// </summary>
		private int transitionIdx = 1;

		protected override int WonConvertTurnsOrTimeFinishTurns => 5;
		private Dictionary<string, Vector2> introCachedBoardPositions;
		/// <summary>
		/// Set when the fade-out-and-win task is queued, so the repeatedly called
		/// HandleWonFinishPowerUps queues it only once.
		/// </summary>
		private bool introwintask;

		/// <summary>
		/// Static loader shared by all instances: PreloadAssets creates it and starts loading, and
		/// DisposePreloadedAssets releases it.
		/// </summary>
		public static NodeAssetLoader<Frame> PreloadedTransition;

		public static void PreloadAssets()
		{
			GameScreen.PreloadAssets();
			// ??= reuses an existing loader across repeated preloads, but LoadAsync is still
			// called each time.
			PreloadedTransition ??= new NodeAssetLoader<Frame>(TransitionPath);
			PreloadedTransition.LoadAsync();
		}

		public static void DisposePreloadedAssets()
		{
			GameScreen.DisposePreloadedAssets();
			DisposeLoader(ref PreloadedTransition);
		}
		
		[RequireNamedArgs]
		public IntroGameScreen(
			City city, 
			LevelInfo[] info, 
			int soIndex, 
			int tier, 
			int previousAttempts, 
			bool hasntBeatenYet, 
			string levelTitle, 
			bool showGoals, 
			bool takeLifeOnExit, 
			LevelIdentity levelIdentity,
			bool showManually = false)
			: base(city, info, soIndex, tier, previousAttempts, hasntBeatenYet, levelTitle, showGoals, takeLifeOnExit,
				  levelIdentity, showManually, 
				  path: Path)
		{
		}

		#region OnSceneFinished stuff

		protected override void ProgressUpdated(bool manual)
		{
			// Once Sydney key building 0 is fully constructed, the screen is flagged to abort and
			// the avatar task is not started.
			if(CityTools.IsKeybuildingFullyConstructed(City.Sydney, 0))
			{
				MustAbort = true;
				return;
			}
			Root.Tasks.Add(IntroUpdateAvatarTask());
		}

		private IEnumerator<object> IntroUpdateAvatarTask()
		{
			// Polls once per frame while the social manager is syncing. It updates the avatar as
			// soon as the manager is connected and stops when it is neither connected nor syncing.
			while (true) 
			{
				if(The.SocialManager.IsConnected)
				{
					scoremeter.UpdateAvatar();
					break;
				}
				if(The.SocialManager.IsSyncing)
				{
					yield return null;
				}
				else
				{
					break;
				}
			}
		}
		#endregion
		
		#region OnSceneFinished Cheats
		public override void SetIntroOptionsButtonAvailability(bool enable) 
		{
			(Root["Match3UIGroup/UILeftTopGroupRotation/BtnOptions"] as Button).HitTestMethod = enable ? HitTestMethod.Contents : HitTestMethod.Skip;
		}
		
		public override void FillDebugMenuItems(Menu menu)
		{
			var section = menu.Section("Intro");
			section.Item("Skip", SkipIntroCheat);
			section.Item("Skip intro and tutorials", SkipIntroAndTutorialsCheat);
			section.Item("Skip intro and tutorials + turn off sound", SkipIntroAndTutorialsAndTurnOffSoundCheat);
			section.Item("Skip intro and tutorials + turn off sound + disable promo", SkipIntroAndTutorialsAndTurnOffSoundAndDisablePromoCheat);
			BuildYourIsland.BuildYourIsland.AddSkipMinigameCheckBoxCheatToSection(section);
			base.FillDebugMenuItems(menu);
		}

		private void SkipIntroCheat()
		{
			// Both intro coroutines are stopped by tag before the outro and win are forced, so
			// neither keeps locking or rebuilding the board afterwards.
			Root.Tasks.StopByTag("IntroTask");
			Root.Tasks.StopByTag("IntroTransition");
			Root.RunAnimation("Outro");
			Win();
		}

		public void SkipIntroAndTutorialsCheat()
		{
			SkipIntroCheat();
			Toolbox.SkipMostAnnoyingTutorials();
		}
		
		private void SkipIntroAndTutorialsAndTurnOffSoundCheat()
		{
			SkipIntroAndTutorialsCheat();
			AudioSystem.SetGroupVolume(AudioChannelGroup.Effects, 0);
			AudioSystem.SetGroupVolume(AudioChannelGroup.Music, 0);
			AudioSystem.SetGroupVolume(AudioChannelGroup.Voice, 0);
		}
		
		private void SkipIntroAndTutorialsAndTurnOffSoundAndDisablePromoCheat()
		{
			SkipIntroAndTutorialsAndTurnOffSoundCheat();
			DebugData.TryGetInstance(out var value);
			value.RemovePromoPopup = true;
			value.Save();
		}
		#endregion
		
		protected override void SubscribeUpdates(PlayBoard prevBoard)
		{
			// Legacy mode drives the board from a single Update handler; otherwise work is split
			// across UpdatePingPong and Updated.
			if(LegacyBoardUpdates)
			{
				Root.Updating += Update;
				return;
			}

			Root.Updating += UpdatePingPong;
			Root.Updated += Updated;
		}

		protected override void OnAfterInitialized()
		{
			// Advance(0f) steps the intro task right away, so the board lock and Intro animation
			// start before base initialization continues.
			Root.Tasks.Add(IntroTask(), "IntroTask").Advance(0f);
			base.OnAfterInitialized();
		}
		
		public override void Close()
		{
			base.Close();
			if(TutorialScene.Instance != null)
			{
				TutorialScene.Instance.Close();
			}
			// The finger templates unlinked in InitializeTask belong to this screen and are
			// released here.
			fingerUpAni.Dispose();
			fingerDownAni.Dispose();
			Hide();
		}
		
		#region Intro Helpers

		private IEnumerator<object> IntroTask() 
		{
			goalsPanelFiller.FillGoalPanel(Root["GoalsLevel01"], true, Root["GoalsLevel01/TextGoals"]);

			Board.Locked = true;
			var btnTapAnywhere = Root["BtnTapAnywhere"];
			var btnFrameGroup = Root["FrameGroup"];
			Root.RunAnimation("Intro");
			(Root["CruiseShipIntro"] as Widget).DefaultAnimation.Markers["ShowBoard"].CustomAction = () => {
				OrientationChanged();
			};

			// Waits on Root while its Intro animation plays.
			yield return Root;

			// Either the tap-anywhere button or the frame group dismisses the intro.
			while (!btnTapAnywhere.WasClicked() && !btnFrameGroup.WasClicked())
				yield return null;
			
			The.SoundManager.PlayMusic("SydneyIntroLoop", true, 1.0f, 0.5f);
			
			// During the Hide animation the goals panel is shown only when info.hiddenUI is 0; it
			// is forced visible once Hide finishes.
			Root["GoalsLevel01"].Visible = info.hiddenUI == 0;
			OrientationChanged();

			// The board stays locked through the Hide animation and unlocks only after Root
			// finishes it.
			Board.Locked = true;
			Root.RunAnimation("Hide");
			yield return Root;
			Board.Locked = false;
			Root["GoalsLevel01"].Visible = true;
			
			state = State.Tutorial;
			inGameTutorial.ShowIfRequired(info.tutorials1, info.tutorials2);
		}

		private IEnumerator<object> IntroBoardTransitionTask(bool showScore = true, bool showGoals = true) 
		{
			// The reward message is chosen from the board just completed; when there is one, the
			// task waits for its animation.
			var message = ShowIntroRewardMessage(curInfoIndex);
			if (message != null)
				yield return message;
			
			Board.Locked = true;

			// Bonus finish turns, if any, must settle before the board hides.
			yield return IntroFinishPowerUps();

			Widget recap = Root["Recap"];
			var cruise = Root["CruiseShipIntro"];
			var match3UI = Root["Match3UIGroup"];
			recap["TextGoals"].Visible = showGoals;
			
			state = State.Greetings;

			cruise.RunAnimation("HideBoard");
			match3UI.RunAnimation("Hide");

			// Waits for both the ship's HideBoard and the UI's Hide animations before re-laying
			// out.
			while (cruise.DefaultAnimation.IsRunning || match3UI.DefaultAnimation.IsRunning)
				yield return null;

			OrientationChanged();

			The.SoundManager.PlaySound("GoalsAniUp");

			yield return Root["CloseFrameShip"];
			Board.Detach();
			using (new LockingFrame(Root))
			{
				// SubscribeUpdates adds the legacy Update handler with +=, so it is removed here
				// before Init rebuilds on the current board.
				if(LegacyBoardUpdates)
				{
					Root.Updating -= Update;
				}
				yield return Init(false, Board);
			}

			// The recap panel is refilled after Init, so it shows the next board's goals.
			goalsPanelFiller.FillGoalPanel(recap, true, recap["TextGoals"]);
			Root.RunAnimation($"Transition{transitionIdx}");
			yield return Root;
			transitionIdx++;

			Board.Locked = true;
			cruise.RunAnimation("ShowBoard");
			match3UI.RunAnimation("Show");
			The.SoundManager.PlaySound("GoalsAniDown");
			while (cruise.DefaultAnimation.IsRunning || match3UI.DefaultAnimation.IsRunning)
				yield return null;

			// Clears the flag set in TryIntroBoardTransitionTask, once the new board is shown and
			// unlocked.
			LevelTransitionInProcess = false;
			this.Board.Locked = false;
			state = State.Tutorial;
			inGameTutorial.ShowIfRequired(info.tutorials1, info.tutorials2);
		}

		private IEnumerator<object> IntroFadeOutAndWinTask() 
		{
			Root["PerfectMatch"].RunAnimation("Start");
			if (DLCBundles.VO.Attach())
			{
				PlayVoice("PerfectMatch");
			}
			// Fades the whole screen over 1.0; the 1.1 wait below outlasts the fade before Win is
			// called.
			ChangeWholeOpacity(0, 1.0f);
			Board.StabilizeSpawns();
			yield return 1.1f;
			Win();
		}
		
		private IEnumerator<object> IntroFinishPowerUps() 
		{
			// Boards 4, 7, 8 and 9 grant 5 finish turns and the task waits for the field to become
			// static; any other board returns immediately.
			var anItemsToRemove = GetIntroLeftMovesCount(curInfoIndex);
			if(anItemsToRemove > 0)
			{
				finishTurns = anItemsToRemove;
				displayFinishTurns = true;
				
				while(!Board.IsFieldStatic2())
				{
					yield return null;
				}
			}
		}

		#endregion

		#region GameScreen

		protected override void RunLevelTransition(bool softTransition, string t1, string t2, bool showScore, bool showGoals)
		{
			// Soft transitions use the base TryLevelTransition; all others run the intro board
			// transition.
			if (softTransition)
			{
				TryLevelTransition(t1, t2);
				return;
			}
			TryIntroBoardTransitionTask(showScore, showGoals);
		}

		private void TryIntroBoardTransitionTask(bool showScore = true, bool showGoals = true) 
		{
			// Per-board timing and summary state are reset, and the board is locked, before the
			// tagged task is queued; the tag lets SkipIntroCheat stop it.
			totalTimeOnBoard = 0;
			levelPlaySummaryCollected = false;
			Board.Locked = true;
			LevelTransitionInProcess = true;
			Root.Tasks.Add(IntroBoardTransitionTask(showScore, showGoals), "IntroTransition");
		}

		protected override void HandleWonFinishPowerUps(float delta)
		{
			if (introwintask)
				return;

			if(Board.IsFieldStatic2())
			{
				introwintask = true;
				Root.Tasks.Add(IntroFadeOutAndWinTask());
			}
		}


		/// <summary>
		/// Emptied so the intro board has no perfect-match, finish-turn or finish-button handling.
		/// </summary>
		protected override void PerfectMatch() {}
		protected override void OnFinishTurns() {}
		protected override void HandleFinishPowerUpsButton() {}


		/// <summary>
		/// Decorative, decorative-lite and ticket-mania collections are ignored on the intro.
		/// </summary>
		protected override void OnDecorativeItemCollected(Item item) {}

		protected override void OnDecorativeLiteItemCollected(Item item) {}

		protected override void OnTicketManiaItemCollected(Item item) {}

		private int fired;

		/// <summary>
		/// A marble whose goal type is still needed and not yet reached flies to the goal panel and
		/// returns true. Any other marble is only counted in matchedMarbles and returns false.
		/// </summary>
		protected override bool OnMarbleCollected(ItemKind type, Vector2 pos)
		{
			LevelPlaySummary.MarblesMatched++;
			var goalType = type.GetGoalTypeFromMarbleKind();
			var goalCountNeed = goals.ContainsKey(goalType);
			var isConsumedGoal = goalReached.Contains(goalType);
			if(goalCountNeed && !isConsumedGoal)
			{
				Root.Tasks.Add(FlyMarbleTask(pos, type),itemFlyingToGoalTag).Advance();
				return true;
			}

			matchedMarbles[(int)type]++;

			return false;
		}

		protected override void RunOrientationAnimation()
		{
			var isPortraitOrientation = The.Application.IsPortraitOrientation;

			// Example: portrait gives "PortraitIntro", but a non-zero info.hiddenUI runs "NoUI"
			// instead.
			var layout = isPortraitOrientation ? "Portrait" : "Landscape";
			layout += "Intro";

			Root["UILeftTopGroupRotation"].RunAnimation(info.hiddenUI > 0 ? "NoUI" : layout);
		}

		protected override IEnumerator<object> InitInternal(bool showGoals, PlayBoard prevBoard = null, bool reinitialization = false)
		{
			// Intro boards opt out of tournament and decorative events and route match tips to
			// this screen's finger animation after a 2 timer.
			Board.TeamTournamentDisabled = true;
			Board.TournamentDisabled = true;
			Board.DecorativeEventDisabled = true;
			Board.DecorativeEventLiteDisabled = true;
			Board.OnMatchTipShown = ShowMatch3TipAnimation;
			Board.introMatchTipTimer = 2;
			
			yield return base.InitInternal(showGoals, prevBoard, reinitialization);
		}
		
		private void ShowMatch3TipAnimation(PlayBoard.FoundMove foundMove, bool topLeftMove)
		{
			// The finger-down template is used when topLeftMove is true and finger-up otherwise;
			// each tip gets its own clone.
			var anim = topLeftMove ? fingerDownAni.DeepCloneFast() : fingerUpAni.DeepCloneFast();
			anim.AddToNode(Root);
			anim.MoveToForeground();

			// Neighbour cell of the move: the next X for a horizontal move, the next Y otherwise.
			// Example: horizontal at (2,3) pairs with (3,3), and the finger sits midway between
			// their centres.
			var left = new IntVector2(
				foundMove.horizontal ? foundMove.leftTop.X + 1 : foundMove.leftTop.X,
				foundMove.horizontal ? foundMove.leftTop.Y : foundMove.leftTop.Y + 1);

			var c1 = Board.CellCenter(foundMove.leftTop);
			var c2 = Board.CellCenter(left);
			
			var pos = (c1 + c2) / 2;
			// Converts the midpoint from board-frame space into Root space, where the clone was
			// added.
			var absPos = Board.Frame.CalcTransitionToSpaceOf(Root) * pos;

			anim.AsWidget.Position = absPos;
			if (foundMove.horizontal)
				anim.AsWidget.Rotation = topLeftMove ? 270 : 90;

			anim.RunAnimation("Show");
			// onSwap is declared first so the lambda can unsubscribe itself after the first swap
			// hides the tip.
			System.Action<Item, Item> onSwap = null;
			Board.OnSwap += onSwap = (item1, item2) => {
				anim.RunAnimation("Hide");
				anim.Find("ArrowAni").AnimationSpeed = 0;
				Board.OnSwap -= onSwap;
			};

			// At the arrow's Loop marker the clone is disposed and the swap handler detached, so a
			// tip left untouched doesn't keep its handler.
			anim.Find("ArrowAni").DefaultAnimation.Markers["Loop"].CustomAction = () => {
				anim.UnlinkAndDispose();
				if (onSwap != null)
					Board.OnSwap -= onSwap;
			};
		}


		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();

			yield return null;

			// The tutorial asset is loaded first; its finger widgets are unlinked inside the using
			// block, so they stay with this screen after the asset is disposed.
			yield return new NodeAssetLoader<Widget>(@"Shell/Tutorial.Assets", out var fingerTutorial).LoadAsyncTask();

			Root["Message"].AsTextWidget.OverflowMode = TextOverflowMode.Minify;

			using (fingerTutorial.Asset)
			{
				TexturePool.Instance.GetTexture("Atlases_Data/Bonuses.000");
				Root["Match3UIGroup/BtnOptions"].Clicked = () => new Options(false);

				fingerUpAni = fingerTutorial.Asset["FingerUp"];
				fingerDownAni = fingerTutorial.Asset["FingerDown"];
				
				fingerUpAni.Unlink();
				fingerDownAni.Unlink();
			}
		}

		protected override void AdjustInterfaceSize()
		{
			var uiGroup = Root["UILeftTopGroupRotation"];
			var goalsHelper = Root["GoalHelper"];

			// The previous fixup is added back before AdjustForNotch recomputes it and it is
			// subtracted again, so repeated calls don't stack offsets.
			uiGroup.Position += goalsHelperPosFixup;

			var helperAccent = goalsHelper["Accent"];
			var globalPosBeforeChange = helperAccent.GlobalPosition;

			AdjustForNotch(goalsHelper, ref goalsHelperSizeFixup, ref goalsHelperPosFixup, false);

			uiGroup.Position -= goalsHelperPosFixup;

			// Moves the accent back by however far the adjustment shifted it, keeping its global
			// position, then sizes it to the whole world.
			var offSet = helperAccent.GlobalPosition - globalPosBeforeChange;

			helperAccent.Position = helperAccent.Position - offSet;
			helperAccent.Size = The.World.Size;
		}

		protected override IEnumerator<object> ShowWinBar()
		{
			Root["BubbleTails"].Visible = false;
			Root["Message"].Visible = false;
			var starsAni = Root["PerfectMatch"] as Widget;
			// When PerfectMatch stops, the Outro runs; its ShowLoadingHere marker then calls
			// CallLevelComplete.
			starsAni.AnimationStopped += () =>
			{
				Root.RunAnimation("Outro");
				Toolbox.LogCustomPlacement("cruise_outro");
			};

			Root.DefaultAnimation.Markers["ShowLoadingHere"].CustomAction = () =>
				{
					CallLevelComplete(true, false, false, false);
				};

			if(TutorialScene.Instance != null)
			{
				TutorialScene.Instance.Close();
			}

			// Nothing to wait for here, because the Outro and level-complete steps are driven by
			// the handlers above.
			yield break;
		}

		protected override void FireBoardStartDataTrackingEventForCruiseShipIfNecessary()
		{
			DataTracking.FireEvent(
				"saga",
				"level",
				subject: "",
				action: "start",
				value: 1,
				statGroups: new DataTracking.StatGroup[]
				{
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(
						level: curInfoIndex + 1,
						iteration: curInfoIndex,
						levels: infos.Length,
						type: info.isOptional ? "grinding" : "objective",
						difficulty: info.difficulty,
						previousAttempts: previousAttempts
					),
					new DataTracking.UserStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.BalanceStats(city),
					new DataTracking.FlagStats(),
					new DataTracking.EventStats()
				}
			);
		}

		protected override void FireBoardCompleteDataTrackingEventForCruiseShip()
		{
			UpdateLevelPlaySummary();
			DataTracking.FireEvent(
				"saga",
				"level",
				subject: "complete",
				action: "end",
				value: 1,
				statGroups: new DataTracking.StatGroup[]
				{
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(
						level: curInfoIndex + 1,
						iteration: curInfoIndex + 1,
						levels: infos.Length,
						type: info.isOptional ? "grinding" : "objective",
						difficulty: info.difficulty,
						previousAttempts: previousAttempts
					),
					new DataTracking.UserStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.BalanceStats(city),
					new DataTracking.FlagStats(),
					new DataTracking.EventStats(),
					new DataTracking.SpendStats(GetUsedPowerUpStatistics(), 0, 0, 0, 0, 0, 0, 0),
					new DataTracking.ClosenessStat(GetLevelGoalDetails()),
					new DataTracking.BonusStats(LevelPlaySummary),
					new DataTracking.BoardStats(this)
				}
			);
		}

		#endregion GameScreen


		protected override bool HandleAndroidBackButton()
		{
			bool handled = base.HandleAndroidBackButton();

			// Returns true whatever the base returns, while the base handling still runs.
			return handled ? true : true;
		}

		private Widget ShowIntroRewardMessage(int completedLevel)
		{
			var rewardData = GetIntroRewardText(completedLevel);

			if (rewardData == null)
				return null;

			// Item2 names the message widget and its animation; Item1 names the voice line, which
			// is played at the same time.
			var message = Root[rewardData.Item2];
			message.AnimationSpeed = 1.5f;
			
			message.RunAnimation("Start");
			PlayVoice(rewardData.Item1);
			
			return message;
		}
		
		/// <summary>
		/// Shows the same reward message as the board transition and waits for its animation when
		/// one exists.
		/// </summary>
		protected override IEnumerator<object> LevelTransitionDelayTask()
		{
			Widget message = ShowIntroRewardMessage(curInfoIndex);

			if (message!=null)
			{
				yield return message;
			}
		}

		public int GetIntroLeftMovesCount(int completedLevel)
		{
			const int movesRemaining = 5;

			switch (completedLevel)
			{
				case 4:
				case 7:
				case 8:
				case 9:
					return movesRemaining;
			}

			return 0;
		}
		
		protected override IEnumerator<object> ChangeUIOpacityTask(float value, float time = 0.5f)
		{
			Widget ui = Root["Match3UIGroup"];

			// Eases from the board container's current opacity to value over time, applying each
			// step to the Match3 UI group.
			foreach (float progress in Task.SinMotion(time, boardContainer.Opacity, value))
			{
				ui.Opacity = progress;
				yield return 0;
			}
		}

		/// <summary>
		/// Board 3 gives Awesome, 4 and 7 WellDone, 5 and 6 Great, 8 Amazing, and any other returns
		/// null. The tuple holds the voice name first and the animation second.
		/// </summary>
		public Tuple<string, string> GetIntroRewardText(int completedLevel)
		{
			string animationName;
			string voiceOverName;

			switch (completedLevel)
			{
				case 3:
				{
					animationName = "Awesome";
					voiceOverName = "Awesome";
					break;
				}
				case 4:
				{
					animationName = "WellDone";
					voiceOverName = "WellDone";
					break;
				}
				case 5:
				case 6:
				{
					animationName = "Great";
					voiceOverName = "Great";
					break;
				}
				case 7:
				{
					animationName = "WellDone";
					voiceOverName = "WellDone";
					break;
				}
				case 8:
				{
					animationName = "Amazing";
					voiceOverName = "Amazing";
					break;
				}
				default:
					return null;
			}
			
			return new Tuple<string, string>(voiceOverName, animationName);
		}

		protected override Widget GetLeftTopGroup()
		{
			return Root["UILeftTopGroupRotation"];
		}

		/// <summary>
		/// Returns the same widget as GetLeftTopGroup.
		/// </summary>
		protected override Widget GetGameScreenRoot()
		{
			return Root["UILeftTopGroupRotation"];
		}

	}
}
