/*
 * Builds the tournament leaderboard dialog for one TournamentProgress and keeps it up to date. The
 * constructor sets the title and subtitle from the tournament state and detaches the slot template
 * and section widgets. It then calls Initialize, either at once or from a task that waits for
 * loading to finish. Initialize sorts the players, adds a cloned slot per player plus league rows,
 * scrolls to the local player and subscribes Update. Update polls the state every frame to switch
 * buttons, close the dialog or change the timer, and now and then bounces a chest icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tournament;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using Yuzu;

namespace Match.ScreensAndDialogs
{
	public enum TournamentDialogOrigin
	{
		ThresholdLeap,
		MapIcon,
		GlobalMapReward,
	}

	public class TournamentDialog : Dialog
	{
		/// <summary>
		/// Tags a slot with its player so Update can tell player rows from the promotion and
		/// demotion rows that share the list.
		/// </summary>
		class PlayerComponent : NodeComponent
		{
			public IPlayer Player { get; set; }
		}

		/// <summary>
		/// Read from the event manager on every access; being virtual, a subclass can return a
		/// different tournament.
		/// </summary>
		public virtual Match.Tournament.Tournament @event {
			get { return The.EventManager.ActualTournament; }
		}

		/// <summary>
		/// Claim and the time bar or Cancel button exclude each other: true enables and shows Claim
		/// and hides the other two, and false reverses it. Reading it returns only the button's
		/// Enabled flag.
		/// </summary>
		bool AllowClaim {
			get { return claimButton.Enabled; }
			set {
				claimButton.Enabled = value;
				claimButton.Visible = value;
				timeBarWidget.Visible = !value;
				Root ["BtnCancel"].Visible = !value;
			}
		}

		private Button claimButton;
		private Button okButton;
		private Button cancelButton;
		private ListView listView;
		private Widget template;
		private List<IPlayer> players;
		private Widget playerWidget;
		/// <summary>
		/// Seconds until the next chest bounce: 0.2 at first, then re-rolled between 1 and 3.
		/// </summary>
		private float bounceTimeout = 0.2f;
		private List<Widget> onScreenItems = new List<Widget>();
		private IMapInternals mapInternals;
		private bool initialized;
		private TournamentProgress tournamentProgress;
		private Widget promotionSection;
		private Widget demotionSection;
		private Widget timeTextWidget;
		private Widget timeBarWidget;
		/// <summary>
		/// 127 and up turns on league rows, league badges and shared ranks for tied scores;
		/// SetupLeagueDependentUi acts only on exactly 126 or 127.
		/// </summary>
		private int uiVersion;
		/// <summary>
		/// Last reward info dialog opened from a chest; Close dismisses it.
		/// </summary>
		private AsyncDialog rewardInfoDialog;

		/// <summary>
		/// Passing isDoneLoadingFunc delays Initialize until it returns true; without it the list
		/// is built inside the constructor.
		/// </summary>
		public TournamentDialog(
			TournamentProgress tournamentProgress,
			IMapInternals mapInternals,
			int uiVersion,
			Func<bool> isDoneLoadingFunc = null,
			Func<bool> isFailedToUpdateScoresFunc = null,
			string scenePath = "Shell/Events/Tournament/GummyTournamentDialog") :
			base(scenePath, "Show", Layer.Dialog, false)
		{
			this.uiVersion = uiVersion;

			this.tournamentProgress = tournamentProgress;

			var titleTextWidget = (IText)Root ["TitleGroup/Title"];
			titleTextWidget.OverflowMode = TextOverflowMode.Squeeze;
			titleTextWidget.Text = GetTitleText ();

			var goalTextWidget = (IText)Root ["TournamentText"];
			goalTextWidget.OverflowMode = TextOverflowMode.Squeeze;
			goalTextWidget.Text = GetSubtitleText ();

			var goalAnimation = tournamentProgress.TournamentData.GoalType.ToString ();
			Root ["MedalGroup"] ["Goals"].RunAnimation (goalAnimation, null);
			Root ["RichText1"].RunAnimation (goalAnimation, null);
			Root ["TournamentText"].RunAnimation (goalAnimation, null);

			this.mapInternals = mapInternals;

			// Detached so they never show in place; AddSlotsForLeague adds the sections back as
			// list items, and the slot is cloned once per player.
			promotionSection = Root ["Slots/PromotionSection"];
			promotionSection.Unlink ();

			demotionSection = Root ["Slots/DemotionSection"];
			demotionSection.Unlink ();

			template = Root ["Slots/Slot"];
			template.Unlink ();

			timeBarWidget = Root ["TimeBar"];

			timeTextWidget = timeBarWidget["TimeLeftToGet"];
			timeBarWidget.Visible = false;

			cancelButton = Root ["BtnCancel"] as Button;
			cancelButton.Clicked = Close;

			if (isDoneLoadingFunc != null) {
				Root.Tasks.Add (WaitForLoadingAndInitialize (isDoneLoadingFunc, isFailedToUpdateScoresFunc));
			} else {
				Initialize ();
			}

			Root ["MedalGroup"].HitTestTarget = true;
			Root ["MedalGroup"].Clicked = ShowDiagram;

			SetupLeagueDependentUi ();

			// The flag is set and saved only the first time this leaderboard is shown.
			if (!tournamentProgress.TournamentData.WasLeaderboardShown) {
				tournamentProgress.TournamentData.WasLeaderboardShown = true;
				The.ApplicationData.Save ();
			}
		}

		void SetupLeagueDependentUi()
		{
			// League UI needs the local league inside the configured range and more than one
			// league, and Min and Max accept the bounds in either order. With bounds 1 and 5 and
			// league 3, League_3 runs and the league button opens TournamentLeaguesDialog.
			if (uiVersion == 127) {
				var league = tournamentProgress.LocalPlayer.League;
				var currentLowestLeague = Math.Min (@event.Config.HighestLeague, @event.Config.LowestLeague);
				var currentHighestLeague = Math.Max (@event.Config.HighestLeague, @event.Config.LowestLeague);

				if (league >= currentLowestLeague && league <= currentHighestLeague && currentLowestLeague != currentHighestLeague) {
					var defAnimation = $"League_{league}";
					Root.RunAnimation(null, defAnimation);
					var leagueButton = Root ["ButtonLeague"];
					leagueButton ["League"].RunAnimation (league.ToString (), null);
					leagueButton.Clicked += () => new TournamentLeaguesDialog (tournamentProgress);
				} else {
					Root.RunAnimation (null, "NoLeagueUI");
				}
			} else if (uiVersion == 126) {
				Root.RunAnimation (null, "NoLeagueUI");
			}
		}

		string GetTitleText()
		{
			// The final leaderboard pending and received states and the grace period all count as
			// ended.
			switch (tournamentProgress.State) {
			case State.FinalLeaderboardReceived:
			case State.FinalLeaderboardPending:
			case State.GracePeriod:
				return "[17171]Tournament has ended";
			default:
				return "[16714]Gummy Tournament";
			}
		}

		string GetSubtitleText()
		{
			switch (tournamentProgress.State) {
			case State.FinalLeaderboardReceived:
			case State.FinalLeaderboardPending:
			case State.GracePeriod: {
					var rank = tournamentProgress.LocalPlayer.LocalRank;
					switch (rank) {
					case 1:
						return "[17169]Congratulations! You won the tournament!";
					case 2:
					case 3:
						return "[17170]Congratulations! You are {0} in the tournament! ".Localize (rank);
					default:
						return "[17170]Congratulations! You are {0} in the tournament!".Localize (rank);
					}
				}
			default:
				return "[16720]Collect so much <Line>" + The.UI.Chip.Icon + "</Line> as you can";
			}
		}

		static void ShowDiagram()
		{
			new TournamentDiagram ();
		}

		IEnumerator<object> WaitForLoadingAndInitialize(Func<bool> isDoneLoadingFunc, Func<bool> isFailedToUpdateScoresFunc)
		{
			// Waits for loading to finish and for the loader's Show animation to end, then for its
			// Hide animation, so the list appears only after the loader is gone.
			var loadingWidget = Root ["Loading"];
			loadingWidget.RunAnimation ("Show");
			while (!isDoneLoadingFunc () || loadingWidget.DefaultAnimation.IsRunning)
				yield return null;
			loadingWidget.RunAnimation ("Hide");
			while (loadingWidget.DefaultAnimation.IsRunning)
				yield return null;
			// Initialize runs whether or not the scores updated; the failure alert shows only with
			// cheats on.
			if (isFailedToUpdateScoresFunc () && Toolbox.CheatsEnabled ()) {
				new AlertDialog ("(QA Only message): error updating scores please see log", Layer.Alert);
			}
			Initialize ();
		}

		IEnumerator<object> ShowLeagueTutorialTask()
		{
			while (Root.DefaultAnimation.IsRunning) {
				yield return null;
			}

			// Marked shown before opening, so later Initialize calls never queue it again, however
			// it ends.
			TutorialType.GummyTournamentLeagues.SetAsShown ();
			var tutorialTargetWidget = Root ["ButtonLeague"];
			// Input is limited to the league button; both the accent tap and the wait loop below
			// lift the limit, and the loop covers any other way the tutorial closes.
			tutorialTargetWidget.Input.RestrictScope ();
			var info = new TutorialInfo {
				Text = "[18422]Tutorial leagues text".Localize (),
				ForcePlacement = TutorialPlacement.Top,
				SamAnimation = SamAnimation.Happy,
				DimMode = TutorialBackgroundDim.Medium,
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				ForceInputSource = tutorialTargetWidget,
				Accent = TutorialAccent.Circle,
				Highlight = TutorialHighlight.Arrow,
				CalcCircleAccentRadius = () => tutorialTargetWidget ["Circle"].Size.X / 2f,
				CalcTargetPoint = () => tutorialTargetWidget ["Circle"].CalcPositionInSpaceOf (The.World),
				AccentAreaHitCallback = tutorial => {
					tutorialTargetWidget.Input.DerestrictScope();
					tutorial.Close (false);
				},
				UpdateHighlightEveryFrame = true
			};

			var tutorialScene = ShowTutorialScene (info, mapInternals.City);
			while (!tutorialScene.Closed) {
				yield return null;
			}
			tutorialTargetWidget?.Input.DerestrictScope ();
		}

		void Initialize()
		{
			initialized = true;

			okButton = Root ["BtnOk"] as Button;
			okButton.Clicked = Close;

			claimButton = Root.TryFind<Button> ("BtnClaim");
			claimButton.Clicked = Close;
			AllowClaim = false; // show Claim button when seeing final leaderboard

			timeBarWidget.Visible = true;
			// The widget's first text is kept as a format template for the soft-end countdown.
			// Update is subscribed later, so its Calculating Scores text is applied after this
			// handler in the same frame.
			var textTemplate = timeTextWidget.Text;
			Root.Updated += delta => timeTextWidget.Text = textTemplate.Localize (@event.GetTimeLeftToSoftEndText ());

			var slots = Root ["Slots"] as Frame;
			listView = new ListView (slots, ScrollDirection.Vertical, false);
			players = @event.EnumerateAllPlayers (tournamentProgress).ToList ();
			// Highest score first; the rank logic below relies on this order to see where scores
			// change.
			players.Sort ((a, b) => b.Score.CompareTo (a.Score));
			var league = tournamentProgress.LocalPlayer.League;
			var config = @event.Config;
			var minLeague = Math.Min (config.HighestLeague, config.LowestLeague);
			var maxLeague = Math.Max (config.HighestLeague, config.LowestLeague);
			// Ranks 1 to lsupc + lupc form the promotion zone; ranks above rankCount - lsdownc
			// form the demotion zone.
			var lsupc = config.LeagueAndSubLeaguePromotionRankCount;
			var lupc = config.LeaguePromotionRankCount;
			var lsdownc = config.LeagueAndSubLeagueDemotionRankCount;
			var rankCount = @event.GetRankCount ();
			var rank = 1;

			// Before 127 each player gets the next rank even on ties (scores 50, 50, 40 give ranks
			// 1, 2, 3). From 127, AddSlotsForLeague raises the rank only when the score differs
			// from the previous player, giving 1, 1, 2.
			for (var i = 0; i < players.Count; i++) {
				var p = players [i];
				Widget slot;
				if (uiVersion >= 127) {
					AddSlotsForLeague (i);
				} else if (i > 0) {
					rank++;
				}
				slot = template.DeepCloneFast ().AsWidget;
				slot.Components.Add (new PlayerComponent{Player = p});
				SetupSlot (slot, p, rank);
				listView.Add (slot);
			}

			if (uiVersion >= 127) {
				// The last call, with index equal to Count, adds the promotion row at the bottom
				// when the final rank is still within the promotion zone.
				AddSlotsForLeague (players.Count);
			}

			Root.Updated += Update;

			// Subtracting half of the viewport height minus the slot height centres the local
			// player's slot: with a 600 px viewport and a 100 px slot, the target is 250 px above
			// the slot's offset.
			var offset = listView.ProjectToScrollAxis(playerWidget.CalcPositionInSpaceOf(listView.Content));
			var heightToCenter = (template.Height - listView.Content.ParentWidget.Height) * 0.5f;
			listView.ScrollTo (offset + heightToCenter);
			initialized = true;
			// The tutorial is queued only in the league layout, only when the highest and lowest
			// leagues differ, and only if it has not been shown yet.
			if (uiVersion >= 127 &&
			    @event.Config.HighestLeague != @event.Config.LowestLeague &&
			    !TutorialType.GummyTournamentLeagues.IsShown ()) {
				Root.Tasks.Add (ShowLeagueTutorialTask);
			}

			// Runs before each player's slot and once after the last. It puts the promotion row
			// after the last promotion rank and the demotion row before the first demotion rank.
			// With lsupc 2, lupc 1, rankCount 10 and lsdownc 3, the rows go between ranks 3 and 4
			// and above rank 8.
			void AddSlotsForLeague(int index) {
				Widget newSlot = null;
				Widget newDemotion = null;
				if (index == players.Count) {
					if (rank <= lsupc + lupc) {
						listView.Add (newSlot = promotionSection);
					}
				} else {
					var player = players [index];
					if (index > 0 && player.Score != players [index - 1].Score) {
						if (rank == lsupc + lupc) {
							listView.Add (newSlot = promotionSection);
						}
						rank++;
						// Parent == null stops a second demotion row, and the lowest league never
						// gets one.
						if (league != minLeague && rank > rankCount - lsdownc && rank > lsupc + lupc &&
						    demotionSection.Parent == null) {
							listView.Add (demotionSection);
							newDemotion = demotionSection;
						}
					}
				}
				// In the highest league the promotion row plays Champions instead.
				newSlot?.RunAnimation (league == maxLeague ? "Champions" : "Promotion");
				newDemotion?.RunAnimation ("Demotion");
			}
		}

		public override void Close ()
		{
			// Later Close calls, for example from Update during the grace period, stop here.
			if (IsClosed) {
				return;
			}

			void CloseAndDiscardRewardInfoDialog() {
				rewardInfoDialog.Close();
				rewardInfoDialog = null;
			}

			// A reward info dialog still loading is closed as soon as its Loaded event fires.
			if (rewardInfoDialog != null && !rewardInfoDialog.IsClosed) {
				if (rewardInfoDialog.IsLoaded) {
					CloseAndDiscardRewardInfoDialog();
				} else {
					rewardInfoDialog.Loaded += CloseAndDiscardRewardInfoDialog;
				}
			}

			@event.OnTournamentDialogClose (tournamentProgress, mapInternals, false);
			base.Close ();
		}

		void SetupSlot(Lime.Widget slot, IPlayer p, int rank)
		{
			slot.RunAnimation (p is LocalPlayer ? "My" : "Enemies");

			// Name
			var nameWidget = slot["Name"] as SimpleText;
			var name = p.LocalizedName;
			var isLocalPlayer = p is LocalPlayer;
			if (isLocalPlayer) {
				playerWidget = slot;
				// special treatment of Local player
				name = ((LocalPlayer)p).TableName;
			}
			// A name that is not generated and has a non-whitespace character missing from the
			// font is replaced by a generated name. That name is seeded from character-code sums:
			// in a 5-letter name the first 2 codes form firstHalf and the last 3 form lastHalf. A
			// one-letter name uses its code twice, and an empty name never enters.
			if (!p.IsNameGenerated && name.Any (n => !char.IsWhiteSpace (n) && !nameWidget.Font.CharSource.Contains (n))) {
				// Localize name if it contains not supported characters
				if (name.Length >= 2) {
					var firstHalf = 0;
					var lastHalf = 0;
					for (var i = 0; i < name.Length / 2; i++) {
						firstHalf += name [i];
					}
					for (var i = name.Length / 2; i < name.Length; i++) {
						lastHalf += name [i];
					}
					name = Fixtures.LocalizeGeneratedName (firstHalf, lastHalf);
				} else {
					name = Fixtures.LocalizeGeneratedName (name [0], name [0]); //fallback
				}
			}
			nameWidget.Text = name;
			nameWidget.OverflowMode = TextOverflowMode.Squeeze;

			// Pieces
			var goalAnimation = tournamentProgress.TournamentData.GoalType.ToString ();
			slot ["LikeCounter"].RunAnimation (goalAnimation);
			// The counter's text is a format template filled with the score.
			slot ["LikeCounter"].Text = slot ["LikeCounter"].Text.Localize (p.Score);

			SetupLeagueForRank (slot, rank);
			SetupSlotRank (slot, rank);
			if (uiVersion >= 127 &&
			    @event.IsChampionRank (tournamentProgress.LocalPlayer.League, rank)) {
				slot.RunAnimation (null, "Champions");
			}
		}

		void SetupLeagueForRank (Widget slot, int rank)
		{
			var leagueWidget = slot ["League"];
			if (uiVersion >= 127) {
				// Each row shows what its rank would mean for the local player, using the local
				// league and sub-league. A lower result shows the demotion badge and a higher one
				// the promotion badge; a champion rank shows Champions, and anything else hides
				// the badge.
				var (newLeague, _) = @event.CalcNewLeagueAndSubLeague (rank, tournamentProgress.LocalPlayer.League, tournamentProgress.LocalPlayer.SubLeague);
				if (newLeague < tournamentProgress.LocalPlayer.League) {
					leagueWidget.RunAnimation (newLeague.ToString (), null);
					leagueWidget ["DemotionGroup"].Visible = true;
				} else if (tournamentProgress.LocalPlayer.League < newLeague) {
					leagueWidget.RunAnimation (newLeague.ToString (), null);
					leagueWidget ["PromotionGroup"].Visible = true;
				} else if (@event.IsChampionRank (newLeague, rank)) {
					leagueWidget.RunAnimation ("Champions", null);
				} else {
					leagueWidget.Visible = false;
				}
			} else {
				leagueWidget.Visible = false;
			}
		}

		void SetupSlotRank(Widget slot, int rank)
		{
			slot ["IconChest"].Visible = false;
			slot ["Place"].Text = rank.Localize ("N0");
			string animation = "other";
			string chestAnimation = null;
			// Ranks 1 to 3 always get Diamond, Gold and Silver chests. Lower ranks get Bronze only
			// when they qualify for a reward, and otherwise no chest.
			switch (rank) {
			case 1:
				animation = "1st";
				chestAnimation = "Diamond";
				break;
			case 2:
				animation = "2nd";
				chestAnimation = "Gold";
				break;
			case 3:
				animation = "3rd";
				chestAnimation = "Silver";
				break;
			default:
				if (@event.IsEligibleForReward (rank, 0)) {
					chestAnimation = "Bronze";
				}
				break;
			}

			slot ["PosGroup"].RunAnimation (animation);
			if (chestAnimation != null) {
				var iconChest = slot ["IconChest"];
				iconChest.Visible = true;
				if (!iconChest.DefaultAnimation.IsRunning) {
					iconChest.RunAnimation ("Loop");
				}
				iconChest ["BaseGroup"].RunAnimation (chestAnimation);
				// The reward is fixed at setup for the local player's league; the click stores the
				// dialog in rewardInfoDialog so Close can dismiss it.
				var reward = @event.GetRewardForRank (rank, tournamentProgress.LocalPlayer.League);
				iconChest.HitTestTarget = true;
				iconChest.Clicked = () => {
					rewardInfoDialog = new Match.RewardDialogs.New.CityRewardInfo (
						City.Sydney,
						ChestBonusExtensions.GenerateBonuses (reward, false, true),
						true
					) { Title = "[16715]Tournament Reward" };
				};
			}

		}

		void Update(float delta)
		{
			if (!initialized) {
				return;
			}

			// While the final leaderboard is pending, a rewarded local rank shows Claim and any
			// other rank shows Ok in place of Cancel. This is re-applied every frame.
			var state = tournamentProgress.State;
			if (state == State.FinalLeaderboardPending) {
				if (@event.IsEligibleForReward (tournamentProgress.LocalPlayer.LocalRank, 0)) {
					AllowClaim = true;
				} else {
					okButton.Visible = true;
					cancelButton.Visible = false;
				}
			}

			if (state == State.GracePeriod) {
				Close ();
			}

			// After the soft end a calculating message replaces the countdown; after the full end
			// the whole time bar is hidden.
			if (@event.GetTimeLeftToSoftEnd ().TotalSeconds < 0) {
				timeTextWidget.Text = "[16716]Calculating Scores...";
			}

			if (@event.GetTimeLeft().TotalSeconds < 0) {
				timeBarWidget.Visible = false;
			}

			// Each bounce replays the chest Loop on one random visible row; section rows carry no
			// PlayerComponent and are skipped.
			bounceTimeout -= delta;
			if (bounceTimeout < 0.0f) {
				bounceTimeout = Mathf.RandomFloat (1.0f, 3.0f);
				onScreenItems.Clear ();
				foreach (Widget w in listView)
					if (listView.IsItemOnscreen (w))
						onScreenItems.Add (w);

				if (onScreenItems.Count > 0) {
					var widget = Toolbox.Random (onScreenItems);
					if (widget.Components.Get<PlayerComponent>() != null) {
						widget["IconChest"].RunAnimation ("Loop");
					}
				}
			}
		}
	}
}
