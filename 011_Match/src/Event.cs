/*
 * Abstract base for game events. Subclasses supply initialization, state checks, analytics, debug
 * output and cheat hooks. The base class keeps a set of lock sources that block activation.
 * Disable runs only when the first source is added, and UndoDisabling only when the last one is
 * removed, so each hook runs once per blocked period no matter how many sources lock the event.
 */
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using System;
using System.Collections.Generic;
using RainbowDash;

namespace Match
{
    public abstract class Event
    {
        /// <summary>
        /// Any non-null object can act as a lock source. Because this is a set, blocking twice with
        /// the same object needs only one Unblock.
        /// </summary>
        protected readonly HashSet<object> lockSources = new HashSet<object>();

        public abstract UnlockRange UnlockRange { get; }

        public abstract IEnumerator<object> Init();
        public abstract bool IsAssetsAvailable();
        public abstract bool IsEnabled();
        public abstract bool IsActive();
        public abstract bool IsCompleted();
        public abstract bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true);
        public abstract bool ShouldBeInEventStats();
        public abstract void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data);

        public virtual bool IsPlayerHasSeenEvent() => true;

        public abstract string DataTrackingName { get; }
        public abstract TimeSpan GetTimeLeft();

        public void WriteDebugOverlay(Action<string> writeLine)
        {
            FillDebugOverlay(writeLine);
            // The lock sources are listed only while at least one is present, each written using
            // its ToString.
            if (IsBlocked())
            {
                writeLine("Activation blocked by:");
                foreach (var item in lockSources)
                {
                    writeLine(item.ToString());
                }
            }
        }

        protected abstract void FillDebugOverlay(Action<string> writeLine);
        public abstract void AddCheatSection(RainbowDash.Menu menu);

        public string GetFolderPath() => "Shell/Events/" + GetEventPath();
        protected abstract string GetEventPath();
        public virtual string GetOverlayName() => GetType().Name;

        public bool IsBlocked() => lockSources.Count != 0;

        public virtual void Block(object lockSource)
        {
            if (lockSource == null)
                throw new ArgumentNullException();

            // Disable is called before the source is recorded, and only on the change from
            // unblocked to blocked.
            if (!IsBlocked())
            {
                Disable();
            }

            lockSources.Add(lockSource);
        }

        public virtual void Unblock(object lockSource)
        {
            if (lockSource == null)
                throw new ArgumentNullException();

            var wasBlocked = IsBlocked();
            // Removing a source that was never added changes nothing, and no hook runs.
            lockSources.Remove(lockSource);
            if (wasBlocked && !IsBlocked())
            {
                UndoDisabling();
            }
        }

        protected abstract void Disable();
        protected abstract void UndoDisabling();
    }
}
