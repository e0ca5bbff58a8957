/*
 * Yields positions along a Catmull-Rom spline through a list of points, one per task frame,
 * advancing by the frame delta times Speed.
 */
using Lime;
using System.Collections.Generic;

namespace Match
{
	public class SplineMotion
	{
		public float Speed;
		private float timePeriod;

		public SplineMotion(float timePeriod, float speed)
		{
			this.timePeriod = timePeriod;
			Speed = speed;
		}

		public IEnumerable<Vector2> Move(List<Vector2> points, System.Action<int> pointPassed = default,
			System.Action<int> startMoveToPoint = default)
		{
			var residualTime = 0f;
			// Each segment needs a neighbour on both sides. With fewer than four points nothing is
			// yielded.
			var pointIndex = 1;
			while (pointIndex < points.Count - 2)
			{
				startMoveToPoint?.Invoke(pointIndex + 1);
				var firstPoint = points[pointIndex - 1];
				var secondPoint = points[pointIndex];
				var thirdPoint = points[pointIndex + 1];
				var fourthPoint = points[pointIndex + 2];
				var currentTime = residualTime;

				// Each segment runs from points[pointIndex] to points[pointIndex + 1] and lasts
				// timePeriod units of scaled time.
				while (currentTime < timePeriod)
				{
					var k = Mathf.Lerp(currentTime / timePeriod, 0f, 1f);
					yield return Mathf.CatmullRomSpline(k, firstPoint, secondPoint, thirdPoint, fourthPoint);
					currentTime += Task.Current.Delta * Speed;
				}

				pointPassed?.Invoke(pointIndex + 1);
				// The overshoot past timePeriod is carried into the next segment as a fraction of
				// timePeriod: with timePeriod 0.5 and currentTime 0.6, the next segment starts at
				// 0.2.
				residualTime = (currentTime - timePeriod) / timePeriod;
				++pointIndex;
			}
		}
	}
}
