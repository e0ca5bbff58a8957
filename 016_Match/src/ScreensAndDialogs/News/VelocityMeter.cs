/*
 * Estimates movement velocity from position samples kept for the last 0.15 seconds: the
 * displacement between the oldest and newest sample is divided by the time between them, with zero
 * returned for fewer than two samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.News
{
	class VelocityMeter
	{
		struct Sample
		{
			public Vector2 Position;
			public DateTime Time;
		}

		readonly List<Sample> samples = new List<Sample>();

		const float MeasureTimeInterval = 0.15f;

		public void AddSample(Vector2 position)
		{
			samples.Add(new Sample { Position = position, Time = DateTime.Now });
			// Old samples are pruned only when a new one is added.
			samples.RemoveAll(s => (DateTime.Now - s.Time).TotalSeconds > MeasureTimeInterval);
		}

		public Vector2 CalcVelocity()
		{
			if (samples.Count < 2) {
				return Vector2.Zero;
			}
			var first = samples.First();
			var last = samples.Last();
			var deltaTime = (float)(last.Time - first.Time).TotalSeconds;
			// Two samples with the same timestamp would divide by zero, so the raw displacement is
			// returned instead.
			if (deltaTime < float.Epsilon) {
				return last.Position - first.Position;
			}
			return (last.Position - first.Position) / deltaTime;
		}
	}
}
