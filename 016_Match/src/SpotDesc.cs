/*
 * Plain data for one level: what it requires and gives.
 */
namespace Match
{
        public class SpotDesc
        {
                public int Level;
                public Resources Gives;
                public Resources Requires;
        }
}
