/*
 * Windows social manager with no real backend. Connection and sync are simulated: after a
 * one-second delay, flags change and Synced is raised on the main thread. The Facebook id and
 * token are null, and most request coroutines only show an alert. The syncing flag blocks
 * overlapping connect or sync requests, and TrySync does nothing until a connection has been
 * simulated.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Yuzu;
using Lime;
using Match.Social;

namespace Match.SocialManager {
	public class WinSocialManager : ISocialManager {
		private bool connected;
		private bool syncing;
		private object locker = new object();

		public void StartUp() {
		}

		public string GetFacebookId() {
			return null;
		}

		public string GetFacebookAccessToken() => null;

		/// <summary>
		/// Only the rave id is filled, read from the cache.
		/// </summary>
		public UserInfoEx GetUserInfo() => new UserInfoEx { RaveId = RaveIdCache.CurrentRaveId };

		/// <summary>
		/// Does nothing when not connected. Otherwise it clears the social database before raising
		/// LoggedOut.
		/// </summary>
		public void LogOut() {
			if (!connected) {
				return;
			}
			connected = false;
			The.SocialDatabase.Clear();
			LoggedOut.SafeInvoke();
		}

		/// <summary>
		/// Needs a prior connection; while a sync or connect is pending, further calls are ignored.
		/// </summary>
		public void TrySync() {
			if (connected && !syncing) {
				syncing = true;
				RunWithDelay(() => {
					syncing = false;
					Synced.SafeInvoke();
				});
			}
		}

		private void RunWithDelay(Action act) {
			// The continuation runs on a thread-pool thread, so the action is passed to the main
			// thread, and all flag changes and events happen there.
			Task.Delay(1000).ContinueWith(t => {
				Application.InvokeOnMainThread(act);
			});
		}

		public bool TryStopSync() {
			return false;
		}

		public void ShowLoginOrStatusDialog(LoginPlacement placement) {
			RequestFacebookConnection(placement);
		}

		/// <summary>
		/// After the delay, marks the manager connected, sets a fixed access token in the social
		/// database and raises Synced; no separate connection event is raised.
		/// </summary>
		public void RequestFacebookConnection(LoginPlacement placement) {
			if (!connected && !syncing) {
				syncing = true;
				RunWithDelay(() => {
					connected = true;
					syncing = false;
					The.SocialDatabase.AccessToken = "123";
					Synced.SafeInvoke();
				});
			}
		}

		public void NotifyAboutProgressLoaded(bool manual) {

		}

		public IEnumerator<object> OpenFacebookSession(float timeout, bool needPublishPermissions) {
			yield return 0;
		}

		public void Dispose()
		{
		}

		public void LoginGameServer()
		{
		}

		public bool GetIsAnonymous()
		{
			return false;
		}

		public bool IsSyncing {
			get { return syncing; }
		}

		public bool ShouldDisplaySyncingProcess {
			get { return false; }
		}

		public bool IsConnected {
			get { return connected; }
		}

		public event Action<bool> ProgressLoaded;

		public event Action SyncStarted;

		public event Action Synced;

		public event Action LoggedOut;

		public void DoDeleteObject(string objectId)
		{
		}

		/// <summary>
		/// Waits for the alert to close and then reports the invite as not sent. The other request
		/// coroutines below show the alert without waiting and never call their success handlers.
		/// </summary>
		public IEnumerator<object> InviteFriends(TaskResult<bool> invited = null)
		{
		    yield return new AlertDialog("Social features are not supported on this platform.").WaitForDisappear();		    
			if (invited != null) {
				invited.Value = false;
			}
		}

		public IEnumerator<object> InviteFriendsViaRequest(Action successHandler = null)
		{
		    new AlertDialog("Social features are not supported on this platform.");		    		    
            yield return 0;
        }
		
		public IEnumerator<object> SendGroupRequest(SocialRequestType requestType, string[] userIds = null, Action successHandler = null)
		{
		    new AlertDialog("Social features are not supported on this platform.");		    		    
		    yield return 0;
		}

		public IEnumerator<object> SendRequest(SocialRequestType requestType, int maxRecipients = 0, string userId = null, Action successHandler = null, bool isInvite = false)
		{
		    new AlertDialog("Social features are not supported on this platform.");		    		    
		    yield return 0;
		}

		public IEnumerator<object> PostUserWall(string caption, string description, string userId = null, string icon = null, Action successHandler = null)
		{
		    new AlertDialog("Social features are not supported on this platform.");		    		    
		    yield return 0;
		}

		public IEnumerator<object> PostVideo(string title, string name, string description, string video, List<string> userIds = null)
		{
            new AlertDialog("Social features are not supported on this platform.");		    		    
            yield return 0;
		}

		public IEnumerator<object> DeleteObject(string objectId, TaskResult<bool> result = null)
		{
		    new AlertDialog("Social features are not supported on this platform.");		    		    
		    yield return 0;
		}

		public IEnumerator<object> LoadRequests()
		{
		    new AlertDialog("Social features are not supported on this platform.");		    		    
		    yield return 0;
		}

		/// <summary>
		/// Not a coroutine, so the alert is shown directly on every call.
		/// </summary>
		public void CheckFacebookStaleness()
		{
		    new AlertDialog("Social features are not supported on this platform.");		    
		}
	}
}
