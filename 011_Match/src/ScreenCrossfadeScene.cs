/*
 * Plays a transition scene from an asset bundle over the world, runs a callback or coroutine while
 * it covers the screen, then plays the scene's hide animation and removes it. Each constructor
 * restricts input to the frame until the frame is unlinked. With a texture, the image is centered
 * in the scene's ImageGroup. Without one, the whole frame is centered and scaled up on large
 * screens.
 */
using System;
using System.Collections.Generic;
using RainbowDash;
using Lime;

namespace Match
{
	internal class ScreenCrossfadeScene
	{
		public ScreenCrossfadeScene(string path, Action action, ITexture texture = null)
		{
			var frame = (Frame)Node.CreateFromAssetBundle(path);
			frame.Layer = 29;
			frame.PushToNode(The.World);
			frame.Size = The.World.Size;

			if(texture != null)
			{
				frame.Pivot = Vector2.Zero;
				frame.Position = Vector2.Zero;

				var imageGroup = frame["ImageGroup"];
				imageGroup.Size = The.World.Size;

				var image = new Image(texture);
				image.PushToNode(imageGroup);
				image.CenterOnParent();
			}
			else
			{
				// The scale factor is the larger world side divided by 1366, applied only when it
				// is at least 1. For example, 2732 doubles the scale, while 1024 leaves it
				// unchanged.
				var i = Mathf.Max(The.World.Width, The.World.Height) / 1366;
				if (i >= 1)
				{
					frame.Scale *= i;
				}
				
				frame.Pivot = Vector2.Half;
				frame.CenterOnParent();
				frame.Size = The.World.Size;			
			}
			
			var input = frame.Input as WidgetInput;
			input.RestrictScope();

			frame.RunAnimation("Show");
			// When the Show animation stops, any tutorial is closed, the action runs, and Hide
			// starts; the cleanup handler is attached at the same time.
			frame.AnimationStopped += () =>
			{
				if (TutorialDialog.Instance != null)
				{
					TutorialDialog.Instance.Close(false);
				}

				action.SafeInvoke();
				
				frame.RunAnimation("Hide");
				frame.AnimationStopped += () =>
				{
					input.DerestrictScope();
					frame.Unlink();
					GC.Collect();
				};
			};
		}

		public ScreenCrossfadeScene(string path, IEnumerator<object> action, ITexture texture = null)
		{
			var frame = (Frame)Node.CreateFromAssetBundle(path);
			frame.Layer = 29;
			frame.PushToNode(The.World);
			frame.Size = The.World.Size;

			// This overload also checks that ImageGroup exists before taking the texture path;
			// otherwise it falls back to scaling the frame.
			if (texture != null && frame.TryFindNode("ImageGroup") != null)
			{
				frame.Pivot = Vector2.Zero;
				frame.Position = Vector2.Zero;

				var imageGroup = frame["ImageGroup"];
				imageGroup.Size = The.World.Size;

				var image = new Image(texture);
				image.PushToNode(imageGroup);
				image.CenterOnParent();
			}
			else
			{
				var i = Mathf.Max(The.World.Width, The.World.Height) / 1366;
				if (i >= 1)
				{
					frame.Scale *= i;
				}

				frame.Pivot = Vector2.Half;
				frame.CenterOnParent();
				frame.Size = The.World.Size;
			}

			var input = frame.Input as WidgetInput;
			input.RestrictScope();

			frame.RunAnimation("Show");
			frame.AnimationStopped += () =>
			{
				if (TutorialDialog.Instance != null)
				{
					TutorialDialog.Instance.Close(false);
				}

				// The action coroutine runs as a task on the frame, so Hide starts only after it
				// finishes.
				frame.Tasks.Add(Hide(frame, action));
			};
		}

		IEnumerator<object> Hide(Frame frame, IEnumerator<object> action)
		{
			// Waits for the action coroutine to finish before the scene is hidden.
			yield return action;

			frame.RunAnimation("Hide");

			frame.AnimationStopped += () =>
			{
				var input = frame.Input as WidgetInput;
				input.DerestrictScope();
				frame.Unlink();
				GC.Collect();
			};
		}
	}
}
