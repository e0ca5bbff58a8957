/*
 * Treats the HUD's infographics and exit buttons, which both post to one event queue, as a single
 * lockable element. Lock and Unlock pass through to each button in turn.
 */
using System.Collections.Generic;
using System.Linq;
using Match.BuildYourIsland;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.Common.ExitButton;
using Match.Events.GummyOlympics.Dialogs.Common.InfographicsButton;
using Match.Events.GummyOlympics.Dialogs.TrophyRoom.HighlightedExitButton;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.TrophyRoom
{
    public class HudGroup : ILockableUIElement
    {
        private readonly IEnumerable<ILockableUIElement> lockableUIElements;
        
        public InfographicsButton InfographicsButton { get; private set; }
        
        public HighlightedExitButton.HighlightedExitButton ExitButton { get; private set; }
        
        /// <summary>
        /// Reports locked only when every button is locked; if one is locked and the other is not,
        /// the group counts as unlocked.
        /// </summary>
        public bool IsLocked => lockableUIElements.All(item => item.IsLocked);

        public HudGroup(Widget root, EventQueue eventQueue)
        {
            InfographicsButton = new InfographicsButton(root["ButtonInfoGroup"], eventQueue);
            ExitButton = new HighlightedExitButton.HighlightedExitButton(root["ButtonExitGroup"], eventQueue);

            // The list holds the same instances the properties expose, so locking through the
            // group affects the buttons that callers reach by property.
            lockableUIElements = new List<ILockableUIElement>()
            {
                InfographicsButton,
                ExitButton,
            };
        }

        public void Lock()
        {
            foreach (ILockableUIElement element in lockableUIElements)
            {
                element.Lock();
            }
        }
        
        public void Unlock()
        {
            foreach (ILockableUIElement element in lockableUIElements)
            {
                element.Unlock();
            }
        }
    }
}
