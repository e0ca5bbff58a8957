/*
 * Event arguments for a level together with the file it came from and that file's change time.
 */
namespace Match.Source.LevelBrowser
{
    using System;

    public class LevelInfoFilenameEventArgs : LevelInfoEventArgs
    {
        public string FileName { get; private set; }
        public DateTime FileChangeTime { get; private set; }

        public LevelInfoFilenameEventArgs(string fileName, LevelInfo level, DateTime fileChangeTime)
            : base(level)
        {
            this.FileName = fileName;
            this.FileChangeTime = fileChangeTime;
        }
    }
}
