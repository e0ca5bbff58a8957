/*
 * Keeps an in-memory inbox of GameBox messages, downloads them from the server, and reports each
 * user action on a message back to the server. Downloaded JSON arrays are turned into
 * GameBoxMessage objects and added on the main thread. Messages are then looked up by id, where
 * ids wrapped by CreateSocialRequest in the prefix and postfix markers are unwrapped again by
 * GetGameBoxID. Each message carries a list of actions: an impression, an open, and possibly
 * others, of which the first that is neither impression nor open decides how ProcessMessageAction
 * reports it and whether the message is then removed. Server calls go through Execute or
 * SendGameBoxDM, which poll the request on a thread-pool thread, so result callbacks run there. A
 * debug menu can inject local test messages whose action reports are answered by a dialog instead
 * of the server.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Com.Dalrivel.Belvadex.Bfgreporting;
using Com.Dalrivel.Belvadex;
using Lime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RainbowDash;
using System.Text;
using Match.Social;
using System.Linq;
using Lime.OverridedWidgets;
using HTTP;
using Match.Match.AudioSystem;

namespace Match {
	public class GameBoxManager {
		/// <summary>
		/// Marker pair wrapped around a message id by CreateSocialRequest and stripped again by
		/// GetGameBoxID; IsGameBoxMessage checks only the prefix.
		/// </summary>
		private const string GBPREFIX = "##GBRQ##";
		private const string GBPOSFIX = "##DUMMYRQ##";
		private const string UriBase = "https://api.dalrivel.com";
		/// <summary>
		/// The single inbox behind every lookup: filled by ParseMessages and the debug menu, shrunk
		/// by RemoveMessage and by the test reset.
		/// </summary>
		private List<GameBoxMessage> messages = new List<GameBoxMessage>();

		private static GameBoxManager instance;

		/// <summary>
		/// Created on first access. GetGameBoxID, GetMessageAction and SimpleGameBoxData read the
		/// instance field directly, so they work on the object this property created.
		/// </summary>
		public static GameBoxManager Instance {
			get {
				if (instance == null) {
					instance = new GameBoxManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// Returns the live list itself, not a copy, so callers see later additions and removals.
		/// </summary>
		public IEnumerable<GameBoxMessage> GetMessages() {
			return messages;
		}

		public void AddGameBoxDebugMenu(Menu menu) {
			var gameBoxMenu = menu.Section("GameBox");

			gameBoxMenu.Item("Enable GameBox", () => {
				The.Config.GameBoxEnabled = 1;
			});

			// Fetches both the general and the direct-message inbox; the two requests run
			// independently into the same list, and ParseMessages drops duplicates by id.
			gameBoxMenu.Item("Download Messages", () => {
				DownloadMessages();
				DownloadMessages(true);
			});

			gameBoxMenu.Item("Send Simple DM To Self", () => { 
				// Builds a payload of the form {"rewards":[{"type":"shovel","amount":6}]} and
				// sends it to the player's own id; the callbacks only log the outcome.
				var rewardType = new JObject {
					{"type", "shovel"},
					{"amount", 6}
				};

				var rewardArray = new JArray() { rewardType };
				var rewardObject = new JObject() { { "rewards", rewardArray } };
				SendGameBoxDM(Toolbox.GetRaveID(), "A simple message from a friend." , "Some rewards for you to use.", rewardObject, () => {
					Lime.Logger.Write(LogLevel.Info, "[GameBox] Successfully sent a DM.");
				}, () => {
					Lime.Logger.Write(LogLevel.Info, "[GameBox] Failed sent a DM.");
				});
			});

			gameBoxMenu.Item("Add test messages (it will not access to server)", () => {
				long id = 0;
				// One counter feeds every id in this batch, messages and actions alike, so ids run
				// TestMessage_0, TestMessage_1 and onward without repeats; ReportAction recognises
				// the TestMessage prefix.
				Func<string> getNextId = () => $"TestMessage_{id++}";
				// Earlier test messages are dropped first because the counter restarts at 0 on
				// every run and would otherwise reuse their ids.
				messages.RemoveAll(m => m.IsTest);
				// Always adds an impression, then an open unless the given action is itself an
				// open, then the given action. With null or an open action the list has two
				// entries, which GetActionType and GetMessageAction read as a plain open message;
				// any other type gives three entries.
				Func<MessageAction, List<MessageAction>> createActions = (action) => {
					var actionsToResolve = new List<MessageAction>();
					actionsToResolve.Add(new MessageAction { id = getNextId.Invoke(), preventAction = false, type = MessageActionType.IMPRESSION.ToString() });
					if (action == null || action.type != MessageActionType.OPEN.ToString()) {
						actionsToResolve.Add(new MessageAction { id = getNextId.Invoke(), preventAction = false, type = MessageActionType.OPEN.ToString() });
					}
					if (action != null) {
						actionsToResolve.Add(action);
					}

					return actionsToResolve;
				};
				// Plain message with header and body and only impression and open actions.
				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(null),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = "this is message body",
							header = "this is message header",
							messagePayload = null
						}
					}
				});

				// Text layout cases follow: no header or body, header only, an overlong header,
				// and an overlong body.
				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(null),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = null,
							header = null,
							messagePayload = null
						}
					}
				});

				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(null),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = null,
							header = "This is title",
							messagePayload = null
						}
					}
				});

				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(null),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = null,
							header = "This is max long long long long long long long long long long long long long long longlonglong title",
							messagePayload = null
						}
					}
				});

				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(null),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = "This is max long long long long long long long long long long long long long long longlonglong long long longlong long long long long longlonglong long long long long long longlonglonglonglong message",
							header = "Title",
							messagePayload = null
						}
					}
				});

				// Expiry five days after the current server time, as Unix milliseconds.
				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(null),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = "Message with expiration time",
							header = "Title",
							messagePayload = null
						}
					},
					endTimestamp = Toolbox.DateTimeToUnixTimeMilliseconds(TimeServer.GetTime(false).AddDays(5))
				});

				// Expiry at DateTime.MaxValue converted to Unix milliseconds.
				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(null),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = "Message with max expiration time",
							header = "Title",
							messagePayload = null
						}
					},
					endTimestamp = Toolbox.DateTimeToUnixTimeMilliseconds(DateTime.MaxValue)
				});

				// Open action with preventAction set, so ProcessMessageAction removes the message
				// once the open is reported.
				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(new MessageAction { id = getNextId.Invoke(), preventAction = true, type = MessageActionType.OPEN.ToString() }),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = "[16743]Message should dissaper on accept",
							header = "[16742]Title",
						}
					}
				});

				// Open with preventAction and a three-shovel reward; HasPayload is true because
				// the payload object has child tokens.
				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(new MessageAction { id = getNextId.Invoke(), preventAction = true, type = MessageActionType.OPEN.ToString(), customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson { rewards = new List<RewardJson> { new RewardJson { amount = 3, type = ChestBonusType.Shovel.ToString() } } })) }),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = "[16745]Message should dissaper on claim",
							header = "[16744]Title",
						}
					}
				});

				// Same reward without preventAction, so the message stays in the inbox after
				// processing.
				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(new MessageAction { id = getNextId.Invoke(), preventAction = false, type = MessageActionType.OPEN.ToString(), customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson { rewards = new List<RewardJson> { new RewardJson { amount = 3, type = ChestBonusType.Shovel.ToString() } } })) }),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = "[16741]Message should not dissaper on claim",
							header = "[16740]Title",
						}
					}
				});

				// Deeplink action gives three actions, so processing reports the open first, then
				// this action, then passes the play entry of the English link to DeepLinkManager.
				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(new MessageAction {
						id = getNextId.Invoke(), preventAction = false, type = MessageActionType.OPEN_DEEPLINK.ToString(), 
						triggerURL = new TriggerURL {
							en = new Sku {
								amazon = "gift/TESTRESOURCE",
								itunes = "gift/TESTRESOURCE",
								play = "gift/TESTRESOURCE"
							} },
						customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson { rewards = new List<RewardJson> { new RewardJson { amount = 3, type = ChestBonusType.Shovel.ToString() } } })) }),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = "Message process deeplink",
							header = "Title",
						}
					}
				});

				// External URL action; only the play entry is opened, whatever the platform,
				// because GetURIForSKUAndLocale returns sku.play.
				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(new MessageAction {
						id = getNextId.Invoke(), preventAction = false, type = MessageActionType.OPEN_EXTERNAL_URL.ToString(),
						triggerURL = new TriggerURL {
							en = new Sku {
								amazon = "https://amazon.com/",
								itunes = "https://apple.com/",
								play = "https://google.com/"
							}
						},
						customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson { rewards = new List<RewardJson> { new RewardJson { amount = 3, type = ChestBonusType.Shovel.ToString() } } })) }),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = "Message process external url",
							header = "Title",
						}
					}
				});

				// PROCESS_PAYLOAD action whose payload text reaches onSuccess after both the open
				// and this action are reported.
				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(new MessageAction { id = getNextId.Invoke(), preventAction = false, type = MessageActionType.PROCESS_PAYLOAD.ToString(), customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson { rewards = new List<RewardJson> { new RewardJson { amount = 3, type = ChestBonusType.Lives.ToString() } } })) }),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = "Take some lives!",
							header = "Title",
						}
					}
				});

				// Same flow with an infinite-lives reward of amount 3600 (60 * 60).
				messages.Add(new GameBoxMessage {
					id = getNextId.Invoke(),
					IsTest = true,
					assets = null,
					messageActions = createActions.Invoke(new MessageAction { id = getNextId.Invoke(), preventAction = false, type = MessageActionType.PROCESS_PAYLOAD.ToString(), customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson { rewards = new List<RewardJson> { new RewardJson { amount = 60 * 60, type = ChestBonusType.InfiniteLives.ToString() } } })) }),
					messageContents = new List<MessageContent> {
						new MessageContent {
							languageCode = "en",
							body = "Take inf lives!",
							header = "Title",
						}
					}
				});
			});
		}

		/// <summary>
		/// Outcome of Execute: Error holds the request exception or a parse failure, Value holds
		/// the response wrapped as {"messages": [...]}; both are null when the response body is
		/// empty.
		/// </summary>
		public struct ApiResult {
			public Exception Error;
			public JObject Value;

			/// <summary>
			/// Error wins over Value when both are set.
			/// </summary>
			public override string ToString() {
				if (Error != null) return "error: " + Error;
				if (Value != null) return "value: " + Value;
				return "no value";
			}
		}

		/// <summary>
		/// Exactly two actions means impression plus open, treated as a plain open; otherwise the
		/// type comes from the first action that is neither impression nor open.
		/// </summary>
		public MessageActionType GetActionType(GameBoxMessage gameBoxMessage) {
			if (gameBoxMessage.messageActions.Count == 2) {
				return MessageActionType.OPEN;
			}
			var actionItem = gameBoxMessage.messageActions.Find(obj => obj.type != MessageActionType.IMPRESSION.ToString() && obj.type != MessageActionType.OPEN.ToString());
			return GetActionType(actionItem);
		}

		public MessageActionType GetActionType(string messageID) {
			GameBoxMessage gameBoxMessage = GetMessage(messageID);
			return GetActionType(gameBoxMessage);
		}

		/// <summary>
		/// Takes a bare or wrapped id. For an id not held, GetGameBoxID yields an empty string, so
		/// Find returns null unless some message has an empty id.
		/// </summary>
		public GameBoxMessage GetMessage(string messageId) {
			var gbID = GetGameBoxID(messageId);
			return messages.Find(obj => obj.id == gbID);
		}

		public bool HasPayload(string messageId) {
			GameBoxMessage message = GetMessage(messageId);
			return HasPayload(message);
		}

		public bool HasPayload(GameBoxMessage message) {
			MessageAction action = GetMessageAction(message);
			return HasPayload(action);
		}

		public bool HasPayload(MessageAction action) {
			MessageActionType type = GetActionType(action);
			return HasPayload(action, type);
		}

		/// <summary>
		/// Only OPEN and PROCESS_PAYLOAD actions count as carrying a payload; deeplink and external
		/// URL actions give false even when customPayload is set.
		/// </summary>
		public bool HasPayload(MessageAction action, MessageActionType messageType) {
			if (messageType == MessageActionType.OPEN) {
				return !IsPayloadNullOrEmpty(action.customPayload);
			} else if (messageType == MessageActionType.PROCESS_PAYLOAD) {
				return !IsPayloadNullOrEmpty(action.customPayload);
			} 

			return false;
		}

		/// <summary>
		/// Gives null rather than text for a missing payload or a token without children, so only
		/// objects or arrays with content are passed on as JSON text.
		/// </summary>
		public static string CustomPayloadToStringSafe(JToken customPayload) {
			return IsPayloadNullOrEmpty(customPayload) ? null : customPayload.ToString();
		}

		/// <summary>
		/// Takes the type from the action itself; the overload below lets the caller impose the
		/// type.
		/// </summary>
		public JToken GetPayload(MessageAction action) {
			if (HasPayload(action)) {
				return action.customPayload;
			}
			return null;
		}

		public JToken GetPayload(MessageAction action, MessageActionType messageType) {
			if (HasPayload(action, messageType)) {
				return action.customPayload;
			}
			return null;
		}

		/// <summary>
		/// Same selection rule as GetActionType(GameBoxMessage): the open action for two-entry
		/// lists, otherwise the first action that is neither impression nor open, or null if there
		/// is none.
		/// </summary>
		public MessageAction GetMessageAction(GameBoxMessage gameBoxMessage) {
			if (gameBoxMessage.messageActions.Count == 2) {
				return instance.GetMessageAction(gameBoxMessage, MessageActionType.OPEN);
			}
			return gameBoxMessage.messageActions.Find(obj => obj.type != MessageActionType.IMPRESSION.ToString() && obj.type != MessageActionType.OPEN.ToString());
		}

		/// <summary>
		/// Any type string TryParseEnum does not accept yields UNKOWN, which ProcessMessageAction
		/// answers with onFail.
		/// </summary>
		public MessageActionType GetActionType(MessageAction action) {
			MessageActionType type;
			if (Toolbox.TryParseEnum(action.type, true, out type)) {
				return type;
			}
			return MessageActionType.UNKOWN;
		}

		private MessageAction GetMessageAction(string gbID, MessageActionType type) {
			GameBoxMessage gameBoxMessage = GetMessage(gbID);
			return GetMessageAction(gameBoxMessage, type);
		}

		/// <summary>
		/// Uses ordinal string equality against the enum name, so a type string in different casing
		/// is not found here.
		/// </summary>
		private MessageAction GetMessageAction(GameBoxMessage gameBoxMessage, MessageActionType type) {
			return gameBoxMessage.messageActions.Find(obj => obj.type == type.ToString());
		}

		public void AcknowledgeImpression(string messageID, Action onSuccess) {
			GameBoxMessage gameBoxMessage = GetMessage(messageID);
			AcknowledgeImpression(gameBoxMessage, onSuccess);
		}

		/// <summary>
		/// An impression is reported once per message object: later calls succeed at once from the
		/// in-memory flag, which is set only after a successful report. If the message has no
		/// impression action, no report is sent and onSuccess never runs.
		/// </summary>
		public void AcknowledgeImpression(GameBoxMessage gameBoxMessage, Action onSuccess) {
			if (gameBoxMessage.impressed) {
				onSuccess.SafeInvoke();
				return;
			}
			MessageAction impression = GetMessageAction(gameBoxMessage, MessageActionType.IMPRESSION);
			if (impression != null) {
				// No failure callback is passed, so a failed report is only logged and onSuccess
				// is not called.
				ReportAction(impression.id,
					() => {
						gameBoxMessage.impressed = true;
						onSuccess.SafeInvoke();
					});
			}
		}

		/// <summary>
		/// An OPEN action is reported alone. Any other known type first reports the message's OPEN
		/// action and, only after that succeeds, reports the action itself, so a failed first call
		/// skips the second. onSuccess receives the payload text for open and payload actions and
		/// an empty string for link actions.
		/// </summary>
		public void ProcessMessageAction(GameBoxMessage message, MessageAction actionItem, Action<string> onSuccess = null, Action onFail = null) {
			string messageId = message.id;
			MessageActionType actionType = GetActionType(actionItem);
			// UNKOWN calls onFail but does not return; it matches none of the branches below, so
			// nothing more runs for it.
			if (actionType == MessageActionType.UNKOWN) {
				Lime.Logger.Write(LogLevel.Info, $"[GameBox] Could not find message action for {messageId}");
				onFail.SafeInvoke();
			}
			if (actionType == MessageActionType.OPEN) {
				ProcessOpenAction(actionItem, payload => {
					// With preventAction set, the message leaves the inbox once its action has
					// been reported.
					if (actionItem.preventAction) {
						RemoveMessage(messageId);
					}
					onSuccess.SafeInvoke(payload);
				}, onFail);
			} else {
				// The preceding open report uses the message's OPEN action, found by exact type
				// name.
				var openAction = GetMessageAction(message, MessageActionType.OPEN);
				if (actionType == MessageActionType.PROCESS_PAYLOAD) {
					ProcessOpenAction(openAction, obj => {
						ProcessCustomPayloadAction(actionItem, payload => {
							if (actionItem.preventAction) {
								RemoveMessage(messageId);
							}
							onSuccess.SafeInvoke(payload);
						}, onFail);
					}, onFail);
				} else if (actionType == MessageActionType.OPEN_DEEPLINK) {
					ProcessOpenAction(openAction, obj => {
						ProcessDeeplinkAction(actionItem, payload => {
							if (actionItem.preventAction) {
								RemoveMessage(messageId);
							}
							onSuccess.SafeInvoke(payload);
						}, onFail);
					}, onFail);
				} else if (actionType == MessageActionType.OPEN_EXTERNAL_URL) {
					ProcessOpenAction(openAction, obj => {
						ProcessExternalLinkAction(actionItem, payload => {
							if (actionItem.preventAction) {
								RemoveMessage(messageId);
							}
							onSuccess.SafeInvoke(payload);
						}, onFail);
					}, onFail);
				}
			}
		}

		/// <summary>
		/// Resolves the message and its deciding action from a bare or wrapped id, then processes
		/// them as above.
		/// </summary>
		public void ProcessMessageAction(string messageID, Action<string> onSuccess = null, Action onFail = null) {
			var gameBoxMessage = GetMessage(messageID);
			var action = GetMessageAction(gameBoxMessage);
			ProcessMessageAction(gameBoxMessage, action, onSuccess, onFail);
		}

		/// <summary>
		/// The text passed on is the action's own customPayload, or null when it has no child
		/// tokens.
		/// </summary>
		private void ProcessOpenAction(MessageAction action, Action<string> onSuccess = null, Action onFail = null) {
			ReportAction(action.id, () => {
				onSuccess.SafeInvoke(CustomPayloadToStringSafe(action.customPayload));
			}, onFail);
		}

		private void ProcessDeeplinkAction(MessageAction action, Action<string> onSuccess = null, Action onFail = null) {
			ReportAction(action.id, () => {
				// The deeplink is handled on whatever thread runs the report callback, while
				// ProcessExternalLinkAction opens the browser on the main thread.
				DeepLinkManager.Instance.HandleDeepLink(GetURIForSKUAndLocale(action.triggerURL));
				onSuccess.SafeInvoke("");
			}, onFail);
		}

		private void ProcessExternalLinkAction(MessageAction action, Action<string> onSuccess = null, Action onFail = null) {
			ReportAction(action.id, () => {
				Lime.Application.InvokeOnMainThread(() => {
					Lime.Environment.OpenBrowser(GetURIForSKUAndLocale(action.triggerURL));
				});
				onSuccess.SafeInvoke("");
			}, onFail);
		}

		private void ProcessCustomPayloadAction(MessageAction action, Action<string> onSuccess = null, Action onFail = null) {
			ReportAction(action.id, () => {
				onSuccess.SafeInvoke(CustomPayloadToStringSafe(action.customPayload));
			}, onFail);
		}

		/// <summary>
		/// Checks the prefix only, while GetGameBoxID unwraps only when both prefix and postfix are
		/// present.
		/// </summary>
		public bool IsGameBoxMessage(string id) {
			return id.StartsWith(GBPREFIX);
		}

		/// <summary>
		/// Example: "##GBRQ##abc##DUMMYRQ##" loses the prefix to give "abc##DUMMYRQ##", then is cut
		/// at the last postfix to give "abc". A bare id passes through unchanged. The id is
		/// returned only if a held message has it; otherwise a debug line is logged and an empty
		/// string returned.
		/// </summary>
		private string GetGameBoxID(string id) {
			if (id.StartsWith(GBPREFIX) && id.EndsWith(GBPOSFIX)) {
				id = id.Substring(GBPREFIX.Length);
				id = id.Substring(0, id.LastIndexOf(GBPOSFIX));
			}
			if (instance.messages.Exists(m => m.id == id)) {
				return id;
			}
			Lime.Logger.Debug("[GameBox] Message {0} cannot be found", id);
			return "";
		}

		/// <summary>
		/// Builds a new list, so the caller can keep it while the inbox changes.
		/// </summary>
		public List<string> GetMessagesIDs() {
			var listOfIDs = new List<string>();
			foreach (var message in messages) {
				listOfIDs.Add(message.id);
			}
			return listOfIDs;
		}

		/// <summary>
		/// If an element fails to convert, the exception leaves the loop and reaches the caller's
		/// catch, while elements before it are already queued for adding.
		/// </summary>
		private void ParseMessages(JArray inbox) {
			foreach (var messageItem in inbox) {
				var message = messageItem.ToObject<GameBoxMessage>();
				Lime.Logger.Write(LogLevel.Info, $"[GameBox] Received Message - {message.id}");
				// Messages already held are skipped by id, so repeated downloads keep the first
				// copy and add no duplicates. The list is changed on the main thread only.
				Lime.Application.InvokeOnMainThread(() => {
					if (!messages.Exists(obj => obj.id == message.id)) {
						messages.Add(message);
					}
				});
			}
		}

		/// <summary>
		/// Removes every message with this id; callers pass the bare message id.
		/// </summary>
		private void RemoveMessage(string messageID) {
			messages.RemoveAll(rq => messageID == rq.id);
		}

		/// <summary>
		/// Display snapshot of a message: the first content entry's header and body, plus whether
		/// its deciding action carries a payload. Needs the id to resolve to a held message with at
		/// least one content entry.
		/// </summary>
		public class SimpleGameBoxData {
			public readonly string Title;
			public readonly string Body;
			public readonly bool HasPayload;

			public SimpleGameBoxData(string messageID) {
				var gbID = instance.GetGameBoxID(messageID);
				var message = instance.messages.Find(obj => obj.id == gbID);
				Title = message.messageContents[0].header;
				Body = message.messageContents[0].body;

				// The type is looked up from the original id, which GetActionType unwraps again;
				// the payload test mirrors HasPayload but fetches the action by its type.
				var actiontype = instance.GetActionType(messageID);
				if (actiontype == MessageActionType.OPEN) {
					var openAction = instance.GetMessageAction(gbID, MessageActionType.OPEN);
					HasPayload = !IsPayloadNullOrEmpty(openAction.customPayload);
				} else if (actiontype == MessageActionType.PROCESS_PAYLOAD) {
					var openAction = instance.GetMessageAction(gbID, MessageActionType.PROCESS_PAYLOAD);
					HasPayload = !IsPayloadNullOrEmpty(openAction.customPayload);
				} else {
					HasPayload = false;
				}
			}
		}

		/// <summary>
		/// Sends one request to the GameBox API and hands the outcome to finished. The query from
		/// GetGameBoxQuery is appended even when empty, giving a URI ending in "?". Only the
		/// request exception and JSON parse failures become Error; the status code is logged but
		/// not checked, so a body that parses as an array counts as success whatever the status.
		/// </summary>
		private void Execute(string path, string method, string payload, Action<ApiResult> finished) {

			var uri = new Uri($"{UriBase}/{path}?{GetGameBoxQuery()}");

			var reqLine = $"[GameBox] Request: {method} {UriBase}/{path}";
			Lime.Logger.Debug(reqLine);

			if (payload != null) Lime.Logger.Debug("Payload: \n" + payload);

			var headers = new Dictionary<string, string>() {
				{"Accept", "application/json"},
				{"Authorization", "Basic <GAMEBOX_BASIC_CREDENTIALS>"},
				{"Content-Type", "application/json"},
							};

			var request = HTTP.HTTP.Send(new RequestSettings() {
				Data = (payload == null ? null : Encoding.UTF8.GetBytes(payload)),
				Headers = headers,
				Method = method,
				URI = uri
			});

			// The worker thread blocks in 50 ms steps until the request completes, so finished
			// runs on that worker thread, not on the main thread.
			ThreadPool.QueueUserWorkItem((state) => {
				// the request callback is unreliable here, so poll until the request is done
				while (!request.IsDone) { Thread.Sleep(50); }

				if (request.Exception != null) {
					Lime.Logger.Debug("[GameBox] Request failed with exception: {0}", request.Exception.Message);
				} else {
					Lime.Logger.Debug("[GameBox] Finished request {0} (status {1}): {2}", reqLine, request.Response.StatusCode, request.Response.Data.Length == 0 ? "none" : request.Response.DataString());
				}

				if (finished != null) {
					if (request.Exception != null) {
						finished.SafeInvoke(new ApiResult {
							Error = request.Exception
						});
					} else {
						JObject responseObject = null;
						Exception exception = null;
						// The body must be a JSON array and is wrapped under "messages" for
						// callers. On a parse failure Error is set and Value is the empty object
						// created just before parsing.
						if (request.Response.Data.Length > 0) {
							try {
								responseObject = new JObject();
								var arr = JArray.Parse(request.Response.DataString());
								responseObject.Add("messages", arr);
							} catch (Exception ex) {
								exception = ex;
							}
						}
						finished(new ApiResult { Value = responseObject, Error = exception });
					}
				}
			});
		}

		/// <summary>
		/// direct=false fetches gamebox/v1/messages, direct=true gamebox/v1/direct_messages. Any
		/// failure, including a result without Value, ends in the catch and is only logged, leaving
		/// the inbox unchanged.
		/// </summary>
		public void DownloadMessages(bool direct = false) {
			string path = $"gamebox/v1/{(direct ? "direct_messages" : "messages")}";
			Execute(path, "GET", null, (result) => {
				try {
					if (result.Error != null) throw result.Error;
					ParseMessages(result.Value["messages"] as JArray);
				} catch (Exception e) {
					Lime.Logger.Error("[GameBox] Failed to download messages: {0}", e.Message);
				}
			});
		}

		/// <summary>
		/// With cheats on, action ids starting with TestMessage get a local OK/X dialog whose
		/// buttons lead to onSuccess or onFail, and no request is sent. Otherwise the action id is
		/// POSTed with no body.
		/// </summary>
		private void ReportAction(string actionID, Action onSuccess = null, Action onFail = null) {
			if (Toolbox.CheatsEnabled() && actionID.StartsWith("TestMessage")) {
				new Confirmation("Press OK to simulate success, X to simulate fail\n(this message shown only for messages added with cheats)", onSuccess, true, onFail: onFail);
				return;
			}

			Lime.Logger.Write(LogLevel.Info, $"[GameBox] {actionID} processing!");
			var path = $"gamebox/v1/messageactions/{actionID}";
			Execute(path, "POST", null, (result) => {
				try {
					// onFail runs first; the rethrow only routes the error to the log line below,
					// so onSuccess is skipped.
					if (result.Error != null) {
						onFail.SafeInvoke();
						throw result.Error;
					}
					Lime.Logger.Write(LogLevel.Info, $"[GameBox] {actionID} processed!");
					onSuccess.SafeInvoke();
				} catch (Exception e) {
					Lime.Logger.Error("[GameBox] Failed to process action {1}: {0}", e.Message, actionID);
				}
			});
		}

		/// <summary>
		/// Builds gametoken=T&amp;user=R:raveid&amp;timezone=Z from the game token, the rave id and
		/// the Java default time zone id; for example token "t", id "42" and zone "UTC" give
		/// "gametoken=t&amp;user=42:raveid&amp;timezone=UTC". Each loop body returns on the first
		/// empty value, so the loops run at most once and any missing part yields an empty query
		/// rather than a partial one.
		/// </summary>
		private string GetGameBoxQuery() {
			var user_id = "";
			var gameToken = "";
			var timezone = "";

			while (string.IsNullOrEmpty(user_id)) {
				user_id = BfgRave.SharedInstance().CurrentRaveId();
				if (string.IsNullOrEmpty(user_id)) {
					return "";
				}
			}

			while (string.IsNullOrEmpty(gameToken)) {
				var obj = BfgSettings.Get("game_service_token");
				if (obj == null) {
					return "";
				}
				gameToken = obj.ToString();
				if (string.IsNullOrEmpty(gameToken)) {
					return "";
				}
			}

			timezone = Java.Util.TimeZone.Default.ID.ToString();
			if (string.IsNullOrEmpty(timezone)) {
				return "";
			}

			return $"gametoken={gameToken}&user={user_id}:raveid&timezone={timezone}";
		}

		/// <summary>
		/// Posts {from, to, title, body, payload} as compact JSON to simple_dm.php on the
		/// RemoteStorage server, with the player's own rave id as sender. Success means only that
		/// the request finished without an exception; the status code is logged but not checked.
		/// Both callbacks run on the polling worker thread.
		/// </summary>
		public void SendGameBoxDM(string to, string title, string body, JObject payload, Action onSuccess = null, Action onFail = null) {
			Uri uri = new Uri(RemoteStorage.GetServerUrl() + "/simple_dm.php");

			var reqLine = $"[GameBox] request: {"POST"} {uri}";

			var exampleObject = new JObject() { { "from", Toolbox.GetRaveID() }, { "to", to }, { "title", title }, { "body", body }, { "payload", payload } };

			Dictionary<string, string> headers = new Dictionary<string, string>() {
				{"Content-Type", "application/json"},
			};

			var request = HTTP.HTTP.Send(new RequestSettings() {
				Data = (exampleObject == null ? null : Encoding.UTF8.GetBytes(exampleObject.ToString(Formatting.None))),
				Headers = headers,
				Method = "POST",
				URI = uri
			});

			ThreadPool.QueueUserWorkItem((threadState) => {

				while (!request.IsDone) { Thread.Sleep(50); }

				if (request.Exception != null) {
					Lime.Logger.Debug("[GameBox] request failed with exception: {0}", request.Exception.Message);
					if (onFail != null) {
						onFail.SafeInvoke();
					}
				} else {
					Lime.Logger.Debug("Finished [GameBox] request {0} (status {1}): {2}", reqLine, request.Response.StatusCode, request.Response.Data.Length == 0 ? "none" : request.Response.DataString());
					if (onSuccess != null) {
						onSuccess.SafeInvoke();
					}
				}
			});
		}

		/// <summary>
		/// Picks the link for the current language, falling back to English when the language is
		/// unset, unmatched, or has no entry. Example: "DE" is lowercased to "de" and selects
		/// url.de, and if url.de is null then url.en is used. The play field is returned whatever
		/// the platform.
		/// </summary>
		private string GetURIForSKUAndLocale(TriggerURL url) {
			Sku sku = null;
			string language = The.ApplicationData.CurrentLanguage ?? "en";

			switch (language.ToLower()) {
			case "br":
				sku = url.pt;
				break;
			case "cn":
				sku = url.zh;
				break;
			case "de":
				sku = url.de;
				break;
			case "es":
				sku = url.es;
				break;
			case "fr":
				sku = url.fr;
				break;
			case "it":
				sku = url.it;
				break;
			case "jp":
				sku = url.ja;
				break;
			case "kr":
				sku = url.ko;
				break;
			case "nl":
				sku = url.nl;
				break;
			case "ru":
				sku = url.ru;
				break;
			default:
				sku = url.en;
				break;
			}
			if (sku == null) {
				sku = url.en;
			}
			return sku.play;
		}

		/// <summary>
		/// Represents a message as a dummy AskForLife social request whose text is the first
		/// content's header, not its body. The Id wraps the message id, so "abc" becomes
		/// "##GBRQ##abc##DUMMYRQ##", which GetGameBoxID later reverses.
		/// </summary>
		public SocialRequest CreateSocialRequest(string messageID) {
			var gbId = GetGameBoxID(messageID);
			var rq = new SocialRequest();
			var message = messages.Find(obj => obj.id == gbId);
			var user = new SocialUser(true) { Id = "JustBogus", Name = "GameBox" };
			string body = message.messageContents[0].header;

			rq.Dummy = true;
			rq.CreationDateTime = TimeServer.GetTime(false);
			rq.FriendId = user.RaveId;
			rq.Type = SocialRequestType.AskForLife.GetId();
			rq.Message = body;
			rq.Id = $"{GBPREFIX}{message.id}{GBPOSFIX}";

			return rq;
		}

		/// <summary>
		/// True for null and for any token without children, so a JValue such as a string or number
		/// counts as empty, as does an empty object or array.
		/// </summary>
		private static bool IsPayloadNullOrEmpty(JToken payload) {
			return payload == null || payload.HasValues == false;
		}
	}
}
