/*
 * Animates cars driving along a spline on the map. Each car is a clone of a template, added under
 * the template's parent with a random animation, and carries a time from 0 to CarMoveTime that
 * maps to a point along the spline, reversed when inverted. The constructor places 13 cars at
 * random times, redrawing up to ten times to keep them at least 3 time units apart; the last draw
 * is kept even if close. Update must run each frame to move cars, spawn new ones on a random
 * timer, and remove those that finish.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class SydneyCars
	{
		class Car
		{
			public Widget gfx;
			public float time;
		}

		List<Car> cars = new List<Car>();
		const float CarMoveTime = 70;

		private Spline spline;
		private Widget carTemplate;
		private float splineLength;
		private float nextCarSpawnTimer;
		private bool inverted;

		public SydneyCars(Spline spline, Widget carTemplate, bool inverted)
		{
			this.spline = spline;
			this.carTemplate = carTemplate;
			this.splineLength = this.spline.CalcLengthRough();
			this.inverted = inverted;
			nextCarSpawnTimer = Mathf.RandomFloat(5, 15);

			for (int i = 0; i < 13; i++) {
				float time = Mathf.RandomFloat(0, CarMoveTime);
				for (int j = 0; j < 10; j++) {
					if (!CheckIntersections(time)) {
						break;
					}
					time = Mathf.RandomFloat(0, CarMoveTime);
				}

				var car = SpawnCar();
				car.time = time;
			}
		}

		private bool CheckIntersections(float time)
		{
			foreach (var c in cars) {
				if (Mathf.Abs(c.time - time) < 3) {
					return true;
				}
			}
			return false;
		}

		private Car SpawnCar()
		{
			var car = new Car();
			car.gfx = carTemplate.DeepCloneFast() as Widget;
			car.gfx.Visible = true;
			carTemplate.Parent.AddNode(car.gfx);
			car.gfx.RunAnimation(Mathf.RandomInt(1, 22).ToString());
			car.time = 0;
			cars.Add(car);
			return car;
		}

		private Vector2 CalcPoint(float time)
		{
			// 0<=time<=CarMoveTime
			float t = time / CarMoveTime;
			if (inverted) {
				t = 1 - t;
			}
			var p = spline.CalcPoint(t * splineLength);
			return spline.CalcLocalToParentTransform().TransformVector(p);
		}

		public void Update(float delta)
		{
			nextCarSpawnTimer -= delta;
			if (nextCarSpawnTimer <= 0) {
				SpawnCar();
				nextCarSpawnTimer = Mathf.RandomFloat(3.0f, 14.0f);
			}
			foreach (var car in cars) {
				car.time += delta;
				if (car.time >= CarMoveTime) {
					car.gfx.Unlink();
					car.gfx = null;
					continue;
				}
				car.gfx.Position = CalcPoint(car.time);
				// The car faces a point 0.2 time units ahead, with a fixed 90 degree offset added
				// to the angle.
				car.gfx.Rotation = (CalcPoint(car.time + 0.2f) - car.gfx.Position).Atan2Deg + 90;
			}
			// Finished cars are only marked inside the loop and removed here, because the list
			// cannot change while it is enumerated.
			cars.RemoveAll((car) => car.gfx == null);
		}
	}
}
