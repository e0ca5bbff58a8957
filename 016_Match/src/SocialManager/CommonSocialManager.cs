/*
 * Shared base for platform social managers. It owns a CoolWorkflow for sync work, and after
 * SetupWorkflow both it and a separate avatar task list are pumped from The.World.Updated. Login
 * state, user info and SDK calls come from abstract members; UpdateUserInfo copies the SDK user
 * into The.SocialDatabase and queues DoSyncTask, which syncs game progress through RemoteStorage,
 * reports errors and refreshes the social database. syncRunning keeps a second sync body from
 * running, and CanStopSyncFunc decides whether TryStopSync may cancel the workflow. The events
 * tell listeners when a sync starts and ends, when progress loads and when the user logs out.
 */
namespace Match.SocialManager
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Match.Social;
	using Lime;
	using Match.Passport;

	public abstract class CommonSocialManager : ISocialManager, IDisposable
	{
		public const string ProviderFacebook = "Facebook";
		public const string ProviderTwitter = "Twitter";
		public const string ProviderGPlus = "GPlus";
		/// <summary>
		/// Created eagerly at type initialization, always as an AndroidSocialManager.
		/// </summary>
		public static readonly CommonSocialManager Instance = new AndroidSocialManager();
		protected bool facebookTokenStale;
		/// <summary>
		/// Dialog opened by StartConnectionDialog and closed by EndConnectionDialog; null while
		/// none is open.
		/// </summary>
		private ConnectingDialog connecting;
		/// <summary>
		/// Set only once a DoSyncTask body passes its Rave wait; a later DoSyncTask that finds it
		/// set exits at once.
		/// </summary>
		private bool syncRunning;

		public event Action<bool> ProgressLoaded;
		public event Action SyncStarted;
		public event Action Synced;
		public event Action LoggedOut;
		
		/// <summary>
		/// True while any workflow task runs, not only a sync, for example a DeleteObject or
		/// UpdateSocialDatabase task.
		/// </summary>
		public bool IsSyncing { get { return WorkFlow.HasTasks(); } }
		public bool IsLoggedIn { get { return GetIsLoggedIn(); } }
		public bool IsAnonymous { get { return GetIsAnonymous(); } }
		public bool ShouldDisplaySyncingProcess { get; protected set; }
		public bool IsConnected { get { return GetIsConnected(); } }




		protected CoolWorkflow WorkFlow { get; private set; }
		/// <summary>
		/// Null means the running work cannot be cancelled; OpenStoppableFacebookSession sets it to
		/// always-true for the session's length.
		/// </summary>
		protected Func<bool> CanStopSyncFunc { get; set; }

		public CommonSocialManager()
		{
			WorkFlow = new CoolWorkflow();
		}

		/// <summary>
		/// Each call adds new handlers to The.World.Updated, and nothing here removes them.
		/// </summary>
		public void SetupWorkflow() 
		{
			The.World.Updated += WorkFlow.Update;

			// This list is kept alive only by its Updated subscription.
			TaskList generalTaskList = new TaskList();
			The.World.Updated += generalTaskList.Update;
			generalTaskList.Add(UpdateUserAvatarTask());
		}

		private IEnumerator<object> UpdateUserAvatarTask()
		{
			// The expiry window is one day.
			var avatarExpire = new TimeSpan(1, 0, 0, 0);
			string currentImageUrl = The.SocialDatabase.Me.PictureURL;

			while (true) {
				yield return 3;
				string fetchedUserAvatarUrl = The.SocialDatabase.Me.PictureURL;

				// Skips when the URL is unchanged and either null or refreshed within a day. For
				// example, an unchanged URL whose avatar is 25 hours old is fetched again.
				if (currentImageUrl == fetchedUserAvatarUrl && (fetchedUserAvatarUrl == null || (DateTime.Now - The.SocialDatabase.Me.AvatarTimestamp) <= avatarExpire))
					continue;

				// If the download fails, the timestamp stays old, so the same URL is retried on
				// the next pass.
				yield return RefreshRaveAvatar(The.SocialDatabase.Me, fetchedUserAvatarUrl);
				The.SocialDatabase.Save();
				currentImageUrl = fetchedUserAvatarUrl;
			}
		}

		public static void ShowNotImplementedMessage()
		{
			new AlertDialog("[912]Maintenance\n\nSorry, this feature will be available in next update. Please try again later.", false);
		}
			
		public void StartUp()
		{
			RaveStartUp();
		}

		public void LoginGameServer()
		{
			// Anonymous users also get a game-server login; only a fully logged-out user is logged
			// out there.
			if (IsLoggedIn || IsAnonymous) {
				The.BFGManager.DoLogin(null);
			} else {
				The.BFGManager.DoLogout();
			}
		}

		protected virtual void ClearSocialDatabase()
		{
			// Replacing Me and clearing happen under one lock, so other lock holders never see
			// half of the change.
			lock (The.SocialDatabase) {
				The.SocialDatabase.Me = new SocialUser();
				The.SocialDatabase.Clear();
			}
		}

		public virtual void LogOut()
		{
			RaveLogOut();
			Lime.Logger.Write("Rave user log out");

			// Stopping the workflow first cancels any sync in flight before the social data and
			// progress are reset.
			WorkFlow.StopTasks();
			CanStopSyncFunc = null;

			Kontagent.FireFacebookEvent("logout", null);
			DataTracking.FireEvent("social", "connect", "", "logout", 0, new DataTracking.StatGroup[] { new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.FlagStats(), new DataTracking.ABTestStats() });

			ClearSocialDatabase();
			The.SocialDatabase.Save();
			bool anonWasSwitched = false;
			lock (The.ApplicationData) {
				// Switches to fresh "[guest]" progress; the save and ProgressLoaded(true) happen
				// only when a switch actually took place.
				anonWasSwitched = The.ApplicationData.SwitchProgress("[guest]", NewProgressAction.MakeFresh, null);
			}
			if (anonWasSwitched) {
				The.ApplicationData.Save();
				if (ProgressLoaded != null) {
					ProgressLoaded(true);
				}
			}

			if (LoggedOut != null) {
				LoggedOut();
			}
			The.BFGManager.DoLogout();
		}

		public void TrySync()
		{
			// Any workflow task, not only a sync, blocks a new sync.
			if (!IsSyncing && IsLoggedIn) {
				WorkFlow.Add(DoSyncTask(false));
			}
		}

		public bool TryStopSync()
		{
			// Returns true only when work was running, was marked stoppable, and has now been
			// stopped along with every other workflow task.
			if (IsSyncing && CanStopSyncFunc != null && CanStopSyncFunc()) {
				WorkFlow.StopTasks();
				CanStopSyncFunc = null;
				return true;
			}
			return false;
		}

		public void NotifyAboutProgressLoaded(bool manual)
		{
			if (ProgressLoaded != null) {
				ProgressLoaded(manual);
			}
		}

		#region Abstract methods

		//sdk common
		public abstract void ShowLoginOrStatusDialog();
		protected abstract bool GetIsConnected();
		protected abstract void RaveStartUp();
		protected abstract void RaveLogOut();
		protected abstract bool GetIsLoggedIn();
		public abstract bool GetIsAnonymous();
		protected abstract UserInfoEx GetUserInfo();
		protected abstract IEnumerator<object> UpdateRaveUser(System.Action successCallback);
		protected abstract IEnumerator<object> LoginRaveUser(string providerName, System.Action<bool> successCallback);

		//features
		protected abstract void ShowRaveLogin();
		protected abstract void ShowRaveAccountInfo();
		protected abstract void ConnectToFacebook();
		protected abstract string GetFacebookAccessToken();
		public abstract bool IsFacebookTokenStale();
		public abstract void CheckFacebookStaleness();

		//sdk features
		public abstract IEnumerator<object> InviteFriends(TaskResult<bool> invited = null);
		public abstract IEnumerator<object> InviteFriendsViaRequest(Action successHandler = null);
		public abstract IEnumerator<object> SendRequest(SocialRequestType requestType, int maxRecipients = 0, string userId = null, Action successHandler = null, bool isInvite = false);
		public abstract IEnumerator<object> SendGroupRequest(SocialRequestType requestType, string[] userIds = null, Action successHandler = null);
		public abstract IEnumerator<object> PostUserWall(string caption, string description, string userId = null, string icon = null, Action successHandler = null);
		public abstract IEnumerator<object> DeleteObject(string objectId, TaskResult<bool> result = null);
		public abstract IEnumerator<object> LoadRequests();

		#endregion

		#region Common methods

		public virtual string GetFacebookId()
		{
			return GetUserInfo().facebookId;
		}

		public virtual void Dispose()
		{
		}

		public void PromptSignIn()
		{
			// The stale flag is cleared even when the prompt is skipped.
			facebookTokenStale = false;

			// Shows at most once per calendar day unless cheats are on. For example, a prompt
			// stored yesterday shows again; one from earlier today does not.
			if ((ApplicationData.Instance.PromptFacebookSignInDate.Date != DateTime.Now.Date) || Toolbox.CheatsEnabled()) {
				The.ApplicationData.PromptFacebookSignInDate = DateTime.Now;
				The.ApplicationData.Save();

				AlertDialog dlg = new AlertDialog("[7049]We're upgrading your Facebook experience. Please sign in again, and we'll send you right back to where you left off!", false);
                // The Facebook connect starts only after the user closes the alert.
                dlg.Closed += () =>
                {
                        ConnectToFacebook();
                };
            }
		}

		protected void StartConnectionDialog()
		{
			// Waits until the assets bundle is initialized, and never opens a second dialog.
			if (AssetsBundle.Initialized && connecting == null) {
				connecting = new ConnectingDialog();
			}
		}

		protected void EndConnectionDialog()
		{
			if (connecting != null) {
				connecting.Close();
			}
			connecting = null;
		}

		protected void UpdateUserInfo()
		{
			UserInfoEx user = GetUserInfo();
			lock (The.SocialDatabase) {
				// Both Id and RaveId take the Rave id.
				The.SocialDatabase.Me.Id = user.RaveId;
				The.SocialDatabase.Me.RaveId = user.RaveId;
				The.SocialDatabase.Me.Name = user.userName;
				The.SocialDatabase.Me.Email = user.email;
				The.SocialDatabase.Me.PictureURL = user.PictureURL;
			}

			// For Facebook users a fresh SDK token replaces the stored one, but a null token keeps
			// the previous one; non-Facebook users get their social data cleared.
			if (user.facebookId != null) {
				lock (The.SocialDatabase) {
					var accessToken = GetFacebookAccessToken();
					if (accessToken != null)
						The.SocialDatabase.AccessToken = accessToken;
				}
				
				The.SocialDatabase.Save();

				if (The.SocialDatabase.AccessToken != null) {
					WorkFlow.Add(The.SocialActionsManager.UpdateSocialDatabase());
				}
			} else {
				The.SocialDatabase.Clear();
				The.SocialDatabase.Save();
			}

			// These steps run whether or not the user has Facebook.
			WorkFlow.Add(DoSyncTask(false));
			CfgManager.ReloadCurrentCohorts();
			CfgManager.CheckUISCohorts();
			LoginGameServer();
		}

		protected IEnumerator<object> DoSyncTask(bool forceNetworkMessages, bool forceFacebook = false)
		{
			// This early exit and the Rave wait lie outside the try, so Synced does not fire for
			// them.
			if (syncRunning) {
				yield break;
			}

			// Polls every frame until the Rave SDK reports it is initialized.
			while (!Com.Dalrivel.Belvadex.Bfgreporting.BfgRave.SharedInstance().IsRaveInitialized) {
				yield return 0;
			}
			syncRunning = true;

			Logger.Write("Syncing...");
			RemoteStorage.SyncError = null;
			CanStopSyncFunc = null;
			ShouldDisplaySyncingProcess = false;
			try {
				// Without a network it only shows the network error; a user who is not logged in
				// gets no sync at all.
				if (Toolbox.IsNetworkAvailable()) {
					if (GetIsLoggedIn()) {
						ShouldDisplaySyncingProcess = true;

						DelegateExtensions.SafeInvoke(SyncStarted);

						var userInfo = GetUserInfo();
						TaskResult<List<string>> fetchIdentitiesTaskResult = new TaskResult<List<string>>();
						yield return RaveManager.FetchIdentitiesTask(fetchIdentitiesTaskResult);
						List<string> raveLinkedIds = fetchIdentitiesTaskResult.Value;

						// Example: progress owner A, Rave user B, linked ids [C] takes the
						// new-user path with a "switch" event; linked ids [A] take the ordinary
						// sync.
						if (userInfo.RaveId != The.ApplicationData.ProgressOwner && (raveLinkedIds == null || !raveLinkedIds.Contains(The.ApplicationData.ProgressOwner))) {
							Kontagent.FireEvent("switch", 1, 0, "save", "sync", "switch", new ai<string, string>(The.ApplicationData.ProgressOwner, userInfo.RaveId));
							yield return RemoteStorage.SyncGameProgressForNewUser(userInfo.RaveId, raveLinkedIds, userInfo, false);
						} else {
							yield return RemoteStorage.SyncGameProgress(userInfo.RaveId, raveLinkedIds, userInfo);
						}

						// Cleared before the error dialogs and the social update, so those steps
						// do not block a new DoSyncTask.
						syncRunning = false;

						Lime.Logger.Write("My owner of the progress is {0}", The.ApplicationData.ProgressOwner);

						if (RemoteStorage.SyncError != null) {
							Lime.Logger.Write("Synced with error: {0}", RemoteStorage.SyncError);
							Kontagent.FireEvent("failed", 1, 0, "save", "sync", "failed", new aj<string, string>(RemoteStorage.SyncError, The.ApplicationData.ProgressOwner));

							// This error string gets its own dialog instead of the generic network
							// error.
							if (RemoteStorage.SyncError == "<UnsupportedServerProgressVersion>") {
								yield return UnsupportedServerProgressVersion.Show();
							} else {
								yield return The.ApplicationData.ShowNetworkErrorMessage(forceNetworkMessages);
							}
						} else {
							Lime.Logger.Write("Synced");
							The.ApplicationData.ClearNetworkErrorMessage();
						}

						if (The.SocialDatabase.AccessToken != null) {
							yield return The.SocialActionsManager.UpdateSocialDatabase();
						} else {
							Lime.Logger.Write("No facebook access token, skipping database update");
						}
					}
				} else {
					yield return The.ApplicationData.ShowNetworkErrorMessage(forceNetworkMessages);
				}
			} finally {
				EndConnectionDialog();

				syncRunning = false;
				DelegateExtensions.SafeInvoke(Synced);

				CanStopSyncFunc = null;
				ShouldDisplaySyncingProcess = false;
			}
		}

		public virtual void RequestFacebookConnection()
		{
			// While stoppable work runs it is cancelled first; while unstoppable work runs the
			// request is ignored.
			if (IsSyncing && !TryStopSync()) {
				return;
			}
			
			ConnectToFacebook();
		}

		public virtual IEnumerator<object> OpenFacebookSession(float timeout, bool needPublishPermissions)
		{
			Logger.Write("Opening Facebook session.");
			var loginComplete = false;
			var loginSucceeded = false;

			// A non-empty SDK token is stored and counts as an immediate success.
			var accessToken = GetFacebookAccessToken();
			if (!String.IsNullOrEmpty(accessToken)) {
				lock (The.SocialDatabase) {
					The.SocialDatabase.AccessToken = accessToken;
				}
				loginComplete = true;
				loginSucceeded = true;
			}

			// Otherwise counts the timeout down by the workflow's frame delta. For example, a
			// timeout of 5 with a delta of 0.016 runs about 313 frames.
			while (!loginComplete && timeout > 0) {
				timeout -= CoolWorkflow.Current.Delta;
				yield return 0;
			}

			if (!loginComplete) {
				Logger.Write("Facebook timed out.");
			} else if (!loginSucceeded) {
				Logger.Write("Failed to open Facebook session, using cached access token.");
			} else {
				Logger.Write("Facebook session opened, updated access token.");
			}
			yield return 0;
		}

		protected virtual void PrintActionResult(Exception ex, string successMessage, string failMessage)
		{
			// A null exception logs only the success message, if one is given; otherwise the fail
			// message prefixes the exception text when present.
			if (ex == null) {
				if (successMessage != null) {
					Lime.Logger.Write(successMessage);
				}
				return;
			}
			if (failMessage != null) {
				Logger.Write("{0}: {1}", failMessage, ex.Message);
				return;
			}

			Logger.Write(ex.Message);
		}

		private IEnumerator<object> RefreshRaveAvatar(SocialUser user, String pictureURL)
		{
			// A failed download leaves the old bitmap and timestamp in place but still logs
			// "Avatar loaded"; an empty URL clears the avatar.
			if (!String.IsNullOrEmpty(pictureURL)) {
				Logger.Write("Loading avatar...");
				TaskResult<byte[]> bitmap = new TaskResult<byte[]>();
				yield return DownloadUtil.DownloadAvatar(pictureURL, bitmap);
				if (bitmap.Value != null) {
					lock (The.SocialDatabase) {
						user.AvatarTimestamp = TimeServer.GetTime(false);
						user.AvatarBitmap = bitmap.Value;
						user.UpdateAvatarTexture();
					}
				}
				Logger.Write("Avatar loaded");
			} else {
				lock (The.SocialDatabase) {
					user.AvatarBitmap = null;
					user.UpdateAvatarTexture();
					Logger.Write("Avatar cleared");
				}
			}
		}

		private IEnumerator<object> OpenStoppableFacebookSession(float timeout, bool needPublishPermissions)
		{
			// The work counts as stoppable only while the session is opening.
			CanStopSyncFunc = () => true;
			yield return OpenFacebookSession(timeout, needPublishPermissions);
			CanStopSyncFunc = null;
		}

		public void DoDeleteObject(string objectId)
		{
			// Queued on the workflow, so IsSyncing stays true and TrySync is blocked while it
			// runs.
			WorkFlow.Add(DeleteObject(objectId));
		}

		#endregion

		/// <summary>
		/// The base version only yields once.
		/// </summary>
		public virtual IEnumerator<object> PostVideo(string title, string name, string description, string video, List<string> userIds = null)
		{
			yield return 0;
		}
	}
}
