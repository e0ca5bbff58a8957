/*
 * What's-new slot showing a ticket amount through a ScoreUpdater that writes into TicketReward; it
 * can be revealed and has a remove animation. The constructor sets the full amount instantly.
 * Later Set calls animate the count and return a predicate that waits while the updater is
 * playing.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.WhatsNew
{
	public class TicketsSlot : BasicSlot, IRevealableSlot
	{
		public int Tickets { get; }
		public bool IsRevealed => stateAni.State == SlotState.Reveal;

		public RemoveAnimation RemoveAni { get; }

		public Widget ResourcesFlyStartWidget => Root["ResourceFlyStart"];

		/// <summary> Score updater. </summary>
		private ScoreUpdater scoreUpdater;


		public TicketsSlot(Widget root, int tickets) : base(root)
		{
			this.Tickets = tickets;
			Root.Id = $"{nameof(TicketsSlot)}_{Tickets}";
			// Starts at 0; each value the updater produces goes to SetTicketsText.
			scoreUpdater = new ScoreUpdater(root, 0, v => SetTicketsText(v));
			RemoveAni = new RemoveAnimation(root);

			// Instant, so the slot shows the full amount from the first frame, e.g. 30 tickets
			// shows "30" rather than counting up.
			Set(tickets, true);
		}

		/// <summary> Set score over time. </summary>
		public WaitPredicate Set(int amount, float duration)
		{
			// Counts from the current value to amount over duration.
			scoreUpdater.Set(amount, false, duration);
			return WaitScoreUpdater();
		}

		/// <summary> Set score. Can be skipped with setting instantly. </summary>
		public WaitPredicate Set(int amount, bool instant = false)
		{
			scoreUpdater.Set(amount, instant);
			return WaitScoreUpdater();
		}

		private WaitPredicate WaitScoreUpdater()
		{
			return Task.WaitWhile(() => scoreUpdater.Playing);
		}

		public WaitPredicate RunRevealAni()
		{
			return stateAni.SwitchState(SlotState.Reveal);
		}

		private void SetTicketsText(int tickets)
		{
			((IText)Root["TicketReward"]).SetLocalizeArguments(tickets.ToString());
		}

		public class RemoveAnimation : BasicAnimation
		{
			/// <summary>
			/// Turns true on the first Run and nothing here resets it.
			/// </summary>
			public bool IsActivated { get; private set; }

			public RemoveAnimation(Widget root) : base(root.Animations.Find("RemoveAni"))
			{ }

			public WaitPredicate Run()
			{
				IsActivated = true;
				animation.Run("Run");
				return Task.WaitForAnimation(animation);
			}

			public double CalcDuration()
			{
				// Length of the Run marker segment of RemoveAni.
				return animation.CalcDurationForMarker("Run");
			}
		}
	}
}
