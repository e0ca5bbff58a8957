/*
 * Pairs one button with a dictionary of per-button lock flags; the constructor keeps the passed
 * dictionary itself, not a copy.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class ExclusiveButtonData
	{
		public Dictionary<Button, bool> ButtonLocks { get; private set; }
		public Button ExclusiveButton { get; private set; }

		public ExclusiveButtonData(Button exclusiveButton, Dictionary<Button, bool> buttonLocks)
		{
			ButtonLocks = buttonLocks;
			ExclusiveButton = exclusiveButton;
		}
	}
}
