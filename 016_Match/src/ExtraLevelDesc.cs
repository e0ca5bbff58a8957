/*
 * Data for one extra level: what resources it costs and what it grants, each exposed as a
 * Resources value. The Need and Gives integers are public fields set by the caller after
 * construction. Only Level is set by the constructor; all other amounts start at zero.
 */
using System.Collections.Generic;

namespace Match
{
        public class ExtraLevelDesc
        {
                public int Level;
                public int NeedScience;
                public int NeedTech;
                public int NeedArt;
                public int NeedGems;
                public int NeedGold;
                public int GivesScience;
                public int GivesTech;
                public int GivesArt;
                public int GivesGems;
                public int GivesGold;

                public ExtraLevelDesc(int level)
                {
                        Level = level;
                }

                public List<NameValuePair<int>> GetRewardResources()
                {
                        // Hands the granted amounts to Toolbox.MakeResourcePair, which builds the
                        // name/value list from the Resources built by GivesResources.
                        return Toolbox.MakeResourcePair(GivesResources, false);
                }

                /// <summary>
                /// A new Resources is built on every read, so changing it does not change these
                /// fields.
                /// </summary>
                public Resources GivesResources => new Resources(GivesGems, GivesTech, GivesScience, GivesArt, GivesGold);

                /// <summary>
                /// Named property initializers map each Need field to its resource; each read
                /// returns a fresh instance.
                /// </summary>
                public Resources NeedResources => new Resources()
                {
                        GreenGem = NeedGems,
                        Tech = NeedTech,
                        Science = NeedScience,
                        Art = NeedArt,
                        Gold = NeedGold
                };
        }
}
