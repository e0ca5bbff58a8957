/*
 * Holds one level browser entry, naming the level's city, type, numbering and source file, plus
 * whether it is in the game.
 */
namespace Match.Source.LevelBrowser
{
    using System;

    internal class LevelInfoTag
    {
        public City City { get; set; }
        public LevelTypes Type { get; set; }
        public int Index { get; set; }
        public int SubIndex { get; set; }
        public int Tier { get; set; }
        public string FileName { get; set; }
        public LevelInfo Level { get; set; }        
        public DateTime FileChangeTime { get; set; }
        public bool IsInTheGame { get; set; }

        public override string ToString()
        {
            // Base levels print "City Index Tier T", and Branch levels add the sub-index, so Index
            // 3, SubIndex 2, Tier 1 prints as "… 3-2 Tier 1". Extra levels omit the tier. Any
            // other type throws.
            switch (this.Type)
            {
                case LevelTypes.Base:
                    return string.Format("{0} {1} Tier {2}", this.City, this.Index, this.Tier);
                case LevelTypes.Branch:
                    return string.Format("{0} {1}-{2} Tier {3}", this.City, this.Index, this.SubIndex, this.Tier);
                case LevelTypes.Extra:
                    return string.Format("{0} {1} Extra", this.City, this.Index);
                default:
                    throw new NotImplementedException();
            }            
        }
    }
}
