/*
 * Shows the map badge for the paid VIP account offer. It loads its widget from the root event's
 * folder and, every frame, sets its height to the badge group's scaled height. It also refreshes a
 * countdown from the event's time left and opens the event dialog with the map when clicked.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.IO;

namespace Match.Events.VIPAccount.IAP
{
    public class Badge : EventBadge<Event>
    {
        private Widget timerText;
        private Widget container;

        private readonly IMapInternals map;

        public Badge(Event @event, IMapInternals map) : base(@event)
        {
            this.map = map;
        }

        /// <summary>
        /// The badge is hidden whenever the root config turns the IAP badge off, whatever the base
        /// checks return.
        /// </summary>
        public override bool ShouldShow() => @event.RootEvent.Config.IsIAPBadgeEnabled && base.ShouldShow();

        protected override void InitInternal()
        {
            Root = Node.Load<Widget>(Path.Combine(@event.RootEvent.GetFolderPath(), "Badge"));
            Root.MinMaxSize = Root.Size;
            Root.Visible = true;

            timerText = Root["Timer"];
            container = Root["BadgeGroup"];
            // The group starts at zero scale and the root at zero size, so until something scales
            // the group the badge takes no height.
            container.Scale = Vector2.Zero;

            Root.Size = Vector2.Zero;
            // Advance runs the first step at once, so the height is already synced inside
            // InitInternal rather than one frame later.
            Root.Tasks.Add(SizeUpdateTask).Advance();

            Root["BadgeGroup"].RunAnimation("Offer", "Type");
            Root["IcoBack"].RunAnimation("Def");
        }

        public override TimeSpan GetTimeLeft() => @event.GetTimeLeft();

        protected override void OnClick() => @event.ShowEventDialog(map);

        public override void Update(float delta)
        {
            timerText.Text = Toolbox.GetFormattedTime(GetTimeLeft(), true);
        }

        private IEnumerator<object> SizeUpdateTask()
        {
            while (true)
            {
                Root.Size = new Vector2(Root.Size.X, (container.Size * container.Scale).Y);

                yield return null;
            }
        }

        protected override BadgeProgress BadgeProgress => @event.Progress.BadgeProgress;
    }
}
