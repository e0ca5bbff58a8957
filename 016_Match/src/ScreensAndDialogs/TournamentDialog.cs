/*
 * Shows a scrolling tournament leaderboard dialog. It optionally waits for scores to load, then
 * builds one slot per player from a template and ranks them by descending score. When the local
 * player's rank has changed, it animates that player's slot sliding from the old rank to the new
 * one. The per-frame Update switches the buttons by tournament state, updates the countdown text,
 * bounces a random visible chest, and starts rank animations on certain key presses. Close
 * notifies Tournament before the base dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tournament;

namespace Match.ScreensAndDialogs
{
	using Tournament = Match.Tournament.Tournament;

	public class TournamentDialog : Dialog
	{
		public TournamentDialog(
			IMapInternalsForTournament mapInternals,
			int lastSeenRank = -1,
			int newRank = -1,
			Func<bool> isDoneLoadingFunc = null,
			Func<bool> isFailedToUpdateScoresFunc = null
		) : base("Shell/GummyTournamentDialog", "Show", Layer.Dialog, true, City.Sydney)
		{
			// Ellipsis lets long titles be cut off instead of overflowing the frame.
			var title = (IText)Root["TitleGroup/Title"];
			title.OverflowMode = TextOverflowMode.Ellipsis;

			this.mapInternals = mapInternals;
			this.lastSeenRank = lastSeenRank;
			this.newRank = newRank;

			template = Root["Slots/Slot"];
			// The slot is unlinked so it is not shown itself and serves only as the source that
			// Initialize and AnimateTask clone and measure.
			template.Unlink();

			Root["TimeLeftToGet"].Visible = false;
			Root["BtnCancel"].Clicked = Close;
			if (isDoneLoadingFunc != null) {
				// Initialization is deferred to a task, so slots are built only after loading
				// reports completion.
				Root.Tasks.Add (WaitForLoadingAndInitialize (isDoneLoadingFunc, isFailedToUpdateScoresFunc));
			} else {
				Initialize();
			}
		}

		IEnumerator<object> WaitForLoadingAndInitialize (Func<bool> isDoneLoadingFunc, Func<bool> isFailedToUpdateScoresFunc)
		{
			var loadingWidget = Root ["Loading"];
			loadingWidget.RunAnimation ("Show");
			// Both conditions must clear, so a fast load still lets the Show animation finish
			// before Hide starts.
			while (!isDoneLoadingFunc () || loadingWidget.IsRunning) {
				yield return null;
			}
			loadingWidget.RunAnimation ("Hide");
			while (loadingWidget.IsRunning) {
				yield return null;
			}
			if (isFailedToUpdateScoresFunc () && Toolbox.CheatsEnabled ()) {
				// We don't expect a client to hit this. 
				new AlertDialog ("(QA Only message): error updating scores please see log");
			}
			Initialize ();
		}

		private void Initialize()
		{
			initialized = true;

			// An update animation runs only when both ranks were supplied (not -1) and they
			// differ.
			var updateInProgress = (lastSeenRank != -1) && (newRank != -1) && (lastSeenRank != newRank);
			okButton = Root ["BtnOk"] as Button;
			okButton.Clicked = Close;
			claimButton = Root.TryFind<Button> ("BtnClaim");
			claimButton.Clicked = () => {
										Close();
									};
			AllowClaim = false;
			var timeWidget = Root["TimeLeftToGet"];
			timeWidget.Visible = true;
			// The template text is captured once, so each frame localizes the original pattern
			// rather than the previously formatted string.
			var textTemplate = timeWidget.Text;
			Root.Updated += (float dt) => {
				var time = Tournament.GetTimeLeftToSoftEndText();
				timeWidget.Text = textTemplate.Localize(time);
			};
			var slots = Root["Slots"] as Frame;
			listView = new ListView(slots, ScrollDirection.Vertical, false);

			players = Tournament.EnumerateAllPlayers(The.Progress.TournamentProgress).ToList();
			// Sorting puts the highest score first; slot order in the list follows this order.
			players.Sort((IPlayer a, IPlayer b) => { return b.Score.CompareTo (a.Score); });

			int rank = 1;
			for (int i = 0; i < players.Count; ++i)
			{
				var player = players[i];
				var slot = (Widget)template.DeepCloneFast();
				slot.Components.Add(new PlayerComponent() {
					Player = player
				});
				SetupSlot(slot, player, rank);
				// Dense ranking: the rank advances only when the next score differs, so scores 50,
				// 50, 40 get ranks 1, 1, 2.
				if ((i < players.Count - 1) && (player.Score != players[i+1].Score)) {
					rank++;
				}

				// During an update the local player's slot is held back here and inserted later at
				// its old position.
				if (!updateInProgress || !(player is LocalPlayer)) {
					listView.Add(slot);
				}
			}

			// Added after the timer handler, so Update runs later each frame and its "Calculating
			// Scores..." or empty text replaces the countdown.
			Root.Updated += Update;

			if (updateInProgress) {
				listView.Insert(lastSeenRank - 1, playerWidget);
				Root.Tasks.Add(AnimateTask(lastSeenRank, newRank));
			}

			var playerOffset = ((ScrollView)listView).ProjectToScrollAxis(playerWidget.CalcPositionInSpaceOf(((ScrollView)listView).Content));
			// Adding half the difference between slot height and viewport height centres the
			// player's slot in the view.
			var slotHalf = (template.Height - ((ScrollView)listView).Content.ParentWidget.Height) * 0.5f;

			((ScrollView)listView).ScrollTo (playerOffset + slotHalf, true);

			initialized = true;
		}

		public override void Close()
		{
			// The guard stops Tournament from being notified twice, since Update calls Close on
			// every GracePeriod frame.
			if (IsClosed) return;
			Tournament.OnTournamentDialogClose(mapInternals);
			base.Close();
		}

		/// <summary>
		/// Also records the local player's slot in playerWidget, which the scrolling and animation
		/// code use.
		/// </summary>
		private void SetupSlot(Widget slot, IPlayer p, int rank)
		{
			var isLocalPlayer = p is LocalPlayer;
			slot.RunAnimation(isLocalPlayer ? "My" : "Enemies");

			if (isLocalPlayer) {
				playerWidget = slot;
			}

			slot["Name"].Text = p.LocalizedName;
			((SimpleText)slot["Name"]).OverflowMode = TextOverflowMode.Ellipsis;
			slot["LikeCounter"].Text = slot["LikeCounter"].Text.Localize(p.Score);
			SetupSlotRank(slot, rank);
		}

		private void SetupSlotRank(Widget slot, int rank)
		{
			slot["IconChest"].Visible = false;

			slot["Place"].Text = rank.Localize();


			string pos = "other";
			string mat = null;

			// Ranks 1–3 get their own position animation and chest material; lower ranks get a
			// Bronze chest only if Tournament counts them as eligible, and otherwise get no chest.
			switch(rank)
			{
				case 1:
					pos = "1st";
					mat = "Diamond";
					break;
				case 2:
					pos = "2nd";
					mat = "Gold";
					break;
				case 3:
					pos = "3rd";
					mat = "Silver";
					break;
				default:
					if (Tournament.IsEligibleForReward(rank))
						mat = "Bronze";
					break;
			}

			slot["PosGroup"].RunAnimation(pos);

			if (mat != null)
			{
				var chest = slot["IconChest"];
				chest.Visible = true;
				if (!chest.IsRunning)
					chest.RunAnimation("Loop");
				chest["BaseGroup"].RunAnimation(mat);

				var reward = Tournament.GetRewardForRank(rank);

				// Clicking the chest opens reward info built from bonuses generated at click time,
				// with entries that produce no bonus dropped.
				chest.Clicked = () =>
					new RewardInfo(City.Sydney, "[16715]Tournament Reward", reward
						.Select(c => c.TryGenerateBonus())
						.Where(bonus => bonus != null)
						.ToList());
			}
		}

		/// <summary>
		/// Only eligible players get the claim button at the final leaderboard; others get the OK
		/// button.
		/// </summary>
		private void Update(float delta)
		{
			if (!initialized) return;

			var progress = The.Progress.TournamentProgress;
			if (progress.State == State.FinalLeaderboardPending)
			{
				if (Tournament.IsEligibleForReward (The.Progress.TournamentProgress.LocalPlayer.LocalRank)) {
					AllowClaim = true;
				} else {
					okButton.Visible = true;
				}
			}

			if (progress.State == State.GracePeriod)
			{
				Close();
			}


			if (Tournament.GetTimeLeftToSoftEnd().TotalSeconds < 0) {
				Root ["TimeLeftToGet"].Text = "[16716]Calculating Scores...";
			}
			if (Tournament.GetTimeLeft ().TotalSeconds < 0) {
				Root ["TimeLeftToGet"].Text = "";
			}

			bounceTimeout -= delta;
			if (bounceTimeout < 0)
			{
				// A random on-screen slot's chest restarts its Loop animation every 1–3 seconds.
				bounceTimeout = Mathf.RandomFloat(1, 3);
				onScreenItems.Clear();
				foreach (var item in listView)
				{
					if (listView.IsItemOnscreen(item))
					{
						onScreenItems.Add(item);
					}
				}
				var chestWidget = Toolbox.Random(onScreenItems)["IconChest"];
				chestWidget.RunAnimation("Loop");
			}

			// The rank is the local player's position in the sorted list plus one; the keys below
			// animate from it to rank 1 or to fixed offsets and fractions of it, and only one task
			// runs at a time.
			int rank = players.IndexOf (playerWidget.Components.Get<PlayerComponent> ().Player) + 1;
			if (Root.Input.WasKeyPressed (Key.L)) {
				if (task == null || task.Completed) {
					task = Root.Tasks.Add (AnimateTask (rank, 1));
				}
			}
			if (Root.Input.WasKeyPressed (Key.J)) {
				if (task == null || task.Completed) {
					task = Root.Tasks.Add (AnimateTask (rank, rank - 1));
				}
			}
			if (Root.Input.WasKeyPressed (Key.U)) {
				if (task == null || task.Completed) {
					task = Root.Tasks.Add (AnimateTask (rank, rank - 2));
				}
			}
			if (Root.Input.WasKeyPressed (Key.H)) {
				if (task == null || task.Completed) {
					task = Root.Tasks.Add (AnimateTask (rank, rank - 3));
				}
			}
			if (Root.Input.WasKeyPressed (Key.T)) {
				if (task == null || task.Completed) {
					task = Root.Tasks.Add (AnimateTask (rank, rank - 4));
				}
			}
			if (Root.Input.WasKeyPressed (Key.Grave)) {
				if (task == null || task.Completed) {
					task = Root.Tasks.Add (AnimateTask (rank, rank / 2));
				}
			}
			if (Root.Input.WasKeyPressed (Key.Minus)) {
				if (task == null || task.Completed) {
					task = Root.Tasks.Add (AnimateTask (rank, rank / 4));
				}
			}
			if (Root.Input.WasKeyPressed (Key.Equal)) {
				if (task == null || task.Completed) {
					task = Root.Tasks.Add (AnimateTask (rank, rank / 8));
				}
			}
		}

		/// <summary>
		/// Slides the local player's slot from lastSeenRank to newRank while pushing the slots it
		/// passes and relabelling their ranks live.
		/// </summary>
		IEnumerator<object> AnimateTask(int lastSeenRank, int newRank)
		{
			const float bouncingInertia = 5f;
			float rangeLen = Math.Abs (newRank - lastSeenRank);
			// Each rank past 5 adds 0.1 s. For a range of 10, overtime is 0.5, animationTime is
			// 2.5 and the normalized overtime is 0.2.
			var overtime = rangeLen > bouncingInertia ? (rangeLen - bouncingInertia) * 0.1f : 0f;
			const float normalAnimationTime = 2f;
			float animationTime = normalAnimationTime + overtime;
			overtime /= animationTime;
			var time = 0f;

			SetupSlotRank(playerWidget, lastSeenRank);

			var targetIndex = newRank - 1;
			var playerIndex = listView.IndexOf (playerWidget);
			var playerSlot = playerWidget;
			var pStart = playerSlot.CalcPositionInSpaceOf (listView.Content);
			var pEnd = listView [targetIndex].CalcPositionInSpaceOf (listView.Content);
			var template = this.template;
			playerSlot.Position = pStart;
			listView.ManualItemsPositioning = true;

			while (true) {
				var stop = false;

				var t = time / animationTime;
				if (t > 1f) {
					t = 1f;
					time = animationTime;
					stop = true;
				}
				var bounceMultiplier =
					rangeLen > bouncingInertia ? 1f - bouncingInertia / rangeLen : 0f;
				// For the range of 10, bounceMultiplier is 0.5. The first 20% of the time covers
				// half the distance linearly, then the square-root curve starts at sqrt(0.25) =
				// 0.5, so the motion stays continuous. For ranges of 5 or less, t is simply
				// sqrt(t).
				if (t < overtime) {
					t = bounceMultiplier / overtime * t;
				} else {
					const float overtimeBounceEntryCurveParameter = 0.5f;
					float exitVal = Mathf.Pow (bounceMultiplier, 1f / overtimeBounceEntryCurveParameter);
					t = Mathf.Pow((t - overtime) * (1 / (1f - overtime)) * (1f - exitVal) + exitVal, overtimeBounceEntryCurveParameter);
				}
				playerSlot.Position = Mathf.Lerp(t, pStart, pEnd);

				// reposition but not reset
				for (int i = 0; i < listView.Count; i++) {
					if (i < playerIndex) {
						var item = listView [i];
						// When the moving slot's Y is at or above item i's row, the item drops one
						// row and takes rank i+2. When the slot's Y is below item i's bottom edge,
						// the item stays put. Otherwise the item is pushed by the overlap and
						// relabelled once past the halfway point.
						if (playerSlot.Y + item.Height <= template.Height * (i + 1)) {
							item.Y = template.Height * (i + 1);
							SetupSlotRank (item, i + 2);
						} else if (playerSlot.Y > template.Height * (i + 1)) {
							item.Y = template.Height * i;
						} else {
							item.Y = template.Height * i + (template.Height * (i + 1) - playerSlot.Y);
							if (item.Y > template.Height * i + template.Height * 0.5f) {
								SetupSlotRank (item, i + 2);
							}
						}
					}
				}

				// Rank comes from the slot's nearest row; a Y of 1.4 slot heights gives floor(1.9)
				// + 1 = 2.
				SetupSlotRank(playerWidget,
					(int)Math.Floor((playerSlot.Y + template.Height * 0.5f) / template.Height) + 1);

				var playerOffset = listView.ProjectToScrollAxis (playerSlot.CalcPositionInSpaceOf (listView.Content));
				var slotHalf = (template.Height - listView.Content.ParentWidget.Height) * 0.5f;
				listView.ScrollTo (playerOffset + slotHalf, true);

				if (stop) break;
				time += Lime.Task.Current.Delta;
				yield return null;
			}
			// The slot is reinserted at its target index so that normal list layout can take over
			// again.
			playerSlot.Unlink ();
			listView.Insert (targetIndex, playerSlot);
			listView.ManualItemsPositioning = false;
		}

		bool AllowClaim
		{
			get{ return claimButton.Enabled; }
			// Showing the claim button hides the countdown and the Cancel button, and hiding it
			// shows them again.
			set { 
				claimButton.Enabled = value; 
				claimButton.Visible = value; 
				Root["TimeLeftToGet"].Visible = !value;
				Root["BtnCancel"].Visible = !value;
			}
		}

		float bounceTimeout = 0.2f;
		List<Widget> onScreenItems = new List<Widget>();
		Button claimButton;
		Button okButton;
		ListView listView;
		Lime.Widget template;
		List<IPlayer> players;
		Widget playerWidget;
		IMapInternalsForTournament mapInternals;
		bool initialized;
		int lastSeenRank;
		int newRank;
		bool seenTournamentEnd;

		Task task = null;

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged ();
		}

		/// <summary>
		/// Attaches the player to its slot widget so that Update can find the local player's index
		/// in the sorted list.
		/// </summary>
		class PlayerComponent : NodeComponent
		{
			public IPlayer Player
			{
				get;
				set;
			}
		}
	}
}
