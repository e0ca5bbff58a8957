/*
 * Manages the tickets and pearls counters, which come in two forms: separate counters, each with
 * its own show/hide, and a combined union pair under "UnionCounters". IsUnion follows whether the
 * union pair is shown, and the getters return whichever form is active, so callers update the
 * visible one. Before either switch animates, the current value is copied instantly to the
 * counters about to appear, so they show the same numbers.
 */
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface.Badges;
using Match.BuildYourIsland.StarterPack;
using Match.BuildYourIsland.TicketMania;

namespace Match.BuildYourIsland.IslandMap.Interface
{
	public class CountersGroup
	{
		TicketCounterGroup ticketCounter;
		PearlCounterGroup pearlCounter;
		ResourceCounter unionTicketCounter, unionPearlCounter;
		ShowHide unionShowHideAni;
		public Widget Root { get; }
		public bool IsUnion => unionShowHideAni.IsShown;

		public CountersGroup(Widget root, EventQueue eventQueue)
		{
			Root = root;

			var unionRoot = Root["UnionCounters"];
			unionShowHideAni = new ShowHide(unionRoot);
			ticketCounter = new TicketCounterGroup(Root["TicketCounter"], eventQueue);
			pearlCounter = new PearlCounterGroup(Root["PearlCounter"], eventQueue);
			unionTicketCounter = new ResourceCounter(unionRoot["UnionTicketCounter"]);
			unionPearlCounter = new ResourceCounter(unionRoot["UnionPearlCounter"]);
			unionTicketCounter.Button.Clicked += () => eventQueue.Enqueue(TicketCounter.TicketsClicked.Instance);
			unionPearlCounter.Button.Clicked += () => eventQueue.Enqueue(PearlCounter.PearlCounterClicked.Instance);
			unionShowHideAni.Hide(true);
		}

		public ResourceCounter GetTicketCounter()
		{
			return IsUnion ? unionTicketCounter : ticketCounter;
		}

		public ResourceCounter GetPearlCounter()
		{
			return IsUnion ? unionPearlCounter : pearlCounter;
		}

		/// <summary>
		/// If the union pair is not showing, only its hide is returned and the separate counters
		/// stay as they are. showPearls falls back to showTickets, so HideUnionCounters(false)
		/// leaves both separate counters hidden.
		/// </summary>
		public WaitPredicate HideUnionCounters(bool showTickets = true, bool? showPearls = null, bool instant = false)
		{
			if (!IsUnion)
			{
				return unionShowHideAni.Hide();
			}
			ticketCounter.Set(unionTicketCounter.CurrentValue, true);
			pearlCounter.Set(unionPearlCounter.CurrentValue, true);
			// The separate counters start showing only after the union pair has finished hiding.
			return unionShowHideAni.Hide(instant).ContinueWith(() =>
				TaskExtensions.WaitAll(
				showTickets ? ticketCounter.ShowHideAni.Show(instant) : null,
				(showPearls ?? showTickets) ? pearlCounter.ShowHideAni.Show(instant) : null
				));
		}

		public WaitPredicate ShowUnionCounters(bool instant = false)
		{
			if (IsUnion)
			{
				return unionShowHideAni.Show(instant);
			}
			unionTicketCounter.Set(ticketCounter.CurrentValue, true);
			unionPearlCounter.Set(pearlCounter.CurrentValue, true);
			// This is the reverse order: both separate counters hide together, and only then does
			// the union pair show.
			return TaskExtensions.WaitAll(
				ticketCounter.ShowHideAni.Hide(instant),
				pearlCounter.ShowHideAni.Hide(instant)
				).ContinueWith(() => unionShowHideAni.Show(instant));
		}
	}

	/// <summary>
	/// A pearl counter that owns a ShowHide over its root, starts hidden, and enqueues the same
	/// click event as the union pearl counter.
	/// </summary>
	public class PearlCounterGroup : ResourceCounter
	{
		public override ShowHide ShowHideAni => showHideAni;
		ShowHide showHideAni;

		public PearlCounterGroup(Widget root, EventQueue queue) : base(root)
		{
			showHideAni = new ShowHide(root);
			Button.Clicked += () => queue.Enqueue(PearlCounter.PearlCounterClicked.Instance);
			ShowHideAni.Hide(true);
		}
	}
}
