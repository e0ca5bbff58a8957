/*
 * Plays startup splash screens. Splash is built through Create, which starts its loading; its
 * initialization requests server time early and sets Done when the animation reaches its Done
 * marker. SplashChina closes itself at its own Done marker and enlarges its image to fill the
 * screen.
 */
using Lime;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	public class Splash : AsyncDialog
	{
		public bool Done { get; private set; }

		/// <summary>
		/// Skipping the show animation starts playback at the Done marker instead of Start.
		/// </summary>
		private Splash(bool skipShowAnimation) : base("Shell/Splash", skipShowAnimation ? "Done" : "Start", Layer.Dialog)
		{
		}

		public static Splash Create(bool skipShowAnimation)
		{
			var splash = new Splash(skipShowAnimation);
			splash.StartLoading();

			return splash;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			// preload server time
			TimeServer.GetTime();

			var marker = Root.DefaultAnimation.Markers["Done"];
			marker.CustomAction += () =>
			{
				Done = true;
			};

			yield break;
		}
	}

	public class SplashChina : Dialog
	{
		public SplashChina() : base("Shell/SplashChina", "Start", Layer.Dialog, false)
		{
			Root.DefaultAnimation.Markers["Done"].CustomAction = () => { Close(); };

			var sugar = Root["SugarSugar"];
			sugar.Updating += delta =>
			{
				// Scales up uniformly so the image's larger side matches the root's larger side;
				// it is never scaled down.
				float rootMax = Mathf.Max(Root.Width, Root.Height);
				float sugarMax = Mathf.Max(sugar.Width, sugar.Height);

				if (rootMax <= sugarMax)
				{
					sugar.Scale = Vector2.One;
					return;
				}

				var scale = rootMax / sugarMax;
				sugar.Scale = new Vector2(scale, scale);
			};
		}

		public void SetSprite(Lime.ISprite sprite)
		{
			Root["SugarSugar"].Sprite = sprite;
		}

		public static IEnumerator<object> Show(Lime.ISprite sprite)
		{
			var splash = new SplashChina();

			if (sprite != null)
				splash.SetSprite(sprite);

			while (!splash.IsClosed)
				yield return 0;
		}
	}
}
