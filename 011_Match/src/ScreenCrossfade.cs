/*
 * Fades a black full-screen image in over the world, runs the given action while the screen is
 * covered, then fades back out and removes the overlay. For the whole sequence, input is
 * restricted to the overlay frame and the Android back button is swallowed. The steps run as a
 * coroutine driven by the image's Updating event.
 */
using System;
using System.Collections.Generic;
using RainbowDash;
using Lime;

namespace Match
{
	internal class ScreenCrossfade
	{
		private const float FadeTime = 0.3f;

		private Image image;
		private Frame frame;
		private CoolWorkflow workflow;
		private Action action;

		public ScreenCrossfade(Action action, bool doFadeIn = true, bool doFadeOut = true)
		{
			The.Application.AndroidBackButtonPressed += HandleAndroidBackButton;
			this.action = action; 

			image = new Image
			{
				Size = The.World.Size,
				Layer = 29,
				Shader = ShaderId.Diffuse,
				Color = Color4.Black,
			};

			if (doFadeIn)
			{
				// Without a fade-in, the image starts fully opaque and the action runs on the
				// first update.
				image.Opacity = 0;
			}

			frame = new Frame { Layer = 29 };
			image.PushToNode(frame);
			frame.PushToNode(The.World);

			var i = frame.Input as WidgetInput;
			i.RestrictScope();

			workflow = new CoolWorkflow();
			workflow.Add(MainTask(doFadeIn, doFadeOut));
			image.Updating += workflow.Update;
		}

		private bool HandleAndroidBackButton()
		{
			return true;
		}

		IEnumerator<object> MainTask(bool doFadeIn, bool doFadeOut)
		{
			if (doFadeIn)
			{
				var t = 0f;
				while (t < FadeTime)
				{
					// Opacity rises linearly with elapsed time; for example, 0.15 s in gives 0.5.
					image.Opacity = t / FadeTime;
					yield return 0;
					t += CoolWorkflow.Current.Delta;
				}
			}

			// Any open tutorial dialog is closed before the action runs.
			if (TutorialDialog.Instance != null)
			{
				TutorialDialog.Instance.Close(false);
			}

			action.SafeInvoke();

			if (doFadeOut)
			{
				var t = 0f;
				while (t < FadeTime)
				{
					image.Opacity = 1 - t / FadeTime;
					yield return 0;
					t += CoolWorkflow.Current.Delta;
				}
			}

			// Input is released and the frame removed only after the fade-out, so taps cannot
			// reach the screen below mid-transition.
			var i = frame.Input as WidgetInput;
			i.DerestrictScope();
			frame.Unlink();

			GC.Collect();

			The.Application.AndroidBackButtonPressed -= HandleAndroidBackButton;
		}
	}
}
