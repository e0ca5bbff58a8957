/*
 * Implements ISocialManager without any social SDK. Connecting and syncing just flip flags after a
 * one-second delay and then run their callbacks on the main thread. Most feature calls show a "not
 * supported" alert and return after one yield.
 */
namespace Match.SocialManager
{
	using System;
	using System.Collections.Generic;
	using Match;
	using Match.Social;
	using Lime;
	using System.Threading.Tasks;

	public class WinSocialManager : ISocialManager, IDisposable
	{
		public event Action<bool> ProgressLoaded;
		public event Action SyncStarted;
		public event Action Synced;
		public event Action LoggedOut;

		private object locker = new object();
		private bool connected = false;
		/// <summary>
		/// Used as the busy flag for both connecting and syncing, so either operation blocks the
		/// other.
		/// </summary>
		private bool syncing = false;
		
		public void StartUp()
		{
		}

		public string GetFacebookId()
		{
			return null;
		}

		public void LogOut()
		{
			// Does nothing unless connected; it leaves the syncing flag untouched.
			if(connected) {
				connected = false;
				The.SocialDatabase.Clear();
				DelegateExtensions.SafeInvoke(LoggedOut);
			}
		}

		public void TrySync()
		{
			// While connected and idle, raises Synced about one second later.
			if (connected && !syncing) {
				syncing = true;
				RunWithDelay(() => {
					syncing = false;
					DelegateExtensions.SafeInvoke(Synced);
				});
			}
		}

		private void RunWithDelay(Action act)
		{
			// The delay runs off the main thread, so the action is handed back to the main thread
			// before it changes any flags.
			Task.Delay(1000).ContinueWith((Task t) => {
				Application.InvokeOnMainThread(act);
			});
		}

		public bool TryStopSync()
		{
			return false;
		}

		public void ShowLoginOrStatusDialog()
		{
			RequestFacebookConnection();
		}

		public void RequestFacebookConnection()
		{
			if (!connected && !syncing) {
				syncing = true;
				RunWithDelay(() => {
					connected = true;
					syncing = false;
					// Stores a fixed access token and raises Synced, not a separate connected
					// event.
					The.SocialDatabase.AccessToken = "123";
					DelegateExtensions.SafeInvoke(Synced);
				});
			}
		}

		public void NotifyAboutProgressLoaded(bool manual)
		{
		}

		public IEnumerator<object> OpenFacebookSession(float timeout, bool needPublishPermissions)
		{
			yield return 0;
		}

		public void Dispose()
		{
		}

		public bool IsSyncing { get { return syncing; } }
		public bool ShouldDisplaySyncingProcess { get { return false; } }
		public bool IsConnected { get { return connected; } }

		public void LoginGameServer()
		{
		}

		public bool GetIsAnonymous()
		{
			return false;
		}

		public void DoDeleteObject(string objectId)
		{
		}

		public IEnumerator<object> InviteFriends(TaskResult<bool> invited = null)
		{
			// This is the only call that waits for the alert to close; it then reports false
			// through invited.
			yield return new AlertDialog("Social features are not supported on this platform.", false).WaitForDisappear();
			if (invited != null) {
				invited.Value = false;
			}
		}

		public IEnumerator<object> InviteFriendsViaRequest(Action successHandler = null)
		{
			new AlertDialog("Social features are not supported on this platform.", false);
			yield return 0;
		}

		public IEnumerator<object> SendGroupRequest(SocialRequestType requestType, string[] userIds = null, Action successHandler = null)
		{
			new AlertDialog("Social features are not supported on this platform.", false);
			yield return 0;
		}

		public IEnumerator<object> SendRequest(SocialRequestType requestType, int maxRecipients = 0, string userId = null, Action successHandler = null, bool isInvite = false)
		{
			new AlertDialog("Social features are not supported on this platform.", false);
			yield return 0;
		}

		public IEnumerator<object> PostUserWall(string caption, string description, string userId = null, string icon = null, Action successHandler = null)
		{
			new AlertDialog("Social features are not supported on this platform.", false);
			yield return 0;
		}

		public IEnumerator<object> PostVideo(string title, string name, string description, string video, List<string> userIds = null)
		{
			new AlertDialog("Social features are not supported on this platform.", false);
			yield return 0;
		}

		public IEnumerator<object> DeleteObject(string objectId, TaskResult<bool> result = null)
		{
			new AlertDialog("Social features are not supported on this platform.", false);
			yield return 0;
		}

		public IEnumerator<object> LoadRequests()
		{
			new AlertDialog("Social features are not supported on this platform.", false);
			yield return 0;
		}

		public void CheckFacebookStaleness()
		{
			new AlertDialog("Social features are not supported on this platform.", false);
		}
	}
}
