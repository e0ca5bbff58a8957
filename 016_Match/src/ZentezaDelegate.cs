/*
 * Wraps a static Zenteza publisher: Init starts it with an app id and registers a private
 * listener, PlayAds and IsAdPlayable pass straight through, and Dispose removes the listeners.
 * Callers set AfterShow and AfterDownload before playing an ad. The listener runs AfterShow when a
 * view completes and AfterDownload when the call to action is clicked. It then clears each of
 * them, so a callback set for one ad does not run for a later one.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.OS;
using Com.Zenteza.Publisher;
using Java.Lang;

namespace Match
{

	/// <summary>
	/// Static wrapper around the Zenteza publisher singleton; AfterShow and AfterDownload are
	/// one-shot callbacks cleared after each ad end.
	/// </summary>
	public class ZentezaDelegate
	{
		/// <summary>
		/// Taken from the publisher's singleton once, at type initialization.
		/// </summary>
		public static ZentezaPub Instance = ZentezaPub.Instance;
		public static Action AfterShow = null;
		public static Action AfterDownload = null;

		public static void Init(Activity activity)
		{
			try
			{
				// If Init throws, the listener is never registered. Only SystemException is caught
				// and logged; other exceptions reach the caller.
				Instance.Init(activity, "ZENTEZA_APP_ID");
				Instance.SetEventListeners(new EventListener());
			}
			catch (SystemException e)
			{
				Lime.Logger.Write("Zenteza Custom Log: Failed in zenteza initialization" + e.Message);
			}
		}

		public static void Dispose()
		{
			// Pending AfterShow and AfterDownload stay set after this.
			Instance.ClearEventListeners();
		}

		public static void PlayAds()
		{
			Instance.PlayAd();
		}

		public static bool IsAdPlayable()
		{
			return Instance.IsAdPlayable;
		}

		class EventListener : Java.Lang.Object, IEventListener
		{
			/// <summary>
			/// This overload handles AfterDownload only and leaves AfterShow set.
			/// </summary>
			public void OnAdEnd(bool wasCallToActionClicked)
			{
				if (wasCallToActionClicked)
				{
					Lime.Logger.Write("Zenteza Custom Log: Ads ended and call to Action Clicked");
					if (AfterDownload != null)
						AfterDownload();
				}
				else
				{
					Lime.Logger.Write("Zenteza Custom Log: Ads ended without clicked to call to Action");
				}

				// Cleared even when nothing was clicked, so the callback does not carry over to
				// the next ad.
				AfterDownload = null;
			}

			public void OnAdEnd(bool wasSuccessfulView, bool wasCallToActionClicked)
			{
				if (wasSuccessfulView)
				{
					Lime.Logger.Write("Zenteza Custom Log: Video view is completed");
					if (AfterShow != null)
						AfterShow();
				}
				// Cleared even for an incomplete view.
				AfterShow = null;

				if (wasCallToActionClicked)
				{
					Lime.Logger.Write("Zenteza Custom Log: Ads ended and call to Action Clicked");
					if (AfterDownload != null)
						AfterDownload();
				}
				else
				{
					Lime.Logger.Write("Zenteza Custom Log: Ads ended without clicked to call to Action");
				}
				AfterDownload = null;
			}

			/// <summary>
			/// The new playable state is not stored; callers query IsAdPlayable instead.
			/// </summary>
			public void OnAdPlayableChanged(bool isAdPlayable)
			{
				Lime.Logger.Write("Zenteza Custom Log: Ads playable changed");
			}

			public void OnAdStart()
			{
				Lime.Logger.Write("Zenteza Custom Log: Ads is starting now");
			}

			public void OnAdUnavailable(string reason)
			{
				Lime.Logger.Write("Zenteza Custom Log: Ads is unavailable for reason: " + reason);
			}

			public void OnVideoView(bool isCompletedView, int watchedMillis, int videoDurationMillis)
			{
				Lime.Logger.Write("Zenteza Custom Log: Video view is triggered");

				// Completion depends only on isCompletedView; the timing values are not consulted.
				if (isCompletedView)
				{
					Lime.Logger.Write("Zenteza Custom Log: Video view is completed");
					if (AfterShow != null)
						AfterShow();
				}
				AfterShow = null;
			}
		}
	}
}
