/*
 * Shows the team tournament leaderboard dialog with two tabs, one ranking teams by summed score
 * and one ranking the members of the local player's team. The constructor wires the buttons and
 * tabs, then schedules a task that fills both boards, either on the first task update or after an
 * optional loading callback reports completion. Each frame the dialog refreshes the countdown.
 * Once the boards exist, it also bounces reward icons and reacts to tournament state changes by
 * closing or switching to the claim layout. Closing also dismisses any open reward popup and
 * notifies the event and the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tournament;

namespace Match.ScreensAndDialogs
{
	public class TeamTournamentDialog : Dialog
	{
		private Button claimButton;
		private Button okButton;
		private Button cancelButton;
		private Widget timeTextWidget;
		private Widget timeBarWidget;
		/// <summary>
		/// Last reward popup opened from a slot, kept so Close can dismiss it.
		/// </summary>
		private AsyncDialog rewardInfoDialog;
		private readonly IMapInternals mapInternals;
		private readonly TournamentProgress tournamentProgress;
		/// <summary>
		/// Set at the end of InitializeLeaderboards; it blocks a second fill and keeps Update idle
		/// until the boards and myTeamRank exist.
		/// </summary>
		private bool leaderboardsInitialized;
		private int myTeamRank;
		/// <summary>
		/// Starts as Invalid so that the first initialized Update runs the state switch once for
		/// the current state.
		/// </summary>
		private State savedState = State.Invalid;
		/// <summary>
		/// Text of the time widget as loaded from the scene, reused as the localization template on
		/// every timer tick because the widget's own text is overwritten.
		/// </summary>
		private string timerTextTemplate;

		public TeamTournament @event => The.EventManager.TeamTournament;

		private Dictionary<PageType, Leaderboard> leaderboards;
		private Dictionary<PageType, Widget> bookmarks;

		public TeamTournamentDialog(
			TournamentProgress tournamentProgress,
			IMapInternals mapInternals,
			Func<bool> isDoneLoadingFunc = null,
			Func<bool> isFailedToUpdateScoresFunc = null,
			string scenePath = "Shell/Events/TeamTournament/TeamTournamentDialog") : base(
				scenePath: scenePath,
				animation: "Show",
				layer: Layer.Dialog,
				purchaseLocation: DataTracking.PurchaseLocation.None
			)
		{
			this.tournamentProgress = tournamentProgress;
			this.mapInternals = mapInternals;

			Root["TitleGroup/Title"].Text = GetTitleText();
			timeBarWidget = Root["TimeBar"];
			timeBarWidget.Visible = false;
			timeTextWidget = timeBarWidget["TimeLeftToGet"];

			cancelButton = Root.TryFind<Button>("BtnCancel");
			cancelButton.Clicked = Close;

			okButton = Root.TryFind<Button>("BtnOk");
			okButton.Clicked = Close;

			claimButton = Root.TryFind<Button>("BtnClaim");
			claimButton.Clicked = Close;

			leaderboards = new Dictionary<PageType, Leaderboard>
			{
				{ PageType.TeamLeaderboard, new TeamLeaderboard(Root["TeamLeaderboardPage"] as Frame, this) },
				{ PageType.PlayerLeaderboard, new Leaderboard(Root["PlayerLeaderboardPage"] as Frame, this) }
			};

			// One bookmark per PageType; the scene needs a widget named after each value followed
			// by "Bookmark".
			var typesCount = Toolbox.CountEnum<PageType>();
			bookmarks = new Dictionary<PageType, Widget>(typesCount);
			foreach (var pageType in Toolbox.GetEnumValues<PageType>())
			{
				var bookmark = Root[$"{pageType}Bookmark"];
				bookmark.Clicked += () => SwitchTab(pageType);
				bookmarks.Add(pageType, bookmark);
			}
			// The team page is the one shown first, so its bookmark starts disabled, like a
			// selected tab.
			bookmarks[PageType.TeamLeaderboard].Enabled = false;
			bookmarks[PageType.TeamLeaderboard].RunAnimation("Release");

			// With a loading callback the boards are filled after loading finishes; without one
			// they are filled on the first task update.
			IEnumerator<object> animationTask;
			if (isDoneLoadingFunc != null) {
				animationTask = WaitForLoadingAndInitialize(isDoneLoadingFunc, isFailedToUpdateScoresFunc);
			} else {
				animationTask = InitializeLeaderboardsOnNextUpdate();
			}
			Root.Tasks.Add(animationTask);

			Root["MedalGroup"]["IcoInfoGroup"].Clicked = ShowDiagram;

			// Marks the leaderboard as seen and saves only the first time, so later openings do
			// not save again.
			if (!tournamentProgress.TournamentData.WasLeaderboardShown)
			{
				tournamentProgress.TournamentData.WasLeaderboardShown = true;
				The.ApplicationData.Save();
			}

			timerTextTemplate = timeTextWidget.Text;
			// Registered after timerTextTemplate is captured, because UpdateTimer overwrites the
			// widget text.
			Root.Updated += UpdateTimer;
			Root.Updated += Update;
		}

		private void SwitchTab(PageType type)
		{
			// Plays the tab animation, recenters the chosen board on the local entry, disables the
			// chosen bookmark and enables every other one.
			Root["Win"].RunAnimation(type.ToString(), "Tab");
			leaderboards[type].ScrollToMySlot();
			bookmarks[type].Enabled = false;
			foreach (var bookmark in bookmarks.Where((b) => b.Key != type))
			{
				bookmark.Value.Enabled = true;
			}
		}

		private string GetTitleText()
		{
			switch (tournamentProgress.State)
			{
				case State.LastChance:
				case State.GracePeriod:
				case State.Ended:
					return "[27885]Tournament has ended";
				default:
					return "[27892]Team Tournament";
			}
		}

		private IEnumerator<object> WaitForLoadingAndInitialize(Func<bool> isDoneLoadingFunc, Func<bool> isFailedToUpdateScoresFunc)
		{
			var loadingWidget = Root["Loading"];
			loadingWidget.RunAnimation("Show");
			// Waits until loading reports done and the Show animation has ended, so Hide never
			// cuts into Show.
			yield return Task.WaitWhile(() => !isDoneLoadingFunc() || loadingWidget.DefaultAnimation.IsRunning);
			loadingWidget.RunAnimation("Hide");
			yield return Task.WaitWhile(() => loadingWidget.DefaultAnimation.IsRunning);
			// A failed score update only produces a message in the QA environment; the boards are
			// filled either way.
			if (isFailedToUpdateScoresFunc() && Toolbox.QAEnvironment()) {
				new AlertDialog("(QA Only message): error updating scores please see log", Layer.Alert);
			}
			InitializeLeaderboards();
		}

		private IEnumerator<object> InitializeLeaderboardsOnNextUpdate()
		{
			// Yielding once moves the fill out of the constructor to the first run of the root's
			// tasks.
			yield return null;
			InitializeLeaderboards();
		}

		private void InitializeLeaderboards()
		{
			if (leaderboardsInitialized) {
				return;
			}
			var league = tournamentProgress.LocalPlayer.League;
			myTeamRank = tournamentProgress.LocalPlayer.TeamRank;
			// Groups every enumerated player by team id and sums the scores per team; on tied
			// scores the local team comes first.
			var sortedTeams = @event.EnumerateAllPlayers(tournamentProgress)
				.GroupBy(player => player.TeamId)
				.Select(team => new TeamInfo
				{
					Id = team.Key,
					Players = team.ToList(),
					Score = team.Sum(player => player.Score),
					MyTeam = team.Any(p => p is LocalPlayer)
				}).OrderByDescending(team => team.Score)
					.ThenByDescending(team => team.MyTeam);

			// Dense ranking: the rank only grows when the score changes, so scores 50, 50, 30 get
			// ranks 1, 1, 2. Rewards and eligibility are looked up per rank and league.
			int rank = 0;
			long prevScore = -1;
			var teamLeaderboard = leaderboards[PageType.TeamLeaderboard];
			foreach (var team in sortedTeams) {
				if (prevScore != team.Score)
				{
					rank++;
					prevScore = team.Score;
				}
				teamLeaderboard.Add(new LeaderboardSlot
				{
					Score = team.Score,
					Name = GetTeamName(team.Id),
					My = team.MyTeam,
					Rank = rank,
					Reward = @event.GetTeamRewardForRank(rank, league),
					IsEligibleForReward = @event.IsEligibleForTeamReward(rank, league)
				});
			}

			// Requires the local player's team among the grouped teams, since First throws when
			// none matches. Players tied on score list the local player first.
			var sortedPlayers = sortedTeams.First(t => t.MyTeam).Players
				.OrderByDescending(p => p.Score)
				.ThenByDescending(p => p is LocalPlayer);

			rank = 0;
			prevScore = -1;
			var playerLeaderboard = leaderboards[PageType.PlayerLeaderboard];
			foreach (var player in sortedPlayers) {
				if (prevScore != player.Score) {
					rank++;
					prevScore = player.Score;
				}
				playerLeaderboard.Add(new LeaderboardSlot
				{
					Score = player.Score,
					My = player is LocalPlayer,
					Name = GetPlayerName(player, playerLeaderboard.CharSource),
					Rank = rank,
					Reward = @event.GetRewardForRank(rank, league),
					IsEligibleForReward = @event.IsEligibleForReward(rank, league)
				});
			}

			// Both boards are scrolled after all slots are added, so the local entry's position is
			// final.
			teamLeaderboard.ScrollToMySlot();
			playerLeaderboard.ScrollToMySlot();

			leaderboardsInitialized = true;
		}

		private void ShowDiagram()
		{
			new TeamTournamentDiagram();
		}

		private string GetPlayerName(IPlayer p, IFontCharSource charSource)
		{
			string name = (p is LocalPlayer playerP) ? playerP.TableName : p.LocalizedName;

			// A real name with any non-whitespace character the slot font cannot draw is replaced
			// by a generated name. The seeds are the character code sums of its two halves, so for
			// "abc" they are 97 and 98 + 99 = 197. A one-character name uses its code for both
			// seeds. An empty name has no such character and is kept.
			if (!p.IsNameGenerated && name.Any(n => !char.IsWhiteSpace(n) && !charSource.Contains(n))) {
				if (name.Length >= 2) {
					int sum1 = 0;
					int sum2 = 0;
					for (int i = 0; i < name.Length / 2; i++) {
						sum1 += name[i];
					}

					for (int i = name.Length / 2; i < name.Length; i++) {
						sum2 += name[i];
					}

					name = Fixtures.LocalizeGeneratedName(sum1, sum2);
				} else {
					name = Fixtures.LocalizeGeneratedName(name[0], name[0]);
				}
			}
			return name;
		}

		private string GetTeamName(int teamId)
		{
			return TeamNames.GetTeamName(tournamentProgress, teamId);
		}

		private void Update(float delta)
		{
			// myTeamRank and the slot lists are filled only by InitializeLeaderboards.
			if (!leaderboardsInitialized) {
				return;
			}
			foreach (var leaderboard in leaderboards) {
				leaderboard.Value.UpdateBounceAnimation(delta);
			}

			// The switch below runs only when the state differs from the last handled one.
			if (tournamentProgress.State == savedState) {
				return;
			}
			var player = tournamentProgress.LocalPlayer;

			switch (tournamentProgress.State) {
				case State.GracePeriod:
					Close();
					break;
				case State.FinalLeaderboardPending:
					Root["Win"].RunAnimation("ClaimReward", "ClaimReward");
					cancelButton.Visible = false;
					// Claim is offered when either the team rank or the player's own LocalRank
					// qualifies for a reward in the player's league; otherwise only OK is shown.
					if (@event.IsEligibleForTeamReward(myTeamRank, player.League) || @event.IsEligibleForReward(player.LocalRank, player.League)) {
						claimButton.Visible = true;
						okButton.Visible = false;
					} else {
						okButton.Visible = true;
						claimButton.Visible = false;
					}
					break;
			}
			savedState = tournamentProgress.State;
		}

		private void UpdateTimer(float delta)
		{
			// The bar is hidden once no time is left. Between the soft end and the end, the text
			// shows the score calculation message instead of a countdown.
			timeBarWidget.Visible = @event.GetTimeLeft().TotalSeconds > 0 ;
			if (timeBarWidget.Visible) {
				timeTextWidget.Text = @event.GetTimeLeftToSoftEnd().TotalSeconds < 0
					? "[16716]Calculating Scores..."
					: timerTextTemplate.Localize(@event.GetTimeLeftToSoftEndText());
			}
		}

		public override void Close()
		{
			// Stops repeated Close calls from notifying the event and the map again.
			if (IsClosed) {
				return;
			}
			// A popup that is still loading is closed when its Loaded event fires; a loaded one is
			// closed at once.
			if (rewardInfoDialog != null && !rewardInfoDialog.IsClosed) {
				if (rewardInfoDialog.IsLoaded) {
					CloseAndDiscardRewardInfoDialog();
				} else {
					rewardInfoDialog.Loaded += CloseAndDiscardRewardInfoDialog;
				}
			}
			@event.OnTournamentDialogClose(tournamentProgress, mapInternals, false);
			mapInternals.OnDialogClosed();
			base.Close();

			void CloseAndDiscardRewardInfoDialog()
			{
				rewardInfoDialog.Close();
				rewardInfoDialog = null;
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return base.HandleAndroidBackButton();
		}

		/// <summary>
		/// Data for one leaderboard row, built in InitializeLeaderboards and rendered by
		/// Leaderboard.SetupSlot.
		/// </summary>
		class LeaderboardSlot {
			public long Score;
			public string Name;
			public bool My;
			public int Rank;
			public List<ChestBonusConfig> Reward;
			public bool IsEligibleForReward;
		}

		/// <summary>
		/// Wraps one page frame in a vertical scroll view. The scene's "Slot" widget becomes a
		/// template cloned for each row, and its "Layout" widget is moved into the scroll content
		/// to hold the rows.
		/// </summary>
		class Leaderboard
		{
			/// <summary>
			/// Slot of the local entry; if several slots have My set, the last one added wins. It
			/// stays null until such a slot is added, and then ScrollToMySlot does nothing.
			/// </summary>
			public Widget PlayerSlot;
			protected Widget slotTemplate;

			protected Widget slotsLayout;
			protected Lime.ScrollView listView;
			protected TeamTournamentDialog tournamentDialog;
			/// <summary>
			/// Slots with a reward icon that UpdateBounceAnimation may animate.
			/// </summary>
			protected List<Widget> animatedSlots;
			/// <summary>
			/// Characters of the template's name font, used by GetPlayerName to detect names the
			/// font cannot draw.
			/// </summary>
			public IFontCharSource CharSource => (slotTemplate["Name"] as SimpleText).Font.CharSource;

			/// <summary>
			/// Seconds until the next bounce; the first comes after 0.2 s, later ones after a
			/// random 1 to 3 s.
			/// </summary>
			protected float bounceTimeout = 0.2f;

			public Leaderboard(Frame leaderboard, TeamTournamentDialog dialog)
			{
				tournamentDialog = dialog;
				slotTemplate = leaderboard["Slot"];
				slotTemplate.Unlink();

				slotsLayout = leaderboard["Layout"];
				slotsLayout.Unlink();

				animatedSlots = new List<Widget>();

				var content = new Lime.ScrollView.ScrollViewContentWidget
				{
					ScrollDirection = ScrollDirection.Vertical,
					Layout = new LinearLayout(),
				};
				leaderboard.PushNode(content);
				content.PushNode(slotsLayout);

				listView = new Lime.ScrollView(leaderboard, ScrollDirection.Vertical, content: content);
			}

			public void Add(LeaderboardSlot slot)
			{
				var slotWidget = slotTemplate.Clone() as Widget;
				SetupSlot(slotWidget, slot);
				slotsLayout.AddNode(slotWidget);

				// Content length and layout are refreshed after each row, so scroll positions stay
				// valid for ScrollToMySlot.
				listView.ContentLength = slotsLayout.Size.Y;
				listView.Content.LayoutManager.Layout();
			}

			private void SetupSlot(Widget slotWidget, LeaderboardSlot slot)
			{
				slotWidget.RunAnimation(slot.My ? "My" : "Enemies");
				if (slot.My) {
					PlayerSlot = slotWidget;
				}
				var nameWidget = slotWidget["Name"] as IText;
				nameWidget.Text = slot.Name;
				// This we need to avoid overconsumption of a tiny screenspace in localized languages.
				nameWidget.OverflowMode = TextOverflowMode.Ellipsis;
				slotWidget["LikeCounter"].RunAnimation($"{tournamentDialog.tournamentProgress.TournamentData.GoalType}");
				// Fills the score into the localized counter template taken from the slot.
				slotWidget["LikeCounter"].Text = slotWidget["LikeCounter"].Text.Localize(slot.Score);
				SetupSlotRank(slotWidget, slot);
			}

			protected virtual void SetupSlotRank (Widget slotWidget, LeaderboardSlot slot)
			{
				slotWidget["IconChest"].Visible = false;
				slotWidget["Place"].Text = slot.Rank.Localize("N0");
				var group = "other";
				string groupAnimation = null;
				// Ranks 1 to 3 get their own position group and chest color. Lower ranks use the
				// "other" group and get a chest only when eligible for a reward.
				switch (slot.Rank)
				{
					case 1:
						group = "1st";
						groupAnimation = "Diamond";
						break;
					case 2:
						group = "2nd";
						groupAnimation = "Gold";
						break;
					case 3:
						group = "3rd";
						groupAnimation = "Silver";
						break;
					default:
						if (slot.IsEligibleForReward) {
							groupAnimation = "Bronze";
						}
						break;
				}
				slotWidget["PosGroup"].RunAnimation(group);

				if (groupAnimation != null)
				{
					animatedSlots.Add(slotWidget);
					var iconChest = slotWidget["IconChest"];
					iconChest.Visible = true;
					// Starts the bounce only if the chest's default animation is not already
					// running.
					if (!iconChest.DefaultAnimation.IsRunning) {
						iconChest.RunAnimation("Start", "Bounce");
					}
					iconChest["BaseGroup"].RunAnimation(groupAnimation);
					var reward = slot.Reward;
					// The popup is stored on the dialog so Close can dismiss it.
					iconChest.Clicked = () => tournamentDialog.rewardInfoDialog = new TeamTournamentRewardInfo(reward.GenerateBonuses(false, true), false)
					{
						Title = "[27887]Personal Reward"
					};
				}
			}

			public void ScrollToMySlot()
			{
				if (PlayerSlot == null) {
					return;
				}
				listView.StopScrolling();
				var playerPos = listView.ProjectToScrollAxis(PlayerSlot.CalcPositionInSpaceOf(slotsLayout));
				// Centers the slot. With slot position 500, slot height 60 and frame height 400,
				// it scrolls to 500 - 200 + 30 = 330, which puts the slot's center at 200, the
				// middle of the frame.
				listView.ScrollTo(playerPos - listView.Frame.Size.Y / 2 + PlayerSlot.Height / 2, true);
			}

			public virtual void UpdateBounceAnimation(float delta)
			{
				bounceTimeout -= delta;
				if (bounceTimeout > 0) {
					return;
				}
				bounceTimeout = Mathf.RandomFloat(1f, 3f);

				// Only fully visible slots animate; with none visible, the tick just restarts the
				// timer.
				var onScreenSlots = animatedSlots.Where(n => IsSlotOnScreen(n)).ToList();
				if (onScreenSlots.Count > 0) {
					var slot = onScreenSlots.Random();
					(slot.Find<Widget>("IconChest") as Node)?.TryRunAnimation("Start", "Bounce");
				}
			}

			protected bool IsSlotOnScreen (Widget slot)
			{
				var pos = slot.CalcPositionInSpaceOf(listView.Frame);
				// True only if the slot lies fully inside the frame vertically.
				return pos.Y >= 0 && pos.Y + slot.Height < listView.Frame.Height;
			}
		}

		/// <summary>
		/// Team page variant: instead of a chest, eligible rows show a reward icon with the reward
		/// amount and an info popup.
		/// </summary>
		class TeamLeaderboard : Leaderboard
		{
			public TeamLeaderboard (Frame slots, TeamTournamentDialog dialog) : base(slots, dialog){}

			protected override void SetupSlotRank (Widget slotWidget, LeaderboardSlot slot)
			{
				slotWidget["Place"].Text = slot.Rank.Localize("N0");
				if (!slot.IsEligibleForReward) {
					slotWidget["RewardIcon"].Visible = false;
					return;
				}

				animatedSlots.Add(slotWidget);
				var rewardIcon = slotWidget["RewardIcon"];

				rewardIcon.Visible = true;
				(slotWidget["PosGroup"] as Node)?.TryRunAnimation($"{slot.Rank}", null);

				if (!rewardIcon.DefaultAnimation.IsRunning) {
					rewardIcon.RunAnimation("Loop");
				}

				var reward = slot.Reward;
				(rewardIcon["Value"] as IText).Text = $"{reward.First().MaxAmount * The.Config.TeamTournamentTeamSize}";
				rewardIcon["IcoInfoGroup"].Clicked = () => tournamentDialog.rewardInfoDialog = new TeamTournamentRewardInfo(reward.GenerateBonuses(false, true), true)
				{
					Title = "[27888]Tournament Reward"
				};
			}

			/// <summary>
			/// Same timer as the base class, but it loops a reward icon instead of bouncing a
			/// chest.
			/// </summary>
			public override void UpdateBounceAnimation(float delta)
			{
				bounceTimeout -= delta;
				if (bounceTimeout > 0) {
					return;
				}
				bounceTimeout = Mathf.RandomFloat(1f, 3f);

				var onScreenSlots = animatedSlots.Where(n => IsSlotOnScreen(n)).ToList();
				if (onScreenSlots.Count > 0) {
					var slot = onScreenSlots.Random();
					(slot.Find<Widget>("RewardIcon") as Node)?.TryRunAnimation("Loop");
				}
			}
		}

		private enum PageType
		{
			TeamLeaderboard,
			PlayerLeaderboard
		}

		private struct TeamInfo
		{
			public int Id;
			public List<IPlayer> Players;
			public long Score;
			public bool MyTeam;
		}
	}
}
