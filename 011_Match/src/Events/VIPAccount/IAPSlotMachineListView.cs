/*
 * Slot machine view that idles at 50 units per second and lets the user drag it. Both settings are
 * applied after the base constructor has disabled scrolling and scaled its own idle speed.
 */
using System;
using System.Collections.Generic;
using Match.Events.VIPAccount.IAP;
using Match.Events.VIPAccount.SpinTheWheel;
using Lime;

namespace Match.Events.VIPAccount
{
    public class IAPSlotMachineListView :  SlotMachineListView
    {
        public IAPSlotMachineListView(Frame frame, Widget arrows, List<Slot> slots, Slot focusSlot, Action<ChestBonus, Widget> wheelStopped) : base(frame, arrows, slots, focusSlot, wheelStopped)
        {
            RollingStage = Stage.Idle;
            idleScrollSpeed = 50;
            CanScroll = true;
        }
    }
}
