/*
 * Counts queued animations and registered updates, grouping the updates by type and, for behavior
 * components, by owner type.
 */
using System;
using System.Linq;
using System.Reflection;
using Lime;

namespace Match.Overlay.Modes
{
    public class Updates : OverlayMode
    {
        public Updates() : base("Updates")
        {
        }

        public override void Update(float delta)
        {
            // ToArray runs the enumeration once, for both the count and the grouping.
            var updates = Toolbox.EnumerateUpdates().ToArray();

            var animations = The.World.Manager.Processors.OfType<AnimationProcessor>().Select(p =>
                p.GetType().GetField("currQueue",  BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p));
            AddInfoString($"Animations: {animations.Sum(q => (int)q.GetType().GetProperty("Count", BindingFlags.Public | BindingFlags.Instance).GetValue(q))}");
            
            AddInfoString($"Updates: {updates.Length}");
            foreach (var a in updates.GroupBy(u => u.GetType()))
            {
                AddInfoString($"   {a.Key}: {a.Count()}");
                // Owner groups are indented under their update type.
                foreach (var b in a.OfType<BehaviorComponent>().Select(c => c.Owner).GroupBy(o => o.GetType()))
                {
                    AddInfoString($"      {b.Key}: {b.Count()}");
                }
            }
        }
    }
}
