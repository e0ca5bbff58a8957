/*
 * Keeps the player's customer support inbox. brainCloud "cs_gifts" entities that the player owns
 * and hasn't consumed are fetched, converted to BFGServices.Request items and swapped into
 * Messages on the main thread. A fetch runs as a tagged world task, so at most one is queued at a
 * time. It is throttled by a static timestamp that every inbox instance shares. Each server call
 * first goes through EnsureAuthenticated, parses its reply inside Task.Run and reports failures
 * through the same callback. Marking a message consumed writes a UTC timestamp to its entity; the
 * remaining public methods create sample entities or run an unthrottled fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lime;
using Newtonsoft.Json.Linq;
using Task = System.Threading.Tasks.Task;

namespace Match
{
	public partial class WELRARIOBrainCloudWrapper
	{
		public class CustomerSupportInbox
		{
			public ICollection<BFGServices.Request> Messages { get; private set; } = Array.Empty<BFGServices.Request>();
			/// <summary>
			/// An unread message converts to a customer support message, has no ConsumedOn and has
			/// no ExpirationDateTime. For example, of three messages where one is consumed and one
			/// has an expiration date, the count is 1.
			/// </summary>
			public int UnreadCount => Messages.Count(x => x.AsCustomerSupportMessage is { ConsumedOn: null } && x.ExpirationDateTime == null);

			/// <summary>
			/// Static, so the throttle is shared by all inboxes; MinValue makes the first check in
			/// FetchMessagesDataTask pass.
			/// </summary>
			private static DateTime LastTimeFetchedCustomerServiceData { get; set; } = DateTime.MinValue;
			/// <summary>
			/// Identifies the fetch task in The.World.Tasks, so PostFetchMessagesTask can find or
			/// stop it.
			/// </summary>
			private static readonly object fetchTaskTag = new object();
			
			private readonly WELRARIOBrainCloudWrapper wrapper;

			public CustomerSupportInbox(WELRARIOBrainCloudWrapper wrapper)
			{
				this.wrapper = wrapper;
			}

			/// <summary>
			/// The callback may run on a worker thread; on success the list may be empty, and a
			/// failed request is reported as an error with a null list.
			/// </summary>
			private void FetchCustomerSupportMessagesData(Action<(Response, List<BrainCloudCustomerSupportMessageEntity>)> callback)
			{
				wrapper.EnsureAuthenticated(authenticated =>
				{
					if (authenticated)
					{
						// Asks for page 1 of up to 1000 "cs_gifts" entities owned by this player
						// whose data.consumedOn equals null, so consumed messages are left out of
						// the result.
						wrapper.client.CustomEntityService.GetEntityPage(
							"cs_gifts",
							@"{
								""options"": {
									""ownedOnly"": true
								},
								""pagination"": {
									""rowsPerPage"": 1000,
									""pageNumber"": 1
								},
								""searchCriteria"": {
									""data.consumedOn"": { ""$eq"": null }
								}
							}",
							new BrainCloud.SuccessCallback((jsonResponse, cbObject) =>
							{
								// Parsing and conversion run in Task.Run rather than in the
								// brainCloud callback itself, which is why the result can arrive
								// on a worker thread.
								var task = Task.Run(() =>
								{
									Logger.Write($"[BrainCloud.FetchCustomerSupportMessagesData.Response]: {jsonResponse}");
									var jsonToken = JToken.Parse(jsonResponse);
									var statusCode = jsonToken.Value<int>("status");
									// count is null when data.results is missing, and the "is >=
									// 0" test below treats null as a failure.
									var count = jsonToken["data"]?["results"]?.Value<int>("count");
									var results = jsonToken["data"]?["results"]?["items"];
									// Zero results are a success with an empty list, so callers can
									// tell "no messages" apart from a failed request.
									if (statusCode == 200 && count is >= 0 && results != null)
									{
										Logger.Write("[BrainCloud.FetchCustomerSupportMessagesData.Success]");
										callback((Response.Success.WithValue(
											results.Select(jt => new BrainCloudCustomerSupportMessageEntity(jt)).ToList()
										)));
									}
									else
									{
										Logger.Write("[BrainCloud.FetchCustomerSupportMessagesData.Error]");
										callback(Response.Error.WithValue<List<BrainCloudCustomerSupportMessageEntity>>(null));
									}
								});
								
								Toolbox.LogExceptions(task);
								
								// OnlyOnFaulted: runs only if parsing, conversion or the callback
								// threw, and turns the exception into the same
								// error-with-null-list result the caller already handles.
								task.ContinueWith(t =>
								{
									Logger.Write($"[BrainCloud.{nameof(FetchCustomerSupportMessagesData)}.Exception] : {t.Exception}");
									callback(Response.Error.WithValue<List<BrainCloudCustomerSupportMessageEntity>>(null));
								}, TaskContinuationOptions.OnlyOnFaulted);
							}),
							new BrainCloud.FailureCallback((status, reasonCode, jsonError, cbObject) =>
							{
								Logger.Write($"[BrainCloud.{nameof(FetchCustomerSupportMessagesData)}.Fail]: {status} {reasonCode} {jsonError}");
								callback(Response.Error.WithValue<List<BrainCloudCustomerSupportMessageEntity>>(null));
							}),
							cbObject: null
						);
					}
					else
					{
						Logger.Write("[BrainCloud.FetchCustomerSupportMessagesData]: user not authenticated");
						// No request is sent; the caller gets NotAuthenticated with a null list
						// instead of Error.
						callback(Response.NotAuthenticated.WithValue<List<BrainCloudCustomerSupportMessageEntity>>(null));
					}
				});
			}

			public void MarkMessageAsConsumed(BrainCloudEntity entity, Action<Response> callback)
			{
				wrapper.EnsureAuthenticated(authenticated =>
				{
					if (authenticated)
					{
						// Sets only consumedOn, to the current UTC time in round-trip ISO 8601
						// form. The entity's version is passed along, and the shard key is this
						// player's profile id as ownerId.
						wrapper.client.CustomEntityService.UpdateEntityFieldsSharded(
							entity.EntityType,
							entity.EntityId,
							entity.EntityVersion,
							$"{{ \"consumedOn\": \"{DateTime.UtcNow:o}\" }}",
							$$"""{ "ownerId": "{{wrapper.client.ProfileId}}" }""",
							new BrainCloud.SuccessCallback((jsonResponse, cbObject) =>
							{
								var task = Task.Run(() =>
								{
									Logger.Write($"[BrainCloud.MarkMessageAsConsumed.Response]: {jsonResponse}");
									var statusCode = JToken.Parse(jsonResponse).Value<int>("status");
									if (statusCode == 200)
									{
										Logger.Write("[BrainCloud.MarkMessageAsConsumed.Success]");
										callback(Response.Success);
									}
									else
									{
										Logger.Write("[BrainCloud.MarkMessageAsConsumed.Error]");
										callback(Response.Error);
									}
								});
								
								Toolbox.LogExceptions(task);
								
								task.ContinueWith(t =>
								{
									Logger.Write($"[BrainCloud.{nameof(MarkMessageAsConsumed)}.Exception] : {t.Exception}");
									// An exception maps to Response.FromException rather than the
									// plain Error used for a non-200 status.
									callback(Response.FromException(t.Exception));
								}, TaskContinuationOptions.OnlyOnFaulted);
							}),
							new BrainCloud.FailureCallback((status, reasonCode, jsonError, cbObject) =>
							{
								Logger.Write($"[BrainCloud.{nameof(MarkMessageAsConsumed)}.Fail]: {status} {reasonCode} {jsonError}");
								callback(Response.Error);
							}),
							cbObject: null
						);
					}
					else
					{
						Logger.Write($"[BrainCloud.MarkMessageAsConsumed]: user not authenticated");
						callback(Response.NotAuthenticated);
					}
				});
			}

			public void PostFetchMessagesTask(bool force = false)
			{
				// With force, a queued fetch is stopped and the throttle timestamp is reset, so
				// the new task fetches at once. Without force, a queued fetch makes this call do
				// nothing.
				if (The.World.Tasks.AnyTagged(fetchTaskTag))
				{
					if (force)
					{
						The.World.Tasks.StopByTag(fetchTaskTag);
					}
					else
					{
						return;
					}
				}

				if (force)
				{
					LastTimeFetchedCustomerServiceData = DateTime.MinValue;
				}

				The.World.Tasks.Add(FetchMessagesDataTask, fetchTaskTag);
			}

			/// <summary>Starts a fetch (throttled by config) on the main thread and answers the unread count known now.</summary>
			public void FetchUnreadIfEnabled(Action<int> callback)
			{
				Application.InvokeOnMainThread(() => PostFetchMessagesTask());
				callback?.Invoke(UnreadCount);
			}

			/// <summary>
			/// Creates one fixed sample message in "cs_gifts"; the true argument asks for an owned
			/// entity, which matches the fetch's ownedOnly filter, and the reply is only logged.
			/// </summary>
			public void CreateVipAccountTestPackage()
			{
				wrapper.EnsureAuthenticated(authenticated =>
				{
					if (!authenticated)
					{
						return;
					}

					wrapper.client.CustomEntityService.CreateEntity(
						"cs_gifts",
						"""{"timestamp": "2023-07-11T00:38:55.801Z", "representative": "Representative?", "consumedOn": null, "title": "Vip account", "subtitle": "Vip account", "message": "Vip account", "payload": {"type": "cs_vip_account"}}""",
						"""{"other":0}""",
						null,
						true,
						new BrainCloud.SuccessCallback((jsonResponse, cb) =>
						{
							Logger.Write($"{jsonResponse}");
						}),
						new BrainCloud.FailureCallback((status, reasonCode, jsonError, cbObject) =>
						{
							Logger.Write($"{status} {reasonCode} {jsonError}");
						}),
						null
					);
				});
			}

			/// <summary>
			/// Coroutine: waits until the text dialog is gone, then posts a sample avatar element
			/// message carrying the typed id. If Closed never fires, id stays an empty string.
			/// </summary>
			public IEnumerator<object> CreateAvatarElementTestPackageTask()
			{
				var dlg = new TextInputDialog("Enter avatar element id");
				var id = string.Empty;
				dlg.Closed += s => id = s;
				yield return dlg.WaitForDisappear();

				wrapper.EnsureAuthenticated(authenticated =>
				{
					if (!authenticated)
					{
						return;
					}

					// With four $ signs, only four-brace groups are holes, so id is inserted while
					// the JSON braces stay literal.
					wrapper.client.CustomEntityService.CreateEntity(
						"cs_gifts",
						$$$$"""{"timestamp": "2023-07-11T00:38:55.801Z", "representative": "Representative?", "consumedOn": null, "title": "Avatar element", "subtitle": "Avatar element", "message": "Avatar element", "payload": {"type": "cs_avatar_element", "payload": {"id": "{{{{id}}}}"}}}""",
						"""{"other":0}""",
						null,
						true,
						new BrainCloud.SuccessCallback((jsonResponse, cb) =>
						{
							Logger.Write($"{jsonResponse}");
						}),
						new BrainCloud.FailureCallback((status, reasonCode, jsonError, cbObject) =>
						{
							Logger.Write($"{status} {reasonCode} {jsonError}");
						}),
						null
					);
				});
			}

			/// <summary>
			/// Same flow as the other sample creators, with a gift payload that lists three
			/// rewards.
			/// </summary>
			public void CreateGiftTestPackage()
			{
				wrapper.EnsureAuthenticated(authenticated =>
				{
					if (!authenticated)
					{
						return;
					}

					wrapper.client.CustomEntityService.CreateEntity(
						"cs_gifts",
						"""{"timestamp":"2023-09-27T10:32:10.432Z","representative":"cs.agent@support.example","consumedOn":null,"title":"MessagefromCustomerSupport","subtitle":"","message":"HereisagiftfromCS","notes":"","payload":{"type":"cs_gift","payload":{"rewards":[{"type":"Coins","amount":500},{"type":"Lightning","amount":1},{"type":"Earthquake","amount":1}]}}}""",
						"""{"other":0}""",
						null,
						true,
						new BrainCloud.SuccessCallback((jsonResponse, cb) =>
						{
							Logger.Write($"{jsonResponse}");
						}),
						new BrainCloud.FailureCallback((status, reasonCode, jsonError, cbObject) =>
						{
							Logger.Write($"{status} {reasonCode} {jsonError}");
						}),
						null
					);
				});
			}
			
			/// <summary>
			/// Waits for the wrapper to initialize, then fetches only if more than
			/// BrainCloudFetchCustomerSupportDataEvery seconds have passed since the last attempt.
			/// With a setting of 60, a run 30 seconds after the last one ends at once.
			/// </summary>
			private IEnumerator<object> FetchMessagesDataTask()
			{
				yield return wrapper.WaitTillInitialized();
				var now = TimeServer.GetTime();

				if ((now - LastTimeFetchedCustomerServiceData).TotalSeconds > The.Config.BrainCloudFetchCustomerSupportDataEvery)
				{
					// Stamped before the request, so a failed fetch also waits out the full
					// interval.
					LastTimeFetchedCustomerServiceData = now;

					var requestInProgress = true;

					FetchCustomerSupportMessagesData(result =>
					{
						if (result.Item1.IsSuccess)
						{
							// Entities that don't convert are reported and dropped; the rest keep
							// their order.
							var messages = new List<BFGServices.Request>();

							foreach (var brainCloudCustomerSupportMessageEntity in result.Item2)
							{
								var message = BFGServices.Request.FromBrainCloudCustomerSupportMessageEntity(brainCloudCustomerSupportMessageEntity);
								if (message == null)
								{
									FailedToParseRequestFromCustomerSupportMessageEntity.ReportEnity(brainCloudCustomerSupportMessageEntity.EntityId);
								}
								else
								{
									messages.Add(message);
								}
							}
							
							// Messages and the flag change together on the main thread, so the
							// task ends only once the new list is visible. On failure the old list
							// stays.
							Application.InvokeOnMainThread(() =>
							{
								Messages = messages;
								requestInProgress = false;
							});
						}
						else
						{
							requestInProgress = false;
						}
					});

					// Keeps the task, and so its tag, alive until the callback clears the flag;
					// the tag is what PostFetchMessagesTask checks.
					yield return Lime.Task.WaitWhile(() => requestInProgress);
				}
			}

			/// <summary>
			/// Recorded, not thrown, here; the private constructor leaves ReportEnity as the only
			/// way to create one.
			/// </summary>
			private class FailedToParseRequestFromCustomerSupportMessageEntity : Exception
			{
				/// <summary>
				/// Static set: each entity id is recorded at most once per process, however many
				/// fetches fail to convert it.
				/// </summary>
				private static HashSet<string> reportedEntities = new HashSet<string>();

				private FailedToParseRequestFromCustomerSupportMessageEntity() : base("Failed to parse request from customer support message entity") { }

				public static void ReportEnity(string entityId)
				{
					if (reportedEntities.Contains(entityId))
					{
						return;
					}

					Crashlytics.RecordException(new FailedToParseRequestFromCustomerSupportMessageEntity());
					reportedEntities.Add(entityId);
				}
			}
			
			/// <summary>
			/// Runs a fetch straight away, outside the task tag and the throttle, so it can overlap
			/// a queued fetch. Converted results go into Messages without the per-entity reporting.
			/// </summary>
			public void CheatRunParallelFetch()
			{
				FetchCustomerSupportMessagesData(result =>
				{
					if (result.Item1.IsSuccess)
					{
						var messages = result.Item2.Select(BFGServices.Request.FromBrainCloudCustomerSupportMessageEntity).ToList();

						Application.InvokeOnMainThread(() =>
						{
							Messages = messages; 
						});
					}
				});
			}
		}
	}
}
