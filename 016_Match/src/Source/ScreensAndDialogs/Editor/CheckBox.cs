/*
 * Wraps a widget as a two-state toggle: each click flips IsEnabled, plays the "Enabled" or
 * "Disabled" animation and reports the new state through OnClick.
 */
using System;
using Lime;
using RainbowDash;

namespace Match.Source.ScreensAndDialogs.Editor
{
	internal class CheckBox
	{
		public Widget root;
		public bool IsEnabled { get; private set; }
		public CheckBox(Widget widget, Action<bool> OnClick, bool value)
		{
			root = widget;
			root.Clicked += Toggle;
			this.OnClick += OnClick;
			root.HitTestTarget = true;
			IsEnabled = false;
			// The initial value only plays the animation, and OnClick is not called.
			if (value) {
				root.RunAnimation("Enabled");
				IsEnabled = true;
			}
		}

		public Action<bool> OnClick;

		public void Toggle()
		{
			if (!IsEnabled) {
				root.RunAnimation("Enabled");
				IsEnabled = true;
			} else {
				IsEnabled = false;
				root.RunAnimation("Disabled");
			}
			OnClick(IsEnabled);
		}
	}
	
}
