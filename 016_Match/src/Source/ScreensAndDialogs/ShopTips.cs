/*
 * Shows a shop tutorial dialog once per tutorial kind and records that it was seen. ShowTask is a
 * coroutine: it waits for any other tip to close, skips when the tutorial was already shown or
 * tutorials are turned off, then opens the dialog, waits for it to close, sets the matching
 * progress flag and saves. Resources and ResourcesWithTradeCenter share one flag.
 */
using System.Collections.Generic;
using Lime;
using Match.Source.ScreensAndDialogs;
#pragma warning disable RECS0036

// ReSharper disable once CheckNamespace
namespace Match.Source.ScreensAndDialogs
{
	public static class ShopTutorialExtensions
	{
		/// <summary>
		/// Any tutorial value not listed counts as never shown.
		/// </summary>
		public static bool WasShown(this ShopTutorial tutorial)
		{
			switch (tutorial) {
				case ShopTutorial.General:
					return The.Progress.GeneralShopTutorialShown;

				case ShopTutorial.Resources:
				case ShopTutorial.ResourcesWithTradeCenter:
					return The.Progress.ResourcesShopTutorialShown;
			}

			return false;
		}
	}
}

namespace Match.Source.ScreensAndDialogs
{
	class ShopTips : Dialog
	{
		public static IEnumerator<object> ShowTask(ShopTutorial tutorial)
		{
			yield return Task.WaitWhile(() => IsShowing);

			if (!tutorial.WasShown()) {
				if (!The.ApplicationData.ShowTutorials) {
					yield break;
				}
				IsShowing = true;
				try {
					var dialog = new ShopTips(tutorial);
					yield return Task.WaitWhile(() => !dialog.IsClosed);
					yield return 0.25f;

					switch (tutorial) {
						case ShopTutorial.General:
							The.Progress.GeneralShopTutorialShown = true;
							break;

						case ShopTutorial.Resources:
						case ShopTutorial.ResourcesWithTradeCenter:
							The.Progress.ResourcesShopTutorialShown = true;
							break;
					}

					The.ApplicationData.Save();
				} finally {
					// Runs even if the coroutine throws or is disposed early, so later tips are
					// not blocked for good.
					IsShowing = false;
				}
			}
		}

		private static bool IsShowing { get; set; }

		ShopTips(ShopTutorial tutorial)
			: base("Shell/ShopTips.Sam.scene", "Show", Layer.Dialog)
		{
			Sam.Clip(Root);
			Sam.ApplySkin(Root, Sam.Skin.Auto, Sam.Animation.Static);
			Customize(tutorial);

			Root["CloseBtn"].Clicked = Close;
		}

		/// <summary>
		/// Plays the bubble animation for the tutorial; a value with no entry is logged as an error
		/// and the bubble is left unchanged.
		/// </summary>
		void Customize(ShopTutorial tutorial)
		{
			var bubble = Root["Bubble"];
			var animationByTutorial = new Dictionary<ShopTutorial, string> {
				{ ShopTutorial.General, "Shop" },
				{ ShopTutorial.Resources, "Res" },
				{ ShopTutorial.ResourcesWithTradeCenter, "ResWithTradeCenter" }
			};
			if (animationByTutorial.ContainsKey(tutorial)) {
				bubble.RunAnimation(animationByTutorial[tutorial]);
			} else {
				Logger.Write(LogLevel.Error, "Cannot find animation for {0}", tutorial);
			}
		}
	}
}
