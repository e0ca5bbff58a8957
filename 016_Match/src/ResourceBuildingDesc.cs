/*
 * Plain configuration record for a resource building: fill time, prices per resource, type, level
 * counts and per-step tables.
 */
namespace Match
{
        public class ResourceBuildingDesc
        {
                public int FillTime;
                public int TechBuildingPrice;
                public int SciBuildingPrice;
                public int ArtBuildingPrice;
                public ResourceBuildingType SpecificType;
                public int Levels;
                public int RoadLevel;
                /// <summary>
                /// Both arrays are created with fixed lengths when the object is built.
                /// </summary>
                public int[] Capacity = new int[3];
                public int[] UpgradeCost = new int[2];
        }
}
