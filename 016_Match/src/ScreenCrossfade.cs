/*
 * Covers the world with a black full-size image on layer 29 that captures all input. It can fade
 * in, then runs the caller's action while the screen is covered, can fade out, and finally removes
 * the image. The fade is a coroutine stepped by the image's Updating event. The back-button
 * handler returns true until the task ends.
 */
using System.Collections.Generic;
using Lime;

namespace Match
{
	internal class ScreenCrossfade
	{
		const float FadeTime = 0.3f;
		private Image image;
		private Frame frame;
		private CoolWorkflow workflow;
		private System.Action action;

		public ScreenCrossfade(System.Action action, bool doFadeIn = true, bool doFadeOut = true)
		{

			The.Application.AndroidBackButtonPressed += HandleAndroidBackButton;
			this.action = action;
			image = new Image()
			{
				Size = The.World.Size,
				Layer = 29,
				Shader = ShaderId.Silhuette,
				Color = Color4.Black,

			};

			if (doFadeIn) {
				image.Opacity = 0f;
			}
			frame = new Frame()
			{
				Layer = 29
			};
			image.PushToNode(frame);
			frame.PushToNode(The.World);
			frame.Input.CaptureAll();

			workflow = new CoolWorkflow();
			workflow.Add(MainTask(doFadeIn, doFadeOut));

			image.Updating += workflow.Update;
		}

		bool HandleAndroidBackButton()
		{
			return true;
		}

		IEnumerator<object> MainTask(bool doFadeIn, bool doFadeOut)
		{
			if (doFadeIn) {
				float t = 0f;
				while (t < FadeTime) {
					// Opacity rises linearly with time: at t = 0.15, it is 0.15 / 0.3 = 0.5.
					image.Opacity = t / FadeTime;
					yield return 0;
					t += CoolWorkflow.Current.Delta;
				}
			}

			// Any open tutorial dialog is closed while the screen is covered, before the action
			// runs.
			if (TutorialDialog.Instance != null) {
				TutorialDialog.Instance.Close ();
			}

			action.SafeInvoke();

			if (doFadeOut) {
				float t = 0f;
				while (t < FadeTime)
				{
					image.Opacity = 1 - t / FadeTime;
					yield return 0;
					t += CoolWorkflow.Current.Delta;
				}
			}
			frame.Input.ReleaseAll();
			frame.Unlink();

			System.GC.Collect();

			The.Application.AndroidBackButtonPressed -= HandleAndroidBackButton;
		}
	}
}
