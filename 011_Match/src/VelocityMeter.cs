/*
 * Estimates the velocity of a 2D position from samples kept for the last 0.15 seconds, as the
 * displacement from the oldest to the newest sample per second.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	internal class VelocityMeter
	{
		private const float MeasureTimeInterval = 0.15f;

		private readonly List<Sample> samples = new List<Sample>();

		private struct Sample
		{
			public Vector2 Position;
			public DateTime Time;
		}

		public void AddSample(Vector2 position)
		{
			samples.Add(new Sample {
				Position = position,
				Time = DateTime.Now
			});
			samples.RemoveAll(s => (DateTime.Now - s.Time).TotalSeconds > MeasureTimeInterval);
		}

		public Vector2 CalcVelocity()
		{
			if (samples.Count < 2) {
				return Vector2.Zero;
			}
			var start = samples.First();
			var end = samples.Last();
			var dt = (float)(end.Time - start.Time).TotalSeconds;
			if (dt < float.Epsilon) {
				return end.Position - start.Position;
			}
			// For (0,0) then (30,0) 0.1 s later, the result is (300,0) per second.
			return (end.Position - start.Position) / dt;
		}
	}
}
