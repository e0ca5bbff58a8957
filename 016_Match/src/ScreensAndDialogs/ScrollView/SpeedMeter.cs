/*
 * Estimates scroll speed from the position samples taken during the last 0.15 seconds of
 * wall-clock time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;


namespace Match.ScreensAndDialogs.ScrollView
{
	internal class SpeedMeter
	{
		struct Sample
		{
			public float Position;
			public DateTime Time;
		}

		private const float MeasureTimeInterval = 0.15f;
		private readonly List<Sample> samples = new List<Sample>();

		public void AddSample(float position)
		{
			samples.Add(new Sample {Position = position, Time = DateTime.Now});
			// Pruning on each add keeps only recent motion, so a pause before release yields a low
			// speed.
			samples.RemoveAll(s => (DateTime.Now - s.Time).TotalSeconds > MeasureTimeInterval);
		}
		
		public float CalcSpeed()
		{
			if (samples.Count < 2)
			{
				return 0;
			}

			var first = samples.First();
			var last = samples.Last();
			var timeInterval = (float)(last.Time - first.Time).TotalSeconds;
			// Samples with equal timestamps give zero speed rather than dividing by zero.
			if (timeInterval < float.Epsilon)
			{
				return 0;
			}
			// Example: positions 0 and then 30, taken 0.1 seconds apart, give 300 units per
			// second.
			return (last.Position - first.Position) / timeInterval;
		}
	}	
}
