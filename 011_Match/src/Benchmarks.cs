/*
 * Times loading one bullet scene with Node.Load's async flag on (reported as new) and off
 * (reported as old), then cloning each result 1000 times. It then disposes all 2000 clones and
 * shows the four millisecond figures in an alert dialog. Only the load and clone phases are timed;
 * disposal is not.
 */
using System.Diagnostics;
using Lime;

namespace Match
{
	public static class Benchmarks
	{
		public static void Clone100BulletsBenchmark()
		{
			var bulletPath = "Game/Bullets/Bullet";
			var sw = new Stopwatch();
			sw.Start();

			var newBullet = Node.Load<Button>(bulletPath, null, async: true);
			long loadingNewBulletMs = sw.ElapsedMilliseconds;
			sw.Restart();
			var oldBullet = Node.Load<Button>(bulletPath, null, async: false);
			long loadingOldBulletMs = sw.ElapsedMilliseconds;
			var newBulletClonePool = new Button[1000];
			var oldBulletClonePool = new Button[1000];
			sw.Restart();
			for (int i = 0; i < 1000; i++) {
				var clone100 = NodeCompatibilityExtensions.Clone<Button>(newBullet);
				newBulletClonePool[i] = clone100;
			}
			long newClonedMs = sw.ElapsedMilliseconds;
			
			sw.Restart();
			for (int i = 0; i < 1000; i++) {
				var clone100 = NodeCompatibilityExtensions.Clone<Button>(oldBullet);
				oldBulletClonePool[i] = clone100;
			}
			long oldClonedMs = sw.ElapsedMilliseconds;
			sw.Stop();
			
			for (int i = 0; i < 1000; i++) {
				newBulletClonePool[i].Dispose();
				newBulletClonePool[i] = null;
				oldBulletClonePool[i].Dispose();
				oldBulletClonePool[i] = null;
			}

			var resultStr = $"New bullet:\n" +
							$"Loaded from file in: {loadingNewBulletMs}ms,\n" +
							$"Cloned 1000 times in: {newClonedMs}ms,\n\n" +
							$"Old bullet:\n" +
							$"Loaded from file in: {loadingOldBulletMs}ms,\n" +
							$"Cloned 1000 times in: {oldClonedMs}ms";
			new AlertDialog(resultStr, Layer.Alert);
		}
	}
}
