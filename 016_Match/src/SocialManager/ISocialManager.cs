/*
 * Contract for the social layer: Facebook session and login, game-server login, progress sync,
 * requests, wall and video posts, and object deletion. Long operations return IEnumerator<object>
 * so they can be stepped as coroutines, with outcomes reported through TaskResult<bool> arguments
 * or optional success callbacks. Implementations are disposable and raise events for sync start,
 * sync completion, progress load and logout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BFGSDK;
using Lime;
using Yuzu;
using Match.Social;

namespace Match.SocialManager
{
	public interface ISocialManager : IDisposable
	{
		string GetFacebookId();
		void StartUp();
		void LogOut();
		void TrySync();
		bool TryStopSync();
		void ShowLoginOrStatusDialog();
		void RequestFacebookConnection();
		void NotifyAboutProgressLoaded(bool manual);
		IEnumerator<object> OpenFacebookSession(float timeout, bool needPublishPermissions);
		void LoginGameServer();
		void DoDeleteObject(string objectId);
		IEnumerator<object> InviteFriends(TaskResult<bool> invited = null);
		IEnumerator<object> InviteFriendsViaRequest(Action successHandler = null);
		/// <summary>
		/// maxRecipients defaults to 0, userId to null and isInvite to false, so a plain request
		/// needs only its type.
		/// </summary>
		IEnumerator<object> SendRequest(SocialRequestType requestType, int maxRecipients = 0, string userId = null, Action successHandler = null, bool isInvite = false);
		IEnumerator<object> SendGroupRequest(SocialRequestType requestType, string[] userIds = null, Action successHandler = null);
		IEnumerator<object> PostUserWall(string caption, string description, string userId = null, string icon = null, Action successHandler = null);
		IEnumerator<object> PostVideo(string title, string name, string description, string video, List<string> userIds = null);
		IEnumerator<object> DeleteObject(string objectId, TaskResult<bool> result = null);
		IEnumerator<object> LoadRequests();
		void CheckFacebookStaleness();

		bool IsSyncing { get; }
		bool ShouldDisplaySyncingProcess { get; }
		bool IsConnected { get; }

		bool GetIsAnonymous();

		event Action<bool> ProgressLoaded;
		event Action SyncStarted;
		event Action Synced;
		event Action LoggedOut;
	}
}
