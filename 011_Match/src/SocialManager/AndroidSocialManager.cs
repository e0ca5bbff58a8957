/*
 * Connects the game's social layer on Android to the Rave SDK (through BfgRave, ValmeLia and the
 * Rave* types) and to the Xamarin Facebook SDK. It caches the login state, copies the current Rave
 * user into The.SocialDatabase and connects Facebook to the Rave account. It also runs Facebook
 * game requests, shares, video uploads, permission requests and app-request loading. Every
 * Facebook dialog and Graph call here runs inside a coroutine that returns IEnumerator<object>.
 * The coroutine opens a dialog, or runs a blocking GraphRequest on a background Task, then yields
 * null each frame until a callback or the task sets a flag. Small Java.Lang.Object listener
 * classes turn SDK callback interfaces into C# delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Com.Dalrivel.Belvadex.Bfgreporting;

using CO.Valmelia.Sdk;
using CO.Valmelia.Sdk.UI;
using CO.Valmelia.Sdk.UI.Scenes;
using CO.Valmelia.Sdk.Connect;
using CO.Valmelia.Sdk.Core;
using CO.Valmelia.Sdk.Login;
using CO.Valmelia.Bigfishscenepack;
using Match.Social;
using Lime;
using Org.Json;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xamarin.Facebook.Share;
using Xamarin.Facebook.Share.Model;
using Xamarin.Facebook.Share.Widget;
using Java.Lang;
using Android.OS;
using Android.Runtime;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Android.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Match.SocialManager {
	public class AndroidSocialManager : CommonSocialManager {
		/// <summary>
		/// Set to true by the first handled login result. LoggedInCallbackListener ignores later
		/// results until ConnectToFacebook sets it back to false before a new attempt.
		/// </summary>
		bool isLoginCompleted;
		bool userUpdated;
		string providerName;
		Action<bool> loginSuccessCallback;
		Action updateSuccessCallback;
		/// <summary>
		/// Three-state cache. Null means unknown, and GetIsLoggedIn then reads the state from
		/// BfgRave again. It is reset to null after a login status change, after a handled login
		/// result and on Rave init, so the next read sees the new state.
		/// </summary>
		bool? isLoggedIn;

		public AndroidSocialManager() {
			// Set in the constructor, so the Facebook read permissions are in place before any
			// login this manager starts. The scopes are one comma-separated string.
			RaveSettings.Set( RaveSettings.Facebook.ReadPermissions, "public_profile,email,user_friends" );
		}

		public override void Dispose() {
			// Stops ValmeLia before the base class disposes its own state.
			ValmeLia.OnStop();
			base.Dispose();
		}

		/// <summary>
		/// Without a network, it only queues the network error message. A user who is not logged in
		/// gets the sign-in scene, but only if any running sync can be stopped first; otherwise the
		/// call only logs and returns. A logged-in user gets the profile scene instead.
		/// </summary>
		public override void ShowLoginOrStatusDialog(LoginPlacement placement)
		{
			if(!Toolbox.IsNetworkAvailable())
			{
				Logger.Write("show login/status - no network");
				The.World.Tasks.Add(The.ApplicationData.ShowNetworkErrorMessage(true));
				return;
			}
			if(!IsLoggedIn){
				if(IsSyncing){
					if(!TryStopSync()){
						Logger.Write("[SocialManager]: Cannot show sign dialog, because of syncing");
						return;
					}
				}
				Logger.Write("[SocialManager]: PresentSignIn");
				BfgRave.SharedInstance().PresentSignIn(ActivityDelegate.Instance.Activity, "");
			} else {
				Logger.Write("[SocialManager]: PresentProfile");
				BfgRave.SharedInstance().PresentProfile(ActivityDelegate.Instance.Activity, "");
			}
		}

		/// <summary>
		/// Registers a listener that runs on each Rave login status change. A LoggedOut status
		/// first runs LogOut. Then, for every status, it refreshes the user info, tags crash
		/// reports with the current Rave id and clears the login cache.
		/// </summary>
		protected override void RaveStartUp(){
			BfgRave.SharedInstance().SetupLoginStatusCallbackWithExternalCallback(new LoginStatusListener((arg1, arg2) => {
				Logger.Write("[SocialManager]: RaveStartUp: LoginStatusListener: {0}", arg1);
				if(arg1 == RaveLoginStatusListenerRaveLoginStatus.LoggedOut)
					LogOut();
				UpdateUserInfo();
				BfgCrashlytics.SharedInstance().SetString("raveid", BfgRave.SharedInstance().CurrentRaveId());
				isLoggedIn = null;
			}));
			// Covers a session that is already logged in when start-up runs, since the listener
			// only reacts to later changes.
			if(IsLoggedIn)
				UpdateUserInfo();
		}

		/// <summary>
		/// Keeps only the current Rave id. Me is replaced by a user that carries nothing but
		/// RaveId, and then the database is cleared. Both steps happen under the same lock that
		/// other writers in this class take.
		/// </summary>
		protected override void ClearSocialDatabase(){
			lock(The.SocialDatabase){
				The.SocialDatabase.Me = new SocialUser { RaveId = GetUserInfo().RaveId };
				The.SocialDatabase.Clear();
			}
		}

		protected override void RaveLogOut(){
			// Goes by the cached state, so ValmeLia.LogOut is skipped when the cache still holds
			// false.
			if(GetIsLoggedIn()){
				Logger.Write("[SocialManager]: RaveLogOut");
				ValmeLia.LogOut();
			}
		}

		/// <summary>
		/// Logged in means authenticated and not a guest. For example, an authenticated guest
		/// session gives false. The value is cached until a caller sets isLoggedIn back to null.
		/// </summary>
		protected override bool GetIsLoggedIn() {
			if(!isLoggedIn.HasValue){
				isLoggedIn = BfgRave.SharedInstance().IsCurrentAuthenticated && !BfgRave.SharedInstance().IsCurrentGuest;
				Logger.Write("[SocialManager]: GetIsLoggedIn cached value: {0}", isLoggedIn);
			}
			return (bool)isLoggedIn;
		}

		/// <summary>
		/// Unlike GetIsLoggedIn, this asks ValmeLia directly and is not cached. It is true only for
		/// a logged-in guest.
		/// </summary>
		public override bool GetIsAnonymous() {
			return ValmeLia.IsLoggedIn && ValmeLia.IsLoggedInAsGuest;
		}

		protected override bool GetIsConnected() {
			// A login alone is not enough: Me must also already hold a non-empty Rave id.
			return IsLoggedIn && !string.IsNullOrEmpty(The.SocialDatabase.Me.RaveId);
		}

		public override UserInfoEx GetUserInfo() {
			Logger.Write("[SocialManager]: GetUserInfo");
			// RaveUsers.Current is read only when the SDK is initialized. Otherwise, or when there
			// is no current user, only the id from CurrentRaveId is returned and the other fields
			// stay unset.
			var user = BfgRave.SharedInstance().IsRaveInitialized ? RaveUsers.Current : null;
			if(user != null) {
				return new UserInfoEx {
					RaveId = user.RaveId,
					PictureURL = user.PictureURL,
					email = user.Email,
					facebookId = user.FacebookId,
					userName = user.DisplayName
				};
			} else {
				return new UserInfoEx {
					RaveId = BfgRave.SharedInstance().CurrentRaveId()
				};
			}
		}

		/// <summary>
		/// Runs the same steps as InitilizeManagerAfterRaveInit but keeps the cached login state. A
		/// logged-in user gets a full refresh. Otherwise only the guest's Rave id is copied into Me
		/// under the lock.
		/// </summary>
		void InitializePackListener(RaveException ex) {
			PrintActionResult(ex, "BigFish scene pack initialized", "Failed to initialize BigFish scene pack");
			if(IsLoggedIn)
				UpdateUserInfo();
			else{
				lock(The.SocialDatabase)
					The.SocialDatabase.Me.RaveId = RaveUsers.Current.RaveId;
			}
			// Saves the staleness check so CheckFacebookStaleness can act on it later without
			// checking again.
			facebookTokenStale = IsFacebookTokenStale();
		}

		/// <summary>
		/// Clears the cache first, so the login check reflects the SDK after init and not any value
		/// read before it. The staleness result is stored the same way as in
		/// InitializePackListener.
		/// </summary>
		public void InitilizeManagerAfterRaveInit() {
			Logger.Write("[SocialManager]: InitilizeManagerAfterRaveInit");
			isLoggedIn = null;
			if(IsLoggedIn)
				UpdateUserInfo();
			else{
				lock(The.SocialDatabase)
					The.SocialDatabase.Me.RaveId = RaveUsers.Current.RaveId;
			}
			facebookTokenStale = IsFacebookTokenStale();
		}

		/// <summary>
		/// Handles one result per login attempt because of the isLoginCompleted guard. On success
		/// it opens the connection dialog, records a Facebook connect when the Rave user has a
		/// FacebookId, refreshes the user info and fires a tracking event. Errors and cancels are
		/// only logged. Every handled result ends by clearing the login cache.
		/// </summary>
		void LoggedInCallbackListener(bool isLoggedIn, RaveException ex) {
			if(isLoginCompleted)
				return;
			Logger.Write("[SocialManager]: LoggedInCallbackListener: {0} {1}", isLoggedIn, ex);
			isLoginCompleted = true;
			if(isLoggedIn) {
				StartConnectionDialog();
				// Facebook and other logins are told apart only by a non-empty FacebookId on the
				// current Rave user. The same test picks the "facebook" or "bigfish" label of the
				// event below.
				var loggedInAsFacebook = !string.IsNullOrEmpty(RaveUsers.Current.FacebookId);
				if(loggedInAsFacebook){
					Logger.Write("Logged in Rave with {0}", ProviderFacebook);
					Kontagent.FireFacebookEvent("connect", null);
					if(loggedInAsFacebook){
						Toolbox.LogCustomPlacement("facebook_connect");
					}
				}else{
					Logger.Write("Logged into Rave with something else.");
				}
				UpdateUserInfo();
				// These stat groups are attached to the connect event so it carries the standard,
				// user, flag and A/B test values.
				var standardStatGroups = new DataTracking.StatGroup[] { new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.FlagStats(), new DataTracking.ABTestStats() };
				DataTracking.FireEvent("social", "connect", loggedInAsFacebook ? "facebook" : "bigfish", "login", 0, standardStatGroups);
			} else if(ex != null) {
				Logger.Write("Rave login error: {0}", ex.Message);
			} else {
				Logger.Write("Rave login cancelled.");
			}
			this.isLoggedIn = null;
		}

		void LoginSceneCallbackListener(bool isAnonymous, bool accountCreated, string providerType, bool cancelled, RaveException ex) {
			// A scene result that is not anonymous counts as a login. The account-created,
			// provider and cancelled flags are dropped here.
			LoggedInCallbackListener(!isAnonymous, ex);
		}

		void UpdateUserListener(RaveException ex) {
			// Set on every completion, error or not. The success callback runs only when there is
			// no error and one is set.
			userUpdated = true;
			if(ex == null) {
				if(updateSuccessCallback != null)
					updateSuccessCallback();
			} else {
				Logger.Write("Error updating Rave user: {0}", ex.ToString());
			}
		}

		protected void ShowRaveLogin() {
		}

		protected void ShowRaveAccountInfo(){
		}

		/// <summary>
		/// Facebook is attached to the existing Rave session when the user is logged in, and used
		/// to log in otherwise. The same completion listener handles both paths.
		/// </summary>
		protected override void ConnectToFacebook(LoginPlacement placement) {
			if(Toolbox.IsNetworkAvailable() == false){
				Logger.Write("connect to facebook - no network");
				The.World.Tasks.Add(The.ApplicationData.ShowNetworkErrorMessage(true));
				return;
			}

			// On success it does the same bookkeeping as LoggedInCallbackListener but fires no
			// tracking event and keeps the cached login state. Errors are only logged.
			var listener = new CompletionListener(
				ex => {
					if(ex == null) {
						isLoginCompleted = true;
						StartConnectionDialog();
						var loggedInAsFacebook = !string.IsNullOrEmpty(RaveUsers.Current.FacebookId);
						if(loggedInAsFacebook){
							Logger.Write("[SocialManager]: Logged in Rave with Facebook");
							Kontagent.FireFacebookEvent("connect", null);
							if(loggedInAsFacebook){
								Toolbox.LogCustomPlacement("facebook_connect");
							}
						}else{
							Logger.Write("[SocialManager]: Logged into Rave with something else.");
						}
						UpdateUserInfo();
					}else{
						Logger.Write("[SocialManager]: Failed to connect to facebook [CompletionListener]: {0}", ex);
					}
			});

			try{
				providerName = ProviderFacebook;
				// Cleared before the call, so the new attempt's result is not ignored by
				// LoggedInCallbackListener.
				isLoginCompleted = false;
				if(IsLoggedIn){
					Logger.Write("[SocialManager]: Trying to connect to facebook");
					ValmeLia.ConnectTo(ProviderFacebook,listener);
				}else{
					Logger.Write("[SocialManager]: Trying to login to facebook");
					ValmeLia.LoginWith(ProviderFacebook,listener);
				}
			}catch(System.Exception ex){
				Debug.Write("[SocialManager]:  Failed to connect to facebook: {0}", ex);
			}
		}

		public override void CheckFacebookStaleness() {
			// The stored flag wins first. Only when it is false does a fresh check run, and that
			// check can itself log Facebook out.
			if(facebookTokenStale || IsFacebookTokenStale())
				PromptSignIn();
		}

		/// <summary>
		/// Stale means the Rave SDK still holds a Facebook token while the Facebook SDK has none.
		/// In that case it logs the Rave Facebook plugin out, clears the stored AccessToken and
		/// returns true. For example, a Rave token of "abc" with no Facebook token gives true,
		/// while two tokens, or neither, give false. An uninitialized SDK or any exception also
		/// gives false.
		/// </summary>
		public override bool IsFacebookTokenStale() {
			try {
				if(ValmeLia.IsInitialized) {
					var raveAuthenticationTokenString = RaveAuthentication.GetCurrentTokenFrom(ProviderFacebook);
					var fbAuthenticationToken = AccessToken.CurrentAccessToken;
					var fbAuthenticationTokenString = fbAuthenticationToken == null ? null : fbAuthenticationToken.Token;

					Logger.Write("Rave Token String: |{0}|", raveAuthenticationTokenString);
					Logger.Write("Face Token String: |{0}|", fbAuthenticationTokenString);

					if(fbAuthenticationTokenString == null  || fbAuthenticationTokenString.Length == 0) {
						if(raveAuthenticationTokenString != null && raveAuthenticationTokenString.Length > 0) {
							var listener = new CompletionListener(
								ex => {
									if(ex == null){
										Logger.Write("[SocialManager]: Rave Logged out of Facebook.");
									}else{
										Logger.Write("[SocialManager]: Rave login error: {0}", ex.Message);
									}
							});
							Logger.Write("[SocialManager]: IsFacebookTokenStale: Logging out from facebook");
							((IRaveConnectPlugin) RaveAuthentication.GetConnectPlugin(ProviderFacebook)).LogOut();
							lock(The.SocialDatabase)
								The.SocialDatabase.AccessToken = null;
							return true;
						}
					}
				}
				return false;
			} catch(System.Exception ex) {
				Logger.Write("FacebookTokenStale Error on {0}", ex.Message);
				return false;
			}
		}

		public override void SyncFacebookFriends() {
			// Written after iOSSocialManager's: one Facebook friend sync, then the user info is refreshed.
			if(ValmeLia.IsInitialized && BfgRave.SharedInstance().IsCurrentAuthenticated && !string.IsNullOrEmpty(RaveUsers.Current.FacebookId)) {
				Logger.Write("Facebook Friend Sync");
				RaveContacts.UpdateFacebook(new CompletionListener(ex => {
					if(ex == null)
						UpdateUserInfo();
					else
						Logger.Write("Rave error while friend sync. {0}", ex);
				}));
			}
		}

		/// <summary>
		/// Returns null when there is no current token. Reading Token on a null CurrentAccessToken
		/// throws, and the catch turns that into null.
		/// </summary>
		public override string GetFacebookAccessToken() {
			string token = null;
			try {
				token = AccessToken.CurrentAccessToken.Token;
			} catch { token = null; }
			return token;
		}

		protected IEnumerator<object> LoginRaveUser(string providerName, Action<bool> successCallback) {
			yield return null;
		}

		protected IEnumerator<object> UpdateRaveUser(Action successCallback) {
			yield return null;
		}

		/// <summary>
		/// Without a network, it shows the no-connection dialog and ends without setting invited.
		/// Otherwise it shows the app invite dialog and sets invited to true once the dialog is
		/// shown; it does not observe what the user does in the dialog.
		/// </summary>
		public IEnumerator<object> InviteFriends(TaskResult<bool> invited = null)
		{
			if(!Toolbox.IsNetworkAvailable()){
        		new NoInternetConnectionDialog();
				yield break;
			}
			var done = false;
			var success = false;
			var content = new AppInviteContent.Builder()
				.SetApplinkUrl("https://fb.me/10154353615064921")
				.Build();

			var app_request = new AppInviteDialog(ActivityDelegate.Instance.Activity);
			app_request.Show((Java.Lang.Object)content);
			done = true;
			success = true;
			while (!done)
			{
				yield return null;
			}
			if (invited != null)
			{
				invited.Value = success;
			}
		}

		/// <summary>
		/// Needs a current Facebook token, or it ends at once. It fetches the ids of invitable
		/// friends and then queues SendGroupRequest with them as an Invite. The coroutine finishes
		/// when the fetch ends, not when the request is sent. An empty list sends an Invite with no
		/// ids, which falls back to the non-users filter.
		/// </summary>
		public override IEnumerator<object> InviteFriendsViaRequest(System.Action successHandler = null)
		{
			var loginToken = AccessToken.CurrentAccessToken;
			if(loginToken == null)
			{
				yield break;
			}

			Bundle parameters = new Bundle();
			parameters.PutString ("fields", "id");
			GraphRequest request = new GraphRequest(loginToken, "me/invitable_friends", parameters, Xamarin.Facebook.HttpMethod.Get);
			// ExecuteAndWait blocks, so the request runs on a Task started here while the
			// coroutine only polls IsCompleted.
			var task = new Task(() => {
				var r = request.ExecuteAndWait();
				if(r.Error == null)
				{
					var jsonData = JsonConvert.DeserializeObject<InvitibleFriendsDataClass>(r.RawResponse);
					var users = new List<string>();
					foreach(var x in jsonData.data)
					{
						users.Add(x.id);
					}
					The.World.Tasks.Add(SendGroupRequest(SocialRequestType.Invite, users.ToArray(), successHandler));
				}else{
					Logger.Write("Error Getting Invitable Friends : {0}", r.Error.ErrorMessage);
				}
			});

			task.Start();
 
			while(!task.IsCompleted){ yield return null; }
		}

		/// <summary>
		/// Hides the base method with new, so it runs only when called through this type. It needs
		/// the AccessToken stored in The.SocialDatabase. An Invite with no ids is sent to people
		/// who don't use the app yet; every other case names the recipients from userIds.
		/// </summary>
		public new IEnumerator<object> SendGroupRequest(SocialRequestType requestType, string[] userIds = null, Action successHandler = null) {
			if(The.SocialDatabase.AccessToken == null){
				new AlertDialog("[28]Please login to Facebook first.");
				yield break;
			}
			var done = false;
			var message = requestType.GetMessage();

			var builder = new GameRequestContent.Builder()
				.SetMessage(message)
				.SetData(requestType.GetId());
			if(requestType == SocialRequestType.Invite  && (userIds == null || userIds.Length == 0)){
				builder.SetFilters(GameRequestContent.Filters.AppNonUsers);
			}else{
				builder.SetRecipients(new List<string>(userIds));
			}
			var requestContent = builder.Build() as GameRequestContent;

			var requestDialog = new GameRequestDialog(ActivityDelegate.Instance.Activity);
			// Each of the three outcomes sets done, which ends the wait loop at the bottom.
			var requestCallback = new FacebookCallback<GameRequestDialog.Result>();
			requestCallback.HandleCancel += () => {
				Logger.Write("Game Request cancelled");
				done = true;
			};
			// After the success handler, SendLife increments the shared-lives counter and
			// AskForLife increments the requested-lives counter. Every type except AskForLife
			// whose id starts with "request_" also stores the server time. Each change is saved
			// right away. The event is then fired with fixed counts of 1 and 1.
			requestCallback.HandleSuccess += result => {
				successHandler.SafeInvoke();

				if(requestType == SocialRequestType.SendLife){
					The.ApplicationData.IncrementSharedLivesCounter();
					The.ApplicationData.Save();
				}

				if(requestType == SocialRequestType.AskForLife){
					The.ApplicationData.IncrementRequestedLivesCounter();
					The.ApplicationData.Save();
				}

				if(requestType != SocialRequestType.AskForLife && requestType.GetId().StartsWith("request_")){
					The.Progress.LatestAskFriendsForResourcesTimeStamp = TimeServer.GetTime();
					The.ApplicationData.Save();
				}
				Logger.Write ("Facebook: Request sent");
				Kontagent.FireEvent(
					requestType.ToString(),
					1, 1,
					"social", "message", "gift",
					transactionId: null,
					globalScope: false
					);
				done = true;
			};
			// A name resolution failure shows the no-connection dialog, and any other error shows
			// a generic alert. Done is set right after the dialog is created, so the coroutine
			// does not wait for it to close.
			requestCallback.HandleError += e => {
				if(e.ToString().Contains("net::ERR_NAME_NOT_RESOLVED")){
	        		var dialog1 = new NoInternetConnectionDialog();
	        		dialog1.Closed += () => { done = true; };
				}else{
					var dialog2 = new AlertDialog("[2]Facebook connection unavailable. Please try again later.");
					dialog2.Closed += () => { done = true; };
				}
				Logger.Write("Facebook expcetion: " + e.ToString());
				done = true;
			};

			// The callback is registered on the app-wide callback manager before Show, so the
			// result coming back from the Facebook activity reaches it.
			requestDialog.RegisterCallback(Application.Instance.facebookCallbackMananger, requestCallback);
			Logger.Write ("Facebook: Sending request");
			requestDialog.Show(requestContent);

			while (!done) yield return null;
		}

		/// <summary>
		/// Sends to one recipient with SetTo. The token check, the callbacks and the success
		/// bookkeeping are the same as in SendGroupRequest.
		/// </summary>
		public new IEnumerator<object> SendRequest(SocialRequestType requestType, int maxRecipients = 0, string userId = null, Action successHandler = null, bool isInvite = false) {
			if(The.SocialDatabase.AccessToken == null){
				new AlertDialog("[28]Please login to Facebook first.");
				yield break;
			}
			var done = false;
			var message = requestType.GetMessage();

			var requestContent = new GameRequestContent.Builder()
				.SetMessage(message)
				.SetData(requestType.GetId())
				.SetTo(userId)
				.Build() as GameRequestContent;

			var requestDialog = new GameRequestDialog(ActivityDelegate.Instance.Activity);
			var requestCallback = new FacebookCallback<GameRequestDialog.Result>();
			requestCallback.HandleCancel += () => {
				Logger.Write("Game Request cancelled");
				done = true;
			};
			requestCallback.HandleSuccess += result => {
				successHandler.SafeInvoke();
				if(requestType == SocialRequestType.SendLife){
					The.ApplicationData.IncrementSharedLivesCounter();
					The.ApplicationData.Save();
				}

				if(requestType == SocialRequestType.AskForLife){
					The.ApplicationData.IncrementRequestedLivesCounter();
					The.ApplicationData.Save();
				}

				if(requestType != SocialRequestType.AskForLife && requestType.GetId().StartsWith("request_")){
					The.Progress.LatestAskFriendsForResourcesTimeStamp = TimeServer.GetTime();
					The.ApplicationData.Save();
				}
				Logger.Write ("Facebook: Request sent");
				Kontagent.FireEvent(
					requestType.ToString(),
					1, 1,
					"social", "message", "gift",
					transactionId: null,
					globalScope: false
					);
				done = true;
			};
			requestCallback.HandleError += e => {
				if(e.ToString().Contains("net::ERR_NAME_NOT_RESOLVED")){
	        		var dialog1 = new NoInternetConnectionDialog();
	        		dialog1.Closed += () => { done = true; };
				}else{
					var dialog2 = new AlertDialog("[2]Facebook connection unavailable. Please try again later.");
					dialog2.Closed += () => { done = true; };
				}
				Logger.Write("Facebook expcetion: " + e.ToString());
				done = true;
			};

			requestDialog.RegisterCallback(Application.Instance.facebookCallbackMananger, requestCallback);
			Logger.Write ("Facebook: Sending request");
			requestDialog.Show(requestContent);

			while (!done) yield return null;
		}

		/// <summary>
		/// Builds a share link whose query carries the title, the image URL and size from
		/// FacebookImagesConfig, and the description. Logo.png is used when no icon is given. When
		/// userId is not null, that person is tagged. The coroutine waits for the share callback.
		/// </summary>
		public override IEnumerator<object> PostUserWall(string caption, string description, string userId, string icon, Action successHandler) {
			if(!Toolbox.IsNetworkAvailable()){
        		new NoInternetConnectionDialog();
				yield break;
			}
			Logger.Write ("Facebook: Posting to user wall");
			if (icon == null)
				icon = "Logo.png";
			"[505]Gummy Drop!".Localize();
			var meta = FacebookImagesConfig.GetImageMeta(icon);
			var imageUrl = meta.GetUrl();
			var url = new ShareLinkBuilder().AddParameter("title", caption).AddParameter("image", imageUrl).AddParameter("image:width", meta.Width.ToString()).AddParameter("image:height", meta.Height.ToString()).AddParameter("description", description).Build();
			var contentBuilder = new ShareLinkContent.Builder();
			// The built link is turned into an Android Uri, the form the share content expects.
			contentBuilder.SetContentUrl(Android.Net.Uri.Parse(url.ToString ()));
			if (userId != null)
				contentBuilder.SetPeopleIds(new []{userId});
			var content = contentBuilder.Build();

			var done = false;
			var shareDialog = new ShareDialog(ActivityDelegate.Instance.Activity);
			var shareCallback = new FacebookCallback<SharerResult>();
	        shareCallback.HandleCancel += () => {
                Debug.Write("share request cancelled");
                done = true;
            };

			shareCallback.HandleSuccess += result => {
				successHandler.SafeInvoke();
				done = true;
			};
			shareCallback.HandleError += e => {
				if(e.ToString().Contains("net::ERR_NAME_NOT_RESOLVED")){
	        		var dialog1 = new NoInternetConnectionDialog();
	        		dialog1.Closed += () => { done = true; };
				}else{
					var dialog2 = new AlertDialog("[2]Facebook connection unavailable. Please try again later.");
					dialog2.Closed += () => { done = true; };
				}
				Logger.Write("Facebook expcetion: " + e.ToString());
				done = true;
			};

			shareDialog.RegisterCallback(Application.Instance.facebookCallbackMananger, shareCallback);
			shareDialog.Show(content);
			while (!done) yield return null;
			// After any outcome, yields one more frame before finishing.
			yield return null;
		}

		/// <summary>
		/// Waits for the publish permission request to end, then queues the upload as a separate
		/// task. The caller therefore does not wait for the upload, and the upload runs even if the
		/// permission was refused.
		/// </summary>
		public override IEnumerator<object> PostVideo(string title, string name, string description, string video, List<string> userIds = null) {
			if(!Toolbox.IsNetworkAvailable()){
        		new NoInternetConnectionDialog();
				yield break;
			}
			yield return RequestPublishActions();
			The.World.Tasks.Add(PostVideoHelperTask(title, name, description, video, userIds));
		}

		/// <summary>
		/// Reads the whole video into memory and posts it to me/videos under the key "video.mp4".
		/// It reads the new video id from the JSON reply. For each user id it then posts a tag
		/// request and waits for it to end before starting the next. A failed upload gives a null
		/// id, so no tags are sent.
		/// </summary>
		IEnumerator<object> PostVideoHelperTask(string title, string name, string description, string video, List<string> userIds) {
			var token = AccessToken.CurrentAccessToken;
			if (token == null)
				yield break;
			Debug.Write("Sharing facebook video...");
			var bytes = System.IO.File.ReadAllBytes(video);
			var parameters = new Bundle();
			parameters.PutByteArray("video.mp4", bytes);
			parameters.PutString("title", title);
			parameters.PutString("name", name);
			parameters.PutBoolean("no_story", false);
			var request = new GraphRequest(token, "me/videos", parameters, Xamarin.Facebook.HttpMethod.Post);
			// Returns the id of the uploaded video, or null when the Graph call fails.
			var task = new Task<string>(() => {
				var response = request.ExecuteAndWait();
				if(response.Error == null) {
					Debug.Write("Video sharing complete: {0}", response.JSONObject);
					return response.JSONObject.GetString("id");
				} else {
					Debug.Write("Error during posting video : {0}", response.Error);
					return null;
				}
			});
			task.Start();
			while(!task.IsCompleted)
				yield return null;
			if (task.Result != null && userIds != null) {
				var id = task.Result;
				foreach(var userId in userIds){
					parameters = new Bundle();
					parameters.PutString("tag_uid", userId);
					var setTagsRequest = new GraphRequest(token, "/" + id + "/tags", parameters, Xamarin.Facebook.HttpMethod.Post);
					var setTagsTask = new Task(() => {
						var response = setTagsRequest.ExecuteAndWait();
						if(response.Error == null) {
							Debug.Write("Adding user tag {0} to Video {1} is complete", userId, id);
						} else {
							Debug.Write("Error during setting video tags : {0}", response.Error);
						}
					});
					setTagsTask.Start();
					while(!setTagsTask.IsCompleted)
						yield return null;
				}
			}
			yield return null;
		}

		/// <summary>
		/// Asks for publish_actions only when there is no token or the token lacks that permission.
		/// Cancel, success and error all end the wait the same way, and the result is not checked.
		/// </summary>
		IEnumerator<object> RequestPublishActions() {
			var token = AccessToken.CurrentAccessToken;
			if (token == null || !token.Permissions.Contains("publish_actions")) {
				var manager = LoginManager.Instance;
				var completed = false;
				var handler = new FacebookCallback<LoginResult>();
				handler.HandleCancel += () => {
					Debug.Write("publish_actions request canceled");
					completed = true;
				};
				handler.HandleSuccess += (result) => {
					Debug.Write("publish_actions requested : {0}", result);
					completed = true;
				};
				handler.HandleError += (e) => {
					Debug.Write("Error during requesting publish_actions: {0}", e);
					completed = true;
				};
				manager.RegisterCallback(Application.Instance.facebookCallbackMananger, handler);
				manager.LogInWithPublishPermissions(ActivityDelegate.Instance.Activity, new [] { "publish_actions" });
				while (!completed) yield return null;
			} 
		}

		/// <summary>
		/// The result starts as false and becomes true only after a successful DELETE on the
		/// object's Graph path. A new TaskResult is made when none is given, so the task always has
		/// a target to write to.
		/// </summary>
		public IEnumerator<object> DeleteObject(string objectId, TaskResult<bool> result = null) {
			if(result == null)
				result = new TaskResult<bool>();
			result.Value = false;
			var request = new GraphRequest() { 
				AccessToken = AccessToken.CurrentAccessToken,
				GraphPath = objectId,
				HttpMethod = Xamarin.Facebook.HttpMethod.Delete
			};
			var task = new Task(() => {
				var response = request.ExecuteAndWait();
				if(response.Error == null) {
					result.Value = true;
				} else {
					Logger.Write("Facebook Error: " + response.Error.ErrorMessage);
				}
			});
			task.Start();
			while (!task.IsCompleted) yield return null;
		}

		/// <summary>
		/// Needs a network and a current token. Loads the user's app requests on a background task
		/// and merges them with ParseRequestList. An error that reports a token which no longer
		/// validates logs the Facebook SDK out.
		/// </summary>
		public IEnumerator<object> LoadRequests() {
			if(!Toolbox.IsNetworkAvailable()){
				yield break;
			}
			var request = new GraphRequest() {
				GraphPath = "me/apprequests",
			};
			var accessToken = AccessToken.CurrentAccessToken;
			if(accessToken == null){
				yield break;
			}
			request.AccessToken = accessToken;
			var task = new Task(() => {
				var response = request.ExecuteAndWait();
				if(response == null){
					Logger.Write("Facebook Error: No response");
				}else if(response.Error == null) {
					ParseRequestList(JsonConvert.DeserializeObject<DataClass>(response.RawResponse));
				} else {
					Logger.Write("Facebook Error: " + response.Error.ErrorMessage);
					if(response.Error.ErrorMessage != null && response.Error.ErrorMessage.Contains("Error validating access token")) {
						LoginManager.Instance.LogOut();
					}
				}
			});
			task.Start();
			while (!task.IsCompleted) yield return null;
		}

		/// <summary>
		/// Checks run against a copy of the stored requests taken before the loop. Invites, null
		/// entries and types that fail validation are skipped. Each remaining request is added on
		/// the main thread, under the database lock, if it has not expired, its Id is not stored
		/// yet and it is not a duplicate life request.
		/// </summary>
		static void ParseRequestList(DataClass json) {
			var requests = The.SocialDatabase.Requests.ToList();
			foreach(var request in json.data){
				var socialRequest = ParseRequest(request);
				// With ?., a null request passes this check and is dropped by the next one.
				if (socialRequest?.RequestType == SocialRequestType.Invite)
					continue;
				if(socialRequest != null && SocialRequest.ValidateRequestType(socialRequest.Type)) {
					Application.InvokeOnMainThread(() => {
						if(!IsRequestExpired(socialRequest)) {
							if(requests.Find(r => r.Id == socialRequest.Id) == null && !IsLifeRequestDuplicate(socialRequest, requests)) {
								lock(The.SocialDatabase)
									The.SocialDatabase.Requests.Add(socialRequest);
							}
						}
					});
				}
			}
		}
		/// <summary>
		/// Applies only when ShowRequestsFromSameFriend is 0. For example, if friend F already has
		/// a stored SendLife, a new SendLife from F is a duplicate, while an AskForLife from F is
		/// not. Any other config value lets every request through.
		/// </summary>
		static bool IsLifeRequestDuplicate(SocialRequest request, List<SocialRequest> requests) {
			if(The.Config.ShowRequestsFromSameFriend == 0)
				return request.RequestType == SocialRequestType.AskForLife && requests.Any(r => r.RequestType == SocialRequestType.AskForLife && r.FriendId == request.FriendId)
					|| request.RequestType == SocialRequestType.SendLife && requests.Any(r => r.RequestType == SocialRequestType.SendLife && r.FriendId == request.FriendId);
			return false;
		}

		/// <summary>
		/// Compares the age in seconds, measured by the server time, with the config limit. For
		/// example, with a limit of 86400, a request made 25 hours ago is 90000 seconds old and
		/// counts as expired.
		/// </summary>
		static bool IsRequestExpired(SocialRequest request) {
			return (TimeServer.GetTime() - request.CreationDateTime).TotalSeconds > The.Config.SocialRequestExpirationTime;
		}

		/// <summary>
		/// These classes give the Graph JSON a shape for Newtonsoft. Their lowercase property names
		/// match the JSON field names.
		/// </summary>
		protected class InvitibleFriendsDataClass {
			public List<InvitibleFriendsResponse> data { get; set; }
		}

		protected class InvitibleFriendsResponse {
			public string id { get; set; }
		}

		protected class DataClass {
			public List<SocialRequestResponse> data { get; set; }
		}

		protected class SocialRequestResponse {
			public string message { get; set; }
			public string created_time { get; set; }
			public string data { get; set; }
			public string id { get; set; }
			public SocialRequestResponseUser from { get; set; }
		}

		protected class SocialRequestResponseUser {
			public string id { get; set; }
			public string name { get; set; }
		}

		/// <summary>
		/// Returns null when the entry or its sender is missing. The request type comes from the
		/// entry's data field, and the creation time is parsed with DateTime.Parse.
		/// </summary>
		static SocialRequest ParseRequest(SocialRequestResponse json) {
			if(json == null || json.from == null)
				return null;
			return new SocialRequest {
				Id = json.id,
				FriendId = json.from.id,
				Message = json.message,
				Type = json.data,
				CreationDateTime = DateTime.Parse(json.created_time),
			};
		}

		/// <summary>
		/// Turns the Rave completion callback into a C# delegate. A null delegate makes OnComplete
		/// do nothing.
		/// </summary>
		class CompletionListener : Java.Lang.Object, IRaveCompletionListener {
			Action<RaveException> onCompleteCallback;
			public CompletionListener(Action<RaveException> onCompleteCallback) {
				this.onCompleteCallback = onCompleteCallback;
			}

			public void OnComplete(RaveException p0) {
				if(onCompleteCallback != null) {
					onCompleteCallback(p0);
				}
			}
		}

		/// <summary>
		/// Passes the scene result, the sign-up data and the error to the delegate as they are.
		/// </summary>
		class BigFishSignUpListener : Java.Lang.Object, IBigFishSceneCompleteListener {
			Action<RaveCallbackResult, BigFishSignUpData, RaveException> completed;
			public BigFishSignUpListener(Action<RaveCallbackResult, BigFishSignUpData, RaveException> completed) {
				this.completed = completed;
			}
			public void OnSceneComplete(RaveCallbackResult result, BigFishSignUpData signUpData, RaveException error) {
				completed(result, signUpData, error);
			}
		}

		/// <summary>
		/// Passes all five scene values through, and does nothing when no delegate is set.
		/// </summary>
		class LoginSceneListener : Java.Lang.Object, ILoginSceneListener {
			Action<bool, bool, string, bool, RaveException> onSceneCompleteCallback;
			public LoginSceneListener(Action<bool, bool, string, bool, RaveException> onSceneCompleteCallback) {
				this.onSceneCompleteCallback = onSceneCompleteCallback;
			}
			public void OnSceneComplete(bool isAnonymous, bool isAccountCreated, string providerType, bool cancelled, RaveException ex) {
				if(onSceneCompleteCallback != null) {
					onSceneCompleteCallback(isAnonymous, isAccountCreated, providerType, cancelled, ex);
				}
			}
		}

		/// <summary>
		/// Turns Rave login status changes into the delegate that RaveStartUp registers.
		/// </summary>
		class LoginStatusListener: Java.Lang.Object, IRaveLoginStatusListener{
			Action<RaveLoginStatusListenerRaveLoginStatus, RaveException> callback;
			public LoginStatusListener(Action<RaveLoginStatusListenerRaveLoginStatus, RaveException> callback){
				this.callback = callback;
			}

			public void OnLoginStatusChanged(RaveLoginStatusListenerRaveLoginStatus status, RaveException e){
				callback(status, e);
			}
		}

		/// <summary>
		/// A generic Facebook callback whose three outcomes go to settable delegates. Each handler
		/// is copied to a local before its null check. OnSuccess casts the Java result to TResult
		/// with JavaCast.
		/// </summary>
		public class FacebookCallback<TResult> : Java.Lang.Object, IFacebookCallback where TResult : Java.Lang.Object {
			public Action<FacebookException> HandleError { get; set; }
			public Action<TResult> HandleSuccess { get; set; }
			public Action HandleCancel { get; set; }

			public void OnCancel() {
				var c = HandleCancel;
				if(c != null)
					c();
			}

			public void OnError(FacebookException error) {
				var c = HandleError;
				if(c != null)
					c(error);
			}

			public void OnSuccess(Java.Lang.Object result) {
				var c = HandleSuccess;
				if(c != null)
					c(result.JavaCast<TResult>());
			}
		}

		/// <summary>
		/// Raises OnAccessTokenChanged each time the SDK reports that the current token has
		/// changed.
		/// </summary>
		class FacebookAccessTokenTracker : AccessTokenTracker {

			public event Action<AccessToken, AccessToken> OnAccessTokenChanged;

			protected override void OnCurrentAccessTokenChanged(AccessToken oldToken, AccessToken currentToken) {
				if (OnAccessTokenChanged != null)
					OnAccessTokenChanged(oldToken, currentToken);
			}
		}

		/// <summary>
		/// Runs the same action whether the refresh works or fails, so a waiting coroutine is
		/// released either way.
		/// </summary>
		class FacebookAccessTokenRefreshCallback : Java.Lang.Object, AccessToken.IAccessTokenRefreshCallback {
			Action callback;
			public FacebookAccessTokenRefreshCallback(Action callback) {
				this.callback = callback;
			}

			public void OnTokenRefreshed(AccessToken accessToken) {
				callback();
			}

			public void OnTokenRefreshFailed(FacebookException exception) {
				callback();
			}
		}

		/// <summary>
		/// True only when a current token exists and its permission set contains user_friends. A
		/// null permission set gives false.
		/// </summary>
		public bool CanAccessToFriendList {
			get {
				var loginToken = AccessToken.CurrentAccessToken;
				if(loginToken == null)
					return false;
				return loginToken.Permissions?.Contains("user_friends") == true;
			}
		}

		/// <summary>
		/// Asks Graph for me/permissions and builds a map from permission to status. If the granted
		/// set differs from the permissions the token holds, it refreshes the token and waits. For
		/// example, a token holding {email, public_profile} while the server grants {email,
		/// public_profile, user_friends} leads to a refresh.
		/// </summary>
		public IEnumerator<object> RefreshAccessTokenIfNeeded() {
			var request = new GraphRequest();
			request.GraphPath = "me/permissions";
			var loginToken = AccessToken.CurrentAccessToken;
			if(loginToken == null)
				yield break;
			request.AccessToken = loginToken;
			var permissions = new Dictionary<string, string>();
			// If the request fails, the map stays empty. A token that holds any permission then
			// differs from the empty granted set and is refreshed.
			var task = Task.Run(() => {
				var response = request.ExecuteAndWait();
				if(response.Error == null) {
					foreach(var data in JObject.Parse(response.RawResponse)["data"]){
						permissions[data["permission"].ToString()] = data["status"].ToString();
					}
				} else {
					Logger.Write("Facebook Error: " + response.Error.ErrorMessage);
					if(response.Error.ErrorMessage.Contains("Error validating access token")) {
						LoginManager.Instance.LogOut();
					}
				}
			});

			while (!task.IsCompleted) yield return null;
			var grantedPermissions = permissions.Where(kv => kv.Value == "granted").Select(kv => kv.Key);
			// CurrentAccessToken is read again here because a failed token check above may have
			// logged the SDK out. Both sides are sorted, so the order of the permissions does not
			// matter.
			if (AccessToken.CurrentAccessToken != null && !AccessToken.CurrentAccessToken.Permissions.OrderBy(p => p).SequenceEqual(grantedPermissions.OrderBy(p => p))) {
				var tokenTracker = new FacebookAccessTokenTracker();
				var changed = false;
				// The tracker fires once the refreshed token is in place, the refresh callback once
				// the refresh ends, refreshed or failed; the coroutine waits until one of them has.
				tokenTracker.OnAccessTokenChanged += (old, current) => changed = true;
				AccessToken.RefreshCurrentAccessTokenAsync(new FacebookAccessTokenRefreshCallback(() => changed = true));
				while (!changed) yield return null;
			}
		}

		/// <summary>
		/// Refreshes first, so a permission already granted on the server shows in the token before
		/// any dialog opens. Asks for user_friends only if it is still missing, and waits for any
		/// outcome.
		/// </summary>
		public IEnumerator<object> RequestAccessToFriendList() {
			yield return RefreshAccessTokenIfNeeded();
			if(!CanAccessToFriendList) {
				var manager = LoginManager.Instance;
				var completed = false;
				var handler = new FacebookCallback<LoginResult>();
				handler.HandleCancel += () => {
					Debug.Write("user_friends request canceled");
					completed = true;
				};
				handler.HandleSuccess += (result) => {
					Debug.Write("user_friends requested : {0}", result);
					completed = true;
				};
				handler.HandleError += (e) => {
					Debug.Write("Error during requesting user_friends: {0}", e);
					completed = true;
				};
				manager.RegisterCallback(Application.Instance.facebookCallbackMananger, handler);
				manager.LogInWithReadPermissions(ActivityDelegate.Instance.Activity, new [] { "user_friends" });
				while (!completed) yield return null;
			} 
		}
	}
}
