/*
 * Plain data pairing a level number with a Resources reward.
 */
namespace Match
{
        public class CollectibleDesc
        {
                public int Level;
                public Resources Reward;
        }
}
