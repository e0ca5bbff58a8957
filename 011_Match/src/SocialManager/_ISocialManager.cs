/*
 * Declares a disposable social manager: login placements are passed to the dialog and connection
 * calls, methods that return IEnumerator<object> handle sessions, posting, inviting and requests,
 * and sync state is exposed through flags plus the ProgressLoaded, SyncStarted, Synced and
 * LoggedOut events.
 */
using System;
using System.Collections.Generic;

namespace Match.SocialManager
{
	/// <summary>
	/// Twenty-five placements with implicit values; Unknown is 0 and so the value of any unset
	/// LoginPlacement field.
	/// </summary>
	public enum LoginPlacement
	{
		Unknown,
		Options,
		GlobalMapAvatar,
		GlobalMapShareMessage,
		StartLevelDialog,
		PassportFirstPage,
		PromptSignInAgain,
		KBBuild,
		CityMapCallToAction,
		CityMapCheat,
		CityMapGoal,
		FinallyDoneLevel,
		Inbox,
		LoseLevel,
		LotteryTicket,
		MarbleEventEnded,
		MarathonEnded,
		EventCityEnded,
		GlobalMapShareMessageCheat,
		NeedLives,
		StartLevelHighscores,
		WinLevel,
		KBInfo,
		ProfileSync,
		AppInitialization
	}

	public interface ISocialManager : IDisposable
	{
		string GetFacebookId();

		string GetFacebookAccessToken();

		void StartUp();

		void LogOut();

		void TrySync();

		bool TryStopSync();

		void ShowLoginOrStatusDialog(LoginPlacement placement);

		void RequestFacebookConnection(LoginPlacement placement);

		void NotifyAboutProgressLoaded(bool manual);

		IEnumerator<object> OpenFacebookSession(float timeout, bool needPublishPermissions);

		/// <summary>
		/// Only caption and description are required; userId, icon and successHandler default to
		/// null.
		/// </summary>
		IEnumerator<object> PostUserWall(string caption, string description, string userId = null, string icon = null, Action successHandler = null);

		void CheckFacebookStaleness();

		/// <summary>
		/// Sends an invite request to friends; successHandler runs once it is sent.
		/// </summary>
		IEnumerator<object> InviteFriendsViaRequest(Action successHandler = null);

		IEnumerator<object> PostVideo(string title, string name, string description, string video, List<string> userIds = null);

		UserInfoEx GetUserInfo();

		bool IsSyncing { get; }

		bool ShouldDisplaySyncingProcess { get; }

		bool IsConnected { get; }

		bool GetIsAnonymous();

		event Action<bool> ProgressLoaded;

		event Action SyncStarted;

		event Action Synced;

		void LoginGameServer();

		/// <summary>
		/// maxRecipients defaults to 0 and userId and successHandler to null, so a call that names
		/// only the request type is valid.
		/// </summary>
		IEnumerator<object> SendRequest(Social.SocialRequestType requestType, int maxRecipients = 0, string userId = null, Action successHandler = null, bool isInvite = false);

		IEnumerator<object> SendGroupRequest(Social.SocialRequestType requestType, string[] userIds = null, Action successHandler = null);

		event Action LoggedOut;
	}
}
