/*
 * Connects the game's social gifting to a remote messaging service: logs the current user in,
 * polls for incoming gift notes, sends gifts and life requests, marks handled notes as read and
 * tracks which friends can receive notes. A lazily created instance owns the server client and
 * login state, while static members hold expiry settings, the polling timers and the send helpers.
 * After a successful login, DoLogin starts periodic note polling. Each note received is turned
 * into a SocialRequest whose Id is BFG_REQUEST_ID plus the server message id, and MarkAsRead later
 * strips that prefix to address the server message. DoLogout clears session headers and cached
 * friend data and stops polling.
 */
using System;
using System.Collections.Generic;
using Lime;
using System.Threading;
using CO.Valmelia.Sdk;
using CO.Valmelia.Sdk.Core;
using GSF.lib;
using GSF.lib.exception;
using GSF.lib.friends;
using GSF.lib.messaging;
using GSF.lib.uis;
using JavaCollectionUtil = Java.Util;
using Match.Social;
using Newtonsoft.Json;
using Match;
using Match.BFGServices;

namespace Match.BFGServices
{
	public class BFGServiceManager
	{
		/// <summary>
		/// Prefix shared by every request id this class creates. It is also the marker
		/// CheckLocalNotes looks for in message content, and MarkAsRead strips it back off before
		/// contacting the server.
		/// </summary>
		public const string BFG_REQUEST_ID = "##BFGRQ##";

		/// <summary>
		/// Lifetime of outgoing notes: SendLocalRequest sets endTime = start + TimeToExpire. The
		/// constructor derives it from GiftRequestDaysToLive in whole days, so a value of 3 gives a
		/// span of three days. The debug menu can overwrite it with seconds-scale spans.
		/// </summary>
		public static System.TimeSpan TimeToExpire;

		/// <summary>
		/// Copied from configuration when the instance is constructed.
		/// </summary>
		public static int CheckNotesTimerInterval;
		public static int CheckNotesTimerIntervalBackground;

		/// <summary>
		/// Both timers are created on first use and then reused. Their callbacks run on thread-pool
		/// threads.
		/// </summary>
		private static System.Threading.Timer updateTimer;
		private static System.Threading.Timer checkLocalNotesTimer;
		private const string UserInfoSegmentName = "sevendayreturner";
		/// <summary>
		/// Set while a getLocalNote call is in flight, so that timer ticks and manual checks do not
		/// start overlapping requests. It is cleared at the end of the reply callback.
		/// </summary>
		private static bool checkingLocalNotes = false;

		/// <summary>
		/// Suffix that marks locally generated test requests. These have no server message, so
		/// MarkAsRead skips any id ending with it.
		/// </summary>
		private const string DUMMY_REQUEST = "##DUMMYRQ##";

		/// <summary>
		/// Drives the server client's Update once per second, marshalled onto the main thread.
		/// Change(1000, 1000) means the first tick comes 1 s after start and then every 1 s after
		/// that.
		/// </summary>
		private static void StartUpdateTimer()
		{
			updateTimer = updateTimer != null ? updateTimer : new System.Threading.Timer(a => {
				Application.InvokeOnMainThread(The.BFGManager.Server.Update);
			});

			updateTimer.Change(1000, 1000);
		}

		/// <summary>
		/// Called after a successful login. It performs one check right away, then schedules
		/// repeats. If the previous check's reply is still pending when the first tick fires, that
		/// tick just logs and returns.
		/// </summary>
		private static void StartCheckLocalNotesTimer()
		{
			//check local notes immediately
			CheckLocalNotes();
			//then start timer (after 1000ms) at "notification" rate to coax notifications from local notes
			var interval = The.Config.CheckLocalNoteInterval;
			// A timer disposed by DisposeCheckLocalNotesTimer is set to null, so the next login
			// builds a fresh one here instead of reusing a disposed instance.
			checkLocalNotesTimer = checkLocalNotesTimer != null ? checkLocalNotesTimer : new Timer(a => {
				CheckLocalNotes ();
			});

			// First tick 1000 ms after start, then every CheckLocalNoteInterval ms.
			// UpdateCheckLocalNotesTimer can later change the period.
			checkLocalNotesTimer.Change(1000, interval);

		}

		/// <summary>
		/// Asks the server whether the user is in segmentName. If the user is in it and
		/// callRedemption is false, onTrueResponse runs at once. If callRedemption is true, the
		/// promo code from the segment reply is redeemed first, and onTrueResponse runs only when
		/// the redemption reply carries a payload. If the user is not in the segment, nothing
		/// beyond a log line happens.
		/// </summary>
		public static void CheckIsPartOfSegmentAndRedeem(string segmentName, bool callRedemption, System.Action onTrueResponse)
		{
			// Session or service exceptions force a logout, so the next DoLogin starts a new
			// session. Other exceptions are only logged.
			GSF.lib.uis.OnRedemptionReply redemptionCallBack = delegate(RedemptionResponse response, System.Exception exc) {
				if(exc != null)
				{
					Logger.Write("BFGSERVICES: Got exception on promocode redemption: {0}", exc.ToString());
					if(exc is InvalidSessionException || exc is ServiceException)
					{
						The.BFGManager.DoLogout();
					}
					return;
				}
				// A null response or a null payload is treated silently as "not redeemed".
				if(response != null && response.payload != null)
				{
					Logger.Write("BFGSERVICES: Redemption for promocode is successful");
					onTrueResponse();
				}
			};

			// Declared before the request is sent because it may chain into redemptionCallBack,
			// which is captured from the enclosing scope.
			GSF.lib.uis.OnSegmentReply onSegmentReply = delegate(GSF.lib.uis.IsUserInSegmentResponse response, System.Exception exc) {
				if(exc != null)
				{
					Logger.Write("BFGSERVICES: Got exception on checking if user is part of segment: {0}", exc.ToString());
					if(exc is InvalidSessionException || exc is ServiceException)
					{
						The.BFGManager.DoLogout();
					}
					return;
				}
				if(response != null)
				{
					if(response.inSegment)
					{
						Logger.Write("BFGSERVICES: user is part of the segment");
						// The promo code comes from the segment reply itself, so redemption always
						// follows a positive membership check.
						if(callRedemption)
						{
							The.BFGManager.Server.UISClient.redeemPromoCode(redemptionCallBack, response.promoCode, GetEventName("redeem_user_reward"));
						}
						else
						{
							onTrueResponse();
						}
					}
					else if(!response.inSegment)
					{
						Logger.Write("BFGSERVICES: user is not part of the segment");
					}
				}
			};
			// Event names gain a suffix from GetEventName, so "isUserInSegment" is sent as
			// "isUserInSegment.google".
			The.BFGManager.Server.UISClient.isUserInSegment(segmentName, onSegmentReply, GetEventName("isUserInSegment"));
		}


		/// <summary>
		/// Has no effect until StartCheckLocalNotesTimer has created the timer. The first delay is
		/// reset to 1000 ms each time.
		/// </summary>
		public static void UpdateCheckLocalNotesTimer(int interval)
		{
			if (checkLocalNotesTimer != null) {
				Logger.Write ("BFGSERVICES: Setting timer interval to {0}ms", interval);
				checkLocalNotesTimer.Change (1000, interval);
			}
		}

		/// <summary>
		/// Disposes the timer and clears the reference, so a later StartCheckLocalNotesTimer
		/// creates a new one.
		/// </summary>
		private static void DisposeCheckLocalNotesTimer()
		{
			if (checkLocalNotesTimer != null) {
				checkLocalNotesTimer.Dispose ();
				checkLocalNotesTimer = null;
			}
		}

		/// <summary>
		/// Polls the server for notes and converts new gift notes into inbox requests. The network
		/// check applies only in the foreground, but messaging must be enabled in both states. The
		/// event name differs between background and foreground.
		/// </summary>
		public static void CheckLocalNotes()
		{
			//stop concurrent calls from happening
			if (checkingLocalNotes) {
				Logger.Write("BFGSERVICES: Already Checking Local Notes");
				return;
			}

			//if app is not active, it is in background
			var isBackground = The.Application.Window.Active == false;
			//don't worry about network availability when app is in background
			if ((isBackground == false) && !Toolbox.IsNetworkAvailable ()) {
                Logger.Write("BFGSERVICES: Could not CheckLocalNotes - network not available");
                return;
            }
            // Messaging requires being logged in, a non-anonymous social user and gifting enabled.
            if (The.BFGManager.IsMessagingEnabledForUser == false) {
                Logger.Write("BFGSERVICES: Could not CheckLocalNotes - not logged in");
                return;
            }

			// Set only after every early return has passed. Otherwise a rejected call would leave
			// the flag stuck and block all later checks.
			checkingLocalNotes = true;

			// Every exit from this callback clears checkingLocalNotes, including the exception
			// path, so polling can resume.
			GSF.lib.messaging.OnGetMessage onGetMessage = delegate (GetMessageResponse response, System.Exception exc)
            {
                if(exc != null)
                {
                    Logger.Write ("BFGSERVICES: Got exception on GetLocalNote: {0}", exc.ToString());
                    if (exc is InvalidSessionException || exc is ServiceException) {
                        The.BFGManager.DoLogout();
					}

					// The flag must be cleared before this early return, because the reset at the
					// end of the delegate is skipped on this path.
					checkingLocalNotes = false;
					return;
                }
				if (response != null)
				{
					if (response.Count > 0) {
						Logger.Write ("BFGSERVICES: Got {0} local notes", response.Count);
						
						for (int i = 0; i < response.Count; i++) {
							UserMessage resMessage = response.messages[i];

							// Only unread messages whose content carries BFG_REQUEST_ID are
							// treated as gift notes. Other messages are ignored.
							if (resMessage.status.Equals ("Unread") && resMessage.content.Contains (BFG_REQUEST_ID)) {
								LocalNote localNote = null;
								var addedToDB = false;
                                
								try {
									// The message content is the JSON of a LocalNote, as produced
									// by SerializeObject in SendLocalRequest. A parse failure is
									// caught below and that message is skipped.
									localNote = Newtonsoft.Json.JsonConvert.DeserializeObject<LocalNote> (resMessage.content);

									SocialRequest gift = localNote.GiftRequest;
									gift.FriendName = localNote.SenderName;
									// Reuses the server message id, so the request id takes the
									// form BFG_REQUEST_ID + messageId. MarkAsRead removes the
									// prefix to recover messageId.
									gift.Id = BFG_REQUEST_ID + resMessage.messageId;

									// AddRequest reports whether the request was stored. The
									// notification below is raised only when it returns true, so a
									// note that was not stored produces no alert.
									addedToDB =  The.SocialDatabase.AddRequest(gift);
								}
								catch (Exception e) {
									Logger.Write ("BFGSERVICES: Error parsing local notification {0}", e.Message);
								}

								if (localNote != null && addedToDB) {

									var message = String.Format ("{0}: {1}", localNote.SenderName, localNote.GiftRequest.RequestType.Value.GetMessage ());
									Logger.Write("BFGSERVICES: Queued new message \"{0}\"", message);
									//only display notification when app is not in foreground
									//to prevent the message appearing two times
									if (The.Application.Window.Active == false) {
										// Raises an OS notification only while the window is
										// inactive. In the foreground the request already shows in
										// the inbox.
										LocalNotifications.ScheduleNotification (message, 0, 0);
									}

							}
						}
					}
					}
				}
				// Normal completion path: this releases the guard whether zero or many notes
				// arrived.
				checkingLocalNotes = false;
			};

			Logger.Write("BFGSERVICES: Checking for local notes");
			// With the suffix added, the event name becomes "get_local_note_bg.google" or
			// "get_local_note.google".
			var eventName = isBackground ? "get_local_note_bg" : "get_local_note";
			The.BFGManager.Server.MessageClient.getLocalNote(onGetMessage, GetEventName(eventName));
		}

		#region singleton stuff
		/// <summary>
		/// Backing field for Instance, created on first access.
		/// </summary>
		static BFGServiceManager TheManager;

		public static BFGServiceManager Instance
		{
			get
			{
				if(TheManager == null)
				{
					TheManager = new BFGServiceManager();
				}
				return TheManager;
			}
		}
		#endregion singleton stuff

		/// <summary>
		/// Rave id of the session user, or the literal "LOGGED_OUT" after DoLogout. DoLogin
		/// compares it with the current user to detect a user switch.
		/// </summary>
		public string SessionRaveId { get; set; }
		public string RaveAppId { get; set; }

		/// <summary>
		/// Remains null if the constructor bails out because the URL is empty or construction
		/// throws.
		/// </summary>
		public GSFServer Server { get; set; }

		/// <summary>
		/// Cached RaveIds of friends who can receive notes. It is refreshed by
		/// RefreshFriendsGiftingStatus and reused for 4 hours after gotRegisteredFriends.
		/// </summary>
		private List<string> registeredFriends;
		private DateTime? gotRegisteredFriends = null;
		/// <summary>
		/// Guards against overlapping getRegisteredFriends requests. It is cleared on every path,
		/// including the cache hit and the empty friend list.
		/// </summary>
		private bool gettingRegisteredFriends = false;

		private bool IsLoggedIn { get; set; }
		/// <summary>
		/// All three must hold: a server login, a non-anonymous social user and gifting enabled in
		/// configuration.
		/// </summary>
		private bool IsMessagingEnabledForUser
		{
			get {
                return IsLoggedIn && !The.SocialManager.GetIsAnonymous() && Toolbox.IsBFGGiftingEnabled();
			}
		}
		private bool IsLoggingIn { get; set; }
		/// <summary>
		/// Set when a friends refresh was requested before login. A successful login reply then
		/// reruns RefreshFriendsGiftingStatus.
		/// </summary>
		private bool refreshFriendsGiftingStatusAfterLogin = false;

        /// <summary>
        /// Builds the server client from configuration and starts the one-second update timer. Any
        /// exception is logged and swallowed, leaving Server null.
        /// </summary>
        private BFGServiceManager()
		{
			Logger.Write("BFGSERVICES: Initializing Server");

			if(Server != null)
			{
				Logger.Write("BFGSERVICES: Server already initialized!");
				return;
			}

			try
			{
				// The four-argument TimeSpan is (days, hours, minutes, seconds), so this gives
				// whole days.
				TimeToExpire = new System.TimeSpan(The.Config.GiftRequestDaysToLive, 0, 0, 0);
				CheckNotesTimerInterval = The.Config.CheckLocalNoteInterval;
				CheckNotesTimerIntervalBackground = The.Config.CheckLocalNoteIntervalBackground;

				var gsfConfig = new GSFConfiguration();
				gsfConfig.serverUrl = GetGummyDropServiceURL();
				// An empty URL turns gifting off in configuration, which makes
				// IsMessagingEnabledForUser false until it is re-enabled.
				if(string.IsNullOrEmpty(gsfConfig.serverUrl))
				{
					Logger.Write("BFGSERVICES: GummyDropServiceUrl is null!");
					ToggleBFGGifting(false);
					return;
				}
				gsfConfig.isInternalServer = true;
				gsfConfig.platform = Identity.Platform;
				gsfConfig.deviceID = Identity.Device;
				gsfConfig.raveDeviceId = Identity.Device;

				// The client sends the device's default time zone id with its configuration.
				var tz = JavaCollectionUtil.TimeZone.Default;
				gsfConfig.timeZone = tz.ID;
				Server = new GSFServer(gsfConfig);

				Logger.Write("BFGSERVICES: Server init complete!");

				// Started only after Server is assigned, because each tick calls Server.Update.
				StartUpdateTimer();
			}
			catch(Exception e)
			{
				Logger.Write("BFGSERVICES: Server failed with exception {0}", e.ToString());
			}
		}

		/// <summary>
		/// Clears session headers and all login and friend cache state, and stops note polling. It
		/// is called after session or service exceptions, after a failed login and when another
		/// user logs in.
		/// </summary>
		public void DoLogout()
		{
			Logger.Write("BFGSERVICES: Logging out of current session");

			if (Server != null && Server._httpClient != null) {
				Server._httpClient.Removeheader("sessionid");
				Server._httpClient.Removeheader("sessionkey");
			}
			// A placeholder value that no real Rave id should match, so DoLogin's same-user check
			// fails after a logout.
			this.SessionRaveId = "LOGGED_OUT";
			this.IsLoggedIn = false;
			this.IsLoggingIn = false;
			registeredFriends = null;
			gotRegisteredFriends = null;
            // Stops polling. A later successful login restarts it through
            // StartCheckLocalNotesTimer.
            DisposeCheckLocalNotesTimer();
		}

		/// <summary>
		/// Starts an asynchronous login for the current user. It returns early, without invoking
		/// onLoginComplete, when there is no network, no user, a login is already running, or the
		/// same user is already logged in. A different user is logged out first. The flow is: fetch
		/// an access token, then call Server.Login on a thread-pool thread, then handle the reply
		/// in onServerReply.
		/// </summary>
		public void DoLogin(OnLoginComplete onLoginComplete = null)
		{
			if (!Toolbox.IsNetworkAvailable ()) {
				Logger.Write ("BFGSERVICES: Network not available!");
				return;
			}

			// If reading the current user throws, or the user is null, the session is cleared, so
			// no stale login survives.
			IRaveUser u = null;
			try {
				u = RaveUsers.Current;
			} catch {
				Logger.Write ("BFGSERVICES: Cannot fetch current user - could not log in");
				this.DoLogout ();
				return;
			}

			if (u == null) { 
				Logger.Write("BFGSERVICES: UserInfo null - could not log in");
				this.DoLogout();
				return;
			}

			// Checked after the user lookup, so a missing user still forces a logout even while a
			// login is running.
			if(IsLoggingIn)
			{
				Logger.Write("BFGSERVICES: Login already started");
				return;
			}

			if(IsLoggedIn)
			{
				if(u.RaveId == SessionRaveId)
				{
					Logger.Write("BFGSERVICES: User already logged in");
					return;
				}
				else
				{
					//different user is logging in
					DoLogout();
				}
			}

			// Set before the asynchronous calls, because both the reply handler and the cohort
			// check read SessionRaveId.
			SessionRaveId = u.RaveId;
			IsLoggingIn = true;
			Logger.Write("BFGSERVICES: Starting login for {0}", SessionRaveId);

			RaveAppId = CO.Valmelia.Sdk.RaveSettings.Get("RaveApplicationID");
			// Runs when the server answers. onLoginComplete is invoked after exception, success
			// and failure alike, so SendLocalNote's retry handler always gets a chance to report
			// the outcome.
			GSF.lib.OnServerReply onServerReply = delegate(string response, System.Exception exc)
			{
				// Cleared first, so a failed attempt does not block the next DoLogin.
				IsLoggingIn = false;
				if(exc != null)
				{
					Logger.Write("BFGSERVICES: Got exception on gsf login: {0}",exc.Message);
				}
				else if(IsSuccessResponse(response))
				{
					//initiate logged in actions
					Logger.Write("BFGSERVICES: Login Success!");
					IsLoggedIn = true;

					//segmentation status after login
					if(Toolbox.IsInCohort(SessionRaveId, The.Config.UISCohorts)) {
						// Users in a configured cohort get a segment check without redemption.
						// When they are in the segment, a "UIS" event is fired.
						CheckIsPartOfSegmentAndRedeem(GetSegmentName(), false, () => {
							Kontagent.FireEvent ("UIS", 1, 1, "tech", "check", "", null, null, false);
						});
					}

					//check local notes msgs and schedule regular checking
					if(IsMessagingEnabledForUser)
					{
						// Polling starts only when messaging is also enabled. A logged-in
						// anonymous user gets no polling.
						StartCheckLocalNotesTimer();
					}
						
					// Completes a friends refresh that was requested while logged out.
					if (refreshFriendsGiftingStatusAfterLogin)
						RefreshFriendsGiftingStatus ();
				}
				else
				{
					//login failed... could mean we failed to connect in the first place
					//or that we now need to relogin. to be sure, log out and let them try again.
					Logger.Write("BFGSERVICES: Login failed {0}", response);
					this.DoLogout();
				}

				if(onLoginComplete != null)
				{
					onLoginComplete();
				}
			};

			// Computed once here as "login.google" and captured by the token callback.
			string eventName = GetEventName("login");

			Logger.Write("BFGSERVICES: Getting rave token...");

			// The server login needs an access token. The token callback queues the login onto the
			// thread pool instead of running it inside the listener.
			CO.Valmelia.Sdk.Core.RaveUsers.FetchAccessToken(new AccessTokenListener(delegate(string token, CO.Valmelia.Sdk.RaveException ex)
				{
					// A token error is only logged. Server.Login is still attempted with whatever
					// token arrived.
					ThreadPool.QueueUserWorkItem(delegate {
						Logger.Write("BFGSERVICES: Got response from FetchAccessToken");
					    if (ex != null)
					    {
					        Logger.Write("BFGSERVICES: Rave FetchAccessToken error: {0}", ex.ToString());
					    }

						// A synchronous throw from Server.Login skips onServerReply, so
						// IsLoggingIn is reset here via DoLogout on the main thread.
						try {
							Server.Login(SessionRaveId, token, RaveAppId, onServerReply, eventName);
						}
						catch(Exception e) {
							Logger.Write("BFGSERVICES: GSF Server login failed with exception {0}", e.ToString());
							Application.InvokeOnMainThread(() => {
								DoLogout();
							});
						}
					});
				}));
		}

		/// <summary>
		/// Shared failure path for sends: shows the alert, re-enables the send button and closes
		/// the dialog that started the send.
		/// </summary>
		private void ShowCannotSendAlert(Lime.Button button, Dialog sourceDialog)
		{
			AlertDialog alert = new AlertDialog("[5758]Not able to complete send - please try again later.");
			alert.WaitForDisappear();

			if(button != null)
			{
				button.Enabled = true;
			}

			if(sourceDialog != null)
			{
				sourceDialog.Close();
			}
		}

		/// <summary>
		/// Sends the serialized note to registered recipients. If messaging is not yet enabled but
		/// the social account is connected, it logs in first and sends from the login callback. The
		/// reply handler reroutes recipients the server reports as unregistered to social requests,
		/// updates life and resource counters, and then restores the UI.
		/// </summary>
		public void SendLocalNote(string message, string[] recipients, DateTime startTime, DateTime endTime,
			SocialRequestType requestType, string eventName = null, string alertMsg = null,
			Dialog sourceDialog = null, Lime.Button button = null, CoolWorkflow workflow = null)
		{
			bool isLifeRequest = requestType == SocialRequestType.AskForLife;

			// Any type whose id begins "request_" counts as a resource request, except AskForLife.
			bool isResourceRequest = !isLifeRequest && requestType.GetId().StartsWith("request_");

			bool isSendLife = requestType == SocialRequestType.SendLife;

			// Runs when the server replies. On exception or a non-success reply, it shows the
			// cannot-send alert. On success, it either reroutes unregistered users or updates
			// counters.
			OnServerReply sendCallback = delegate(string response, System.Exception exc)
			{
				if(exc != null)
				{
					Logger.Write("BFGSERVICES: Got exception on send local note: {0}", exc.ToString());
					if(exc is InvalidSessionException || exc is ServiceException)
					{
						The.BFGManager.DoLogout();
					}
					ShowCannotSendAlert(button, sourceDialog);
					return;
				}
				else if(IsSuccessResponse(response))
				{
					//check if any recipients returned
					Logger.Write("BFGSERVICES: Send Success!");
					// Success is detected by substring, so the full JSON is parsed here only to
					// read unregisteredUsers.
					SendMessageResponse resp = Newtonsoft.Json.JsonConvert.DeserializeObject<SendMessageResponse>(response);

					// When any recipient is unregistered, every such recipient is retried through
					// social requests, and the counter updates below are skipped for this send.
					if(resp.unregisteredUsers != null && resp.unregisteredUsers.Count > 0)
					{
						//send to fb instead
						var unregisteredUsers = resp.GetUnregisteredUsers ();
						foreach (var id in unregisteredUsers) {
							Logger.Write("BFGSERVICES: {0} is not registered", id);
							// Server ids carry a ":RAVEID" suffix. For example, "123:RAVEID"
							// becomes "123" so it can be matched against SocialUser.RaveId.
							var raveId = id.Replace(":RAVEID", "");
							SocialUser su = The.SocialDatabase.Users.Find(f => {
								return f.RaveId == raveId;
							});
							if(su != null)
							{
								// With a workflow, the request coroutine is added so the workflow
								// runs it. Otherwise the method is called directly.
								if (workflow != null) {
									workflow.Add(SendRequestToFacebook(requestType, su.FacebookId));
								} else {
									SendRequestToFacebook(requestType, su.FacebookId);
								}
							}
						}
					}
					else
					{
						//processing for lives (send/ask/both)
						if (isSendLife)
						{
							// Each counter change is saved immediately, so a crash after sending
							// does not lose it.
							The.ApplicationData.IncrementSharedLivesCounter ();
							The.ApplicationData.Save ();
						}
						if (isResourceRequest) {
							The.Progress.LatestAskFriendsForResourcesTimeStamp = TimeServer.GetTime ();
							The.ApplicationData.Save ();
						}
						// Adds one to the requested-lives counter for each recipient the server
						// did not list as unregistered. For example, 3 recipients with none
						// unregistered add 3.
						if (isLifeRequest) {
							foreach (string recipientRaveId in recipients) {
								if (resp.unregisteredUsers == null || !resp.unregisteredUsers.Contains (recipientRaveId)) {
									The.ApplicationData.IncrementRequestedLivesCounter ();
									The.ApplicationData.Save ();
								}
							}
						}
					}

					// The success alert is shown only when there is an alert text, no recipient
					// was unregistered, and the source dialog is still open.
					if(alertMsg != null && ((resp.unregisteredUsers == null || resp.unregisteredUsers.Count == 0) && (sourceDialog != null && !sourceDialog.IsClosed)))
					{
						// A send with the PROMPT_ASK_FOR_LIFE flag is detected by searching the
						// serialized note text for the flag's name. Each recipient found in the
						// social database then gets a prompt instead of a plain alert.
						if(message.Contains(LocalNoteFlag.PROMPT_ASK_FOR_LIFE.ToString()))
						{
							foreach(var rc in recipients)
							{
								SocialUser su = The.SocialDatabase.Users.Find(f => {
									return f.RaveId == rc;
								});
								if(su != null)
								{
									PromptAskForLife pfl = new PromptAskForLife(su, alertMsg);
									pfl.WaitForDisappear();
								}
							}
						}
						else
						{
							AlertDialog alert = new AlertDialog(alertMsg.Localize());
						}
					}
				}
				else
				{
					Logger.Write("BFGSERVICES: Send error: {0}", response);
					ShowCannotSendAlert(button, sourceDialog);
				}

				// Runs after every reply path, so the button that was disabled before sending is
				// re-enabled.
				if(button != null)
				{
					button.Enabled = true;
				}

				// SendLife keeps its dialog open. All other request types close it.
				if(!isSendLife && sourceDialog != null)
				{
					sourceDialog.Close();
				}
			};


			// The note is sent only when the Recipients wrapper holds at least one entry.
			// Otherwise the user sees the cannot-send alert.
			Recipients recips = new Recipients(recipients);

			if(recips.recipientsList.Count > 0)
			{
				Logger.Write("BFGSERVICES: Sending message to {0}", recipients);
				if(IsMessagingEnabledForUser)
				{
					if(button != null)
					{
						button.Enabled = false;
					}
					Server.MessageClient.sendLocalNote(message, recips, startTime, endTime, sendCallback, eventName, 1);
				}
				else if(The.SocialManager.IsConnected)
				{
					// Deferred send: after DoLogin completes, messaging is re-checked and the send
					// either proceeds or fails with the alert.
					OnLoginComplete lcHandler = delegate() {
						if(IsMessagingEnabledForUser)
						{
							if(button != null)
							{
								button.Enabled = false;
							}
							Server.MessageClient.sendLocalNote(message, recips, startTime, endTime, sendCallback, eventName, 1);
						}
						else
						{
							ShowCannotSendAlert(button, sourceDialog);
						}
					};
					// If DoLogin returns early, for example because a login is already running or
					// there is no network, this handler is never invoked.
					DoLogin(lcHandler);
				}
				else
				{
					Logger.Write("BFGSERVICES: Must be logged into Rave to send a local note");
					ShowCannotSendAlert(button, sourceDialog);
				}
			}
			else
			{
				Logger.Write("BFGSERVICES: No valid recipients");
				ShowCannotSendAlert(button, sourceDialog);
			}
		}

		/// <summary>
		/// Single-id form: blank ids and dummy ids are dropped before delegating to the array
		/// overload.
		/// </summary>
		public void MarkAsRead(string requestId)
		{
			if(requestId.IsNullOrWhiteSpace())
			{
				Logger.Write("BFGSERVICES: requestId is null");
				return;
			}

			// Ids built by CreateDummyRequest end with DUMMY_REQUEST.
			if(requestId.EndsWith(DUMMY_REQUEST))
			{
				//dummy requests would not have corresponding messages on the server - bail
				return;
			}

			MarkAsRead(new string[] {requestId});
		}

		/// <summary>
		/// Converts local request ids back to server message ids and marks them read in one call.
		/// Null, blank, dummy and prefix-only ids are skipped. Nothing is sent when no id remains.
		/// </summary>
		public void MarkAsRead(string[] requestIds)
		{
			if(null == requestIds)
			{
				Logger.Write("BFGSERVICES: requestIds array is null");
				return;
			}

			// Returns without contacting the server when messaging is disabled, so the read state
			// is not updated for these ids.
			if(!IsMessagingEnabledForUser)
			{
				Logger.Write("BFGSERVICES: Must be logged in to mark as read");
				return;
			}

			var markAsRead = new System.Collections.Generic.List<string>();
			foreach(string id in requestIds)
			{
				if(!id.IsNullOrWhiteSpace() && !id.EndsWith (DUMMY_REQUEST))
				{
					// Removes every occurrence of the prefix. For example, "##BFGRQ##abc" becomes
					// "abc", while a bare "##BFGRQ##" becomes empty and is dropped.
					var bfgRequestId = id.Replace(BFG_REQUEST_ID, "");
					if (bfgRequestId.Length > 0) {
						markAsRead.Add (bfgRequestId);
					}
				}
			}

			if(markAsRead.Count > 0)
			{
				// The outcome is only logged. A failed mark leaves the message unread on the
				// server, so CheckLocalNotes may fetch it again.
				GSF.lib.OnServerReply onMarkAsReadCallback = delegate(string response, System.Exception exc)
				{
					if(exc != null)
					{
						Logger.Write("BFGSERVICES: Got execption on markAsRead: {0}", exc.ToString());
					}
					if(IsSuccessResponse(response))
					{
						Logger.Write("BFGSERVICES: Marked {0} messages as read", markAsRead.Count);
					}
					else
					{
						Logger.Write("BFGSERVICES: Did not receive success response: {0}", response);
					}
				};

				// markAsRead is captured by the callback, so the logged count matches the ids
				// sent.
				Server.MessageClient.markAsRead(markAsRead.ToArray(), onMarkAsReadCallback, GetEventName("mark_as_read"));
			}
			else
			{
				Logger.Write("BFGSERVICES: No valid requestIds");
			}
		}

		/// <summary>
		/// Sets IsRegisteredForMessaging on SocialUser entries whose RaveId the server reports as
		/// registered. It uses a 4-hour cache, and when called before login it defers the work
		/// until a successful login. It only ever sets the flag to true.
		/// </summary>
		public void RefreshFriendsGiftingStatus()
		{
			if(!IsMessagingEnabledForUser)
			{
				Logger.Write("BFGSERVICES: Must be logged in to get friend status");
				// Deferral happens only when login is the missing condition. An anonymous user or
				// disabled gifting just returns.
				if (this.IsLoggedIn == false) {
					if (The.SocialManager.GetIsAnonymous () == false) {
						if (Toolbox.IsBFGGiftingEnabled ()) {
							refreshFriendsGiftingStatusAfterLogin = true; //once user is logged in, call RefreshFriendsGiftingStatus again
						}
					}
				}
				return;
			}

			// Set before the cache branch, so every return below must clear it again.
			if(gettingRegisteredFriends)
			{
				Logger.Write("BFGSERVICES: Already getting registered friends");
				return;
			}

			gettingRegisteredFriends = true;

			// The cache is reused while less than 4 hours old. For example, a list fetched at
			// 10:00 is reused until 14:00, and the next call after that asks the server again.
			if (registeredFriends != null && (gotRegisteredFriends == null || gotRegisteredFriends.Value.AddHours (4) >= TimeServer.GetTime ())) { 
				foreach(var regid in registeredFriends)
				{
					if (The.SocialDatabase != null && The.SocialDatabase.Users != null)
					{
						SocialUser su = The.SocialDatabase.Users.Find(f => {
							return f.RaveId == regid;
						});
						if(su != null)
						{
							su.IsRegisteredForMessaging = true;
						}
					}
				}
				gettingRegisteredFriends = false;
				return;	
			}

			// Friends without a RaveId are skipped. If none remain, no request is made.
			var friendList = new System.Collections.Generic.List<string>();
			if (The.SocialDatabase != null && The.SocialDatabase.Users != null) {
				foreach (var friend in The.SocialDatabase.Users) {
					if (friend != null && friend.RaveId != null) {
						friendList.Add (friend.RaveId);
					}
				}
			}

			// On exception, the previous cache is kept. The guard is cleared on every reply.
			GSF.lib.friends.OnGetRegisteredFriends onGetRegisteredFriends = delegate (GSF.lib.friends.RegistredFriendsResponse response, System.Exception exc) {
				if(exc != null)
				{
					Logger.Write("BFGSERVICES: Exception in getRegisteredFriends: {0}", exc.ToString());
				}
				else if(response != null)
				{
					if(response.registeredFriends != null)
					{
						Logger.Write("BFGSERVICES: getRegisteredFriends return {0}",response.registeredFriends);

						// Replaces the cached list and stamps the time used by the 4-hour cache
						// check above.
						registeredFriends = new List<string>(response.registeredFriends);

						gotRegisteredFriends = TimeServer.GetTime();

						foreach(var regid in registeredFriends)
						{
							SocialUser su = The.SocialDatabase.Users.Find(f => {
								return f.RaveId == regid;
							});
							if(su != null)
							{
								su.IsRegisteredForMessaging = true;
							}
						}
					}
				}
					
				gettingRegisteredFriends = false;
			};

			// With an empty list, the guard is released here, because no callback will run to
			// clear it.
			if(friendList != null && friendList.Count > 0) {
				Server.FriendsClient.getRegisteredFriends(friendList.ToArray(), GetEventName("registered_friends"), onGetRegisteredFriends);
			} else {
				gettingRegisteredFriends = false;
			}
		}

		/// <summary>
		/// Entry point for sending a gift or request to friends. It splits recipients into those
		/// registered for messaging, sent a note via SendLocalNote, and the rest, sent a social
		/// group request. Without network it shows a dialog and restores the UI. An empty recipient
		/// array returns without touching the dialog or the button.
		/// </summary>
		public static void SendLocalRequest(SocialRequestType requestType, SocialUser[] recipients, string alertMsg=null, 
			CoolWorkflow workflow = null, LocalNoteFlag[] flags=null, Dialog dialog=null, Lime.Button button = null)
		{
			if(!Toolbox.IsNetworkAvailable())
			{
				Logger.Write("BFGSERVICES: No network connection!");
				NoInternetConnectionDialog noInternet = new NoInternetConnectionDialog ();
				noInternet.WaitForDisappear ();
				if(button != null)
				{
					button.Enabled = true;
				}
				if(dialog != null)
				{
					dialog.Close();
				}
				return;
			}
			if(recipients.Length == 0)
			{
				Logger.Write("BFGSERVICES: No recipients");
				return;
			}

			// Builds the note for this request type and adds any flags. SendLife uses this to
			// carry PROMPT_ASK_FOR_LIFE.
			var localNote = LocalNote.FromRequestType(requestType);

			if(null != flags)
			{
				foreach(LocalNoteFlag f in flags)
				{
					localNote.AddFlag(f);
				}
			}

			// Registered recipients are addressed by RaveId and the others by FacebookId, matching
			// the two delivery paths.
			var registeredRecips = new System.Collections.Generic.List<string>();
			var unRegisteredRecips = new System.Collections.Generic.List<string>();
			foreach(var r in recipients)
			{
				if(r.IsRegisteredForMessaging)
				{
					registeredRecips.Add(r.RaveId);
				}
				else
				{
					unRegisteredRecips.Add(r.FacebookId);
				}
			}

			// An analytics event with count 1 is fired for the group social request, however many
			// users it includes.
			if(unRegisteredRecips.Count > 0)
			{
				if (workflow != null) {
					workflow.Add (SendRequestToFacebookGroup (requestType, unRegisteredRecips.ToArray ()));
				} else {
					SendRequestToFacebookGroup (requestType, unRegisteredRecips.ToArray ());
				}
				Kontagent.FireEvent (requestType.ToString(), 1, 1, "social", "message", "gift", new AvailableValue<string>("messagingFB"), null, false);
			}

			if(registeredRecips.Count > 0)
			{
				// Each send gets a fresh GUID-based id with the shared prefix.
				localNote.GiftRequest.Id = BFG_REQUEST_ID + System.Guid.NewGuid().ToString();

				var message = Newtonsoft.Json.JsonConvert.SerializeObject(localNote);

				var eventName = GetEventName(requestType.GetId());

				// The window runs from server time now until now + TimeToExpire.
				DateTime startTime = TimeServer.GetTime(true);
				DateTime endTime = startTime + TimeToExpire;

				// SendLocalNote owns UI cleanup on this path: it re-enables the button and closes
				// the dialog in its reply handler.
				The.BFGManager.SendLocalNote(message, registeredRecips.ToArray(), startTime, endTime, requestType, eventName, alertMsg, dialog, button, workflow);
				Kontagent.FireEvent (requestType.ToString(), registeredRecips.Count, 1, "social", "message", "gift", new AvailableValue<string>("messaging"), null, false);
			}
			else
			{
				// With no registered recipients, no SendLocalNote reply will restore the UI, so it
				// is done here. SendLife dialogs stay open, as in SendLocalNote.
				if(dialog != null && requestType != SocialRequestType.SendLife)
				{
					dialog.Close();
				}

				if(button != null)
				{
					button.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Sends one life to a friend. The ask-for-life prompt flag is attached only when it was
		/// requested and CanRequestLifeToday allows it.
		/// </summary>
		public static void SendLife(SocialUser friend, CoolWorkflow workflow, bool promptAskLife = false, Dialog dlg = null, Lime.Button button = null)
		{
			if(promptAskLife)
			{
				promptAskLife = The.ApplicationData.CanRequestLifeToday();
			}

			var s = "[5761]You sent a life to {0}!".Localize();
			var alert = string.Format(s, friend.Name);
			var flag = promptAskLife ? LocalNoteFlag.PROMPT_ASK_FOR_LIFE : LocalNoteFlag.NONE;

			SendLocalRequest(SocialRequestType.SendLife, new SocialUser[]{friend}, alert, workflow, new LocalNoteFlag[]{flag}, dlg, button);
		}

		/// <summary>
		/// Wrapped as a one-step coroutine so callers can add it to a CoolWorkflow.
		/// </summary>
		private static System.Collections.Generic.IEnumerator<object> SendRequestToFacebook(SocialRequestType requestType, string userId)
		{
			yield return The.SocialManager.SendRequest (requestType, 1, userId);
		}

		private static System.Collections.Generic.IEnumerator<object> SendRequestToFacebookGroup(SocialRequestType requestType, string[] userIds)
		{
			yield return The.SocialManager.SendGroupRequest (requestType, userIds);
		}

		/// <summary>
		/// Appends ".google" to every event name. For example, "mark_as_read" becomes
		/// "mark_as_read.google".
		/// </summary>
		private static string GetEventName(string eventName)
		{
			eventName += ".google";
			return eventName;
		}

		/// <summary>
		/// Selects the service URL by execution environment: QA, Stage, and otherwise the
		/// production address.
		/// </summary>
		private string GetGummyDropServiceURL()
		{
			if(Toolbox.GetExecutionEnvironment() == ExecutionEnvironment.Qa)
			{
				return "https://f2p-qa.gamehost.example/GummyDropJava1";
			}
			else if(Toolbox.GetExecutionEnvironment() == ExecutionEnvironment.Stage)
			{
				return "https://f2p-st.gamehost.example/GummyDropJava";
			}
			else
			{
				return "https://f2p.gamehost.example/GummyDropJava";
			}
		}

		/// <summary>
		/// Case-insensitive substring test for "success". A null response counts as failure.
		/// </summary>
		private bool IsSuccessResponse(string response)
		{
			var success = false;
			if(response != null && response.ToLower().Contains("success"))
			{
				success = true;
			}

			return success;
		}

		/// <summary>
		/// Writes 1 or 0 to the config value that IsBFGGiftingEnabled is expected to read, which in
		/// turn controls IsMessagingEnabledForUser.
		/// </summary>
		private void ToggleBFGGifting(bool enabled)
		{
			var value = enabled ? 1 : 0;
			if(enabled)
			{
				Logger.Write("BFGSERVICES: Enabling BFG Gifting");
			}
			else
			{
				Logger.Write("BFGSERVICES: Disabling BFG Gifting");
			}
			The.Config.BFGGiftingEnabledGoogle = value;
		}

		/// <summary>
		/// Builds a fake inbox request from a random friend for the debug menu. It needs at least
		/// one user in SocialDatabase.Users, and the Fill Inbox item checks for that.
		/// </summary>
		static SocialRequest CreateDummyRequest()
		{
			var rand = new System.Random();
			var su = The.SocialDatabase.Users[rand.Next(The.SocialDatabase.Users.Count)];

			var dummyRequest = new SocialRequest();
			SocialRequestType type;
			// r is uniform over 0–19: values 0–6 give SendLife (35%), 7–13 give AskForLife (35%),
			// and each of the six remaining values picks one other type (5% each).
			var r = rand.Next(20);
			if(r < 7)
			{
				type = SocialRequestType.SendLife;
			}
			else if(r < 14)
			{
				type = SocialRequestType.AskForLife;
			}
			else if(r < 15)
			{
				type = SocialRequestType.Send500Tech;
			}
			else if(r < 16)
			{
				type = SocialRequestType.SendVouchersPack1;
			}
			else if(r < 17)
			{
				type = SocialRequestType.SendExtraMoves;
			}
			else if(r < 18)
			{
				type = SocialRequestType.Send500Art;
			}
			else if(r < 19)
			{
				type = SocialRequestType.Send30Coins;
			}
			else
			{
				type = SocialRequestType.SendLightning;
			}

			dummyRequest.Dummy = true;
			dummyRequest.CreationDateTime = TimeServer.GetTime();
			dummyRequest.FriendId = su.RaveId;
			dummyRequest.Type = type.GetId();
			dummyRequest.Message = type.GetMessage();
			// The id has the form prefix + random number + DUMMY_REQUEST, for example
			// "##BFGRQ##4217##DUMMYRQ##", so MarkAsRead skips it and Clear Inbox removes it.
			dummyRequest.Id = string.Format("{0}{1}{2}", BFG_REQUEST_ID, Math.Floor(rand.NextDouble() * 100000), DUMMY_REQUEST);

			return dummyRequest;
		}

		static void ResetRequestExpiration(TimeSpan timeSpan)
		{
			var expireTime = TimeServer.GetTime() + timeSpan;
			var requests = The.SocialDatabase.Requests;
			foreach(SocialRequest sr in requests)
			{
				if(sr.FriendId == "@Helper")
				{
					continue;
				}
				sr.ExpirationDateTime = expireTime;
			}
			The.SocialDatabase.Save();
		}

		/// <summary>
		/// Debug menu items for gifting counters, expiry spans, inbox contents and login state.
		/// Labels that show a state are built once, when the menu is created.
		/// </summary>
		public static void AddBFGGiftingDebugMenu(RainbowDash.Menu menu)
		{
			var section = menu.Section("BFG Gifting...");
			section.Item("Reset shared lives counter", delegate
				{
					The.ApplicationData.SharedLivesCounter = 0;
				});

			section.Item("Reset requested lives counter", delegate
				{
					The.ApplicationData.RequestedLivesCounter = 0;
				});

			section.Item("Reset request resources flag",  delegate
				{
					// Backdates the timestamp by 25 hours, so any 24-hour wait on asking friends
					// for resources has already passed.
					The.Progress.LatestAskFriendsForResourcesTimeStamp = TimeServer.GetTime().Subtract(new System.TimeSpan(25, 0, 0));
				});
			
			section.Item("Help stuck friends",  delegate
				{
					The.Application.CommandLineFlags.Set("--ShowAllFriendsAsStuck");
				});


			section.Item("Toggle message queing", delegate 
				{
					if(The.Config.ShowRequestsFromSameFriend == 0)
					{
						The.Config.ShowRequestsFromSameFriend = 1;
					}
					else
					{
						The.Config.ShowRequestsFromSameFriend = 0;
					}
				});

			section.Item("Server Expire 10 seconds", delegate {
				TimeToExpire = new System.TimeSpan(0, 0, 0, 10);
			});

			section.Item("Server Expire 1 minute", delegate {
				TimeToExpire = new System.TimeSpan(0, 0, 1, 0);
			});

			section.Item("Server Expire 1 hour", delegate {
				TimeToExpire = new System.TimeSpan(0, 1, 0, 0);
			});

			section.Item("Server Expire 1 day", delegate {
				TimeToExpire = new System.TimeSpan(1, 0, 0, 0);
			});


			
			section.Item("Check for new messages", delegate {
				CheckLocalNotes();
			});
			
			// Adds InboxGiftLimit dummy requests, then saves once.
			section.Item("Fill Inbox", delegate {
            if (The.SocialDatabase == null || The.SocialDatabase.Users == null || The.SocialDatabase.Users.Count == 0)
            {
                new AlertDialog("You must be logged into Facebook and have FB friends to use this cheat!");
                return;
            }

            for (int i = 0; i < The.Config.InboxGiftLimit; i++)
            {
                The.SocialDatabase.AddRequest(CreateDummyRequest(), true);
            }
            The.SocialDatabase.Save();
        });
			
			section.Item("Clear Inbox", delegate {
            // Iterates over a copy, so removing requests does not disturb the enumeration. Only
            // ids with the BFG prefix are removed.
            var requests = The.SocialDatabase.Requests.ToArray();
            foreach (SocialRequest sr in requests)
            {
                if (sr.Id != null && sr.Id.StartsWith(BFG_REQUEST_ID))
                {
                    The.SocialDatabase.RemoveRequest(sr);
                }
            }
            The.SocialDatabase.Save();
        });

			section.Item("Client Expire 1 minute", delegate {
            ResetRequestExpiration(new System.TimeSpan(0, 0, 1, 0));
        });

			section.Item("Client Expire 1 hour", delegate {
            ResetRequestExpiration(new System.TimeSpan(0, 1, 0, 0));
        });

			section.Item("Client Expire 1 day", delegate {
            ResetRequestExpiration(new System.TimeSpan(1, 0, 0, 0));
        });

			section.Item("Client Expire 2 day", delegate {
            ResetRequestExpiration(new System.TimeSpan(2, 0, 0, 0));
        });

			// The "Show"/"Hide" label reflects the value when the menu was built, not after
			// toggling.
			section.Item((The.Config.ShowTimeToExpire == 0 ? "Show" : "Hide") + " Time to Expire",  delegate {
            if(The.Config.ShowTimeToExpire == 0)
            {
                The.Config.ShowTimeToExpire = 1;
            }
            else
            {
                The.Config.ShowTimeToExpire = 0;
            }
        });

			// The label names the state the toggle will switch to.
			section.Item("Toggle BFG Gifting: " + (Toolbox.IsBFGGiftingEnabled() ? "OFF":"ON"), delegate{ 
            The.BFGManager.ToggleBFGGifting(!Toolbox.IsBFGGiftingEnabled());
        });

			section.Item("Show GummyDropJava Url", delegate{ 
            AlertDialog a = new AlertDialog(The.BFGManager.GetGummyDropServiceURL());
        });

			section.Item("BFG Server login status ", delegate{
            AlertDialog a = new AlertDialog(The.BFGManager.IsLoggedIn ? "Logged In" : "Not Logged in");
        });
		}

		/// <summary>
		/// Debug items for the user-info segment check. The check runs without redemption.
		/// </summary>
		public static void AddBFGUserInfoDebugMenu(RainbowDash.Menu menu)
		{
			var section = menu.Section("BFG UserInfo...");
			section.Item("Segment Name for user",  delegate
				{
					AlertDialog a = new AlertDialog(GetSegmentName());
				});

			section.Item("See if user belongs to Segment",  delegate
				{
					CheckIsPartOfSegmentAndRedeem(GetSegmentName(), false, delegate {
						AlertDialog a = new AlertDialog("User is not part of segment");

					});
				});

		}

		/// <summary>
		/// Returns a constant. Segment membership is checked against this single name.
		/// </summary>
		private static string GetSegmentName()
		{
			return UserInfoSegmentName;
		}

		private class PossibleANRInAccessTokenListener : Exception
		{
			public PossibleANRInAccessTokenListener(string message) : base(message) { }
		}
	}
}
