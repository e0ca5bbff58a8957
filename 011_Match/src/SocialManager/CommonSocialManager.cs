/*
 * Drives the player's social session: Rave login and logout, Facebook token handling, and a
 * background sync that reconciles game progress with remote storage. Sync and database work run on
 * The.World.Tasks under taskTag, so IsSyncing, TrySync, TryStopSync and LogOut all act on the same
 * group of tasks. syncRunning also keeps DoSyncTask from running twice at once. Subclasses supply
 * the platform parts through the abstract members. UpdateUserInfo copies the current user into
 * The.SocialDatabase.Me and then queues a sync, which raises SyncStarted and Synced around its
 * work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;


namespace Match.SocialManager
{
	public abstract class CommonSocialManager : ISocialManager, IDisposable
	{
		public const string ProviderFacebook = "Facebook";
		public const string ProviderTwitter = "Twitter";
		public const string ProviderGPlus = "GPlus";

		public event Action<bool> ProgressLoaded;
		public event Action SyncStarted;
		public event Action Synced;
		public event Action LoggedOut;

		protected class UnknownLoginPlacementException : Exception
		{
			public UnknownLoginPlacementException() : base("Used unknown login placement") {}
		}

		/// <summary>
		/// The first use of the class creates the iOS implementation as the shared instance.
		/// </summary>
		public static readonly CommonSocialManager Instance = new iOSSocialManager();
		/// <summary>
		/// An object used only as a tag to find and stop this manager's tasks.
		/// </summary>
		private static readonly object taskTag = new object();
		/// <summary>
		/// Set by SetLoginPlacement and read by FireDataTrackingLoginEvent. An AppInitialization
		/// placement is reset to Unknown after one event.
		/// </summary>
		protected static LoginPlacement CurrentLoginPlacement = LoginPlacement.Unknown;
		/// <summary>
		/// A snapshot of the plugins in use when the placement was set, so the login event can
		/// report only plugins added since then.
		/// </summary>
		protected static List<string> CurrentRavePlugins = new List<string>();

		protected bool facebookTokenStale = false;

		private ConnectingDialog connecting;

		/// <summary>
		/// Prevents overlapping DoSyncTask runs; it is cleared again inside DoSyncTask.
		/// </summary>
		private bool syncRunning;

		/// <summary>
		/// True while any task tagged by this manager is queued, including database updates, not
		/// only syncs.
		/// </summary>
		public bool IsSyncing
		{
			get	{ return The.World.Tasks.AnyTagged(taskTag); }
		}

		public bool IsLoggedIn
		{
			get	{ return GetIsLoggedIn(); }
		}

		public bool IsAnonymous
		{
			get	{ return GetIsAnonymous(); }
		}

		public bool IsConnected
		{
			get	{ return GetIsConnected(); }
		}

		public bool ShouldDisplaySyncingProcess { get; protected set; }

		/// <summary>
		/// Cleared at the start and end of each sync and on logout. TryStopSync interrupts a sync
		/// only when this is set and returns true.
		/// </summary>
		protected Func<bool> CanStopSyncFunc { get; set; }


		public static void SetLoginPlacement(LoginPlacement login)
		{
			CurrentLoginPlacement = login;
			CurrentRavePlugins = RavePlugins.GetUsedPlugins();
			if (Toolbox.QAEnvironment())
				Logger.Write($"[SocialManager.LoginPlacement]: {CurrentLoginPlacement} ({string.Join(", ", CurrentRavePlugins)})");
		}

		public static void ShowNotImplementedMessage()
		{
			new AlertDialog("[912]Maintenance\n\nSorry, this feature will be available in next update. Please try again later.", Layer.Alert);
		}
	
		public abstract void ShowLoginOrStatusDialog(LoginPlacement placement);

		protected abstract bool GetIsConnected();

		protected abstract void RaveStartUp();

		protected abstract void RaveLogOut();

		protected abstract bool GetIsLoggedIn();

		public abstract bool GetIsAnonymous();

		public abstract UserInfoEx GetUserInfo();

		protected abstract void ConnectToFacebook(LoginPlacement placement);

		public abstract string GetFacebookAccessToken();

		public abstract bool IsFacebookTokenStale();

		public abstract void CheckFacebookStaleness();

		public abstract void SyncFacebookFriends();

		public abstract IEnumerator<object> PostUserWall(
			string caption, string description, string userId = null,
			string icon = null, System.Action successHandler = null);

		public void StartUp()
		{
			RaveStartUp();
		}

		public void LoginGameServer()
		{
			The.BrainCloud.EnsureAuthenticated(null);
		}

		/// <summary>
		/// Only requestType, userId and successHandler reach SendGroupRequest. A null userId
		/// becomes a null list, so nothing is sent, but successHandler still runs.
		/// </summary>
		public IEnumerator<object> SendRequest(Social.SocialRequestType requestType, int maxRecipients = 0, string userId = null, Action successHandler = null, bool isInvite = false) =>
			SendGroupRequest(requestType, userId == null ? null : new[] { userId }, successHandler);

		/// <summary>Each request goes through the game's messaging to the Rave id of the friend with that social id.</summary>
		public IEnumerator<object> SendGroupRequest(Social.SocialRequestType requestType, string[] userIds = null, Action successHandler = null)
		{
			// Matching users are copied into a list before the sends are awaited; a null userIds
			// matches nobody. Each matching user receives one request, even if the id is repeated
			// in userIds.
			foreach (var user in The.SocialDatabase.Users.Where(u => userIds?.Contains(u.FacebookId) == true).ToList()) {
				yield return Messaging.SendRequest(user.RaveId, requestType, "social");
			}
			successHandler?.Invoke();
		}

		protected virtual void ClearSocialDatabase()
		{
			// Me is replaced and the rest cleared under one lock, so readers holding the lock
			// never see a half-cleared database.
			lock (The.SocialDatabase)
			{
				The.SocialDatabase.Me = new Social.SocialUser();
				The.SocialDatabase.Clear();
			}
		}

		/// <summary>
		/// Logs out of Rave at once, then finishes on the main thread. It stops every tagged task,
		/// records the event, wipes and saves the social database, and switches progress to a fresh
		/// guest profile. ProgressLoaded fires only if that switch reports a change, and LoggedOut
		/// fires last.
		/// </summary>
		public virtual void LogOut()
		{
			RaveLogOut();

			Application.InvokeOnMainThread(()=> {
				Logger.Write("Rave user log out");

				The.World.Tasks.StopByTag(taskTag);
				CanStopSyncFunc = null;

				DataTracking.FireEvent("social", "connect", "", "logout", 0, new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.FlagStats(), new DataTracking.ABTestStats());

				ClearSocialDatabase();
				The.SocialDatabase.Save();

				var needSynchronize = false;
				lock (The.ApplicationData)
					needSynchronize = The.ApplicationData.SwitchProgress("[guest]", NewProgressAction.MakeFresh, null);
				if (needSynchronize)
				{
					The.ApplicationData.Save();
					if (ProgressLoaded != null)
						ProgressLoaded(true);
				}

				if (LoggedOut != null)
					LoggedOut();
			});
		}

		/// <summary>
		/// Queues a sync without forced network messages; nothing happens while a tagged task is
		/// running or when logged out.
		/// </summary>
		public void TrySync()
		{
			if (!IsSyncing && IsLoggedIn)
				The.World.Tasks.Add(DoSyncTask(false, false), taskTag);
		}

		/// <summary>
		/// Stops all tagged tasks only when a sync is running and CanStopSyncFunc agrees; returns
		/// whether they were stopped.
		/// </summary>
		public bool TryStopSync()
		{
			if (IsSyncing && CanStopSyncFunc != null && CanStopSyncFunc())
			{
				The.World.Tasks.StopByTag(taskTag);
				CanStopSyncFunc = null;
				return true;
			}

			return false;
		}

		public void NotifyAboutProgressLoaded(bool manual)
		{
			if (ProgressLoaded != null)
				ProgressLoaded(manual);
		}

		public virtual string GetFacebookId()
		{
			return GetUserInfo().facebookId;
		}

		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Clears the stale-token flag, then shows the sign-in prompt at most once per calendar day
		/// unless cheats are on. The date is saved before the dialog appears. Closing the dialog
		/// starts a Facebook connection with the PromptSignInAgain placement.
		/// </summary>
		public void PromptSignIn()
		{
			facebookTokenStale = false;
			if (ApplicationData.Instance.PromptFacebookSignInDate.Date == DateTime.Now.Date && !Toolbox.CheatsEnabled())
				return;
			The.ApplicationData.PromptFacebookSignInDate = DateTime.Now;
			The.ApplicationData.Save();
			var alert = new AlertDialog("[7049]We're upgrading your Facebook experience. Please sign in again, and we'll send you right back to where you left off!", Layer.Alert);
			alert.Closed += () => ConnectToFacebook(LoginPlacement.PromptSignInAgain);
		}

		/// <summary>
		/// Opens the connecting dialog only when asset bundles are ready and none is open.
		/// EndConnectionDialog closes it, and DoSyncTask calls that whenever it gets past the
		/// syncRunning check.
		/// </summary>
		protected void StartConnectionDialog()
		{
			if (AssetBundle.Initialized && connecting == null)
				connecting = new ConnectingDialog();
		}

		protected void EndConnectionDialog()
		{
			if (connecting != null)
				connecting.Close();
			connecting = null;
		}

		/// <summary>
		/// Copies the current user info into Me under the database lock and passes the Rave id to
		/// analytics, ads and the offer wall. With a Facebook id, a non-null access token is stored
		/// and, if one is present, a database update is queued. Without one, the friend database is
		/// cleared. In both cases a sync is queued last.
		/// </summary>
		protected void UpdateUserInfo()
		{
			Logger.Write("[SocialManager]: UpdateUserInfo");

			var tmpUserInfo = GetUserInfo();
			lock (The.SocialDatabase)
			{
				The.SocialDatabase.Me.FacebookId = tmpUserInfo.facebookId;
				The.SocialDatabase.Me.RaveId = tmpUserInfo.RaveId;
				The.SocialDatabase.Me.Name = tmpUserInfo.userName;
				The.SocialDatabase.Me.Email = tmpUserInfo.email;
				The.SocialDatabase.Me.NewPictureUrl = tmpUserInfo.PictureURL;
			}
			FirebaseAnalytics.SetUserProperty("RaveId", tmpUserInfo.RaveId);
			Advertisement.AdvertisementManager.Instance.SetUserID(tmpUserInfo.RaveId);
			OfferWall.OfferWallManager.Instance.SetUserID(tmpUserInfo.RaveId);
			if (tmpUserInfo.facebookId != null)
			{
				lock (The.SocialDatabase)
				{
					var accessToken = GetFacebookAccessToken();
					if (accessToken != null)
						The.SocialDatabase.AccessToken = accessToken;
				}
				The.SocialDatabase.Save();
				if (The.SocialDatabase.AccessToken != null)
					The.World.Tasks.Add(The.SocialActionsManager.UpdateSocialDatabase, taskTag);
			}
			else
			{
				The.SocialDatabase.Clear();
				The.SocialDatabase.Save();
			}
			The.World.Tasks.Add(DoSyncTask(false), taskTag);
		}

		/// <summary>
		/// Runs one sync. Once the config exists and the network is available, a logged-in user
		/// authenticates with BrainCloud when cloud saves are enabled, fetches linked identities
		/// and syncs progress. When logged out, it ensures BrainCloud is unauthenticated; when
		/// offline, it shows the network error. The finally block closes the connecting dialog,
		/// clears the flags and raises Synced, logging rather than throwing if a handler fails.
		/// </summary>
		protected IEnumerator<object> DoSyncTask(bool forceNetworkMessages, bool forceFacebook = false)
		{
			// A second call while one is running ends here without raising Synced, because the try
			// whose finally raises it has not been entered.
			if (syncRunning) yield break;
			syncRunning = true;

			Logger.Write($"Syncing...");
			RemoteStorage.SyncError = null;
			CanStopSyncFunc = null;

			ShouldDisplaySyncingProcess = false;

			// Sync work reads The.Config, so the task pauses until it is set.
			yield return Task.WaitWhile(() => The.Config == null);

			try
			{
				if (Toolbox.IsNetworkAvailable())
				{

					if (GetIsLoggedIn())
					{
						ShouldDisplaySyncingProcess = true;
						SyncStarted.SafeInvoke();
						var userInfo = GetUserInfo();
						if (The.BrainCloud.CloudSaveProfileEnabled) {
							bool authenticationInProgress = true;
							yield return The.BrainCloud.WaitTillInitialized();
							The.BrainCloud.EnsureAuthenticated(authenticated => { authenticationInProgress = false; });
							yield return Task.WaitWhile(() => authenticationInProgress);
						}
						var fetchIdentitiesTaskResult = new TaskResult<List<string>>();
						yield return RaveManager.FetchIdentitiesTask(fetchIdentitiesTaskResult);
						var identitiesIds = fetchIdentitiesTaskResult.Value;
						// If the local progress belongs neither to this Rave id nor to any fetched
						// identity, the new-user path runs; a null identity list counts as no
						// match. For example, after logout the owner is "[guest]", which the
						// user's ids do not contain, so SyncGameProgressForNewUser runs.
						if (userInfo.RaveId != The.ApplicationData.ProgressOwner
							&& (identitiesIds == null || !identitiesIds.Contains(The.ApplicationData.ProgressOwner)))
						{
							yield return RemoteStorage.SyncGameProgressForNewUser(userInfo.RaveId, identitiesIds, userInfo);
						}
						else
						{
							yield return RemoteStorage.SyncGameProgress(userInfo.RaveId, identitiesIds, userInfo);
						}
						// Cleared here as well as in finally, so a new sync can start while the
						// error dialogs and database update below are still awaited.
						syncRunning = false;

						Logger.Write("My owner of the progress is {0}", The.ApplicationData.ProgressOwner);

						if (RemoteStorage.SyncError != null)
						{
							Logger.Write($"Synced with error: {RemoteStorage.SyncError}");
							// This error gets its own dialog; any other error shows the network
							// message, shaped by forceNetworkMessages.
							if (RemoteStorage.SyncError == "<UnsupportedServerProgressVersion>")
								yield return UnsupportedServerProgressVersion.Show();
							else
								yield return The.ApplicationData.ShowNetworkErrorMessage(forceNetworkMessages);
						}
						else
						{
							Logger.Write($"Synced");
							The.ApplicationData.ClearNetworkErrorMessage();
						}

						if (The.SocialDatabase.AccessToken != null)
							yield return The.SocialActionsManager.UpdateSocialDatabase();
						else
							Logger.Write("No facebook access token, skipping database update");
					}
					else
					{
						bool authenticationInProgress = true;
						yield return The.BrainCloud.WaitTillInitialized();
						The.BrainCloud.EnsureUnauthenticated(authenticated => { authenticationInProgress = false; });
						yield return Task.WaitWhile(() => authenticationInProgress);
					}
				}
				else
				{
					yield return The.ApplicationData.ShowNetworkErrorMessage(forceNetworkMessages);
				}
			}
			finally
			{
				EndConnectionDialog();

				syncRunning = false;
				try
				{
					if (Synced != null)
						Synced();
				}
				catch (Exception e)
				{
					Logger.Error("Synced call failed with exception: {0}", e.Message, e);
				}

				CanStopSyncFunc = null;
				ShouldDisplaySyncingProcess = false;
			}
		}

		// Platforms without invite requests or video posting send nothing.
		public virtual IEnumerator<object> InviteFriendsViaRequest(Action successHandler = null) { yield break; }

		public virtual IEnumerator<object> PostVideo(string title, string name, string description, string video, List<string> userIds = null) { yield break; }

		/// <summary>
		/// If a sync is running and cannot be stopped, the connection request is dropped.
		/// </summary>
		public virtual void RequestFacebookConnection(LoginPlacement placement)
		{
			if (IsSyncing && !TryStopSync())	return;
			ConnectToFacebook(placement);
		}

		/// <summary>
		/// Reports the login with the plugins added since SetLoginPlacement, sorted and
		/// comma-joined, plus the placement in lower case. Anonymous users send nothing. An Unknown
		/// placement is recorded as an exception and shown as a QA alert, but the event is still
		/// sent.
		/// </summary>
		public void FireDataTrackingLoginEvent()
		{
			if (IsAnonymous)
			{
				Logger.Write("Trying to fire connect event while anonimous");
				return;
			}
			var lastTimeTotalPlugins = RavePlugins.GetUsedPlugins();
			foreach (var s in CurrentRavePlugins)
				lastTimeTotalPlugins.Remove(s);
			var plugins = string.Join(",", lastTimeTotalPlugins.OrderBy(p => p));

			if (CurrentLoginPlacement == LoginPlacement.Unknown)
			{
				Crashlytics.RecordException(new UnknownLoginPlacementException());
				Application.InvokeOnMainThread(()=> {
					Toolbox.QAAlert("UNKNOWN LOGIN PLACEMENT");
				});
			}

			DataTracking.FireEvent("social", "connect", plugins, CurrentLoginPlacement.ToString().ToLower(), 0, new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.FlagStats(), new DataTracking.ABTestStats());
			if (CurrentLoginPlacement == LoginPlacement.AppInitialization)
				CurrentLoginPlacement = LoginPlacement.Unknown;
		}

		/// <summary>
		/// Looks only at the cached access token: a non-empty one is stored in the database and
		/// counts as success. Otherwise the loop waits, reducing timeout by each frame's delta
		/// until it runs out.
		/// </summary>
		public virtual IEnumerator<object> OpenFacebookSession(float timeout, bool needPublishPermissions)
		{
			Logger.Write("Opening Facebook session.");

			var loginComplete = false;
			var loginSucceeded = false;

			var cachedToken = GetFacebookAccessToken();
			if (!string.IsNullOrEmpty(cachedToken))
			{
				lock (The.SocialDatabase)
					The.SocialDatabase.AccessToken = cachedToken;
				loginComplete = true;
				loginSucceeded = true;
			}

			while (!loginComplete && timeout > 0) {
				timeout -= Task.Current.Delta;
				yield return 0;
			}
			if (!loginComplete)
				Logger.Write("Facebook timed out.");
			else if (!loginSucceeded)
				Logger.Write("Failed to open Facebook session, using cached access token.");
			else
				Logger.Write("Facebook session opened, updated access token.");
			yield return 0;
		}

		/// <summary>
		/// On an exception, logs its message, prefixed by failMessage when that is given. Without
		/// one, logs successMessage if it is non-null.
		/// </summary>
		protected virtual void PrintActionResult(Exception ex, string successMessage, string failMessage)
		{
			if (ex != null)
			{
				if (failMessage != null)
					Logger.Write("{0}: {1}", failMessage, ex.Message);
				else
					Logger.Write(ex.Message);
			}
			else
			{
				if (successMessage != null)
					Logger.Write(successMessage);
			}
		}
	}
}
