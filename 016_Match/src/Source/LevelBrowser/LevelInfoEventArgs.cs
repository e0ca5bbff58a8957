/*
 * Event arguments that carry either one level or a snapshot of several.
 */
namespace Match.Source.LevelBrowser
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class LevelInfoEventArgs : EventArgs
    {
        public LevelInfo Level { get; private set; }

        public LevelInfoEventArgs(LevelInfo level)
        {
            this.Level = level;
        }
    }

    public class LevelsInfoEventArgs : EventArgs
    {
        public LevelInfo[] Levels { get; private set; }

        public LevelsInfoEventArgs(IEnumerable<LevelInfo> levels)
        {
            // ToArray copies the sequence when the object is built, so later changes to the source
            // do not show up in Levels.
            this.Levels = levels.ToArray();
        }
    }
}
