/*
 * Redirects a widget's animation to a randomly chosen marker when playback reaches a start marker.
 * The handler is attached to the start marker's CustomAction, moves with the owner, and does
 * nothing when no target markers are set.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components.AnimationComponents
{
    /// <summary>
    /// Utilize this component to randomize animations.
    /// </summary>
    [TangerineMenuPath("Redirect On Marker Component")]
    [TangerineRegisterComponent]
    [AllowMultipleComponents]
    [AllowedComponentOwnerTypes(typeof(Widget))]
    [TangerineTooltip("Utilize this component to randomize animations.")]
    public class RedirectOnMarkerComponent : NodeBehavior
    {
        [YuzuMember]
        [TangerineIgnore]
        public string Animation { get; set; } = string.Empty;

        [YuzuMember]
        [TangerineIgnore]
        public string StartMarker { get; set; }

        [YuzuMember]
        [TangerineStaticProperty]
        [TangerineTooltip("List of markers from which a target is randomly selected for redirection.")]
        public List<string> TargetMarkers { get; set; } = new List<string>();

        /// <summary>
        /// Detaches from the old owner before attaching to the new one, so StartAnimation fires
        /// only for the current owner and is never attached twice.
        /// </summary>
        protected override void OnOwnerChanged(Node oldOwner)
        {
            UnsubscribeFromAnimation(oldOwner);
            SubscribeToAnimation(Owner);
            base.OnOwnerChanged(oldOwner);
        }

        private void StartAnimation()
        {
            if (Owner == null || TargetMarkers == null || !TargetMarkers.Any())
            {
                return;
            }

            // The Any() check above guarantees Count is at least 1, so the upper bound Count - 1
            // is never negative.
            var markerIndex = Mathf.RandomInt(0, TargetMarkers.Count - 1);
            // Restarts the same named animation from the chosen marker.
            Owner.RunAnimation(TargetMarkers[markerIndex], Animation);
        }

        private void SubscribeToAnimation(Node owner)
        {
            // If the owner lacks the named animation or that animation lacks StartMarker, nothing
            // is attached and the component stays inert.
            if (owner == null ||
                !owner.Animations.TryFind(Animation, out var animation) ||
                !animation.Markers.TryFind(StartMarker, out var marker))
            {
                return;
            }

            marker.CustomAction += StartAnimation;
        }

        private void UnsubscribeFromAnimation(Node owner)
        {
            if (owner == null ||
                !owner.Animations.TryFind(Animation, out var animation) ||
                !animation.Markers.TryFind(StartMarker, out var marker))
            {
                return;
            }

            marker.CustomAction -= StartAnimation;
        }
    }
}
