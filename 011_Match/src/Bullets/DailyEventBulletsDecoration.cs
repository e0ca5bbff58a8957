/*
 * Shows the daily-event marker on main bullets whose level still has an uncollected event symbol.
 * Update runs once from Init and can be called again. While the event is inactive it does nothing;
 * otherwise it hides every marker and then shows only those of the matching bullets, loading their
 * lazy frames first.
 */
using System.Collections.Generic;
using System.Linq;
using TravelMatch.Types.CustomWidgets;

namespace Match.Bullets
{
	public class DailyEventBulletsDecoration : BulletsDecoration
	{
		public void Update()
		{
			var cityData = bulletsController.CityData;
			if (!IsDailyEventActive(cityData))
			{
				return;
			}
			foreach (var bullet in bulletsController.Bullets)
			{
				bullet.Button["DailyEvent"].Visible = false;
			}
			var bulletsWithSymbols = GetBulletsWithSymbols();
			if (!bulletsWithSymbols.Any())
			{
				return;
			}
			foreach (var bulletWithSymbol in bulletsWithSymbols)
			{
				var dailyEvent = bulletWithSymbol.Button.Find<LazyFrame>("DailyEvent");
				dailyEvent.EnsureLoaded();
				dailyEvent.Visible = true;
			}
		}

		public override IEnumerator<object> Init(BulletsController bulletsController)
		{
			yield return base.Init(bulletsController);
			Update();
		}

		public override void Dispose()
		{
		}

		public List<Bullet> GetBulletsWithSymbols()
		{
			var cityData = bulletsController.CityData;
			// A missing event or symbol list gives an empty result, and branch bullets are never
			// matched.
			var symbols = cityData.DailyEvent?.Symbols;
			return bulletsController.Bullets
				.Where(bullet => symbols != null && symbols.Any(symbol => symbol.LevelIndex == bullet.LevelIdentity.Index && !symbol.Collected))
				.ToList();
		}

		/// <summary>
		/// Active means the event exists, is not waiting to be switched, is not expired or
		/// completed, and is not blocked by the marble event.
		/// </summary>
		private bool IsDailyEventActive(CityData cityData)
		{
			return cityData.DailyEvent != null
				&& !cityData.DailyEvent.MustBeSwitched()
				&& !cityData.DailyEvent.IsExpired()
				&& !cityData.DailyEvent.IsCompleted()
				&& !The.EventManager.MarbleEvent.IsBlockingEvents();
		}
	}
}
