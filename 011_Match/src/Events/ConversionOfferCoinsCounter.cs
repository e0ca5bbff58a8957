/*
 * Wraps a widget that shows a coin amount. Each Set stores the value in CurrentValue, starts the
 * Amount counter through ScoreUpdater, and returns a predicate that waits while that counter is
 * still playing.
 */
using Lime;
using TravelMatch.Types.Components;

namespace Match.Events
{
	class ConversionOfferCoinsCounter
	{
		public Widget Root { get; }
		public readonly ItemSpawnerComponent Spawner;

		public int CurrentValue { get; private set; }
		
		ScoreUpdater scoreUpdater;

		public ConversionOfferCoinsCounter(Widget root)
		{
			Root = root;
			Spawner = Root["SplineResource"].Components.Get<ItemSpawnerComponent>();
			scoreUpdater = new ScoreUpdater(Root["Amount"], 0);
		}

		public WaitPredicate Set(int amount, float duration)
		{
			// CurrentValue takes the target at once, before the count animation ends, so it can be
			// ahead of the number on screen.
			CurrentValue = amount;
			scoreUpdater.Set(amount, false, duration);
			return WaitScoreUpdater();
		}

		public WaitPredicate Set(int amount, bool instant = false)
		{
			CurrentValue = amount;
			scoreUpdater.Set(amount, instant);
			return WaitScoreUpdater();
		}

		private WaitPredicate WaitScoreUpdater()
		{
			return Task.WaitWhile(() => scoreUpdater.Playing);
		}
	}
}
