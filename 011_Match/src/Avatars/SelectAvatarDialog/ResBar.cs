/*
 * Wraps a ResourceBar limited to coins, vouchers, pearls and tickets, filled immediately when
 * created. It exposes the bar's refresh and the not-enough animation for one resource.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.Components;
using Yuzu;
using Match.Avatars.SelectAvatarDialog.Events;

namespace Match.Avatars.SelectAvatarDialog
{
    public class ResBar : InterfaceElement
    {
        private readonly ResourceBar ResourceBar;

        public ResBar(Widget root, EventQueue eventQueue) : base(root, eventQueue)
        {
            var resources = new[]
            {
                ResourceType.Coins,
                ResourceType.Vouchers,
                ResourceType.Pearls,
                ResourceType.Tickets
            };
            ResourceBar = new ResourceBar(root, resources, null);
            ResourceBar.Update(immediate:true);
        }

        /// <summary>
        /// Coroutine that waits on the not-enough animation of the given resource's component.
        /// </summary>
        public IEnumerator<object> RunNotEnoughAni(ResourceType type)
        {
            yield return ResourceBar.Components[type].RunNotEnoughAni();
        }

        public void Update(bool immediate = false)
        {
            ResourceBar.Update(immediate);
        }
    }
}
