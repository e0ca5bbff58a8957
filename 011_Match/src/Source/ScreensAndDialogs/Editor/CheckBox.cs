/*
 * Wraps a widget as an on/off toggle. Each state change plays an "Enabled" or "Disabled"
 * animation, and a click flips the state and reports the new value to OnClick.
 */
using System;
using Lime;

namespace Match.Source.ScreensAndDialogs.Editor
{
	class CheckBox
	{
		public Widget root;
		public Action<bool> OnClick;

		private bool enabled;

		public bool IsEnabled
		{
			set
			{
				enabled = value;
				if (enabled)
				{
					root.RunAnimation("Enabled");
				}
				else
				{
					root.RunAnimation("Disabled");
				}
			}
			get { return enabled; }
		}

		public CheckBox(Widget widget, Action<bool> OnClick, bool value)
		{
			root = widget;
			root.Clicked += Toggle;
			this.OnClick += OnClick;
			root.HitTestTarget = true;
			// The state is first set to false, so the "Disabled" animation always plays at
			// construction, and only then switched on when value is true.
			IsEnabled = false;
			if (value)
			{
				IsEnabled = true;
			}
		}

		public void Toggle()
		{
			if (!IsEnabled)
			{
				IsEnabled = true;
			}
			else
			{
				IsEnabled = false;
			}

			// Receives the state after the flip, for example true when the box was off before the
			// click.
			OnClick.Invoke(IsEnabled);
		}
	}
}
