/*
 * Connects the iOS build's social layer to the Rave service and the Facebook SDK. RaveStartUp
 * registers a login-status callback and account-deletion notifications. These drive logout,
 * user-info refresh and a login tracking event that waits for application initialization when
 * needed. Facebook sign-in, token staleness checks, friend sync and wall sharing go through Rave
 * or the SDK with completion callbacks. The coroutine methods turn those callbacks into waits by
 * having the callback set a local done flag that a loop polls, yielding one frame at a time.
 * ShareLinkBuilder makes the share URL, either as escaped query pairs or as a single base64 JSON
 * og_data parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;
using Match.BFGServices;
using CyvaRio;
using CoreGraphics;
using Facebook.CoreKit;
using Facebook.LoginKit;
using Facebook.ShareKit;
using TravelMatch.Types;
using Yuzu;
using Lime;
using Application = Match.Application;
using System.Net;

namespace Match.SocialManager
{
	public class iOSSocialManager : CommonSocialManager
	{		
		/// <summary>
		/// Keeps FireDataTrackingLoginEvent from being subscribed to OnInitializationComplete more
		/// than once when several LoggedIn statuses arrive before initialization finishes; nothing
		/// here resets it.
		/// </summary>
		private bool LoginDataTrackingEventQueued = false;

		/// <summary>
		/// Set to false before a direct Facebook login starts, and set to true only when that
		/// login's Rave callback reports no error.
		/// </summary>
		bool isLoginCompleted;
		/// <summary>
		/// Holds the provider of the last direct login attempt; ConnectToFacebook sets it to
		/// ProviderFacebook.
		/// </summary>
		string providerName;

		#region Common methods

		/// <summary>
		/// Checks run in order: the iOS-version gate, which shows its own alert, then the placement
		/// is stored, then the network is checked. With no network a network-error task is queued
		/// and nothing is presented. Otherwise an authenticated user sees the profile screen and
		/// anyone else the sign-in screen.
		/// </summary>
		public override void ShowLoginOrStatusDialog( LoginPlacement placement )
		{
			if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert()) return;

			SetLoginPlacement( placement );

			if ( !Toolbox.IsNetworkAvailable() ) 
			{
				Logger.Write( "show login/status - no network" );
				The.World.Tasks.Add( The.ApplicationData.ShowNetworkErrorMessage( true ) );
				return;
			}

			if (bfgRave.IsCurrentAuthenticated) {
				bfgRave.PresentProfile ();
			} else {
				bfgRave.PresentSignIn ();
			}
		}

		/// <summary>
		/// Connected means a non-guest login plus a non-empty cached Rave id; either one alone
		/// gives false.
		/// </summary>
		protected override bool GetIsConnected() {
			return IsLoggedIn && !string.IsNullOrEmpty (RaveIdCache.CurrentRaveId);
		}

		#endregion

		#region Rave methods

		/// <summary>
		/// The status callback and the deletion observers are registered here, so this must run
		/// before Rave can report changes to them. The closing IsLoggedIn check refreshes user info
		/// for a session that is already logged in at startup.
		/// </summary>
		protected override void RaveStartUp ()
		{
			NSNotificationCenter.DefaultCenter.AddObserver((NSString)"BFG_RAVE_ACCOUNT_DELETION_REQUEST_SUCCEEDED", OnRaveAccountDeletionRequestSucceeded);
			NSNotificationCenter.DefaultCenter.AddObserver((NSString)"BFG_RAVE_ACCOUNT_DELETION_REQUEST_FAILED", OnRaveAccountDeletionRequestFailed);

			bfgRave.SetupLoginStatusCallbackWithExternalCallback( delegate(RaveLoginStatus status, NSError error )
			{
				Logger.Write("Rave Login Status Changed: {0}", status.ToString());

				// On logout, LogOut runs before the user-info refresh that follows every status
				// change.
				if( status == RaveLoginStatus.LoggedOut )
				{
					LogOut();
				}

				UpdateUserInfo();

				// The tracking event is fired at once if the application is initialized. Otherwise
				// it is deferred to OnInitializationComplete, with at most one subscription.
				if( status == RaveLoginStatus.LoggedIn )
				{
					if(Application.InitializationIsCompleted)
					{
						FireDataTrackingLoginEvent();
					}
					else if(!LoginDataTrackingEventQueued)
					{
						Application.OnInitializationComplete += FireDataTrackingLoginEvent;
						LoginDataTrackingEventQueued = true;
					}

					if(!GetIsLoggedIn())
						The.LeanplumManager.SetUserId(The.SocialDatabase.Me.RaveId);
				}
			});

			if (IsLoggedIn) {
				UpdateUserInfo ();
			}
		}

		/// <summary>
		/// A guest session is not logged out here because GetIsLoggedIn excludes guests; the logout
		/// error is ignored.
		/// </summary>
		protected override void RaveLogOut()
		{
			if(GetIsLoggedIn())
			{
				RaveSocial.LogOut(anError => {});
			}
		}

		/// <summary>
		/// A guest session is logged in as far as Rave is concerned but not here; GetIsAnonymous
		/// reports exactly that guest case.
		/// </summary>
		protected override bool GetIsLoggedIn()
		{
			return RaveSocial.IsLoggedIn && !RaveSocial.IsLoggedInAsGuest;
		}

		public override bool GetIsAnonymous()
		{
			return RaveSocial.IsLoggedIn && RaveSocial.IsLoggedInAsGuest;
		}

		/// <summary>
		/// Copies the current Rave user into a UserInfoEx. When the users manager or its current
		/// user is null, only RaveId is filled, from the cached id, and the other fields keep their
		/// defaults.
		/// </summary>
		public override UserInfoEx GetUserInfo()
		{
			var info = RaveSocial.UsersManager?.Current;
			return info != null ? new UserInfoEx
			{
				RaveId = info.RaveId,
				PictureURL = info.PictureURL,
				email = info.Email,
				facebookId = info.FacebookId,
				userName = info.DisplayName
			} : new UserInfoEx
			{
				RaveId = RaveIdCache.CurrentRaveId
			};
		}

		/// <summary>
		/// A sign-in prompt follows either the recorded stale flag or a fresh IsFacebookTokenStale
		/// check. If the flag is already set, the fresh check and its plugin logout are skipped by
		/// short-circuit evaluation.
		/// </summary>
		public override void CheckFacebookStaleness() {
			if (facebookTokenStale || IsFacebookTokenStale()) {
				PromptSignIn();
			}
		}

		/// <summary>
		/// Uses the same gating as ShowLoginOrStatusDialog, except that the placement is stored
		/// only after both checks pass.
		/// </summary>
		protected override void ConnectToFacebook(LoginPlacement placement)
		{
			if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
				return;

			if (!Toolbox.IsNetworkAvailable())
			{
				Logger.Write("connect to facebook - no network");
				The.World.Tasks.Add(The.ApplicationData.ShowNetworkErrorMessage(true));
				return;
			}
			
			SetLoginPlacement(placement);
			// Saved so the callback can restore the original orientations once the login flow
			// reports back.
			var orientation = Lime.Application.SupportedDeviceOrientations;

			var callback = new RaveCompletionCallback( delegate(NSError error )
			{
				Lime.Application.SupportedDeviceOrientations = orientation;

				// Logging with rave will launch another window that auto-rotates and partially makes the
				// UI unusable for landscape games, so forcing orientation back here
				if(error == null)
				{
					isLoginCompleted = true;

					UpdateUserInfo();
				}
				else
				{
					Logger.Write("Rave error while directly logging in. {0}", error.ToString());
				}
			});

			try {
				providerName = ProviderFacebook;
				isLoginCompleted = false;
				// Locks orientation to the game's current family, portrait or landscape, while the
				// login flow runs.
				Lime.Application.SupportedDeviceOrientations = The.Application.IsPortraitOrientation ? DeviceOrientation.AllPortraits : DeviceOrientation.AllLandscapes;

				// For an already authenticated Rave user, Facebook is attached to the existing
				// account; otherwise Facebook becomes the login itself. Both paths share the same
				// callback.
				if (RaveSocial.IsAuthenticated) {
					RaveSocial.ConnectTo (ProviderFacebook, callback);
				} else {
					RaveSocial.LoginWith (ProviderFacebook, callback);
				}
			} catch (Exception ex) {
				Debug.Write ("Rave exception: {0}", ex.ToString ());
			}
		}

		/// <summary>
		/// Classic login mode reads the access token and other modes read the authentication token;
		/// a missing token or any exception gives null.
		/// </summary>
		public override string GetFacebookAccessToken()
		{
			string token = null;

			try {
                if (bfgRave.FacebookClassicLoginModeEnabled) {
                    token = FBSDKAccessToken.CurrentAccessToken?.TokenString;
                } else {
                    token = FBSDKAuthenticationToken.CurrentAuthenticationToken?.TokenString;
                }
			}
			catch(Exception)
			{
				token = null;
			}
			return token;
        }

        /// <summary>
        /// Stale means Rave still holds a Facebook token while the SDK has none, null or empty. In
        /// that case the Rave Facebook plugin is logged out and the stored access token is cleared
        /// under the database lock before returning true. Example: Rave "abc" and SDK "" gives
        /// true; both empty gives false; an uninitialized Rave gives false.
        /// </summary>
        public override bool IsFacebookTokenStale()
		{
			if( RaveSocial.IsInitialized)
			{
				var raveTokenString = RaveSocial.AuthenticationManager.GetCurrentTokenFrom(ProviderFacebook);
				var fbTokenString = GetFacebookAccessToken();

				Logger.Write("Rave Token String: |{0}|", raveTokenString);
				Logger.Write("Face Token String: |{0}|", fbTokenString);

				if(fbTokenString == null || fbTokenString.Length == 0)
				{
					if(raveTokenString != null && raveTokenString.Length > 0)
					{
						RaveSocial.AuthenticationManager.GetConnectPlugin(ProviderFacebook).LogOut();

						lock(The.SocialDatabase)
						{
							The.SocialDatabase.AccessToken = null;
						}

						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Runs only for an initialized, authenticated Rave user whose auth source contains
		/// "facebook". On success the user info is refreshed and then the sync is stopped; on error
		/// it is only logged.
		/// </summary>
		public override void SyncFacebookFriends()
		{
			if( RaveSocial.IsInitialized && bfgRave.IsCurrentAuthenticated && bfgRave.GetAuthSource.Contains("facebook"))
			{
				Logger.Write("Facebook Friend Sync");

				RaveCompletionCallback cb = delegate(NSError error)
				{
					if(error == null)
					{
						UpdateUserInfo();
						RaveSocial.ContactsManager.StopFriendsSyncFor(Constants.RaveConnectPluginFacebook);
					}
					else
					{
						Logger.Write("Rave error while friend sync. {0}", error.ToString());
					}
				};

				RaveSocial.ContactsManager.StartFriendsSyncFor(Constants.RaveConnectPluginFacebook, cb);
			}
		}

		#endregion

		#region Facebook methods

		/// <summary>
		/// Turns the SDK's sharing callbacks into C# events. Each callback copies the event to a
		/// local before the null check, so an unsubscribe between the check and the call cannot
		/// leave it null.
		/// </summary>
		public class ShareDialogDelegate : FBSDKSharingDelegate
		{
			#region implemented abstract members of FBSDKSharingDelegate

			public event Action<IFBSDKSharing> HandleCancel;
			public event Action<IFBSDKSharing, NSDictionary> HandleSuccess;
			public event Action<IFBSDKSharing, NSError> HandleError;

			public override void DidCancel (IFBSDKSharing sharer)
			{
				var handler = HandleCancel;
				if (handler != null)
					handler (sharer);
			}

			public override void DidComplete (IFBSDKSharing sharer, NSDictionary<NSString, NSObject> results)
			{
				var handler = HandleSuccess;
				if (handler != null)
					handler (sharer, results);
			}

			public override void DidFail (IFBSDKSharing sharer, NSError error)
			{
				var handler = HandleError;
				if (handler != null)
					handler (sharer, error);
			}

			#endregion
		}

		/// <summary>
		/// Coroutine that stays alive until the share dialog reports success, error or cancel. A
		/// null icon falls back to a default image, and the icon's metadata supplies the image URL
		/// and size for the link. A given userId is added as the only entry in PeopleIDs.
		/// </summary>
		public override IEnumerator<object> PostUserWall(string caption, string description, string userId = null, string icon = null, Action successHandler = null)
		{
			if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
				yield break;

			if (!Toolbox.IsNetworkAvailable())
			{
                // Shows the offline dialog and ends at once, without waiting for it to close.
                new NoInternetConnectionDialog();

				yield break;
			}
			
			Logger.Write("Facebook: Posting to user wall");

			if (icon == null)
			{
				icon = "Logo.png";
			}

			var toastCaption = "[505]Gummy Drop!".Localize();

            var iconConfig = FacebookImagesConfig.GetImageMeta(icon);

            string iconUrl = iconConfig.GetUrl();

            var url = new ShareLinkBuilder()
                      .AddParameter("title", caption)
                      .AddParameter("image", iconUrl)
                      .AddParameter("image:width", iconConfig.Width)
                      .AddParameter("image:height", iconConfig.Height)
                      .AddParameter("description", description)
                      .Build();
            
            Logger.Write("[FACEBOOK][LINKS]: {0}", url);

			var content = new FBSDKShareLinkContent();
            NSUrl nsUrl = new NSUrl(url.OriginalString);
            
			content.ContentURL = nsUrl;

			if (userId != null)
				content.PeopleIDs = new string[] { userId };

			Logger.Write("[Share]: Content ready");

			var handler = new ShareDialogDelegate();

			Logger.Write("[Share] dialog delegate created");

			bool done = false;


			handler.HandleSuccess += (sender, e) => {
				successHandler.SafeInvoke();

				Logger.Write("Facebook: shared");
				done = true;
			};
			handler.HandleError += (sender, e) => {
				var err = e.ToString();

				// Offline is recognized either by the message text or by code -1009, and gets the
				// dedicated offline dialog; every other error gets a generic alert.
				if(err == "The Internet connection appears to be offline." || e.Code == -1009)
				{
                    var offlineDialog = new NoInternetConnectionDialog();

                    offlineDialog.Closed += () => {
						done = true;
					};
				}
				else
				{
					var dialog = new AlertDialog("[2]Facebook connection unavailable. Please try again later.");

					dialog.Closed += () => {
						done = true;
					};
				}

				Logger.Write("Facebook: Error during share: {0}", err);
				done = true;
			};
			handler.HandleCancel += (sender) => {
				Logger.Write("Share Request cancelled");
				done = true;
			};

			var dialog1 = FBSDKShareDialog.DialogWithViewController(Lime.Application.MainWindow.UIViewController, content, handler);
			// Web mode is tried first and replaced by automatic mode only when the dialog reports
			// it cannot show.
			dialog1.Mode = FBSDKShareDialogMode.Web;

			if ( !dialog1.CanShow() )
			{
				dialog1.Mode = FBSDKShareDialogMode.Automatic;
			}
			
			dialog1.Show();

			// Polls once per frame until one of the delegate handlers sets done.
			while (!done)
				yield return 0;
		}
					    
		/// <summary>
		/// True only when a current access token exists and has granted user_friends; a null token
		/// gives false.
		/// </summary>
		public bool CanAccessToFriendList
		{
			get {
				if (FBSDKAccessToken.CurrentAccessToken?.HasGranted("user_friends") == true)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Asks the Graph API for the permission list of the token from GetFacebookAccessToken and
		/// keeps those with status granted. If that set differs from the permissions on the current
		/// access token, compared as sorted strings, the token is refreshed and a tracking event is
		/// posted. Example: the server grants {email, user_friends} and the token holds {email}, so
		/// the sequences differ and a refresh runs. A null token ends the coroutine at once; a
		/// request error leaves the dictionary empty.
		/// </summary>
		public IEnumerator<object> RefreshAccessTokenIfNeeded()
		{
			var raveTokenString = GetFacebookAccessToken();

			if (raveTokenString == null)
				yield break;

			var permissions = new Dictionary<string, string>();

			bool done = false;

			var graphRequest = new FBSDKGraphRequest("me/permissions", null, raveTokenString, "v5.0", "GET");

        graphRequest.Start((FBSDKGraphRequestConnection connection, NSObject result, NSError error) => {
                if (error != null)
                {
                    Debug.Write("Error during checking permissions : {0}", error);
                } else
                {
                    Debug.Write("checking permissions: {0}", result);
                    var data = ((NSDictionary)result)["data"] as NSArray;

                    foreach (var nsObject in NSArray.FromArray<NSDictionary>(data))
                    {
                        // A later entry with the same permission name overwrites an earlier one.
                        permissions[nsObject["permission"].ToString()] = nsObject["status"].ToString();
                    }
                }

                done = true;
            });

			while (!done)
				yield return 0;

			var kv2 = permissions.Where( kv => kv.Value == "granted" ).Select( kv => kv.Key );

			if (!FBSDKAccessToken
				.CurrentAccessToken.Permissions.Select(p => p.ToString()).OrderBy(p => p).
				SequenceEqual( kv2.OrderBy(p=>p) ))
			{
				done = false;

				FBSDKAccessToken.RefreshCurrentAccessToken(new FBSDKGraphRequestBlock((FBSDKGraphRequestConnection connection, NSObject result, NSError error) => {
					done = true;
				}));

				while (!done)
					yield return 0;

				// One more frame passes after the refresh callback before the tracking event is
				// posted.
				yield return 0;

				The.LeanplumManager.PostTrackingEvent("authFB", new (string Attribute, object Value)[0]);
			}
		}

		/// <summary>
		/// Yields the refresh coroutine first so that CanAccessToFriendList sees current
		/// permissions. Only if user_friends is still missing is a login requesting that permission
		/// shown, and the coroutine then waits for its callback whether it succeeds or fails.
		/// </summary>
		public IEnumerator<object> RequestAccessToFriendList()
		{
			yield return RefreshAccessTokenIfNeeded();
			
			if (!CanAccessToFriendList)
			{
				var loginManager = new FBSDKLoginManager();
				var completed = false;

                loginManager.LogInWithPermissions(new string[] { "user_friends" }, (UIViewController)Lime.Application.MainWindow.UIViewController, (FBSDKLoginManagerLoginResult result, NSError error) =>
                {
                    if (error != null)
                    {
                        Debug.Write("Error during requesting user_friends: {0}", error);
                    } else
                    {
                        Debug.Write("user_friends requested : {0}", result);
                    }

                    completed = true;

                });;

                while (!completed)
					yield return 0;
			}
		}
        
		#endregion

		#region Misc

		/// <summary>
		/// Notification handler registered in RaveStartUp; queues the account-deletion completion
		/// task with true.
		/// </summary>
		void OnRaveAccountDeletionRequestSucceeded(NSNotification notification)
		{
			Logger.Write("OnRaveAccountDeletionRequestSucceeded Logging Out");

			The.World.Tasks.Add(BradeRen.DeleteAccount.DeleteAccountComplete(true));
		}

		/// <summary>
		/// Queues the completion task with false first, then reads the numeric result from the
		/// notification's UserInfo. Any result other than FailedForAuth is shown as an offline
		/// dialog, and every result is logged.
		/// </summary>
		void OnRaveAccountDeletionRequestFailed(NSNotification notification)
		{
			The.World.Tasks.Add(BradeRen.DeleteAccount.DeleteAccountComplete(false));

            var errorCode = (AccountDeletionResult)(notification.UserInfo["result"] as NSNumber).Int32Value;

            if (errorCode!=AccountDeletionResult.FailedForAuth){
                new NoInternetConnectionDialog();
            }
            Logger.Write("OnRaveAccountDeletionRequestFailed: {0}", errorCode);

		}
		#endregion Misc
	}

    #region URL

    /// <summary>
    /// Builds the share link on a fixed base URL from parameters added through chained AddParameter
    /// calls.
    /// </summary>
    public class ShareLinkBuilder
    {
        private readonly string url;

        /// <summary>
        /// Keeps insertion order so the query lists parameters in the order AddParameter was
        /// called.
        /// </summary>
        private readonly OrderedDictionary<string, object> queryParameters = new OrderedDictionary<string, object>();

        /// <summary>
        /// Shared JSON serializer setup, created once in the static constructor and used by Build
        /// for og_data.
        /// </summary>
        private static Persistence persistence;

        private class Parameter
        {
            public string Name;
            public string Value;
        }
        
        public ShareLinkBuilder()
        {
            url = "https://www.publisher.example/linkshare/gummy-drop";
        }
        /// <summary>
        /// Turns spaces and non-breaking spaces into underscores before URL-encoding; for example,
        /// "Big Win" becomes Big_Win.
        /// </summary>
        private string EscapeUrl(string toEscape)
        {
            return WebUtility.UrlEncode(toEscape.Replace(' ', '_').Replace('\u00A0', '_'));
        }

        public ShareLinkBuilder AddParameter(string name, string value)
        {
            queryParameters.Add(name, value);
            return this;
        }

        public ShareLinkBuilder AddParameter(string name, int value)
        {
            queryParameters.Add(name, value);
            return this;
        }

        /// <summary>
        /// With UseOGDataParameterInFBShare set, each key gets an og: prefix and the map is
        /// serialized to JSON. Its UTF-8 bytes are then base64-encoded with + and / swapped for -
        /// and _, so the result fits in one og_data parameter, and = padding is left as is.
        /// Otherwise each pair is escaped and joined with &amp;, with values URL-encoded and then
        /// HTML-encoded, for example title=Big_Win.
        /// </summary>
        public Uri Build()
        {
            if (The.Config.UseOGDataParameterInFBShare)
            {
                var updatedParams = new OrderedDictionary<string, object>();

                foreach (var p in queryParameters.AsEnumerable())
                {
                    updatedParams.Add("og:" + p.Key, p.Value);
                }

                var shareObject = Toolbox.WriteToJsonString(persistence, updatedParams);

                var base64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(shareObject)).Replace("+", "-").Replace("/", "_");

                var builder = new UriBuilder(url)
                {
                    Query = $"og_data={base64}"
                };
                return builder.Uri;
            }
            var builderFallback = new UriBuilder(url)
            {
                Query = string.Join("&", queryParameters.Select(p => $"{EscapeUrl(p.Key)}={WebUtility.HtmlEncode(EscapeUrl(p.Value.ToString()))}").ToArray())
            };

            return builderFallback.Uri;
        }

        /// <summary>
        /// Sets up the serializer for og_data; the runtime runs a static constructor once, before
        /// the type's first use.
        /// </summary>
        static ShareLinkBuilder()
        {
            var commonOptions = new CommonOptions
            {
                TagMode = TagMode.Aliases,
                AllowEmptyTypes = true,
                CheckForEmptyCollections = true
            };

            var jsonOptions = new Yuzu.Json.JsonSerializeOptions
            {
                ArrayLengthPrefix = false,
                Indent = "\t",
                FieldSeparator = "\n",
                SaveClass = Yuzu.Json.JsonSaveClass.None,
                Unordered = true,
                MaxOnelineFields = 8,
                BOM = true,
                EnumAsString = true
            };

            persistence = new Persistence(commonOptions, jsonOptions);
        }
    }
    #endregion

}
