/*
 * Holds a key building's price as four integer fields and combines them into one Resources value
 * on demand.
 */
namespace Match
{
        public class KeyBuildingDesc
        {
                public int CostScience;
                public int CostTech;
                public int CostArt;
                public int CostGems;

                public Resources Cost
                {
                        // Returns a new Resources on each call, so edits to it do not change the
                        // cost fields. Gold is not assigned here.
                        get
                        {
                                return new Resources()
                                {
                                        GreenGem = CostGems,
                                        Tech = CostTech,
                                        Science = CostScience,
                                        Art = CostArt
                                };
                        }
                }
        }
}
