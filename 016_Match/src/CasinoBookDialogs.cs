/*
 * Shows a flippable casino book dialog whose spreads pair a left and a right page, one intro
 * spread followed by one spread per casino. CasinoBookDialog creates a CasinoBookManager, which
 * clones each page from template widgets, parks every page in the left or right holder, and flips
 * between spreads. A flip screenshots pages into a shared flip group and plays its animation.
 * Drags and corner buttons drive navigation. Any page can set DragLocked, which stops flips and
 * stops the dialog from closing. The intro page asks for a player name, and the casino page shows
 * statistics and three tiered missions whose progress and star counts live in The.Progress and
 * The.ApplicationData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs;
using Match.ScreensAndDialogs.Map;
using Match.Tutorial;

namespace Match
{
	/// <summary>
	/// Intro right page with the player name; when no name is known it locks the book and runs a
	/// tutorial, then an editor, until Enter stores the name and calls onEnterName (the manager
	/// passes a move to the next spread).
	/// </summary>
	public class CasinoBookRightPageFirstPage : CasinoBookPage
	{
		private Editor editor;
		private TutorialDialog tutorialDialog;
		private Widget bookRoot;
		private Action onEnterName;

		public CasinoBookRightPageFirstPage(Widget root, Widget bookRoot, Action onEnterName)
			: base(root, false)
		{
			this.onEnterName = onEnterName;
			this.bookRoot = bookRoot;
			// The social profile name wins, then a saved name, otherwise the field stays empty.
			var userName = "";
			if(The.SocialManager.IsConnected) {
				userName = The.SocialDatabase.Me.Name;
			}
			else if(!The.Progress.LVCasinoBookUserName.IsNullOrWhiteSpace()) {
				userName = The.Progress.LVCasinoBookUserName;
			}
			Root["UserName"].Text = userName;
		}

		public override void Activate()
		{
			base.Activate();
			// The onscreen keyboard is allowed only while this page is active; Deactivate turns it
			// off again.
			GameView.AllowOnscreenKeyboard = true;
		}

		public override void OnSpreaded()
		{
			base.OnSpreaded();
			var widget = Root["UserName"];
			// The prompt runs only when neither name source exists; DragLocked = true makes the
			// manager and the dialog refuse flips and closing until Enter is pressed.
			if(!The.SocialManager.IsConnected && The.Progress.LVCasinoBookUserName.IsNullOrWhiteSpace()) {
				DragLocked = true;
				widget.Input.CaptureAll();
				var tutorialData = new TutorialData();
				tutorialData.Text = "Enter your Las Vegas Name!";
				tutorialData.Highlight = Match.Tutorial.Highlight.Arrow;
				// The arrow position is given as a function, so it is computed from the live
				// widget and not fixed here.
				tutorialData.HighlightPositionFunc = (() => Root["UserName"].CalcPositionInSpaceOf(The.World));
				tutorialDialog = new TutorialDialog(tutorialData, Layer.DialogTutorial, true);
				tutorialDialog.Root.Input.CaptureAll();
				Root.Tasks.Add(AfterNameTutorialTask(tutorialDialog));
			}
		}

		public override void Deactivate ()
		{
			base.Deactivate ();
			GameView.AllowOnscreenKeyboard = false;
		}

		/// <summary>
		/// The editor is created and focused only after the tutorial dialog has disappeared; the
		/// Enter watcher and the keyboard lift then run as separate tasks on Root.
		/// </summary>
		IEnumerator<object> AfterNameTutorialTask(Dialog dialog)
		{
			yield return dialog.WaitForDisappear();
			editor = EditorHelper.Create(Root["UserName"] as SimpleText);
			editor.FocusableWidget.SetFocus();
			Root.Tasks.Add(OnEnterUsernameTask);
			Root.Tasks.Add(LiftDialogAboveOnscreenKeyboardTask);
		}

		/// <summary>
		/// The first loop keeps forcing focus back onto the editor until Enter. DragLocked is
		/// cleared before onEnterName runs because that callback calls GoTo, which returns early
		/// while the book is locked. After that, the second loop revokes focus on every frame.
		/// </summary>
		IEnumerator<object> OnEnterUsernameTask()
		{
			var userNameWidget = Root["UserName"];
			while (true) {
				if (!editor.FocusableWidget.IsFocused()) {
					editor.FocusableWidget.SetFocus();
				}
				if (userNameWidget.Input.WasKeyPressed(Key.Enter)) {
					DragLocked = false;
					The.Progress.LVCasinoBookUserName = editor.Text.Text;
					editor.FocusableWidget.RevokeFocus();
					userNameWidget.Input.ReleaseAll();
					onEnterName();
					break;
				}
				yield return null;
			}
			while(true) {
				editor.FocusableWidget.RevokeFocus();
				yield return null;
			}
		}
			
		/// <summary>
		/// initialY is captured once when the task starts, and Y is reset to it before each lift,
		/// so lifts never add up from frame to frame; with no focused widget the book returns to
		/// initialY.
		/// </summary>
		protected IEnumerator<object> LiftDialogAboveOnscreenKeyboardTask()
		{
			float initialY = bookRoot.Y;
			while(true) {
				if (Widget.Focused != null) {
					bookRoot.Y = initialY;
					float liftAmount = CalcOnscreenKeyboardLiftAmount();
					bookRoot.Y -= liftAmount;
				} else {
					bookRoot.Y = initialY;
				}
				yield return null;
			}
		}

		/// <summary>
		/// The lift moves the widget's bottom edge plus a 10 px gap above the keyboard top, and is
		/// never negative. Example: client height 1000, keyboard 400, widget bottom 650 gives 650 +
		/// 10 - 600 = 60; a bottom of 500 gives 0.
		/// </summary>
		protected float CalcOnscreenKeyboardLiftAmount()
		{
			var clientHeight = CommonWindow.Current.ClientSize.Height;
			var keyboardHeight = Application.SoftKeyboard.Height;
			var activeWidget = GetActiveWidget() as Widget;
			var activeWidgetPosInWindow = activeWidget.CalcAABBInWindowSpace ().Bottom;
			var gap = 10;
			var liftAmount = Math.Max(0, activeWidgetPosInWindow + gap - (clientHeight - keyboardHeight));
			return liftAmount;
		}

		/// <summary>
		/// Overridable source of the widget that is kept above the keyboard; the lift task calls
		/// this only when Widget.Focused is non-null.
		/// </summary>
		protected virtual Widget GetActiveWidget() {
			return Widget.Focused;
		}
	}

	/// <summary>
	/// Left pages pass true to the base constructor, and right pages pass false.
	/// </summary>
	public class CasinoBookLeftPageFirstPage : CasinoBookPage
	{
		public CasinoBookLeftPageFirstPage(Widget root)
			: base(root, true)
		{
		}

	}

	public class CasinoBookRightPageBlankPage : CasinoBookPage
	{
		public CasinoBookRightPageBlankPage(Widget root)
			: base(root, false)
		{
		}
			
	}

	public class CasinoBookRightPageUnderConstruction : CasinoBookPage
	{
		/// <summary>
		/// kbIdx indexes both CasinoNames and DaysTillKBReady; the manager uses this page for each
		/// casino whose build state is not Available.
		/// </summary>
		public CasinoBookRightPageUnderConstruction(Widget root, int kbIdx)
			: base(root, false)
		{
			Root["textUnderConstruction"].Text = 
				"{0} is under construction! Check back again in {1} days!".Localize(
					ScreensAndDialogs.Map.LasVegas.CasinoNames[kbIdx].Localize(),
					CityConfigs.GetLVConfig().DaysTillKBReady[kbIdx].Localize());
		}

	}

	public class CasinoBookLeftPageCasino : CasinoBookPage
	{
		/// <summary>
		/// Animation names are built from the two-digit index, so kb 3 gives "Casino03", or
		/// "Casino03Locked" when locked. Only casino 0, when unlocked, gets a working Play button
		/// and an event timer.
		/// </summary>
		public CasinoBookLeftPageCasino(int kb, Widget root, Action<int> onPagePlay)
			: base(root, true)
		{
			bool locked = CityConfigs.GetLVConfig().KBBuildStates[kb] != LasVegasKBBuildState.Available;
			var casinoAnim = "Casino" + kb.ToString("D2");
			casinoAnim = locked ? casinoAnim + "Locked" : casinoAnim;
			Root["Casino"].RunAnimation(casinoAnim);
			Root["CasinoDescription"].RunAnimation(casinoAnim);
			Root["Name"].Text = ScreensAndDialogs.Map.LasVegas.CasinoNames[kb];
			Root["BtnPlayGroup"].RunAnimation(locked ? "Locked" : "Unlocked");
			Root["NameGroup"].RunAnimation(locked ? "Locked" : "Unlocked");
			if (!locked && kb == 0) {
				Root["BtnPlay"].Clicked = () => onPagePlay(kb);
				if(LVKB00.Model.GetSecondsLeft() > 0) {
					Root["NameGroup"].RunAnimation("EventTime");
					var textTimer = Root["NameGroup/Timer"];
					// The timer text is refreshed on every update from the remaining seconds, and
					// Update(0) fills it in at once rather than waiting a frame.
					textTimer.Updating += dt => {
						textTimer.Text = "{0}".Localize(Toolbox.GetFormattedTime(TimeSpan.FromSeconds(LVKB00.Model.GetSecondsLeft()), true));
					};
					textTimer.Update(0);
				}
			}
		}
	}

	/// <summary>
	/// Casino right page with statistics and three missions. Each mission holds a star count from 0
	/// to 3 in Progress and the progress toward its current tier in ApplicationData. totals[i][s]
	/// is the target for tier s. The constructor draws the stored progress, and OnSpreaded animates
	/// it up to the live count.
	/// </summary>
	public class CasinoBookRightPageCasino01 : CasinoBookPage
	{
		const int MissionCount = 3;
		string[] missionTexts = new string[] {
			"Won {0} of {1} challenges.",
			"Earned {0} of {1} prize coins.",
			"Completed {0} of {1} casino events."
		};
		List<Button> missionButtons = new List<Button>();
		List<Widget> descTexts = new List<Widget>();


		public CasinoBookRightPageCasino01(Widget root)
			: base(root, false)
		{
			Root["CasinoEventsValue"].Text = The.Progress.LVKB00Data.JackpotClaimedTimesCount.Localize();
			Root["MaxJackPotValue"].Text = The.Progress.LVKB00Data.MaxJackpotValue.Localize();
			Root["MaxPrizeValue"].Text = The.Progress.LVKB00Data.MaxPrizeValue.Localize();
			var winCount = (float)The.Progress.LVKB00Data.WinCount;
			var failCount = (float)The.Progress.LVKB00Data.FailCount;
			// With no games played the win-rate group is hidden, which also avoids dividing by
			// zero. Example: 3 wins and 1 fail give 3/4*100 = 75, shown truncated as "75%".
			if (winCount + failCount < 1e-06f) { 
				Root["WinRateGroup"].Visible = false;
			} else {
				Root["WinRateGroup"].Visible = true;
				var winRate = winCount / (winCount + failCount) * 100;
				Root["WinRateValue"].Text = winRate.Truncate() + "%";
			}


			var totals = CityConfigs.GetLVConfig().CasinoBookMissionsTotals(0);
			for (int i = 0; i < MissionCount; ++i) {
				missionButtons.Add(Root["Mission" + (i+1).ToString("D2")] as Button);
				var m = missionButtons[i];

				descTexts.Add(m["Description"]);
				var description = descTexts[i];

				int starCount = (int)The.Progress.LVKB00Data.MissionStarCounts[i];
				var actualCount = (int)The.ApplicationData.LVKB00Data.MissionsProgress[i];
				int total = 0;



				// With all stars collected, the last tier's total is shown; otherwise the next
				// tier's is. Example: starCount 1 shows box "Box02" and total totals[i][1].
				if (starCount == MissionCount) {
					total = totals[i][starCount - 1];
					m.RunAnimation("TotalCompleted");
				} else {
					m["BoxGroup"].RunAnimation("Box" + (starCount + 1).ToString("D2"));
					total = totals[i][starCount];
					SetMissionProgress(m, (float)actualCount / total);
					if(actualCount == total) {
						m.RunAnimation("Claim");
					}
				}

				if (starCount > 0) {
					m["Stars"].RunAnimation("Got" + starCount);
				}

				description.Text = missionTexts[i].Localize(actualCount, total);
			}
		}

		public override void OnSpreaded()
		{
			base.OnSpreaded();
			for (int i = 0; i < MissionCount; ++i) {
				Root.Tasks.Add(OnSpreadedTask(i));
			}
		}

		/// <summary>
		/// Reads the Size key set on the frame of the parent's marker; First throws if no Size key
		/// sits on that frame.
		/// </summary>
		Vector2 SizeAtMarker(Widget w, string markerName)
		{
			int frame = w.Parent.Markers[markerName].Frame;
			return (Vector2)w.Animators["Size"].Keys.First(k => k.Frame == frame).Value;
		}

		/// <summary>
		/// Animates the fill width and the shown count from count to actualCount over 0.5 s, moving
		/// a fixed 0.016 s per step, which takes 32 steps (0.016*32 = 0.512).
		/// </summary>
		IEnumerator<object> AnimateMissionProgress(Widget m, int count, int actualCount, int total, int missionIdx, Widget text)
		{
			float t = 0;
			float animTime = .5f;
			float time = 0;
			var st0 = SizeAtMarker(m["Fill"], "Progress");
			var st1 = SizeAtMarker(m["Fill"], "Full");
			var sz0 = Vector2.Lerp((float)count / total, st0, st1);
			var sz1 = Vector2.Lerp((float)(actualCount) / total, st0, st1);
			while (time < animTime) {
				m["Fill"].Size = Mathf.Lerp(t, sz0, sz1);
				time += 0.016f;
				t = Mathf.Clamp(time / animTime, 0, 1);
				text.Text = missionTexts[missionIdx].Localize(Mathf.Lerp(t, (float)count, (float)actualCount).Truncate(), total);
				yield return 0.016f;
			}
		}

		void SetMissionProgress(Widget m, float t)
		{
			var st0 = SizeAtMarker(m["Fill"], "Progress");
			var st1 = SizeAtMarker(m["Fill"], "Full");
			m["Fill"].Size = Mathf.Lerp(t, st0, st1);

		}

		/// <summary>
		/// Turns the lifetime counter into progress within the current tier by subtracting the
		/// targets of tiers already claimed, then clamps it to the tier total. Example: totals
		/// {5,10,20}, WinCount 12 and one star give 12-5 = 7 of 10; WinCount 20 gives 15, clamped
		/// to 10, which arms Claim.
		/// </summary>
		IEnumerator<object> OnSpreadedTask(int missionIdx)
		{
			int i = missionIdx;
			var cfg = CityConfigs.GetLVConfig();
			var totals = cfg.CasinoBookMissionsTotals(0);
			var m = missionButtons[i];
			var description = descTexts[i];

			int starCount = (int)The.Progress.LVKB00Data.MissionStarCounts[i];
			if (starCount == MissionCount) {
				yield break;
			}
			int prevCount = (int)The.ApplicationData.LVKB00Data.MissionsProgress[i];

			int actualCount = GetActualCountForMission(missionIdx);
			for (int mil = 1; mil <= starCount; ++mil) {
				actualCount -= totals[i][mil - 1];
			}
			
			int total = starCount == MissionCount ? totals[i][MissionCount - 1] : totals[i][starCount];
			actualCount = Mathf.Clamp(actualCount, 0, total);
			// The animation starts from the stored progress, and the new value is saved only
			// afterwards, so the next time the page spreads it animates from this point.
			yield return AnimateMissionProgress(m, prevCount, actualCount, total, i, description);
			The.ApplicationData.LVKB00Data.MissionsProgress[i] = actualCount;

			// The claim click works once, because Clicked is cleared. Rewards use the starCount
			// captured when the task started. The star count is increased at the click, before the
			// reward dialog closes, and tier progress resets to 0 unless that was the final star.
			// The box size comes from the count before the increment: 0 gives "Small" and 2 gives
			// "Large".
			if(actualCount == total && starCount != MissionCount) {
				m.RunAnimation("Claim");
				m.Clicked = () => {
					var rewards = cfg.CasinoBookMissionSettings(missionIdx, starCount);
						var chestBonuses = GenerateRewards(rewards);
						var rewardBox = new RandomReward(chestBonuses, RewardDialog.BoxType.Large, null, 
							() => {
								// After the reward dialog finishes, the completion animation plays
								// and the rewards are applied.
								Root.Tasks.Add(AnimateCompleteMissionTask(i));
								Toolbox.Apply(chestBonuses);
							}, true);
						rewardBox.Root["BoxGroup"].Visible = true;
						rewardBox.Root["ChestGroup"].Visible = false;
						var sizeString = new [] { "Small", "Medium", "Large", "Super" }[The.Progress.LVKB00Data.MissionStarCounts[i]];
						rewardBox.Root["BoxGroup"].RunAnimation(sizeString);
						m.Clicked = null;
						The.Progress.LVKB00Data.MissionStarCounts[i]++;
						if(The.Progress.LVKB00Data.MissionStarCounts[i] != MissionCount) {
							The.ApplicationData.LVKB00Data.MissionsProgress[i] = 0;
						}
					};
			}
		}

		/// <summary>
		/// Maps each mission to the lifetime counter it measures; any index other than 0, 1 or 2
		/// throws.
		/// </summary>
		static int GetActualCountForMission(int missionIdx)
		{
			switch (missionIdx) {
			case 0:
				return (int)The.Progress.LVKB00Data.WinCount;
			case 1: 
				return (int)The.Progress.LVKB00Data.TotalPrizeCoins;
			case 2: 
				return (int)The.Progress.LVKB00Data.JackpotClaimedTimesCount;
			default:
				throw new ArgumentException();
			}
		}

		/// <summary>
		/// Reads the star count after the click has raised it, so a value of 3 plays the final-star
		/// animations. It then runs OnSpreadedTask again, which animates the next tier from 0 and
		/// can arm Claim straight away if leftover progress already meets it.
		/// </summary>
		IEnumerator<object> AnimateCompleteMissionTask(int missionIdx)
		{
			int i = missionIdx;
			var m = missionButtons[i];
			int starCount = (int)The.Progress.LVKB00Data.MissionStarCounts[i];
			if (starCount == MissionCount) {
				m.RunAnimation("TotalComplete");
				yield return Task.WaitForAnimation(m.DefaultAnimation);
				m.RunAnimation("AddFinalStarHere");
				m["Stars"].RunAnimation("Get" + starCount);
				yield return Task.WaitForAnimation(m.DefaultAnimation);
			} else {
				m.RunAnimation("Complete");
				yield return Task.WaitForAnimation(m.DefaultAnimation);
				m.RunAnimation("AddStarChangeBox");
				m["Stars"].RunAnimation("Get" + starCount);
				m["BoxGroup"].RunAnimation("Box" + (starCount + 1).ToString("D2"));
				yield return Task.WaitForAnimation(m.DefaultAnimation);
			}
			yield return OnSpreadedTask(i);
		}

		/// <summary>
		/// Counts tier targets reached cumulatively, minus stars already claimed, for each mission.
		/// Example: totals {5,10,20} and count 16 give 11 and 1, both ≥ 0 (2 tiers), then -19 (stop
		/// counting); with 1 star claimed, 1 reward is available.
		/// </summary>
		public static int CalcAvailableRewards()
		{
			int ret = 0;
			var cfg = CityConfigs.GetLVConfig();
			var totals = cfg.CasinoBookMissionsTotals(0);
			for (int i = 0; i < MissionCount; ++i) {
				var actualCount = GetActualCountForMission(i);
				for (int starCount = 0; starCount < MissionCount; ++starCount) {
					actualCount -= totals[i][starCount];
					if(actualCount >= 0) {
						++ret;
					}
				}
				ret -= The.Progress.LVKB00Data.MissionStarCounts[i];
			}
			return ret;
		}

		/// <summary>
		/// Vouchers become an entry only when positive. The coin share is
		/// GoldEquivalent*CoinPercentage truncated to an int, and the rest goes to the random pack.
		/// Example: 100 and 0.3 give 30 coins and 70 for the pack. The pack's out total is added to
		/// the coins, and the coin entry is put first only if it ends above 0.
		/// </summary>
		private static List<ChestBonus> GenerateRewards(LasVegasConfig.MissionRewardSettings rewards)
		{
			var ret = new List<ChestBonus>();
			if (rewards.Vouchers > 0) {
				ret.Add(new ChestBonus() { 
					Amount = rewards.Vouchers, 
					Type = ChestBonusType.Vouchers
				});
			}
			int coinAmount = (int)(rewards.GoldEquivalent * rewards.CoinPercentage);
			var chestBonus = new ChestBonus() { 
				Type = ChestBonusType.Coins, 
				Amount = coinAmount
			};
			int totalOtherChestBonuses;
			ret.AddRange(The.Config.GenerateRandomPack(
				rewards.GoldEquivalent - coinAmount,
				rewards.RewardTypes, out totalOtherChestBonuses, 3));
			
			chestBonus.Amount += totalOtherChestBonuses;
			if(chestBonus.Amount > 0) {
				ret.Insert(0, chestBonus);
			}
			return ret;
		}
	}

	/// <summary>
	/// onClose receives a casino index when Play is pressed and -1 on cancel or back; every close
	/// path is refused while the book is drag-locked, and the back button then reports it as
	/// unhandled.
	/// </summary>
	public class CasinoBookDialog : Dialog
	{
		private CasinoBookManager book;
		private Action<int> onClose;
		public CasinoBookDialog(Action<int> onClose) : base("Game/Levels/LasVegas/CasinoBook", null, Layer.Dialog, true)
		{
			book = new CasinoBookManager(Root, (kbIdx) => {
				CloseWithKB(kbIdx);
			});
			Root["BtnCancel"].Clicked = Close;
			Root.Tasks.Add(OpenTask());
			this.onClose = onClose;
		}


		IEnumerator<object> OpenTask()
		{
			Root.RunAnimation("Show");
			yield return Root;
			// The book opens at spread 0 only after the yield on Root following the "Show"
			// animation.
			yield return book.OpenTask(0);
		}

		public void CloseWithKB(int kbIdx)
		{
			if (book.DragLocked()) {
				return;
			}
			onClose.SafeInvoke(kbIdx);
			base.Close();
		}

		public override void Close()
		{
			if (book.DragLocked()) {
				return;
			}
			onClose.SafeInvoke(-1);
			base.Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			if (book.DragLocked()) {
				return false;
			}
			Close();
			return true;
		}
	}

	/// <summary>
	/// Holds the spreads and the current position, which stays -1 until OpenTask. It routes drags,
	/// corner buttons and flips, and moves pages between active and inactive.
	/// </summary>
	public class CasinoBookManager
	{

		public int SpreadCount {
			get { 
				return spreads.Count;
			}
		}
		private Widget root;
		private Widget flipGroup;
		private int position = -1;
		private List<CasinoBookSpread> spreads = new List<CasinoBookSpread>();

		Action<int> onPagePlay;
		public CasinoBookManager(Widget root, Action<int> onPagePlay)
		{
			this.onPagePlay = onPagePlay;
			this.root = root;
			this.flipGroup = root["PageSwitchGroup"];
			InitSpreads();
			// The sign passed in flips the measured drag, so a left-page drag toward the right
			// moves back one spread and a right-page drag toward the left moves forward.
			root.Tasks.Add(DragTask(root["LeftPageHolder"], 1/*Мы таскаем левую страницу*/, -1/*Значит переходим к предыдущему развороту*/));
			root.Tasks.Add(DragTask(root["RightPageHolder"], -1, +1));

			var btnConnerR = root.Find<Button>("BtnConerR");
			btnConnerR.Clicked = () => GoTo(position + 1, 2);
			btnConnerR.Draggable = true;
			var btnConerL = root.Find<Button>("BtnConerL");
			btnConerL.Clicked = () => GoTo(position - 1, 2);
			btnConerL.Draggable = true;
			
			// Corner groups start hidden; RefreshCorners later shows only those that have a spread
			// beyond them.
			root["BtnConerLGroup"].Visible = false;
			root["BtnConerRGroup"].Visible = false;
		}

		/// <summary>
		/// Spread 0 is the intro pair, followed by 18 casino spreads for indices 0 to 17, so there
		/// are 19 spreads in all. Available casinos get the statistics page, and the others get the
		/// under-construction page.
		/// </summary>
		void InitSpreads()
		{
			AddSpread(
				new CasinoBookLeftPageFirstPage(
					root["LeftPageTemplates/FirstPage"].DeepCloneFast<Widget>()
				),
				new CasinoBookRightPageFirstPage(
					root["RightPageTemplates/FirstPage"].DeepCloneFast<Widget>(), root,
					() => GoTo(position + 1, 2))
			);

			for(int i = 0; i < 18; i++) {
				CasinoBookPage rightPage;
				if (CityConfigs.GetLVConfig().KBBuildStates[i] != LasVegasKBBuildState.Available) {
					rightPage = new CasinoBookRightPageUnderConstruction(
						root["RightPageTemplates/UnderConstruction"].DeepCloneFast<Widget>(), i);
				} else {
					rightPage = new CasinoBookRightPageCasino01(
						root["RightPageCasino01"].DeepCloneFast<Widget>());	
				}

				var leftPage = new CasinoBookLeftPageCasino(i,
					root["LeftPageTemplates/LeftPage"].DeepCloneFast<Widget>(),
					onPagePlay);

				AddSpread(leftPage, rightPage);
			}
		}

		/// <summary>
		/// Cloned page roots are unlinked from their template parents and pushed into the shared
		/// left or right holder.
		/// </summary>
		void AddSpread(CasinoBookPage leftPage, CasinoBookPage rightPage)
		{
			spreads.Add(
				new CasinoBookSpread(leftPage, rightPage)
			);
			leftPage.Root.Unlink();
			leftPage.Root.PushToNode(root["LeftPageHolder"]);
			rightPage.Root.Unlink();
			rightPage.Root.PushToNode(root["RightPageHolder"]);
		}

		/// <summary>
		/// Locked when either page of the current spread is locked; before OpenTask sets a
		/// position, nothing is locked.
		/// </summary>
		public bool DragLocked()
		{
			if(position != -1) {
				var spread = spreads[position];
				return spread.LeftPage.DragLocked || spread.RightPage.DragLocked;
			}
			return false;
		}

		public void GoTo(int newPosition, float speed = 2) 
		{
			if(DragLocked()) {
				return;
			}
			root.Tasks.Add(GoToTask(newPosition, speed));
		}

		/// <summary>
		/// While the cover plays "Open", a disposable clone of the first left page is centred on
		/// the cover back, so the cover shows the page. After the animation, both pages get
		/// OnSpreaded, the corners are refreshed and released, and the clone is disposed.
		/// </summary>
		public IEnumerator<object> OpenTask(int startPos)
		{
			position = startPos;
			CornersPress();
			ActivateSpread(spreads[position]);
			var b = root["Book"];
			var leftPageClone = spreads[position].LeftPage.Root.DeepCloneFast<Widget>();
			var coverBack = b["CoverBack"];
			coverBack.Nodes.Add(leftPageClone);
			coverBack.Size = leftPageClone.Size;
			leftPageClone.Visible = true;
			leftPageClone.Position = Vector2.Zero;
			leftPageClone.CenterOnParent();
			b.RunAnimation("Open");
			yield return b;
			spreads[position].LeftPage.OnSpreaded();
			spreads[position].RightPage.OnSpreaded();
			RefreshCorners();
			CornersRelease();
			leftPageClone.UnlinkAndDispose();
		}

		/// <summary>
		/// Switches spreads at once without animation; it does nothing when already there or when
		/// locked.
		/// </summary>
		public void GoToQuick(int newPosition)
		{
			if(position == newPosition || DragLocked()) {
				return;
			}
			if(position != -1) {
				DeactivateSpread(spreads[position]);
			}
			ActivateSpread(spreads[newPosition]);
			position = newPosition;
			RefreshCorners();
		}

		/// <summary>
		/// Flips at a constant speed using steps 1 in the steps overload, with the corners pressed
		/// for the whole move.
		/// </summary>
		public IEnumerator<object> GoToTask(int newPosition, float speed = 1)
		{
			CornersPress();
			yield return GoToTask(newPosition, 1/*Обычный переход*/, (amount) => speed);
			RefreshCorners();
			CornersRelease();
		}

		void CornersPress()
		{
			root["ConerLGroup"].RunAnimation("Press");
			root["ConerRGroup"].RunAnimation("Press");
		}

		void CornersRelease()
		{
			root["ConerLGroup"].RunAnimation("Release");
			root["ConerRGroup"].RunAnimation("Release");
		}

		void RefreshCorners()
		{
			var isAtStart = position == 0;
			var isAtEnd = (position == SpreadCount - 1);
			root["BtnConerLGroup"].Visible = !isAtStart;
			root["BtnConerRGroup"].Visible = !isAtEnd;
		}

		/// Special task for a swipe: if we at 3thd position and swipe to 6th then steps = 3
		public IEnumerator<object> GoToTask(int newPosition, int steps, Func<float, float> speedFunc)
		{
			// direction is the signed spread distance. Each of the steps flips moves by the
			// truncated delta, and a final flip covers the remainder. Example: from 2 to 9 with 3
			// steps, delta is 7/3 and stepRough 2, so the flips go to 4, 6 and 8, then to 9.
			// speedFunc receives 0, 1/3 and 2/3, then 1 for the last flip.
			if (position == newPosition) {
				yield break;
			}
			using(new LockingFrame(root)) {
				int direction = newPosition - position;

				if (steps > 0) {
					steps = Math.Min(Math.Abs(direction), steps);
				} else {
					steps = direction;
				}
				float delta = (float)direction / steps;
				int stepRough = (int)delta;
				float progressDelta = Mathf.Abs(delta / direction);
				var progress = 0.0f;
				for(int i = 0; i < steps; i++) {
					yield return FlipTask((position + stepRough), speedFunc(progress));
					progress += progressDelta;
				}
				if (position != newPosition) {
					yield return FlipTask(newPosition, speedFunc(progress));
				}
			}
		}

		/// <summary>
		/// position is updated only after the animation, because the forward and backward tasks
		/// read the current spread through it.
		/// </summary>
		IEnumerator<object> FlipTask(int newPosition, float speed)
		{
			if (newPosition > position) {
				yield return FlipForwardTask(newPosition, speed);
			} else {
				yield return FlipBackwardTask(newPosition, speed);
			}
			position = newPosition;
		}

		/// <summary>
		/// The new left page and the current right page are captured as screenshots onto the flip
		/// placeholders. The right pages swap before the animation and the left pages after it, so
		/// the page underneath is already live when it is revealed.
		/// </summary>
		IEnumerator<object> FlipForwardTask(int newSpreadIdx, float speed)
		{
			var curSpread = spreads[position];
			var curLeftPage = curSpread.LeftPage;
			var curRightPage = curSpread.RightPage;
			var newSpread = spreads[newSpreadIdx];
			var newLeftPage = newSpread.LeftPage;
			var newRightPage = newSpread.RightPage;
			SetPageScreenShot(newLeftPage, flipGroup["LeftPageSwitch"]);
			SetPageScreenShot(curRightPage, flipGroup["RightPageSwitch"]);
			curRightPage.Deactivate();
			newRightPage.Activate();
			flipGroup.Visible = true;
			flipGroup.AnimationSpeed = speed;
			flipGroup.RunAnimation("PageNext");
			yield return flipGroup;
			flipGroup.Visible = false;
			curLeftPage.Deactivate();
			newLeftPage.Activate();
			newLeftPage.OnSpreaded();
			newRightPage.OnSpreaded();
		}

		/// <summary>
		/// Mirrors the forward flip: the left pages swap before the animation and the right pages
		/// after it.
		/// </summary>
		IEnumerator<object> FlipBackwardTask(int newSpreadIdx, float speed)
		{
			var curSpread = spreads[position];
			var curLeftPage = curSpread.LeftPage;
			var curRightPage = curSpread.RightPage;
			var newSpread = spreads[newSpreadIdx];
			var newLeftPage = newSpread.LeftPage;
			var newRightPage = newSpread.RightPage;

			SetPageScreenShot(curLeftPage, flipGroup["LeftPageSwitch"]);
			SetPageScreenShot(newRightPage, flipGroup["RightPageSwitch"]);
			curLeftPage.Deactivate();
			newLeftPage.Activate();
			flipGroup.Visible = true;
			flipGroup.AnimationSpeed = speed;
			flipGroup.RunAnimation("PagePrevious");
			yield return flipGroup;
			flipGroup.Visible = false;
			curRightPage.Deactivate();
			newRightPage.Activate();
			newLeftPage.OnSpreaded();
			newRightPage.OnSpreaded();
		}

		void SetPageScreenShot(CasinoBookPage page, Widget placeholder)
		{
			var placeholderShot = placeholder["PageScreenShot"] as Image;
			var screenShot = page.GetScreenShot();
			placeholderShot.Texture = screenShot;
		}

		void DeactivateSpread(CasinoBookSpread spread)
		{
			spread.LeftPage.Deactivate();
			spread.RightPage.Deactivate();
		}

		void ActivateSpread(CasinoBookSpread spread)
		{
			spread.LeftPage.Activate();
			spread.RightPage.Activate();
		}

		/// <summary>
		/// A press is recorded only when it hits this holder. On release, the drag is cut to the
		/// vertical axis in portrait or the horizontal axis in landscape and multiplied by
		/// direction, and more than 20 px moves one spread if that stays in range. Example: in
		/// landscape, dragging the right page 50 px left gives -50 * -1 = 50, so the book goes to
		/// the next spread.
		/// </summary>
		IEnumerator<object> DragTask(Widget widget, int direction, int spreadDelta)
		{
			var input = widget.Input;
			Vector2? basePos = null;
			while (true) {
				if (basePos == null && input.WasMousePressed() && widget.HitTest(input.MousePosition)) {
					basePos = input.MousePosition;
				}
				if (basePos != null && input.WasMouseReleased()) {
					var delta = input.MousePosition - basePos.Value;
					delta *= The.Application.IsPortraitOrientation ? new Vector2(0, direction) : new Vector2(direction, 0);
					if (delta.X + delta.Y > 20) {
						var newPos = position + spreadDelta;
						if (newPos >= 0 && newPos < SpreadCount) {
							GoTo(newPos);
						}
					}
					basePos = null;
				}
				yield return null;
			}
		}
	}

	/// <summary>
	/// A fixed pair of the pages shown together, used by the manager for activation and flips.
	/// </summary>
	public class CasinoBookSpread
	{
		public readonly CasinoBookPage LeftPage;
		public readonly CasinoBookPage RightPage;

		public CasinoBookSpread(CasinoBookPage leftPage, CasinoBookPage rightPage)
		{
			LeftPage = leftPage;
			RightPage = rightPage;
		}

	}
}
