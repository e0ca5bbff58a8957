/*
 * Runs the orientation marker on the animations of an orientation component's owner whenever the
 * application's orientation changes. The component is held weakly, and once it is gone or this
 * object is disposed, the next change disposes it. A disable counter suppresses application while
 * it is above zero.
 */
using System;
using System.Threading;
using TravelMatch.Types.Components;
using Lime;

namespace Match.Source.Utility
{
    public class OrientationComponentImplementation : IOrientationComponentImplementation
    {
        private WeakReference<OrientationComponent> nativeComponent;
        private int disposed;
        private int DisableCount;

        public OrientationComponentImplementation(OrientationComponent component)
        {
            nativeComponent = new WeakReference<OrientationComponent>(component);
            The.Application.OrientationChanged += ApplyOrientation;
        }
        
        public void Dispose()
        {
            // The compare-exchange lets only the first Dispose call unsubscribe, even when several
            // calls happen at once.
            if (Interlocked.CompareExchange(ref disposed, 1, 0) == 0)
            {
                The.Application.OrientationChanged -= ApplyOrientation;
            }
            nativeComponent = null;
        }
                
        public void PushDisable() => DisableCount++;
                
        /// <summary>
        /// The counter is decremented before the check, so an unmatched pop throws and leaves it
        /// negative.
        /// </summary>
        public void PopDisable()
        {
            DisableCount--;
            if (DisableCount < 0)
            {
                throw new InvalidOperationException("Component enabled more times than disabled");
            }
        }
        
        public void ApplyOrientation()
        {            
            if (nativeComponent != null && nativeComponent.TryGetTarget(out var nc))
            {
                var owner = nc.Owner;
                if (owner != null && DisableCount == 0)
                {
                    ApplyOrientation(owner, nc);        
                }
            }
            else
            {
                Dispose();
            }
        }			       

        /// <summary>
        /// Walks the animations in order and, for each one, the active markers in order. The first
        /// animation that has any active marker runs it and raises OrientationApplied, so at most
        /// one animation changes per call.
        /// </summary>
        private void ApplyOrientation(Node node, OrientationComponent orientationComponent)
        {
            var markers = The.Application.ActiveOrientationMarkers;
            foreach (var a in node.Animations)
            {
                foreach (var m in markers)
                {
                    if (a.Markers.TryFind(m, out var marker))
                    {
                        a.Run(m);
                        orientationComponent.OrientationApplied?.Invoke();
                        return;
                    }                        
                }
            }            
        }             
    }
}
