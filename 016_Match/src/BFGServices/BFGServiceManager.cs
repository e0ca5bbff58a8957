using System;
using System.Net.Http;
using System.Threading;
using System.Collections.Generic;
using System.Web.Services.Description;
using GSF.lib;
using GSF.lib.friends;
using GSF.lib.messaging;
using GSF.lib.exception;
using GSF.lib.uis;
using Match.Social;
using Newtonsoft.Json;
using RainbowDash;
using CO.Valmelia.Sdk;
using CO.Valmelia.Sdk.Core;
using GSF.lib.ads;
using GSF.lib.iap;
using Lime;
using Key = Lime.Key;

namespace Match.BFGServices
{
	public class BFGServiceManager
	{
		class PossibleANRInAccessTokenListener : Exception
		{
			public PossibleANRInAccessTokenListener(String message) : base(message) {}
		}

		public static TimeSpan TimeToExpire;
		public static int CheckNotesTimerInterval;
		public static int CheckNotesTimerIntervalBackground;
		static Timer updateTimer;
		static Timer checkLocalNotesTimer;
		const string UserInfoSegmentName = "sevendayreturner";
		static bool checkingLocalNotes = false;

		static void StartUpdateTimer()
		{
#if ANDROID
			updateTimer = updateTimer ?? new Timer((object unused) => {
				Application.InvokeOnMainThread(The.BFGManager.Server.Update);
			});
			updateTimer.Change(1000, 1000);
#endif
		}

		static void StartCheckLocalNotesTimer()
		{
#if ANDROID
			CheckLocalNotes();
			int interval = The.Config.CheckLocalNoteInterval;
			checkLocalNotesTimer = checkLocalNotesTimer ?? new Timer(delegate(object unused) { CheckLocalNotes(); });
			checkLocalNotesTimer.Change(1000, interval);
#endif
		}
		
		public static void CheckIsPartOfSegmentAndRedeem(string segmentName, bool callRedemption, Action onTrueResponse)
		{
			OnRedemptionReply redemptionCallBack = delegate(GSF.lib.uis.RedemptionResponse redResponse, Exception redExc)
			{
				if (redExc != null)
				{
					Lime.Logger.Write("BFGSERVICES: Got exception on promocode redemption: {0}",
						redExc.ToString());
					if (redExc is InvalidSessionException || redExc is ServiceException)
					{
						The.BFGManager.DoLogout();
					}
				}
				else if (redResponse != null)
				{
					if (redResponse.payload != null)
					{
						Lime.Logger.Write("BFGSERVICES: Redemption for promocode is successful");
						onTrueResponse();
					}
				}
			};

			The.BFGManager.Server.UISClient.isUserInSegment(segmentName, delegate(IsUserInSegmentResponse response, Exception exc)
			{
				if (exc != null)
				{
					Lime.Logger.Write("BFGSERVICES: Got exception on checking if user is part of segment: {0}",
						exc.ToString());
					if (exc is InvalidSessionException || exc is ServiceException)
					{
						The.BFGManager.DoLogout();
					}
				}
				else if(response != null)
				{
					if (response.inSegment)
					{
						Lime.Logger.Write("BFGSERVICES: user is part of the segment");
						if (callRedemption)
						{
							The.BFGManager.Server.UISClient.redeemPromoCode(redemptionCallBack, response.promoCode,
								GetEventName("redeem_user_reward"));
						}
						else
						{
							onTrueResponse();
						}
					}
					else if (!response.inSegment)
					{
						Lime.Logger.Write("BFGSERVICES: user is not part of the segment");
					}
				}
			}, GetEventName("isUserInSegment"));
		}
		
		public static void UpdateCheckLocalNotesTimer(int interval)
		{
#if ANDROID
			if (checkLocalNotesTimer != null)
			{
				Lime.Logger.Write("BFGSERVICES: Setting timer interval to {0}ms", interval);
				checkLocalNotesTimer.Change(1000, interval);
			}
#endif
		}

		static void DisposeCheckLocalNotesTimer()
		{
			if (checkLocalNotesTimer != null)
			{
				checkLocalNotesTimer.Dispose();
				checkLocalNotesTimer = null;
			}
		}

		public static void CheckLocalNotes()
		{
			if (checkingLocalNotes)
			{
				Lime.Logger.Write("BFGSERVICES: Already Checking Local Notes");
				return;
			}

			bool background = !The.Application.Window.Active;
#if ANDROID
			if (!background && !Toolbox.IsNetworkAvailable())
			{
				Lime.Logger.Write("BFGSERVICES: Could not CheckLocalNotes - network not available");
				return;
			}
#endif

			if(!The.BFGManager.IsMessagingEnabledForUser)
			{
				Lime.Logger.Write("BFGSERVICES: Could not CheckLocalNotes - not logged in");
				return;
			}

			checkingLocalNotes = true;

			GSF.lib.messaging.OnGetMessage getMessageCallback = delegate(GetMessageResponse getResponse, Exception getException)
        	{
#if ANDROID
				if(getException != null)
				{
					Lime.Logger.Write("BFGSERVICES: Got exception on GetLocalNote: {0}", getException.ToString());

					if(getException is InvalidSessionException || getException is ServiceException)
					{
						The.BFGManager.DoLogout();
					}
					checkingLocalNotes = false;
				}
				else if(getResponse != null)
				{
					if(getResponse.Count > 0)
					{
						Lime.Logger.Write("BFGSERVICES: Got {0} local notes", getResponse.Count);
						for(int ii = 0; ii < getResponse.Count; ++ii)
						{
							var userMessage = getResponse.messages[ii];
							if(userMessage.status.Equals("Unread") && userMessage.content.Contains(BFG_REQUEST_ID))
							{
								LocalNote localNote = null;
								bool isNewRequest = false;
								try
								{
									localNote = JsonConvert.DeserializeObject<LocalNote>(userMessage.content);
									SocialRequest socialRequest = localNote.GiftRequest;
									socialRequest.FriendName = localNote.SenderName;
									socialRequest.Id = BFG_REQUEST_ID + userMessage.messageId;
									isNewRequest = The.SocialDatabase.AddRequest(socialRequest);
								}
								catch(Exception ex)
								{
									Lime.Logger.Write("BFGSERVICES: Error parsing local notification {0}", ex.Message);
								}
								if(localNote != null && isNewRequest)
								{

									string msg = String.Format("{0}: {1}", localNote.SenderName, localNote.GiftRequest.RequestType.Value.GetMessage());
									Lime.Logger.Write("BFGSERVICES: Queued new message \"{0}\"", msg);

									if (The.Application.Window.Active == false)
									{
										LocalNotifications.ScheduleNotification(msg, 0, 12345);
									}
								}
							}
						}
					}
				}
				checkingLocalNotes = false;
#else
				checkingLocalNotes = false;
#endif
        	};

			Lime.Logger.Write("BFGSERVICES: Checking for local notes");
			string eventName = (background) ? "get_local_note_bg" : "get_local_note";
			The.BFGManager.Server.MessageClient.getLocalNote(getMessageCallback, GetEventName(eventName));
		}

		static BFGServiceManager TheManager;

		public const string BFG_REQUEST_ID = "##BFGRQ##";
		const string DUMMY_REQUEST = "##DUMMYRQ##";

		/// <summary>
		/// Singelton instance of the BFG gifting service Manager class.
		/// </summary>
		public static BFGServiceManager Instance
		{
			get
			{
				if(TheManager == null)
				{
					// Create our singelton
					TheManager = new BFGServiceManager();
				}
				return TheManager;
			}
		}

		public string SessionRaveId { get; set; }

		public string RaveAppId { get; set; }

		public GSFServer Server { get; set; }
		
		bool IsLoggedIn { get; set; }
		
		bool IsMessagingEnabledForUser { get { return IsLoggedIn && !The.SocialManager.GetIsAnonymous() && Toolbox.IsBFGGiftingEnabled(); } }
		
		bool IsLoggingIn { get; set; }

		List<string> registeredFriends;
		DateTime? gotRegisteredFriends = null;
		bool gettingRegisteredFriends;
		bool refreshFriendsGiftingStatusAfterLogin = false;

		/// <summary>
		/// Constructor for the game client BFG gifting service 
		/// </summary>
		BFGServiceManager()
		{
			Lime.Logger.Write("BFGSERVICES: Initializing Server");
			if(Server != null)
			{
				Lime.Logger.Write("BFGSERVICES: Server already initialized!");
				return;
			}

			try
			{
				TimeToExpire = new TimeSpan(The.Config.GiftRequestDaysToLive, 0, 0, 0);
				CheckNotesTimerInterval = The.Config.CheckLocalNoteInterval;
				CheckNotesTimerIntervalBackground = The.Config.CheckLocalNoteIntervalBackground;
				GSFConfiguration gsfConfig = new GSFConfiguration();
			
				gsfConfig.serverUrl = GetGummyDropServiceURL();
			
				gsfConfig.isInternalServer = true;
			
				gsfConfig.platform = Identity.Platform;
			
				gsfConfig.deviceID = Identity.Device;

				gsfConfig.raveDeviceId = Identity.Device;

#if ANDROID
				Java.Util.TimeZone tz = Java.Util.TimeZone.Default;
				gsfConfig.timeZone = tz.ID; 
#endif

				if (string.IsNullOrEmpty(gsfConfig.serverUrl))
				{
					Lime.Logger.Write("BFGSERVICES: GummyDropServiceUrl is null!");
					ToggleBFGGifting(false);
                    return;
				}

				// Setup the service configurations
				Server = new GSFServer(gsfConfig);			
				Lime.Logger.Write("BFGSERVICES: Server init complete!");

				StartUpdateTimer();
			}
			catch(Exception ex)
			{
				Lime.Logger.Write("BFGSERVICES: Server failed with exception {0}", ex.ToString());
			}
		}
		
		void ShowCannotSendAlert(Button button, Dialog sourceDialog)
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

		public void DoLogout()
		{
			Lime.Logger.Write("BFGSERVICES: Logging out of current session");

			if (Server != null && Server._httpClient != null)
			{
				Server._httpClient.Removeheader("sessionid");
				Server._httpClient.Removeheader("sessionkey");
			}

			SessionRaveId = "LOGGED_OUT";
			IsLoggedIn = false;
			IsLoggingIn = false;
			registeredFriends = null;
			gotRegisteredFriends = null;

			DisposeCheckLocalNotesTimer();
		}

		public void DoLogin(OnLoginComplete onLoginComplete = null)
		{
			if(!Toolbox.IsNetworkAvailable())
			{
				Lime.Logger.Write("BFGSERVICES: Network not available!");
				return;
			}

			IRaveUser userInfo = null;
			try
			{
				userInfo = RaveUsers.Current;
			}
			catch
			{
				Lime.Logger.Write("BFGSERVICES: Cannot fetch current user - could not log in");
				DoLogout();
				return;
			}
			if(userInfo == null)
			{
				Lime.Logger.Write("BFGSERVICES: UserInfo null - could not log in");
				DoLogout();
				return;
			}

			if (IsLoggingIn)
			{
				Lime.Logger.Write("BFGSERVICES: Login already started");
				return;
			}

			if(IsLoggedIn && userInfo.RaveId == SessionRaveId)
			{
				Lime.Logger.Write("BFGSERVICES: User already logged in");
				return;
			}

			if(IsLoggedIn)
			{
				DoLogout();
			}
			SessionRaveId = userInfo.RaveId;

			IsLoggingIn = true;

			Lime.Logger.Write("BFGSERVICES: Starting login for {0}", SessionRaveId);

			RaveAppId = RaveSettings.Get("RaveApplicationID");

			OnServerReply loginResponse = delegate (string response, Exception exc)
			{
				IsLoggingIn = false;
				if (exc != null)
				{
					Lime.Logger.Write("BFGSERVICES: Got exception on gsf login: {0}", exc.Message);
				}
				else if(IsSuccessResponse(response))
				{
					Lime.Logger.Write("BFGSERVICES: Login Success!");
					IsLoggedIn = true;

                	if(Toolbox.IsInCohort(SessionRaveId, The.Config.UISCohorts))
                	{
						CheckIsPartOfSegmentAndRedeem(GetSegmentName(), false, delegate {
							Kontagent.FireEvent("UIS", 1, 1, "tech", "check", "");
						});
                	}

					if (IsMessagingEnabledForUser)
					{
						StartCheckLocalNotesTimer();
					}

					if (refreshFriendsGiftingStatusAfterLogin)
					{
						RefreshFriendsGiftingStatus();
					}
				}
				else
				{
					Lime.Logger.Write("BFGSERVICES: Login failed {0}", response);
					DoLogout();
				}

				if (onLoginComplete != null)
				{
					onLoginComplete.Invoke();
				}
			};
			string eventName = GetEventName("login");

			Lime.Logger.Write("BFGSERVICES: Getting rave token...");
			RaveUsers.FetchAccessToken(new AccessTokenListener(
				delegate(string token, RaveException ex) {
					ThreadPool.QueueUserWorkItem(delegate {
						Lime.Logger.Write("BFGSERVICES: Got response from FetchAccessToken");
						if(ex != null)
						{
							Lime.Logger.Write("BFGSERVICES: Rave FetchAccessToken error: {0}", ex.ToString());
						}
						try
						{
							Server.Login(SessionRaveId, token, RaveAppId, loginResponse, eventName);
						}
						catch(Exception logInEx)
						{
							Lime.Logger.Write("BFGSERVICES: GSF Server login failed with exception {0}", logInEx.ToString());
							Lime.Application.InvokeOnMainThread(delegate() { 
								DoLogout();
							});
						}
					});
				}
			));
		}

		static string GetSegmentName()
		{
			return UserInfoSegmentName;
		}

		/// <summary>
		/// Call to send a local note to a set of friends
		/// </summary>
		/// <param name="recipients">Rave Ids of recipients</param>
		/// <param name="message">Message to send</param>
		/// <param name="startTime">Time the message should be sent</param>
		/// <param name="endTime">
		/// The expiration of the message. After this time the message is deleted.
		/// When sending to offline players, this can be set longer to hold the message
		/// until the player is available to recieve it.
		/// </param>
		public void SendLocalNote(string message, string[] recipients, DateTime startTime, DateTime endTime, SocialRequestType requestType, string eventName = null, string alertMsg = null, Dialog sourceDialog = null, Button button = null, CoolWorkflow workflow = null)
		{
			bool isLifeRequest = requestType == SocialRequestType.AskForLife;
			bool isResourceRequest = !isLifeRequest && requestType.GetId().StartsWith("request_");
			bool isSendLife = requestType == SocialRequestType.SendLife;
			OnServerReply sendCallback = delegate(string response, Exception exc) 
			{
				if (exc != null)
				{
					Lime.Logger.Write("BFGSERVICES: Got exception on send local note: {0}", exc.ToString());
					if (exc is InvalidSessionException || exc is ServiceException)
					{
						The.BFGManager.DoLogout();
					}

					ShowCannotSendAlert(button, sourceDialog);
					return;
				}
				if(IsSuccessResponse(response))
				{
					Lime.Logger.Write("BFGSERVICES: Send Success!");
					var sendMessageResponse = JsonConvert.DeserializeObject<SendMessageResponse>(response);
					if (sendMessageResponse.unregisteredUsers != null && sendMessageResponse.unregisteredUsers.Count > 0)
					{
						foreach (string unregisteredUserRaveId in sendMessageResponse.GetUnregisteredUsers())
						{
							Lime.Logger.Write("BFGSERVICES: {0} is not registered", unregisteredUserRaveId);
							string raveId = unregisteredUserRaveId.Replace(":RAVEID", "");
							SocialUser socialUser = The.SocialDatabase.Users.Find(f => f.RaveId == raveId);
							if (socialUser != null)
							{
								if (workflow != null)
								{
									workflow.Add(SendRequestToFacebook(requestType, socialUser.Id));
								}
								else
								{
									SendRequestToFacebook(requestType, socialUser.Id);
								}
							}
						}
					}
					else
					{
						if (isSendLife)
						{
							The.ApplicationData.IncrementSharedLivesCounter();
							The.ApplicationData.Save();
						}

						if (isResourceRequest)
						{
							The.Progress.LatestAskFriendsForResourcesTimeStamp = TimeServer.GetTime();
							The.ApplicationData.Save();
						}

						if (isLifeRequest)
						{
							foreach (string recipient in recipients)
							{
								if (sendMessageResponse.unregisteredUsers == null || !sendMessageResponse.unregisteredUsers.Contains(recipient))
								{
									The.ApplicationData.IncrementRequestedLivesCounter();
									The.ApplicationData.Save();
								}
							}
						}
					}

					if (alertMsg != null)
					{
						if (sendMessageResponse.unregisteredUsers == null || sendMessageResponse.unregisteredUsers.Count == 0)
						{
							if (sourceDialog != null && !sourceDialog.IsClosed)
							{
								if (message.Contains(LocalNoteFlag.PROMPT_ASK_FOR_LIFE.ToString()))
								{
									foreach (string rc in recipients)
									{
										SocialUser user = The.SocialDatabase.Users.Find(f => f.RaveId == rc);
										if (user != null)
										{
											PromptAskForLife dialog = new PromptAskForLife(user, alertMsg);
											dialog.WaitForDisappear();
										}
									}
								}
								else
								{
									new AlertDialog(alertMsg.Localize());
								}
							}
						}
					}
				}
				else
				{
					Lime.Logger.Write("BFGSERVICES: Send error: {0}", response);
					ShowCannotSendAlert(button, sourceDialog);
				}

				if(button != null)
				{
					button.Enabled = true;
				}

				if (!isSendLife && sourceDialog != null)
				{
					sourceDialog.Close();
				}
			};

			Recipients finalRecipients = new Recipients(recipients);
			if(finalRecipients.recipientsList.Count >  0)
			{
				Lime.Logger.Write("BFGSERVICES: Sending message to {0}", (object[])recipients);
				if(IsMessagingEnabledForUser)
				{
					// If we're already logged in we can just send immediately
					if(button != null)
					{
						button.Enabled = false;
					}
					Server.MessageClient.sendLocalNote(message, finalRecipients, startTime, endTime, sendCallback, eventName);
				}
				else if(The.SocialManager.IsConnected)
				{
					// We know they have raveId and should be able to login, if we're  already connected to facebook
					OnLoginComplete LoginCallback = delegate {
						// Validate that we logged in
						if(IsMessagingEnabledForUser)
						{
							// Logged in - send it
							if(button != null)
							{
								button.Enabled = false;
							}
							Server.MessageClient.sendLocalNote(message, finalRecipients, startTime, endTime, sendCallback, eventName);
						}
						else
						{
							// Not logged in = tell the user and call it done
							ShowCannotSendAlert(button, sourceDialog);
						}
					};

					DoLogin(LoginCallback);
				}
				else
				{
					// Player is not even logged into Rave - assume they are not capable of sending gifts
					Lime.Logger.Write("BFGSERVICES: Must be logged into Rave to send a local note");
					ShowCannotSendAlert(button, sourceDialog);
				}
			}
			else
			{
				Lime.Logger.Write("BFGSERVICES: No valid recipients");
				ShowCannotSendAlert(button, sourceDialog);
			}
		}

		public void MarkAsRead(string requestId)
		{
			if(StringExtensions.IsNullOrWhiteSpace(requestId))
			{
				Lime.Logger.Write("BFGSERVICES: requestId is null");
				return;
			}
			if(requestId.EndsWith(DUMMY_REQUEST))
			{
				return; //Faking this response.
			}
			MarkAsRead(new string[] {requestId});
		}

		public void MarkAsRead(string[] requestIds)
		{
			if(requestIds == null)
			{
				Lime.Logger.Write("BFGSERVICES: requestIds array is null");
				return;
			}
			if(!IsMessagingEnabledForUser)
			{
				Lime.Logger.Write("BFGSERVICES: Must be logged in to mark as read");
				return;
			}

			List<string> markAsRead = new List<string>();

			foreach(string requestId in requestIds)
			{
				if(StringExtensions.IsNullOrWhiteSpace(requestId) || requestId.EndsWith(DUMMY_REQUEST))
				{
					continue; //Faking this response, or skipping...
				}

				string messageId = requestId.Replace(BFG_REQUEST_ID, "");
				if(messageId.Length > 0)
				{
					markAsRead.Add(messageId);
				}
			}
			if(markAsRead.Count > 0)
			{
				OnServerReply markAsReadResponse = delegate(string response, Exception exc) {
					if(exc != null)
					{
						Lime.Logger.Write("BFGSERVICES: Got execption on markAsRead: {0}", exc.ToString());
					}
					if(IsSuccessResponse(response))
					{
						Lime.Logger.Write("BFGSERVICES: Marked {0} messages as read", markAsRead.Count);
					}
					else
					{
						Lime.Logger.Write("BFGSERVICES: Did not receive success response: {0}", response);
					}
				};
				Server.MessageClient.markAsRead(markAsRead.ToArray(), markAsReadResponse, GetEventName("mark_as_read"));
			}
			else
			{
				Lime.Logger.Write("BFGSERVICES: No valid requestIds");
			}
		}

		public void RefreshFriendsGiftingStatus()
		{
			if(!IsMessagingEnabledForUser)
			{
				// Mark it to refresh after we login
				if (!IsLoggedIn && !The.SocialManager.GetIsAnonymous() && Toolbox.IsBFGGiftingEnabled())
				{
					refreshFriendsGiftingStatusAfterLogin = true;
				}

				Lime.Logger.Write("BFGSERVICES: Must be logged in to get friend status");
				return;
			}

			if(gettingRegisteredFriends)
			{
				Lime.Logger.Write("BFGSERVICES: Already getting registered friends");
				return;
			}

			gettingRegisteredFriends = true;
			if(registeredFriends != null && (gotRegisteredFriends == null || gotRegisteredFriends.Value.AddHours(4) >= TimeServer.GetTime()))
			{
				foreach(string regid in registeredFriends)
				{
					if(The.SocialDatabase != null && The.SocialDatabase.Users != null)
					{
						SocialUser user = The.SocialDatabase.Users.Find(f => f.RaveId == regid);
						if(user != null)
						{
							user.IsRegisteredForMessaging = true;
						}
					}
				}
				gettingRegisteredFriends = false;
				return;
			}

			// load up the list of friends registered for messaging
			var friendRaveIds = new List<string>();
			if(The.SocialDatabase != null && The.SocialDatabase.Users != null)
			{
				foreach(SocialUser friend in The.SocialDatabase.Users)
				{
					if(friend == null || friend.RaveId == null)
						continue;
					friendRaveIds.Add(friend.RaveId);
				}
			}
			OnGetRegisteredFriends getRegisteredFriendsResponse = delegate(RegistredFriendsResponse response, Exception exc) {
				if(exc != null)
				{
					Lime.Logger.Write("BFGSERVICES: Exception in getRegisteredFriends: {0}", exc.ToString());
				}
				else if(response != null && response.registeredFriends != null)
				{
					Lime.Logger.Write("BFGSERVICES: getRegisteredFriends return {0}", response.registeredFriends);
					registeredFriends = new List<string>(response.registeredFriends);
					gotRegisteredFriends = TimeServer.GetTime();
					foreach(string regid in registeredFriends)
					{
						SocialUser user = The.SocialDatabase.Users.Find(f => f.RaveId == regid );
						if(user != null)
						{
							user.IsRegisteredForMessaging = true;
						}
					}
				}
				gettingRegisteredFriends = false;
			};
			if(friendRaveIds != null && friendRaveIds.Count > 0)
			{
				Server.FriendsClient.getRegisteredFriends(friendRaveIds.ToArray(), GetEventName("registered_friends"), getRegisteredFriendsResponse);
			}
			else
			{
				gettingRegisteredFriends = false;
			}
		}

		/// <summary>
		/// Centralized place for sending request to FB and BFG's messaging system
		/// </summary>
		public static void SendLocalRequest(SocialRequestType requestType, SocialUser[] recipients, 
			string alertMsg = null, 
			CoolWorkflow workflow = null, 
			LocalNoteFlag[] flags = null,
			Dialog dialog = null,
			Button button = null)
		{
			if (!Toolbox.IsNetworkAvailable())
			{
				Lime.Logger.Write("BFGSERVICES: No network connection!");
				var dlg = new NoInternetConnectionDialog(false, Layer.Alert);
				dlg.WaitForDisappear();
				if (button != null)
				{
					button.Enabled = true;
				}
				if (dialog != null)
				{
					dialog.Close();
				}
				return;
			}

			if(recipients.Length == 0)
			{
				Lime.Logger.Write("BFGSERVICES: No recipients");
				return;
			}
			var note = LocalNote.FromRequestType(requestType);
			
			if (flags != null)
			{
				foreach (var flag in flags)
				{
					note.AddFlag(flag);
				}
			}

			// separate friends between ones we can game gift too and ones we cannot
			var messagingRecipients = new List<string>();
			var facebookRecipients = new List<string>();
			foreach(var recipient in recipients)
			{
				if(recipient.IsRegisteredForMessaging)
				{
					messagingRecipients.Add(recipient.RaveId);
				}
				else
				{
					facebookRecipients.Add(recipient.Id);
				}
			}

			if(facebookRecipients.Count > 0)
			{
				if(workflow != null)
				{
					workflow.Add(SendRequestToFacebookGroup(requestType, facebookRecipients.ToArray()));
				}
				else
				{
					SendRequestToFacebookGroup(requestType, facebookRecipients.ToArray());
				}
				Kontagent.FireEvent(requestType.ToString(), 1, 1, "social", "message", "gift", new Kontagent.Arg("messagingFB"), null, false);
			}

			if(messagingRecipients.Count > 0)
			{
				// Fill out the details of the note
				note.GiftRequest.Id = BFG_REQUEST_ID + Guid.NewGuid().ToString();
				string message = JsonConvert.SerializeObject(note);
				string eventName = GetEventName(requestType.GetId());
				DateTime startTime = TimeServer.GetTime(true);
				DateTime endTime = startTime + TimeToExpire;
				The.BFGManager.SendLocalNote(message, messagingRecipients.ToArray(), startTime, endTime, requestType, eventName, alertMsg, dialog, button, workflow);
				Kontagent.FireEvent(requestType.ToString(), messagingRecipients.Count, 1, "social", "message", "gift", new Kontagent.Arg("messaging"), null, false);
			}
			else
			{
				// if for some reasons we weren't able to gift to anyone, restore button state
				if (dialog != null && requestType != Match.Social.SocialRequestType.SendLife)
				{
					dialog.Close();
				}
				if (button != null)
				{
					button.Enabled = true;
				}
			}
		}

		public static void SendLife(SocialUser friend, CoolWorkflow workflow, bool promptAskLife = false, Dialog dlg = null, Button button = null)
		{
			// turn off the prompt for ASK friends per day exceeded
			if (promptAskLife)
			{
				promptAskLife = The.ApplicationData.CanRequestLifeToday();
			}

			string alertMsg = "[5761]You sent a life to {0}!".Localize(friend.Name);
			LocalNoteFlag promptAskFlag = (promptAskLife) ? LocalNoteFlag.PROMPT_ASK_FOR_LIFE : 0;
			SendLocalRequest(SocialRequestType.SendLife, new SocialUser[] { friend}, alertMsg, workflow, new LocalNoteFlag[]{promptAskFlag},  dlg, button);
		}

		static IEnumerator<Object> SendRequestToFacebook(SocialRequestType requestType, string userId)
		{
			yield return The.SocialManager.SendRequest(requestType, 1, userId);
		}

		static IEnumerator<Object> SendRequestToFacebookGroup(SocialRequestType requestType, string[] userIds)
		{
			yield return The.SocialManager.SendGroupRequest(requestType, userIds);
		}

		static string GetEventName(string eventName)
		{
			eventName += ".google";
			return eventName;
		}

		string GetGummyDropServiceURL()
		{
			if (Toolbox.GetExecutionEnvironment() == ExecutionEnvironment.QA)
			{
				return "https://f2p-qa.gifting.example/GummyDropJava1";
			}

			if (Toolbox.GetExecutionEnvironment() == ExecutionEnvironment.Stage)
			{
				return "https://f2p-st.gifting.example/GummyDropJava";
			}

			return "https://f2p.gifting.example/GummyDropJava";
		}

		bool IsSuccessResponse(string response)
		{
			bool result = false;
			if(response != null && response.ToLower().Contains("success"))
			{
				result = true;
			}
			return result;
		}

		void ToggleBFGGifting(bool enabled)
		{
			int val = enabled ? 1 : 0;

			if (enabled)
			{
				Lime.Logger.Write("BFGSERVICES: Enabling BFG Gifting");
			}
			else
			{
				Lime.Logger.Write("BFGSERVICES: Disabling BFG Gifting");
			}

			The.Config.BFGGiftingEnabledGoogle = val;
		}

		static SocialRequest CreateDummyRequest()
		{
			Random random = new Random();
			SocialUser socialUser = The.SocialDatabase.Users[random.Next(The.SocialDatabase.Users.Count)];
			SocialRequest request = new SocialRequest();

			//Create a list of random items to instead some variations between items.
			SocialRequestType requestType;
			int requestValue = random.Next(20);
			if(requestValue < 7)
			{
				requestType = SocialRequestType.SendLife;
			}
			else if(requestValue < 14)
			{
				requestType = SocialRequestType.AskForLife;
			}
			else if(requestValue < 15)
			{
				requestType = SocialRequestType.Send500Tech;
			}
			else if(requestValue < 16)
			{
				requestType = SocialRequestType.SendVouchersPack1;
			}
			else if(requestValue < 17)
			{
				requestType = SocialRequestType.SendExtraMoves;
			}
			else if(requestValue < 18)
			{
				requestType = SocialRequestType.Send500Art;
			}
			else if(requestValue < 19)
			{
				requestType = SocialRequestType.Send30Coins;
			}
			else
			{
				requestType = SocialRequestType.SendLightning;
			}

			request.Dummy = true;
			request.CreationDateTime = TimeServer.GetTime();
			request.FriendId = socialUser.RaveId;
			request.Type = requestType.GetId();
			request.Message = requestType.GetMessage();
			request.Id = String.Format("{0}{1}{2}", BFG_REQUEST_ID, Math.Floor(random.NextDouble() * 100000), DUMMY_REQUEST);

			return request;
		}

		static void ResetRequestExpiration(TimeSpan timeSpan)
		{
			DateTime expires = TimeServer.GetTime().Add(timeSpan);
			foreach(SocialRequest request in The.SocialDatabase.Requests)
			{
				if(request.FriendId != "@Helper")
				{
					request.ExpirationDateTime = expires;
				}
			}
			The.SocialDatabase.Save();
		}

		public static void AddBFGGiftingDebugMenu(Menu menu)
		{
			RainbowDash.Section section = menu.Section("BFG Gifting...");

			section.Item("Reset shared lives counter", () => The.ApplicationData.SharedLivesCounter = 0);
			section.Item("Reset requested lives counter", () => The.ApplicationData.RequestedLivesCounter = 0);

			section.Item("Reset request resources flag", () => 
				{
					The.Progress.LatestAskFriendsForResourcesTimeStamp = TimeServer.GetTime().Subtract(new TimeSpan(25, 0, 0));
				});

			// Tell the server to send stuck friends to the client
			section.Item("Help stuck friends", () => The.Application.CommandLineFlags.Set("--ShowAllFriendsAsStuck"));
			
			section.Item("Toggle message queing", () => {
				if(The.Config.ShowRequestsFromSameFriend == 0)
				{
					The.Config.ShowRequestsFromSameFriend = 1;
				}
				else
				{
					The.Config.ShowRequestsFromSameFriend = 0;
				}
			});

			section.Item("Server Expire 10 seconds", () => TimeToExpire = new TimeSpan(0, 0, 0, 10));
			section.Item("Server Expire 1 minute", () => TimeToExpire = new TimeSpan(0, 0, 1, 0));
			section.Item("Server Expire 1 hour", () => TimeToExpire = new TimeSpan(0, 1, 0, 0));
			section.Item("Server Expire 1 day", () => TimeToExpire = new TimeSpan(1, 0, 0, 0));

			section.Item("Check for new messages", () => CheckLocalNotes());
			
			section.Item("Fill Inbox", () => 
			{
				if(The.SocialDatabase == null || The.SocialDatabase.Users == null || The.SocialDatabase.Users.Count == 0)
				{
					new AlertDialog("You must be logged into Facebook and have FB friends to use this cheat!");
					return;
				}
				for(int ii = 0; ii < The.Config.InboxGiftLimit; ++ii)
				{
					The.SocialDatabase.AddRequest(CreateDummyRequest(), true);
				}
				The.SocialDatabase.Save();
			});

			section.Item("Clear Inbox", () => 
			{
				foreach(SocialRequest request in The.SocialDatabase.Requests.ToArray())
				{
					if(request.Id != null && request.Id.StartsWith(BFG_REQUEST_ID))
					{
						The.SocialDatabase.RemoveRequest(request);					
					}
				}
				The.SocialDatabase.Save();
			});

			section.Item("Client Expire 1 minute", () => ResetRequestExpiration(new TimeSpan(0, 0, 1, 0)));
			section.Item("Client Expire 1 hour", () => ResetRequestExpiration(new TimeSpan(0, 1, 0, 0)));
			section.Item("Client Expire 1 day", () => ResetRequestExpiration(new TimeSpan(1, 0, 0, 0)));
			section.Item("Client Expire 2 day", () => ResetRequestExpiration(new TimeSpan(2, 0, 0, 0)));

			section.Item((The.Config.ShowTimeToExpire == 0 ? "Show" : "Hide") + " Time to Expire", () => {
				if(The.Config.ShowTimeToExpire == 0)
				{
					The.Config.ShowTimeToExpire = 1;
				}
				else
				{
					The.Config.ShowTimeToExpire = 0;
				}
			});

			section.Item("Toggle BFG Gifting: " + (Toolbox.IsBFGGiftingEnabled() ? "OFF" : "ON"), () => The.BFGManager.ToggleBFGGifting(!Toolbox.IsBFGGiftingEnabled()));

			section.Item("Show GummyDropJava Url", () => new AlertDialog(The.BFGManager.GetGummyDropServiceURL()));

			section.Item("BFG Server login status ", () => new AlertDialog(The.BFGManager.IsLoggedIn ? "Logged In" : "Not Logged in"));
		}
		
		public static void AddBFGUserInfoDebugMenu(Menu menu)
		{
			RainbowDash.Section section = menu.Section("BFG UserInfo...");

			section.Item("Segment Name for user", () => new AlertDialog(GetSegmentName()));
			section.Item("See if user belongs to Segment", () => CheckIsPartOfSegmentAndRedeem(GetSegmentName(),false, () => new AlertDialog("User is not part of segment")));
		}
	}
}
