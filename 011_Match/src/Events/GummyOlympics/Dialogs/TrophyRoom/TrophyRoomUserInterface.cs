/*
 * Builds the trophy room's visible layer. The HUD and the trophies group both post to the base
 * class's event queue and are listed as its lockable elements. The whole layer starts hidden, and
 * Show and Hide play one show/hide animation over its root.
 */
using System.Collections.Generic;
using Lime;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;
using Match.Events.GummyOlympics.Dialogs.TrophyRoom.TrophiesGroup;
using Match.BuildYourIsland.Animations;

namespace Match.Events.GummyOlympics.Dialogs.TrophyRoom
{
    public class TrophyRoomUserInterface : LockableUserInterface
    {
        public HudGroup HudGroup { get; }

        public TrophiesGroup.TrophiesGroup TrophiesGroup { get; }
        
        public override IEnumerable<ILockableUIElement> LockableUIElements { get; }
        
        public ShowHide ShowHideAni { get; }

        public TrophyRoomUserInterface(Widget root, GummyOlympicsEvent @event)
            : base(root)
        {
            HudGroup = new HudGroup(root["HUD"], EventQueue);
            TrophiesGroup = new TrophiesGroup.TrophiesGroup(root["TrophiesGroup"] as Frame, @event, EventQueue);
            ShowHideAni = new ShowHide(root);
            // Hidden instantly at construction, so the controller's intro decides when and how the
            // layer appears.
            ShowHideAni.Hide(true);

            LockableUIElements = new List<ILockableUIElement>()
            {
                HudGroup,
                TrophiesGroup,
            };
        }
        
        public IEnumerator<object> Show(bool instant = false)
        {
            yield return ShowHideAni.Show(instant);
        }
        
        public IEnumerator<object> Hide(bool instant = false)
        {
            yield return ShowHideAni.Hide(instant);
        }
    }
}
