/*
 * Behavior that hands orientation handling to an implementation object built by the static
 * CreateImplementation factory, which must be assigned before the first ApplyOrientation call. The
 * implementation is created lazily on the first apply and reused on later ones. On Stop or Dispose
 * it is disposed and dropped, so the next apply builds a new one.
 */
using System;
using Lime;

namespace TravelMatch.Types.Components
{
    [TangerineRegisterComponent]
    public class OrientationComponent : BehaviorComponent
    {
        public static Func<OrientationComponent, IOrientationComponentImplementation> CreateImplementation;
        public IOrientationComponentImplementation Implementation { get; private set; }
        public Action OrientationApplied;

        public void ApplyOrientation()
        {
            Implementation ??= CreateImplementation(this);
            Implementation.ApplyOrientation();
        }

        protected override void Start()
        {
            ApplyOrientation();
        }

        protected override void Stop(Node owner)
        {
            Implementation?.Dispose();
            Implementation = null;
        }

        public override void Dispose()
        {
            Implementation?.Dispose();
            Implementation = null;
            base.Dispose();
        }
    }
}
