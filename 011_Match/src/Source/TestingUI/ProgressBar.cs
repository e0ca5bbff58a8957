/*
 * A modal testing progress dialog. Setting Progress moves the bar to progress/max and shows
 * "value/max", while a stopwatch-driven update estimates the remaining time.
 */
using System;
using System.Diagnostics;
using Lime;

namespace Match.Source.TestingUI
{
	internal class ProgressBar : Dialog
	{
		private IText counter;
		private IText timePrediction;
		private decimal max;
		private decimal progress;
		private Stopwatch stopwatch;

		public decimal Progress
		{
			get => progress;
			set
			{
				progress = value;
				Toolbox.SetProgressBar(Root["Progress"], "Min", "Max", (double)value / (double)max);
				counter.Text = $"{value}/{max}";
			}
		}

		public ProgressBar(string title, decimal max, Action onStopButton) : base("Testing/progressbar", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			Root.Layer = 99;
			Root.Input.RestrictScope();
			Root["StopBtn"].Clicked = onStopButton;
			counter = Root["Counter"] as IText;
			Root["Label"].Text = title;
			timePrediction = Root["TimePrediction"] as IText;
			this.max = max;
			Root.Updated += Update;
			stopwatch = new Stopwatch();
			stopwatch.Start();
		}

		private void Update(float d)
		{
			// Roughly once a second, the gain since the last check sets the rate. Example:
			// progress goes from 40 to 50 with max 100, so 50 outstanding / 10 = 5, shown as
			// 00:00:05. A zero gain uses 1, so outstanding units count as seconds.
			if (stopwatch.ElapsedMilliseconds > 1000)
			{
				stopwatch.Restart();
				var secondsPerSecond = progress - oldProgress;
				var outstanding = max - progress;
				var rem = secondsPerSecond / decimal.One;
				if (rem == decimal.Zero) rem = decimal.One;
				var hours = outstanding / rem;
				var timeSpan = new TimeSpan(0, 0, 0, (int)hours);
				timePrediction.Text = timeSpan.ToString();
				oldProgress = progress;
			}
		}

		private decimal oldProgress;
	}
}
