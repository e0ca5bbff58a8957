/*
 * Hosts a compact shop whose content and flow come from an injected Controller. Loading starts in
 * the constructor with the controller's preload task, and InitializeTask waits for that task
 * before building widgets, wiring buttons and choosing a promo banner state. After initialization
 * the controller is updated every frame and its Run task drives the dialog until it closes.
 * Cancel, the back button and odds requests are queued as events on EventQueue rather than handled
 * directly, so the controller decides what happens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.Shop.Compact;
using RainbowDash;
using Task = Lime.Task;

namespace Match
{
	public class CompactShopDialog : AsyncDialog
	{
		public readonly EventQueue EventQueue = new EventQueue();

		/// <summary>
		/// Public hook raised from base.Closed. CheatReopen moves it to the replacement dialog.
		/// </summary>
		public Action Closed;
		/// <summary>
		/// Either supplied by the caller, which shows the balance elsewhere, or created over this
		/// dialog's own Amount widget.
		/// </summary>
		public ScoreUpdater ScoreUpdater;

		WheelOfFortuneBanner wheelOfFortuneBanner;

		enum PromoState { None, WoF, InfLives }
		SimpleStateAnimation<PromoState> stateAni;

		Task preloadTask;
		Controller controller;

		public CompactShopDialog(Controller controller, ScoreUpdater externalScoreUpdater)
			: base("Shell/CompactShop", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			this.controller = controller;
			ScoreUpdater = externalScoreUpdater;
			StartLoading();
			base.Closed += () => Closed?.Invoke();
		}

		public override AsyncDialog StartLoading()
		{
			// The guard keeps repeated StartLoading calls from queuing the preload more than once.
			if (preloadTask == null) {
				preloadTask = The.World.Tasks.Add(controller.PreloadTask(this));
			}
			return base.StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			while (!preloadTask.Completed) {
				yield return null;
			}
			preloadTask = null;

			// An external updater already displays the balance, so the dialog's own currency group
			// is hidden.
			if (ScoreUpdater == null) {
				ScoreUpdater = new ScoreUpdater(Root["Amount"]);
			} else {
				Root["CurrencyGroup"].Visible = false;
			}

			stateAni = new SimpleStateAnimation<PromoState>(Root.Animations.Find("PromoState"));
			wheelOfFortuneBanner = new WheelOfFortuneBanner(Root["PromoFreeSpin"]);

			Root["BtnCancel"].Clicked = () => EventQueue.Enqueue(BasicEventInstanced<Shop.CloseShopRequest>.Instance);
			wheelOfFortuneBanner.OddsRequested += () => EventQueue.Enqueue(BasicEventInstanced<Shop.OddsRequest>.Instance);

			yield return controller.InitializeTask();

			// Priority is free spin first, then the infinite lives promo, but only if some
			// hard-purchase slot grants promo duration, otherwise no promo.
			if (wheelOfFortuneBanner.Enabled) {
				stateAni.SwitchState(PromoState.WoF);
			} else {
				if (Toolbox.InfiniteLivesPromoEnabled() && controller.Slots.OfType<Shop.HardPurchaseSlot>().Any(s => s.InfiniteLivesPromoDurationForPurchase > 0)) {
					stateAni.SwitchState(PromoState.InfLives);
				} else {
					stateAni.SwitchState(PromoState.None);
				}
			}

			Root.Updated += Update;
			Root.Tasks.Add(MainTask);
		}

		protected override bool HandleAndroidBackButton()
		{
			EventQueue.Enqueue(BasicEventInstanced<Shop.CloseShopRequest>.Instance);
			return true;
		}

		/// <summary>
		/// The dialog closes itself once the controller's Run sequence finishes.
		/// </summary>
		IEnumerator<object> MainTask()
		{
			yield return controller.Run();
			Close();
		}

		void Update(float delta)
		{
			controller.Update();
		}

		public override void FillDebugMenuItems(RainbowDash.Menu menu)
		{
			var section = menu.Section("Main");
			section.Item(
				"Enable infinite lives promo", () => {
					CheatEnableInfLivesPromo();
					CheatReopen();
				}, null, false, RainbowDash.Platform.All);

			section.Item(
				"Enable free spin", () => {
					The.Config.InfiniteLivesPromoEnabled = 0;
					The.Config.WheelOfFortuneForIAPEnabled = 1;
					CheatReopen();
				}, null, false, RainbowDash.Platform.All);

			if (The.Config.CompactShopSlotWithInfiniteLivesEnabled) {
				section.Item(
					"Disable compact shop 3rd slot with infinite lives", () => {
						The.Config.CompactShopSlotWithInfiniteLivesEnabled = false;
						CheatReopen();
					}, null, false, RainbowDash.Platform.All);
			} else {
				section.Item(
					"Enable compact shop 3rd slot with infinite lives", () => {
						The.Config.CompactShopSlotWithInfiniteLivesEnabled = true;
						CheatEnableInfLivesPromo();
						CheatReopen();
					}, null, false, RainbowDash.Platform.All);
			}

			base.FillDebugMenuItems(menu);
		}

		void CheatEnableInfLivesPromo()
		{
			The.Config.InfiniteLivesPromoEnabled = 1;
			The.Config.InfiniteLivesPromoTimeRange = new UnlockRange {
				Begin = TimeServer.GetTime(),
				End = TimeServer.GetTime() + TimeSpan.FromDays(1),
			};
		}

		void CheatReopen()
		{
			var closed = Closed;
			Closed = null;
			// If the updater's widget is outside Root it came from the caller and is handed on.
			// Otherwise the new dialog creates its own.
			bool isExternalScoreUpdater = !ScoreUpdater.GetWidget().ChildOf(Root);
			// Clearing Closed first keeps the caller from being notified by this close. The
			// replacement is created only after this dialog is hidden, with the controller reset
			// and the handler restored.
			Hidden += () => {
				controller.ResetForReopen();
				new CompactShopDialog(controller, isExternalScoreUpdater ? ScoreUpdater : null).Closed = closed;
			};
			Close();
		}
	}
}
