/*
 * Runs the piggy bank event, with all state read from and written to The.Progress and The.Config.
 * RefreshBalance empties a balance that outlived its event. ShowEventOverMessageIfRequired and the
 * badge task open EventOverDialog once the event ends. PiggyBankScreen sells the balance through
 * BFGPurchaseManager. When the purchase callback succeeds, the balance moves into gold, infinite
 * lives are granted, progress is saved, and coins fly onto the visible map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match
{
	public partial class PiggyBank
	{
		/// <summary>
		/// Does something only when the config says the balance is not kept after the event ends.
		/// </summary>
		public static void RefreshBalance()
		{
			if (The.Config.PiggyBankSaveBalanceAfterEventEnd == 0) {
				if (!The.Config.PiggyBankUnlockRange.IsEffective (The.Progress.PiggyBankLastDespoit)) {
					// Adding the negated balance brings it to zero through the same call deposits
					// use. For example, a balance of 750 adds -750.
					The.Progress.AddPiggyBankCoins (-The.Progress.PiggyBankBalance);
					The.ApplicationData.Save ();
				} else {
					The.Progress.AddPiggyBankCoins (0);
				}
			}
		}

		/// <summary>
		/// Returns true only when it has just opened the dialog.
		/// </summary>
		public static bool ShowEventOverMessageIfRequired()
		{
			if (The.Config.IsPiggyBankAvailable (true)) {
				return false;
			}
			// Shows the dialog when the event is no longer active, the player activated the bank
			// inside the unlock range, and no message has been recorded before the range ended.
			// EventOverDialog stores the current time as the shown time, so a dialog opened after
			// the end fails this check on later calls.
			if (!The.Config.IsPiggyBankActive () && 
				The.Config.IsPiggyBankAvailable (false) &&
				The.Progress.PiggyBankEventOverMessageShownTime < The.Config.PiggyBankUnlockRange.End &&
				The.Config.PiggyBankUnlockRange.IsEffective(The.Progress.PiggyBankActivatedTime)) {
				new EventOverDialog ();
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Coroutine for the map badge. Each pass refreshes the texts and the full/default look,
		/// then yields 1f before the next pass. It ends the first time the event expires or the
		/// bank stops being available.
		/// </summary>
		public static IEnumerator<object> BadgeUpdateTask(Widget badge)
		{
			// Runs first so a balance burned by an ended event is never drawn.
			RefreshBalance ();
			var pg = badge ["PiggyBank"];
			var timer = badge ["TimeLeftToGet"] as SimpleText;
			var balance = badge ["Value"] as SimpleText;
			var infinteLivesBadge = pg ["InfiniteLives"];
			balance.OverflowMode = TextOverflowMode.Minify;

			badge.RunAnimation ("Show");
			pg.RunAnimation ("Def");
			pg ["BtnPiggyBank"].Clicked = () => {new PiggyBankScreen ();};
			while (true) {
				// Read once per pass so the timer text and the exit check below use the same
				// value.
				var remainingTime = The.Config.PiggyBankUnlockRange.TimeRemaining (TimeServer.GetTime ());
				var isPiggyBankActive = The.Config.IsPiggyBankAvailable (true);
				if (isPiggyBankActive) {
					timer.Text = Toolbox.GetFormattedTime (remainingTime);
					balance.Text = The.Progress.PiggyBankBalance.ToString ();
				}
				infinteLivesBadge.Visible = (The.Config.PiggyBankInfinityLivesRewardDuration > 0);
				// Looks full only when the balance exactly equals the maximum. Checking
				// CurrentAnimation keeps each pass from restarting an animation that is already
				// playing.
				if (The.Progress.PiggyBankBalance == The.Config.PiggyBankMaximumBalance) {
					if (pg.CurrentAnimation != "Full") {
						pg.RunAnimation ("Full");
					}
				} else {
					if (pg.CurrentAnimation != "Def") {
						pg.RunAnimation ("Def");
					}
				}
				// Hides the badge in both cases, but opens the event-over dialog only when time
				// has run out.
				if (remainingTime.TotalSeconds <= 0 || !isPiggyBankActive) {
					badge.RunAnimation ("Hide");
					if (remainingTime.TotalSeconds <= 0) {
						new EventOverDialog ();
					}
					break;
				} else {
					yield return 1f;
				}
			}
		}
	}
}

namespace Match
{
	public partial class PiggyBank
	{
		public class AddDialog: Dialog
		{
			int reward;
			/// <summary>
			/// Shows the balance counting from its value before the reward up to its current value.
			/// </summary>
			public AddDialog (int reward): base ("Shell/UiScenes/PiggyBankAdd", "Show")
			{
				this.reward = reward;
			}

			public IEnumerator<object> Run()
			{
				Root.RunAnimation ("Start");
				var su = new ScoreUpdater (Root ["PiggyBankCoins/Value"]);
				// Expects the reward to be added to the balance already. For example, a balance of
				// 500 after a reward of 100 starts the counter at 400, and the marker below moves
				// it to 500.
				su.Set (The.Progress.PiggyBankBalance - reward, true);
				Root.Markers ["ChangeCoinsValueFromHere"].CustomAction = () => {
					su.Set (The.Progress.PiggyBankBalance, false);
				};
				// Stays open until the root animation stops playing.
				while (Root.IsRunning) {
					yield return 0;
				}
				Close ();
			}
		}

		public class EventOverDialog: Dialog
		{
			/// <summary>
			/// Recording the shown time and saving at once is what stops
			/// ShowEventOverMessageIfRequired from opening this dialog again.
			/// </summary>
			public EventOverDialog() : base("Shell/EventIsOverScreen", "Show")
			{
				The.Progress.PiggyBankEventOverMessageShownTime = TimeServer.GetTime();
				The.ApplicationData.Save ();
				Root ["BtnOk"].Clicked = Close;
				// The text uses the same flag RefreshBalance checks to decide whether the balance
				// is burned.
				if (The.Config.PiggyBankSaveBalanceAfterEventEnd != 0) {
					Root ["DescriptionTextGroup"].RunAnimation ("WillBeSaved");
				} else {
					Root ["DescriptionTextGroup"].RunAnimation ("WillBeBurned");
				}
			}
		}

		public class PiggyBankScreen: Dialog 
		{
			Widget win;
			Widget description;
			SimpleText balance; 
			SimpleText timer;
			Map map;
			Button buyBtn;
			/// <summary>
			/// True from the buy click until the purchase callback arrives, so CanCollect blocks a
			/// second purchase in between.
			/// </summary>
			bool purchasing = false;

			public PiggyBankScreen() : base("Shell/PiggyBankScreen", "Show")
			{
				RefreshBalance ();
				win = Root ["WinGroup"];
				description = Root ["DescriptionTextGroup"];
				balance = Root ["Value"] as SimpleText;
				timer =  Root["TimeLeftToGet"] as SimpleText;
				// The first visible Map dialog. Withdraw and the coin flight use its city, root
				// and resource bar.
				map = Dialog.VisibleDialogs.Where (d => d is Map).FirstOrDefault () as Map;

				if (The.Config.PiggyBankInfinityLivesRewardDuration > 0) {
					var InfiniteLivesBadge = Root ["InfiniteLivesBadge"];
					var l = InfiniteLivesBadge["EffectTime"] as IText;
					InfiniteLivesBadge.Visible = true;
					l.Text = Toolbox.GetFormattedTime ((long)The.Config.PiggyBankInfinityLivesRewardDuration, false, true); 
					l.OverflowMode = TextOverflowMode.Minify;
				}
				var t = description ["DescriptionText"];
				if (The.Progress.PiggyBankBalance == The.Config.PiggyBankMaximumBalance) {
					description.RunAnimation ("Full");
					t.Text = "[]The Piggy Bank is full! Open it to collect all earned coins!".Localize ();
				} else {
					description.RunAnimation ("Def");
					t.Text = "[]Open this piggy bank for a good price!\n Collect more than {0} bonus coins on regular levels".Localize (The.Config.PiggyBankMinimumCollectAmount);
				}
				// The deal tag appears only when the deal period is in effect and the bank is
				// full.
				if (The.Config.PiggyBankDeal.IsEffective (TimeServer.GetTime ()) && The.Progress.PiggyBankBalance == The.Config.PiggyBankMaximumBalance) {
					win.RunAnimation ("Deal");
					win ["DealTag"] ["Discount"].Text = The.Config.PiggyBankDeal.GetLocalizedString ();
				} else {
					win.RunAnimation ("Def");
				}
				balance.Text = The.Progress.PiggyBankBalance.ToString ();
				balance.OverflowMode = TextOverflowMode.Minify;

				Root ["BtnCancel"].Clicked = Close;
				buyBtn = Root ["BtnOk"] as Button;
				buyBtn.Clicked = () => {
					if (!CanCollect ())
						return;
					purchasing = true;
					BFGPurchaseManager.Purchase (Purchases.PiggyBankProductId);
				};

				// Close removes this handler again.
				BFGPurchaseManager.ProductPurchased += Purchased;

				Root.Updating += Update;
			}

			void Purchased(bool isSuccess, string productId, string transactionId, bool restoring = false)
			{
				// Cleared for every result and product, so a failed or unrelated purchase unblocks
				// the button.
				purchasing = false;
				if (isSuccess && productId == Purchases.PiggyBankProductId) {
					Withdraw ();
				}
			}

			/// <summary>
			/// Moves the whole balance into gold, zeroes it, stamps the collect time, grants the
			/// configured infinite lives and saves, all before stats and animations run. The amount
			/// is captured first because the balance is reset. Its Progress ratio is, for example,
			/// 1500 / 1000 = 1.5. The screen closes 3 seconds later.
			/// </summary>
			void Withdraw()
			{
				var amound = The.Progress.PiggyBankBalance;
				The.Progress.Gold += The.Progress.PiggyBankBalance;
				The.Progress.PiggyBankBalance = 0;
				The.Progress.PiggyBankLastCollect = TimeServer.GetTime ();
				The.Progress.EnableInfiniteLives (The.Config.PiggyBankInfinityLivesRewardDuration);
				The.ApplicationData.Save ();
				Stat.Event (The.Config.PiggyBankEventsEnabled, map.City, "piggy_bank", "withdraw", null, amound, 
					new { 
						fullness = The.Config.PiggyBankUnlockRange.GetProgress (TimeServer.GetTime ()),
						Progress = (float)amound / (float)The.Config.PiggyBankMinimumCollectAmount
					});
				RunFlyCoinsAnimation ();
				description.RunAnimation ("BuyAni");
				Root.Tasks.Add (Toolbox.RunWithDelayTask (3.0f, Close));
			}

			void RunFlyCoinsAnimation ()
			{
				var fx = map.Root ["FlyFxGroup"];
				var from = Root ["BuyPiggyBankFX"];
				var to = map.GetResBar () ["CoinsIcon"];

				var savedLayer = fx.Layer;
				var prefab = map.flyingGoldScaledProto == null ? map.flyingGoldProto : map.flyingGoldScaledProto;
				var startAnimationFired = false;

				// Layers the coin effects above this screen and the description above the effects,
				// and lowers the description text to the screen's layer. The layers are set back
				// after 1.5 seconds, and the original effect layer is restored in the final flight
				// callback.
				fx.Layer = Root.Layer + 1;
				description.Layer = Root.Layer + 2;
				description ["DescriptionText"].Layer = Root.Layer ;

				Root.Tasks.Add (Toolbox.RunWithDelayTask (1.5f, () => {
					fx.Layer = Root.Layer + 1;
					description.Layer = 0;
					description ["DescriptionText"].Layer = 0;
				}));

				map.Root.Tasks.Add (Toolbox.FlyRewardHelper (
					fx, 
					prefab,
					The.Config.PiggyBankCoinsReward, 
					from, 
					to,
					(w) => { if (!to.IsRunning) to.RunAnimation ("Collected"); },
					() => { if (map != null) map.RefreshMoneyAndResourcesAnimated (); },
					w => { if (!w.TryRunAnimation ("Face")) { w.RunAnimation ("Start"); startAnimationFired = true;} },
					w => { if (!startAnimationFired) w.RunAnimation ("Start"); },
					() => { fx.Layer = savedLayer; } 
				));
			}

			bool CanCollect()
			{
				// For example, with a minimum of 1000, a balance of 999 keeps the buy button
				// disabled.
				return ((!purchasing) && (The.Progress.PiggyBankBalance >= The.Config.PiggyBankMinimumCollectAmount));
			}

			/// <summary>
			/// Runs every frame: it toggles the button, updates the countdown, and closes the
			/// screen once the remaining time is negative.
			/// </summary>
			void Update(float delta)
			{
				buyBtn.Enabled = CanCollect ();
				var remainingTime = The.Config.PiggyBankUnlockRange.TimeRemaining (TimeServer.GetTime ());
				timer.Text = string.Format("[8171]Time left: {0}".Localize(), Toolbox.GetFormattedTime (remainingTime));
				if (remainingTime.TotalSeconds < 0) {
					Close ();
				}
			}

			public override void Close ()
			{
				base.Close ();
				// Unsubscribing stops a closed screen from withdrawing on later purchase
				// callbacks.
				BFGPurchaseManager.ProductPurchased -= Purchased;
			}
		}
	}
}
