/*
 * Extension that finds the median of floats by sorting them; an empty input gives 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace Match
{
    static class Ext
    {
        public static float Median(this IEnumerable<float> values)
        {
            var order = values.OrderBy(f => f).ToList();
            if(order.Count == 0)
            {
                return 0f;
            }
            else if(order.Count % 2 == 1)
            {
                return order[order.Count / 2];
            }
            else
            {
                // An even count averages both middle values: [1,2,3,4] gives (3+2)/2 = 2.5.
                return (order[order.Count / 2] + order[(order.Count / 2) - 1]) / 2f;
            }
        }
    }
}
