/*
 * Keeps a static cache of the player's inbox user requests and wraps the BrainCloud request calls
 * as coroutine tasks. Sending, fetching, deleting and accepting each start an asynchronous
 * BrainCloud call. The coroutine then waits on a local flag that the callback clears, and work
 * that touches game state or tracking is moved to the main thread. Requests is rebuilt by
 * UpdateRequests, from authentication or a fetch, and trimmed by the delete, remove and clear
 * methods; most of these fire Request.FireRequestsChangedEvent. FetchRequests is throttled by
 * LastTimeFetched, and the networked methods do nothing while messaging is disabled.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lime;
using Match.BFGServices;
using Match.Social;
using static Match.WELRARIOBrainCloudWrapper;

namespace Match
{
	public class Messaging
	{
		/// <summary>
		/// MinValue means never fetched, so the next interval check in FetchRequests passes at
		/// once.
		/// </summary>
		public static DateTime LastTimeFetched { get; private set; } = System.DateTime.MinValue;
		/// <summary>
		/// UpdateRequests replaces this list with a new instance, so a reference held from before a
		/// fetch stops reflecting the cache.
		/// </summary>
		public static List<UserRequestData> Requests { get; private set; } = new List<UserRequestData>();
		// We should be able to fetch user requests only once pr. update per widget instance not to get into trouble with PendingTimeDelay after the first fetch
		private static bool fetchRequestsWasCalledOnCurrentUpdate;

		/// <summary>
		/// Reacts only to failure, by showing the no-internet alert and waiting until it
		/// disappears; a successful response ends the task at once.
		/// </summary>
		public static IEnumerator<object> DefaultHandleResponseTask(Response response)
		{
			if (!response.IsSuccess) {
				yield return new NoInternetConnectionDialog(Layer.Alert).WaitForDisappear();
			}
		}

		/// <summary>
		/// The coroutine ends when requestInProgress is cleared; the optional taskResult receives
		/// the raw response on both success and failure.
		/// </summary>
		public static IEnumerator<object> SendRequest(string recipientRaveId, SocialRequestType type, string location,
			TaskResult<Response> taskResult = null)
		{
			if (The.BrainCloud.MessagingEnabled) {
				var requestInProgress = true;
				// On success the flag is cleared inside the main-thread block, so the waiting
				// coroutine resumes only after counters and tracking have run; on failure it is
				// cleared straight from the callback.
				The.BrainCloud.SendUserRequest(recipientRaveId, type, (result) => {
					if (result.IsSuccess) {
						Application.InvokeOnMainThread(() => {
							OnRequestSent(type);
							requestInProgress = false;
							var currentCity = The.Progress.GetCurrentCity();
							DataTracking.FireEvent(
								state: "gifting",
								action: "send",
								region: location,
								subject: type.GetId(),
								value: 0,
								statGroups: new DataTracking.StatGroup[] {
									new DataTracking.StandardStats(),
									new DataTracking.LocationStats(currentCity),
									new DataTracking.EventStats(),
									new DataTracking.UserStats(),
									new DataTracking.ABTestStats(),
									new DataTracking.BalanceStats(currentCity),
									new DataTracking.FlagStats(),
									new DataTracking.GiftingStats(requestType: type.GetId(), recipientRaveId: recipientRaveId, senderRaveId: Toolbox.GetRaveID())
								}
							);
						});
					} else {
						requestInProgress = false;
					}
					// This runs in the callback, possibly before the main-thread block above has
					// executed.
					if (taskResult != null) {
						taskResult.Value = result;
					}
				});
				yield return Task.WaitWhile(() => requestInProgress);
			}
		}

		/// <summary>
		/// Stamps every request with the current server time in Unix milliseconds before sending.
		/// WasDelivered is then set only for ids that the reply maps to true: a reply of {a: true,
		/// b: false} marks only a. An empty list skips the server call.
		/// </summary>
		public static void MarkAsDelivered(List<UserRequestData> requests)
		{
			if (The.BrainCloud.MessagingEnabled && requests.Count > 0) {
				var currentLimeTime = Toolbox.DateTimeToUnixTimeMilliseconds(TimeServer.GetTime());
				foreach (var r in requests) {
					r.DeliveredAtTime = currentLimeTime;
				}
				The.BrainCloud.UpdateUserRequests(requests, result => {
					if (result.Item1.IsSuccess && result.Item2 != null) {
						var requestsChanged = false;
						foreach (var r in requests) {
							if (result.Item2.TryGetValue(r.Id, out var wasDelivered) && wasDelivered) {
								r.WasDelivered = true;
								requestsChanged = true;
							}
						}
						// The event fires once, on the main thread, and only if at least one
						// request changed.
						if (requestsChanged) {
							Application.InvokeOnMainThread(() => {
								Request.FireRequestsChangedEvent();
							});
						}
					}
				});
			}
		}

		/// <summary>
		/// Must be called once per update, so that the QA check in FetchRequests reports only
		/// repeated calls within the same update.
		/// </summary>
		public static void UnsetFetchRequestsWasCalledOnCurrentUpdate() {
			fetchRequestsWasCalledOnCurrentUpdate = false;
		}

		/// <summary>
		/// The authentication payload counts as a fresh fetch, so LastTimeFetched is stamped and
		/// the throttle restarts.
		/// </summary>
		public static void HandleAuthentication(List<UserRequestData> requests)
		{
			UpdateRequests(requests, updateLastTimeFetched: true);
		}

		/// <summary>
		/// Sorts by Time ascending and keeps the first InboxLimit entries; with a limit of 3 and 5
		/// requests, the 3 earliest remain. WasDelivered is derived from DeliveredAtTime &gt; 0. A
		/// null list empties the cache and resets LastTimeFetched to MinValue, so the next fetch is
		/// not throttled. The changed event fires in both cases.
		/// </summary>
		private static void UpdateRequests(List<UserRequestData> requests, bool updateLastTimeFetched)
		{
			if (The.BrainCloud.MessagingEnabled) {
				var maxRequests = The.Config.InboxLimit;
				var currentRequests = 0;
				Requests = new List<UserRequestData>();
				if (requests != null) {
					foreach (var r in requests.OrderBy(r => r.Time)) {
						SocialDatabase.IsLifeOrResourceAsk((SocialRequestType)SocialRequest.RequestTypeStringToEnum(r.Type));
						if (currentRequests < maxRequests) {
							currentRequests++;
							r.WasDelivered = r.DeliveredAtTime > 0;
							Requests.Add(r);
						}
					}
					if (updateLastTimeFetched) {
						LastTimeFetched = TimeServer.GetTime();
					}
				} else {
					LastTimeFetched = DateTime.MinValue;
				}
				Request.FireRequestsChangedEvent();
			}
		}

		public static IEnumerator<object> FetchRequests()
		{
			if (The.BrainCloud.MessagingEnabled) {
				var now = TimeServer.GetTime();
				if (Toolbox.QAEnvironment() && fetchRequestsWasCalledOnCurrentUpdate && The.Config.BrainCloudDetectThatFetchUserRequestsCalledMoreThanOnceInOneUpdate) {
					Logger.Write("[BrainCloud]: Fetch user requests called on this update more than once");
				}
				fetchRequestsWasCalledOnCurrentUpdate = true;
				// The server is contacted only after more than BrainCloudFetchUserRequestsEvery
				// seconds; with 60 configured and a fetch 30 s ago, the task returns at once.
				if ((now - LastTimeFetched).TotalSeconds > The.Config.BrainCloudFetchUserRequestsEvery) {
					// Stamped before the call, so a second FetchRequests started while this one
					// waits is throttled as well.
					LastTimeFetched = now;
					var requestInProgress = true;
					yield return The.BrainCloud.WaitTillInitialized();
					The.BrainCloud.FetchUserRequests((requests, handledOnAuthentication) => {
						// When the wrapper reports the requests as handled during authentication,
						// HandleAuthentication has already rebuilt the cache, so only the wait is
						// released.
						if (handledOnAuthentication) {
							requestInProgress = false;
							return;
						}
						Application.InvokeOnMainThread(() => {
							UpdateRequests(requests, updateLastTimeFetched: false);
							requestInProgress = false;
						});
					});
					yield return Task.WaitWhile(() => requestInProgress);
				}
			}
		}

		/// <summary>
		/// Removes the requests locally and fires the event before the server replies. A server
		/// failure is reported only through taskResult, which must be non-null, and the local
		/// removal is not undone.
		/// </summary>
		public static IEnumerator<object> DeleteRequests(List<string> ids, TaskResult<bool> taskResult)
		{
			if (The.BrainCloud.MessagingEnabled) {
				var taskInProgress = true;
				Requests.RemoveAll(r => ids.Contains(r.Id));
				Request.FireRequestsChangedEvent();
				The.BrainCloud.DeleteUserRequests(ids, success => {
					taskResult.Value = success;
					taskInProgress = false;
				});
				yield return Task.WaitWhile(() => taskInProgress);
			}
		}

		/// <summary>
		/// The request is looked up before the call so tracking can still read its type and sender.
		/// Accepting is a server-side delete that leaves Requests unchanged here; tracking fires
		/// only if the request was cached and the delete succeeded.
		/// </summary>
		public static IEnumerator<object> AcceptRequest(string id, TaskResult<bool> taskResult)
		{
			if (The.BrainCloud.MessagingEnabled) {
				var taskInProgress = true;
				var request = Requests.FirstOrDefault(req => req.Id == id);
				The.BrainCloud.DeleteUserRequest(id, success => {
					taskResult.Value = success;
					taskInProgress = false;
					if (success && request != null) {
						Application.InvokeOnMainThread(() => {
							var currentCity = The.Progress.GetCurrentCity();
							DataTracking.FireEvent(
								state: "gifting",
								action: "claim",
								region: "inbox",
								subject: request.Type,
								value: 0,
								statGroups: new DataTracking.StatGroup[] {
										new DataTracking.StandardStats(),
										new DataTracking.LocationStats(currentCity),
										new DataTracking.EventStats(),
										new DataTracking.UserStats(),
										new DataTracking.ABTestStats(),
										new DataTracking.BalanceStats(currentCity),
										new DataTracking.FlagStats(),
										new DataTracking.GiftingStats(requestType: request.Type, recipientRaveId: Toolbox.GetRaveID(), senderRaveId: request.From.RaveId)
								}
							);
						});
					}
				});
				yield return Task.WaitWhile(() => taskInProgress);
			}
		}

		/// <summary>
		/// Local only: no server call and no changed event.
		/// </summary>
		public static void RemoveRequest(string id)
		{
			Requests.RemoveAll(ur => ur.Id == id);
		}

		/// <summary>
		/// Resetting LastTimeFetched makes the next FetchRequests go straight to the server.
		/// </summary>
		public static void ClearRequests()
		{
			LastTimeFetched = System.DateTime.MinValue;
			Requests.Clear();
			Request.FireRequestsChangedEvent();
		}

		/// <summary>
		/// A sent life or a life request bumps its persistent counter; the four resource asks
		/// record a timestamp. Each case saves at once, and other types have no effect.
		/// </summary>
		public static void OnRequestSent(SocialRequestType requestType)
		{
			if (requestType == SocialRequestType.SendLife) {
				The.ApplicationData.IncrementSharedLivesCounter();
				The.ApplicationData.Save();
			}

			if (requestType == SocialRequestType.AskForLife) {
				The.ApplicationData.IncrementRequestedLivesCounter();
				The.ApplicationData.Save();
			}

			if (requestType.IsOneOf(
				SocialRequestType.AskForCoins,
				SocialRequestType.AskForArt,
				SocialRequestType.AskForScience,
				SocialRequestType.AskForTech)) {
				The.Progress.LatestAskFriendsForResourcesTimeStamp = TimeServer.GetTime();
				The.ApplicationData.Save();
			}
		}

		/// <summary>
		/// Forces the next FetchRequests past the throttle.
		/// </summary>
		public static void CheatResetLastTimeFetched()
		{
			LastTimeFetched = System.DateTime.MinValue;
		}
	}
}
