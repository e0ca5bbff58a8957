/*
 * Binds a label to an action invoked with that label.
 */
using System;

namespace Match.Testing
{
	public class ButtonSetting
	{
		public readonly string Label;
		public readonly Action Task;

		public ButtonSetting(string label, Action<string> task)
		{
			Label = label;
			Task = () => task.Invoke(Label);
		}
	}
}
