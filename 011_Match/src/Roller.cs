/*
 * Shows an integer in a widget's text and can count it toward a new value over time. Set either
 * writes the value at once or starts a tagged task that calls SetValue each frame. Every SetValue
 * formats the text and runs a parent animation chosen by the number's digit count.
 */
using System;
using Lime;
using System.Collections.Generic;
using Yuzu;
using ProtoBuf;

namespace Match
{
	public class Roller
	{
		private Widget widget;
		private int value;
		private Func<int, string> formatter;

		private int targetValue;
		
		private bool autoParentResize;

		public int Target { get { return targetValue; } }
		public int Value { get { return value; } }

		public Roller(Widget widget, int startValue, Func<int, string> formatter = null, bool autoParentResize = false)
		{
			if (widget == null) {
				throw new ArgumentNullException("widget");
			}
			this.widget = widget;
			value = startValue;
			targetValue = value;
			this.formatter = formatter;
			// Parent resizing is enabled only when the widget already has a parent at
			// construction.
			this.autoParentResize = autoParentResize && widget.ParentWidget != null;
			SetValue(value);
		}

		public void Set(int value, float duration = 0)
		{
			// Stopping the tagged task first keeps at most one count running, and a new count
			// starts from the value currently shown, so an interrupted count continues from where
			// it stopped.
			widget.Tasks.StopByTag("set_value_task");
			targetValue = value;
			if (duration == 0) {
				// To avoid async effects.
				SetValue(value);
			} else {
				widget.Tasks.Add(SetValueTask(SetValue, this.value, value, duration), "set_value_task");
			}
		}

		void SetValue(int value)
		{
			this.value = value;
			var text = formatter != null ? formatter(value) : value.ToString();
			RunDigitAnimation(value);
			widget.Text = text;
		}

		private void RunDigitAnimation(int value)
		{
			// The animation name is the length of the number's text plus D, e.g. "3D" for 120; a
			// minus sign counts toward the length, so -5 gives "2D".
			var anim = string.Format("{0}D", value.ToString().Length);
			widget.ParentWidget?.TryRunAnimation(anim, null, 0);
		}

		/// <summary>
		/// Progress grows by frame delta divided by duration and is clamped to 1, so the last step
		/// shows exactly target; values are rounded away from zero. Example: counting 0 to 100 over
		/// 2 seconds with a 0.5 second frame shows 25 first.
		/// </summary>
		private static IEnumerator<object> SetValueTask(Action<int> setValue, int start, int target, float duration)
		{
			var progress = 0f;
			var speed = 1 / duration;
			
			while (progress < 1)
			{
				progress = Mathf.Clamp(progress + Task.Current.Delta * speed, 0, 1);
				setValue((int)Math.Round(Mathf.Lerp(progress, start, target), MidpointRounding.AwayFromZero));
				yield return null;
			}
		}
	}
}
