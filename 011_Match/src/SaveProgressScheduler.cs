using System;
using Lime;

namespace Match
{
    /// <summary>
    /// Tracks one pending deferred save. Something outside this class polls IsReadyForSave and
    /// saves.
    /// </summary>
    public class SaveProgressScheduler
    {
        /// <summary>
        /// MaxValue means that no deadline is set.
        /// </summary>
        private DateTime nextSaveTime = DateTime.MaxValue;
        private bool hasScheduledSave;
        public bool IsReadyForSave => DateTime.Now > nextSaveTime && hasScheduledSave;

        /// <summary>
        /// Force save within a specified amount of time
        /// </summary>
        /// <param name="seconds"> Interval for save </param>
        public void SaveInSeconds(int seconds)
        {
            Logger.Write($"Deferred save was scheduled after {seconds} seconds");
            var saveFinish = DateTime.Now + TimeSpan.FromSeconds(seconds);
            hasScheduledSave = true;

            // Only ever moves the deadline earlier. Reset restores MaxValue, so an old
            // deadline does not carry over.
            if (saveFinish < nextSaveTime)
            {
                nextSaveTime = saveFinish;
            }
        }

        /// <summary>
        /// Save progress on the next frame.
        /// </summary>
        public void SaveOnNextFrame()
        {
            Logger.Write("Deferred save was scheduled on next frame");
            hasScheduledSave = true;
            // The deadline becomes due on the next update, so IsReadyForSave turns true a frame
            // later rather than immediately.
            Application.InvokeOnNextUpdate(() => { nextSaveTime = DateTime.Now; });
        }

        /// <summary>
        /// Force save now
        /// </summary>
        public void Save()
        {
            Logger.Write("Next save has been deferred");
            The.ApplicationData.Save();
        }

        /// <summary>
        /// Reset scheduled save, no more saves after this call until user force save
        /// </summary>
        public void Reset()
        {
            // The flag and the deadline are both cleared, so a later SaveInSeconds sets a fresh
            // deadline.
            hasScheduledSave = false;
            nextSaveTime = DateTime.MaxValue;
        }
    }
}
