/*
 * A dialog whose Progress setter stores the value and immediately redraws the Progress bar between
 * its Start and End markers.
 */
using System;
using Lime;
using Match.Tutorial;

namespace Match
{
	public class PreparingVideo : Dialog
	{
		public PreparingVideo() : base("Shell/PreparingVideo", "Show", Layer.Dialog)
		{
			Root.Layer = 32;
		}

		private float progress = 0f;

		public float Progress
		{
			get
			{
				return progress;
			}
			set
			{
				progress = value;
				Toolbox.SetProgressBar(Root["Progress"], "Start", "End", progress);
			}
		}
	}
}
