/*
 * Wraps one puzzle city as an event, looking up config and progress for that city. Init moves the
 * city's remaining unlock time into saved progress while the event is disabled, gives it back
 * through AddUnlockTime once the event is enabled, and then keeps the stored promo end in step
 * with the city's promo. Timing, activity, assets and completion all come from the city; stats,
 * exit confirmation and cheats are switched off.
 */
using System;
using System.Collections.Generic;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.PuzzleEvent;
using Match.ScreensAndDialogs.Map;
using RainbowDash;

namespace Match.Events
{
	public class PuzzleEvent : Event
	{
		private readonly City city;

		public PuzzleEventConfig Config => The.Config.GetPuzzleEventConfig(city);
		public PuzzleEventProgress Progress => The.Progress.PuzzleEventData.GetPuzzleEventProgress(city);

		public override string DataTrackingName => city.DataTrackingName();
		public override UnlockRange UnlockRange => new UnlockRange { Begin = Config.UnlockRange.Begin, End = Config.UnlockRange.End };


		public PuzzleEvent(City city)
		{
			// Only puzzle cities are accepted.
			if (!city.IsPuzzleEventCity()) {
				throw new ArgumentException($"City should be puzzle.");
			}

			this.city = city;
		}

		public override IEnumerator<object> Init()
		{
			if (!The.Config.UseNewPuzzleCollections) {
				yield break;
			}
			// A null SavedTime means nothing has been stashed yet, so this runs once for each
			// disabled period. For example, 10 hours left on the city with the promo ending in 4
			// hours stores 6 hours.
			if (!IsEnabled() && Progress.SavedTime == null && city.IsUnlocked()) {
				var cityData = city.Data(The.Progress);
				var mapOpeningTime = Progress.PromoEndedTime.DateTime - TimeServer.GetTime();
				// A promo that has already ended counts as zero time, so the whole remaining time
				// is saved.
				if (mapOpeningTime < TimeSpan.Zero) mapOpeningTime = TimeSpan.Zero;
				//сохраняем только то, сколько осталось до конца ивента на карте
				Progress.SavedTime = city.GetUnlockRemainingTime() - mapOpeningTime;
				// Clears the unlock and marks its timeout as already handled.
				cityData.UnlockedUntil = default;
				cityData.UnlockTimeoutHandled = true;
				The.ApplicationData.SaveOnNextFrame();
			}
			
			//если ивент уже активен и его данные были сохранены - переносим их сюда
			if (IsEnabled() && Progress.SavedTime != null) {
				AddUnlockTime(Progress.SavedTime.Value);
				Progress.SavedTime = null;
				The.ApplicationData.SaveOnNextFrame();
			}
				
			// This runs last, so the stash above used the previously stored promo end.
			if (Progress.PromoEndedTime != city.PromoUnlock().End) {
				Progress.PromoEndedTime = city.PromoUnlock().End;
				The.ApplicationData.SaveOnNextFrame();
			}
		}

		public void AddUnlockTime(TimeSpan duration)
		{
			var cityData = city.Data(The.Progress);
			// Extends from the current remaining time: with 2 hours left and a duration of 6
			// hours, the city stays unlocked for 8 more hours. The end flags are reset so the
			// timeout and end message can occur again.
			cityData.UnlockedUntil = TimeServer.GetTime() + city.GetUnlockRemainingTime() + duration;
			cityData.UnlockTimeoutHandled = false;
			cityData.EndMessageShown = false;
		}

		public override void AddCheatSection(Menu menu)
		{
			
		}

		public override TimeSpan GetTimeLeft()
		{
			return city.GetUnlockRemainingTime();
		}

		public override bool IsActive()
		{
			return city.IsAvailable();
		}

		public override bool IsAssetsAvailable()
		{
			return city.IsResourcesAvailable();
		}

		public override bool IsCompleted()
		{
			return city.IsCompleted();
		}

		public override bool IsEnabled()
		{
			return Config.Enable;
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			return false;
		}

		public override bool ShouldBeInEventStats()
		{
			return false;
		}

		protected override void Disable()
		{			
		}

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
		}

		protected override void UndoDisabling()
		{
		}

		protected override string GetEventPath() => city.ToString();

		public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data) { }
	}
}
