/*
 * Empty puzzle slot whose tip opens from "ButtonTip" and points at the "ComingSoon" widget; either
 * lookup may return null.
 */
using Lime;

namespace Match.Passport.Slots
{
	public class PuzzlePlaceholderSlot : SlotWithTip
	{
		protected override Button GetTipButton()
		{
			return Root.TryFind<Button>("ButtonTip");
		}

		protected override Widget GetTipTarget()
		{
			return Root.TryFind<Widget>("ComingSoon");
		}

		public PuzzlePlaceholderSlot(Widget root, PassportController passport) : base(root, passport)
		{
		}
	}
}
