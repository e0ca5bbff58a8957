/*
 * Shows a puzzle event that is announced but not yet playable. It loads the event's stamp scene
 * into the slot, switches it to "ComingSoon", connects the tip button to ShowTip when one exists,
 * and shows the download bar as full. The tip points at the loaded stamp.
 */
using Lime;
using Match.PuzzleEvent;

namespace Match.Passport.Slots
{
	public class ComingSoonPuzzleSlot : SlotWithTip
	{
		protected override bool CanOpenTip => true;
		
		public Widget EventGroup { get; private init; }

		public ComingSoonPuzzleSlot(Widget root, PassportController passport, PuzzleInfo puzzle) : base(root, passport)
		{
			EventGroup = Node.Load<Widget>("Game/Levels/" + puzzle.EventName + "/PassportStamp");
			root.AddNode(EventGroup);
			EventGroup.TryRunAnimation("ComingSoon", "StampType");
            tip = Root.TryFind<Widget>("Tip");
            Button button = GetTipButton();
			if (button is not null)
			{
                button.Clicked += ShowTip;
            }
			GetButton().RunAnimation("End", "DownloadProgress");
		}

        protected override Widget GetTipTarget()
        {
            return EventGroup;
        }
    }
}
