/*
 * Wraps the Android Facebook SDK's active session so game code can get an access token through one
 * callback. Open stores the caller's callback and publish flag, then reports at once from a
 * session that already has a token, or opens one with read permissions. SDK state changes arrive
 * through the shared StatusCallback into StateHandler, which may ask for publish permissions
 * before reporting. Every report goes through InvokeOpenCallback, which falls back to the token
 * kept in the social database when the session has none.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Facebook;
using Lime;

namespace Match.Facebook
{
	internal static class FacebookSession
	{
		public class TokenInfo
		{
			public string AccessToken;
		}

		/// <summary>
		/// Set by each Open call and read by every later state change, so a second Open replaces
		/// the first caller's callback.
		/// </summary>
		private static Action<TokenInfo> openCallback;
		private static bool needPublishPermissions;
		private static string[] readPermissions = new string[] { "public_profile", "email", "user_friends" };
		private static string[] publishPermissions = new string[] { "publish_actions" };
		/// <summary>
		/// One shared instance serves both OpenActiveSession and publish-permission requests, so
		/// both routes end in StateHandler.
		/// </summary>
		private static readonly StatusCallback statusCallback = new StatusCallback();

		static FacebookSession()
		{
			Logger.Write("Facebook SDK version: {0}", Settings.SdkVersion);

			// Results from the login UI must be handed to the active session for the SDK to finish
			// the login.
			ActivityDelegate.Instance.ActivityResult += HandleActivityResult;
		}

		public static void Open(Action<TokenInfo> callback, bool allowLoginUI, bool requestPublishPermissions)
		{
			openCallback = callback;
			needPublishPermissions = requestPublishPermissions;

			Settings.ApplicationId = "YOUR_FACEBOOK_APP_ID";

			if (Session.ActiveSession != null && Session.ActiveSession.AccessToken != null)
			{
				InvokeOpenCallback();
			}
			else
			{
				var session = Session.OpenActiveSession(ActivityDelegate.Instance.Activity, allowLoginUI, readPermissions, statusCallback);
				// When login UI is allowed and no session comes back, StateHandler fires the
				// callback once login ends; otherwise it fires now, possibly with a cached or null
				// token.
				if (!allowLoginUI || session != null)
				{
					// open from cache.
					InvokeOpenCallback();
				}
			}
		}

		private static void HandleActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
		{
			try
			{
				Session.ActiveSession.OnActivityResult(ActivityDelegate.Instance.Activity, requestCode, (int)resultCode, data);
			}
			catch (Exception ex)
			{
				Logger.Write("Facebook error on Activity Result: {0}", ex);
			}
		}

		private static void StateHandler(Session session, SessionState state, Java.Lang.Exception exception)
		{
			if (exception != null)
			{
				HandleFacebookError(exception);
			}
			else
			{
				if (openCallback != null)
				{
					if (state == SessionState.Opened)
					{
						// A session holding only read permissions triggers a publish request,
						// whose reply comes back here through statusCallback.
						if (!needPublishPermissions || HasPublishPermissions())
						{
							InvokeOpenCallback();
						}
						else
						{
							RequestPublishPermissions();
						}
					}
					else if (state == SessionState.OpenedTokenUpdated)
					{
						InvokeOpenCallback();
					}
					else if (state == SessionState.ClosedLoginFailed)
					{
						// A failed login still reports, so the caller gets an answer, carrying
						// whatever token the social database holds.
						InvokeOpenCallback();
					}
					else if (state == SessionState.CreatedTokenLoaded)
					{
						InvokeOpenCallback();
					}
				}
			}
		}

		private static void HandleFacebookError(Java.Lang.Exception exception)
		{
			Logger.Write("Facebook error: {0}", exception);
			Session.ActiveSession.CloseAndClearTokenInformation();
			openCallback(new TokenInfo());
		}

		private static void InvokeOpenCallback()
		{
			string accessToken = null;
			if (Session.ActiveSession != null && !String.IsNullOrEmpty(Session.ActiveSession.AccessToken))
			{
				accessToken = Session.ActiveSession.AccessToken;
			}
			else
			{
				// This fallback covers a missing session or an empty token, and the stored value
				// may itself be null.
				accessToken = The.SocialDatabase.AccessToken;
			}

			openCallback(new TokenInfo { AccessToken = accessToken });
		}

		public static void CloseAndClearTokenInformation()
		{
			Session.ActiveSession.CloseAndClearTokenInformation();
		}

		private class StatusCallback : Java.Lang.Object, Session.IStatusCallback
		{
			public void Call(Session session, SessionState state, Java.Lang.Exception exception)
			{
				StateHandler(session, state, exception);
			}
		}

		public static bool HasPublishPermissions()
		{
			var session = Session.ActiveSession;
			return session != null && session.Permissions.Contains(publishPermissions[0]);
		}

		private static void RequestPublishPermissions()
		{
			var session = Session.ActiveSession;
			var newPermissionsRequest = new Session.NewPermissionsRequest(ActivityDelegate.Instance.Activity, publishPermissions);
			// Posts made under the new permission default to a friends-only audience.
			newPermissionsRequest.SetDefaultAudience(SessionDefaultAudience.Friends);
			newPermissionsRequest.SetCallback(statusCallback);
			session.RequestNewPublishPermissions(newPermissionsRequest);
		}
	}
}
