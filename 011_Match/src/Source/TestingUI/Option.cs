/*
 * A checkbox over a widget: a click flips the state, shows or hides its BulletCheck child and
 * fires Toggled. Setting Enabled does the same and fires Toggled even when the value is unchanged.
 */
using System;
using Lime;

namespace Match.Source.TestingUI
{
	internal class Option
	{
		public Action<bool> Toggled;
		private bool enabled;
		private readonly Widget root;

		public bool Enabled
		{
			get => enabled;
			set
			{
				enabled = value;
				Toggle(enabled);
			}
		}

		public Option(Widget root, string title = "")
		{
			if (!string.IsNullOrEmpty(title))
			{
				root["Text"].Text = title;
			}
			this.root = root;
			root["BulletCheck"].Visible = Enabled;
			root.Clicked += () => { Toggle(!Enabled); };
		}

		private void Toggle(bool enabled)
		{
			this.enabled = enabled;
			root["BulletCheck"].Visible = enabled;
			Toggled?.Invoke(enabled);
		}
	}
}
