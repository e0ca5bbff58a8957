/*
 * Estimates scrolling speed from position samples taken during a drag, keeping only those from the
 * last 0.15 seconds. The speed is the position change between the oldest and newest kept sample,
 * divided by the time between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.ScrollView
{
	internal class SpeedMeter
	{
		private struct Sample
		{
			public float Position;
			public DateTime Time;
		}

		private const float MeasureTimeInterval = 0.15f;

		private readonly List<Sample> samples = new List<Sample>();

		public void AddSample(float position)
		{
			samples.Add(new Sample() { Position = position, Time = DateTime.Now });
			// Dropping old samples makes a drag that pauses before release produce little or no
			// fling.
			samples.RemoveAll(s => (DateTime.Now - s.Time).TotalSeconds > MeasureTimeInterval);
		}

		public float CalcSpeed()
		{
			if (samples.Count < 2) {
				return 0;
			}
			var first = samples.First();
			var last = samples.Last();
			var dt = (float)(last.Time - first.Time).TotalSeconds;
			// Two samples with the same timestamp would divide by zero, so they count as no
			// movement.
			if (dt < float.Epsilon) {
				return 0;
			}
			// Positions 0 and 30 taken 0.1 seconds apart give 300 units per second.
			return (last.Position - first.Position) / dt;
		}
	}
}
