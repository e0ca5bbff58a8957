/*
 * An event built from child events. Queries on the compound are answered from its children: it is
 * active if its own hook or any child is active, completed only when every child is, and it needs
 * exit confirmation if any child does. Blocking, cheats, debug output, analytics and
 * initialisation are passed on to each child in list order. The protected hooks are called before
 * the children. Children hand asset availability, tracking name and stats inclusion back to the
 * root, and build their event path under the root's path.
 */
using Lime;
using RainbowDash;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Match.Source.Game
{
	public abstract class CompoundEvent : Event
	{
		public abstract List<CompoundChildEvent> Events { get; }
		
		protected abstract string CheatsSectionName { get; }

		public abstract class CompoundChildEvent : Event
		{			
			private readonly CompoundEvent rootEvent;

			protected abstract string InternalPath { get; }
			
			protected CompoundChildEvent(CompoundEvent rootEvent) => this.rootEvent = rootEvent;

			public override bool IsAssetsAvailable() => rootEvent.IsAssetsAvailable();

			/// <summary>
			/// With an empty InternalPath the child shares the root's path. Otherwise it becomes
			/// "rootPath/InternalPath".
			/// </summary>
			protected override sealed string GetEventPath() => string.IsNullOrEmpty(InternalPath) ? 
				rootEvent.GetEventPath() : 
				$"{rootEvent.GetEventPath()}/{InternalPath}";

			public override string DataTrackingName => rootEvent.DataTrackingName;

			public override bool ShouldBeInEventStats() => rootEvent.ShouldBeInEventStats();

			/// <summary>
			/// Child cheats go into the parent's section through AddCheats, which the parent's
			/// AddCheatSection calls, so the per-child menu entry point always throws.
			/// </summary>
			public sealed override void AddCheatSection(Menu menu) => 
				throw new Exception("Use AddCheats instead of AddCheatSection");

			public abstract Badge GetBadge(IMapInternals map);
			
			public abstract void AddCheats(Section section);
		}
			
		public sealed override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1,
			int tier = -1, bool turnMade = true)
		{
			return Events.Any(e => e.NeedToShowExitConfirmation(city, level, subLevel, tier, turnMade));
		}

		public sealed override bool IsActive() => IsSelfActive() ? true : Events.Any(e => e.IsActive());
		
		/// <summary>
		/// LINQ All returns true for an empty Events list, so a compound with no children counts as
		/// completed.
		/// </summary>
		public sealed override bool IsCompleted() => Events.All(e => e.IsCompleted());
		
		/// <summary>
		/// Both overrides are empty, so Block and Unblock below only track lock sources and pass
		/// them on to the children.
		/// </summary>
		protected sealed override void Disable() { }
		
		protected sealed override void UndoDisabling() { }

		public override void Block(object lockSource)
		{
			if (lockSource == null)
				throw new ArgumentNullException();
			if (!IsBlocked())
				Disable();
			lockSources.Add(lockSource);
			// Each child gets the same lock source, so a child stays blocked until the same object
			// is passed to Unblock.
			Events.ForEach(e => e.Block(lockSource));
		}

		public override void Unblock(object lockSource)
		{
			if (lockSource == null)
				throw new ArgumentNullException();
			
			// The state is read before removal so that UndoDisabling runs only on the change from
			// blocked to unblocked, not when other sources still hold a lock.
			var isBlocked = IsBlocked();
			lockSources.Remove(lockSource);
			Events.ForEach(e => e.Unblock(lockSource));

			if (isBlocked && !IsBlocked())
				UndoDisabling();
		}

		/// <summary>
		/// Reports the longest time left among the children. LINQ Max over TimeSpan throws on an
		/// empty list, so at least one child is required.
		/// </summary>
		public sealed override TimeSpan GetTimeLeft() => Events.Max(e => e.GetTimeLeft());

		protected sealed override void FillDebugOverlay(Action<string> writeLine)
		{
			FillSelfDebugOverlay(writeLine);
			Events.ForEach(e => e.WriteDebugOverlay(writeLine));
		}
		
		public sealed override void AddCheatSection(Menu menu)
		{
			var section = menu.Section(CheatsSectionName);
			Events.ForEach(e => e.AddCheats(section));
			AddCheats(section);
		}

		/// <summary>
		/// Keeps the child with the most time remaining, measured at the current server time.
		/// Example: children with 2h and 5h remaining yield the second one's range; on a tie the
		/// later child wins. A single child is returned without comparison, and an empty list makes
		/// Aggregate throw.
		/// </summary>
		public sealed override UnlockRange UnlockRange =>
			Events.Aggregate((e1, e2) =>
			{
				var now = TimeServer.GetTime();
				return e1.UnlockRange.TimeRemaining(now) > e2.UnlockRange.TimeRemaining(now) ? e1 : e2;
			}).UnlockRange;

		/// <summary>
		/// The compound's own data is written first; a child adds its data only when its
		/// ShouldBeInEventStats is true.
		/// </summary>
		public sealed override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			PopulateSelfEventData(data);
			foreach (var e in Events)
			{
				if (e.ShouldBeInEventStats())
				{
					e.PopulateEventData(data);
				}
			}
		}

		/// <summary>
		/// Setup is yielded in order, the compound's own InitSelf before each child's Init in list
		/// order.
		/// </summary>
		public sealed override IEnumerator<object> Init()
		{
			yield return InitSelf();
			foreach (var e in Events)
			{
				yield return e.Init();
			}
		}

		/// <summary>
		/// One badge per child, in Events order.
		/// </summary>
		public IEnumerable<Badge> GetBadges(IMapInternals map) => Events.Select(e => e.GetBadge(map));

		protected virtual IEnumerator<object> InitSelf()
		{
			yield break;
		}
		
		protected virtual void PopulateSelfEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data) { }
		
		protected virtual void AddCheats(Section section) { }
		
		protected virtual bool IsSelfActive() => false;
		
		protected virtual void FillSelfDebugOverlay(Action<string> writeLine) { }
	}
}
