/*
 * Plays a transition scene loaded from a path on layer 29 above the world, capturing input. When
 * its Show animation stops, it closes any tutorial dialog, runs the caller's work, then plays Hide
 * and unlinks the frame. One constructor takes a callback that is invoked right away. The other
 * takes a coroutine, which Hide yields on the frame's tasks before hiding. With a texture, the
 * image is centered in the scene's ImageGroup, which is sized to the world. Without one, the scene
 * is scaled up on larger screens and centered.
 */
using Lime;

namespace Match
{
	internal class ScreenCrossfadeScene
	{
		public ScreenCrossfadeScene (string path, System.Action action, ITexture texture = null)
		{
			{
				var frame = new Frame(path);
				frame.Layer = 29;
				frame.PushToNode(The.World);
				frame.Size = The.World.Size;

				if (texture != null) {
					frame.Pivot = Vector2.Zero;
					frame.Position = Vector2.Zero;
					var container = frame ["ImageGroup"];

					container.Size = The.World.Size;
					var image = new Image (texture);
					image.PushToNode (container);
					image.CenterOnParent ();
				} else {
					// The longer side is compared to 1366: a 1920x1080 world gives 1920 / 1366 ≈
					// 1.41 and enlarges the scene, while a 1024x768 world gives less than 1 and
					// keeps its size.
					var scale = System.Math.Max (The.World.Width, The.World.Height) / 1366f;
					if (scale >= 1f) { frame.Scale *= scale; } 

					frame.Pivot = Vector2.Half;
					frame.CenterOnParent ();
					frame.Size = The.World.Size;
				}

				frame.Input.CaptureAll();
				frame.RunAnimation ("Show");
				frame.AnimationStopped += delegate {

					if (TutorialDialog.Instance != null) {
						TutorialDialog.Instance.Close ();
					}

					action.SafeInvoke ();
					frame.RunAnimation ("Hide");
					frame.AnimationStopped += delegate {
						frame.Input.ReleaseAll ();
						frame.Unlink ();
						System.GC.Collect ();
					};
				};
			}
		}

		public ScreenCrossfadeScene (string path, System.Collections.Generic.IEnumerator<object> action, ITexture texture = null)
		{
			{
				var frame = new Frame(path);
				frame.Layer = 29;
				frame.PushToNode(The.World);
				frame.Size = The.World.Size;

				if (texture != null) {
					frame.Pivot = Vector2.Zero;
					frame.Position = Vector2.Zero;
					var container = frame ["ImageGroup"];

					container.Size = The.World.Size;
					var image = new Image (texture);
					image.PushToNode (container);
					image.CenterOnParent ();
				} else {
					var scale = System.Math.Max (The.World.Width, The.World.Height) / 1366f;
					if (scale >= 1f) { frame.Scale *= scale; } 

					frame.Pivot = Vector2.Half;
					frame.CenterOnParent ();
					frame.Size = The.World.Size;
				}

				frame.Input.CaptureAll();
				frame.RunAnimation ("Show");
				frame.AnimationStopped += delegate {

					if (TutorialDialog.Instance != null) {
						TutorialDialog.Instance.Close ();
					}

					frame.Tasks.Add(Hide(frame, action));

				};
			}
		}

		private System.Collections.Generic.IEnumerator<object> Hide (Frame frame, System.Collections.Generic.IEnumerator<object> action)
		{
			// The work is yielded as a nested coroutine, so Hide starts only after it has
			// finished.
			yield return action;

			frame.RunAnimation ("Hide");
			frame.AnimationStopped += delegate {
				frame.Input.ReleaseAll ();
				frame.Unlink ();
				System.GC.Collect ();
			};
		}

	}
}
