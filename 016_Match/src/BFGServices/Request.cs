/*
 * Builds one Request view over two sources of inbox items: social requests held in the social
 * database and game-box messages from GameBoxManager. FromSocialRequest and FromGameBoxMessage map
 * each source to a Request, choosing its RequestType and reward list. Game-box messages pass
 * through ParsePayloadAndType, which can turn a payload of type "fbrequest" into a social-style
 * gift or ask. GetRequests and GetCount combine both sources, and RemoveRequest deletes an item
 * and saves. The static constructor hooks social sync so that, while connected, helper gifts of a
 * life and 50 coins are seeded until the matching progress flags are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JTokenForLoad = Newtonsoft.Json.Linq.JToken;
using Match.Social;

namespace Match.BFGServices
{
	/// <summary>
	/// Holds either a single key that is localized through the string extension, or a table of
	/// ready texts keyed by language code.
	/// </summary>
	public class LocalizationMessage
	{
		private bool useDefaultLocalization;
		private string defaultMessage;
		private Dictionary<string, string> localizationDictionary;

		public static LocalizationMessage FromString(string message) =>
			new LocalizationMessage { useDefaultLocalization = true, defaultMessage = message, localizationDictionary = null };

		public static LocalizationMessage FromDictionary(Dictionary<string, string> dictionary) =>
			new LocalizationMessage { useDefaultLocalization = false, defaultMessage = null, localizationDictionary = dictionary };

		public string Localize()
		{
			if (useDefaultLocalization)
			{
				return defaultMessage.Localize();
			}

			// With a table, the lookup order is the current language, then "EN", then null when
			// neither key is present.
			if (AssetsBundle.CurrentLanguage != null && localizationDictionary.TryGetValue(AssetsBundle.CurrentLanguage, out string result))
			{
				return result;
			}

			if (localizationDictionary.TryGetValue("EN", out result))
			{
				return result;
			}

			return null;
		}
	}

	public static class RequestTypeExtensions
	{
		/// <summary>
		/// These four types are the ones ParsePayloadAndType assigns to game-box messages; only
		/// they get rewards parsed from the payload. FacebookGift and FacebookRequest are not
		/// included.
		/// </summary>
		public static bool IsServiceMessage(this RequestType requestType) =>
			requestType == RequestType.Message ||  // message without reward
			requestType == RequestType.Gift ||     // message with reward
			requestType == RequestType.Deeplink ||
			requestType == RequestType.ExternalUrl;
	}

	public class Request
	{
		/// <summary>
		/// Shape of the "details" object in an "fbrequest" payload; Newtonsoft fills it by matching
		/// field names.
		/// </summary>
		private class FBRequestData
		{
			public SocialRequestType Type;
			public string FriendId;
			public string FriendName;
		}

		/// <summary>
		/// The source object; AsSocialRequest or AsGameBoxMessage returns null when the request
		/// came from the other source.
		/// </summary>
		private object baseObject;
		public SocialRequest AsSocialRequest => baseObject as SocialRequest;
		public GameBoxMessage AsGameBoxMessage => baseObject as GameBoxMessage;

		public string Id;
		public RequestType Type;
		public LocalizationMessage Title;
		public LocalizationMessage Message;
		public bool ShouldRemoveAfterClaim;
		public List<ChestBonusConfig> Reward;
		public SocialUser Sender;
		public DateTime? ExpirationDateTime;
		public bool IsRequestFromHelper;

		/// <summary>
		/// Returns one reward with MinAmount equal to MaxAmount, so the amount is fixed.
		/// Single-item gifts and every AskFor type give 1; the coin, tech, art, science and voucher
		/// tiers take their amount from GetAdjustedResourceValue. Any type not listed throws, so a
		/// new SocialRequestType must be added here and in GetTypeFrom together.
		/// </summary>
		static private ChestBonusConfig GetRewardFrom(SocialRequestType socialRequestType)
		{
			switch (socialRequestType)
			{
				case SocialRequestType.SendLife:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Lives };
				case SocialRequestType.SendExtraMoves:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.ExtraMoves };
				case SocialRequestType.Send1Coin:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.ExtraMoves };
				case SocialRequestType.Send5Coins:
				case SocialRequestType.Send10Coins:
				case SocialRequestType.Send30Coins:
				case SocialRequestType.Send50Coins:
					return new ChestBonusConfig { MaxAmount = socialRequestType.GetAdjustedResourceValue(), MinAmount = socialRequestType.GetAdjustedResourceValue(), Type = ChestBonusType.Coins };
				case SocialRequestType.Send500Tech:
				case SocialRequestType.Send2000Tech:
				case SocialRequestType.Send5000Tech:
				case SocialRequestType.Send10000Tech:
					return new ChestBonusConfig { MaxAmount = socialRequestType.GetAdjustedResourceValue(), MinAmount = socialRequestType.GetAdjustedResourceValue(), Type = ChestBonusType.Tech };
				case SocialRequestType.Send500Art:
				case SocialRequestType.Send2000Art:
				case SocialRequestType.Send5000Art:
				case SocialRequestType.Send10000Art:
					return new ChestBonusConfig { MaxAmount = socialRequestType.GetAdjustedResourceValue(), MinAmount = socialRequestType.GetAdjustedResourceValue(), Type = ChestBonusType.Art };
				case SocialRequestType.Send500Science:
				case SocialRequestType.Send2000Science:
				case SocialRequestType.Send5000Science:
				case SocialRequestType.Send10000Science:
					return new ChestBonusConfig { MaxAmount = socialRequestType.GetAdjustedResourceValue(), MinAmount = socialRequestType.GetAdjustedResourceValue(), Type = ChestBonusType.Science };
				case SocialRequestType.SendLightning:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Lightning };
				case SocialRequestType.SendEnergy:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Energy };
				case SocialRequestType.SendKites:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Kites };
				case SocialRequestType.SendPlasmaBall:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.PlasmaBall };
				case SocialRequestType.SendShovel:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Shovel };
				case SocialRequestType.SendExtraTime:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.ExtraTime };
				case SocialRequestType.SendEarthquake:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Earthquake };
				case SocialRequestType.SendWind:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Wind };
				case SocialRequestType.SendWaterfall:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Waterfall };
				case SocialRequestType.SendCloud:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Cloud };
				case SocialRequestType.SendOasis:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Oasis };
				case SocialRequestType.SendVouchersPack1:
				case SocialRequestType.SendVouchersPack2:
				case SocialRequestType.SendVouchersPack3:
					return new ChestBonusConfig { MaxAmount = socialRequestType.GetAdjustedResourceValue(), MinAmount = socialRequestType.GetAdjustedResourceValue(), Type = ChestBonusType.Vouchers };
				case SocialRequestType.AskForLife:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Lives };
				case SocialRequestType.AskForCoins:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Coins };
				case SocialRequestType.AskForTech:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Tech };
				case SocialRequestType.AskForArt:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Art };
				case SocialRequestType.AskForScience:
					return new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Science };
				default:
					throw new Exception($@"Unknown SocialRequestType: {socialRequestType}");
			}
		}

		/// <summary>
		/// Send types become FacebookGift and AskFor types become FacebookRequest; RemoveRequest
		/// passes the FacebookRequest case on to the database. Unlisted types throw.
		/// </summary>
		static private RequestType GetTypeFrom(SocialRequestType socialRequestType)
		{
			switch (socialRequestType)
			{
				case SocialRequestType.SendLife:
				case SocialRequestType.Send1Coin:
				case SocialRequestType.Send5Coins:
				case SocialRequestType.Send10Coins:
				case SocialRequestType.Send30Coins:
				case SocialRequestType.Send50Coins:
				case SocialRequestType.Send500Tech:
				case SocialRequestType.Send2000Tech:
				case SocialRequestType.Send5000Tech:
				case SocialRequestType.Send10000Tech:
				case SocialRequestType.Send500Art:
				case SocialRequestType.Send2000Art:
				case SocialRequestType.Send5000Art:
				case SocialRequestType.Send10000Art:
				case SocialRequestType.Send500Science:
				case SocialRequestType.Send2000Science:
				case SocialRequestType.Send5000Science:
				case SocialRequestType.Send10000Science:
				case SocialRequestType.SendExtraMoves:
				case SocialRequestType.SendLightning:
				case SocialRequestType.SendEnergy:
				case SocialRequestType.SendKites:
				case SocialRequestType.SendPlasmaBall:
				case SocialRequestType.SendShovel:
				case SocialRequestType.SendExtraTime:
				case SocialRequestType.SendEarthquake:
				case SocialRequestType.SendWind:
				case SocialRequestType.SendWaterfall:
				case SocialRequestType.SendCloud:
				case SocialRequestType.SendOasis:
				case SocialRequestType.SendVouchersPack1:
				case SocialRequestType.SendVouchersPack2:
				case SocialRequestType.SendVouchersPack3:
					return RequestType.FacebookGift;
				case SocialRequestType.AskForLife:
				case SocialRequestType.AskForCoins:
				case SocialRequestType.AskForTech:
				case SocialRequestType.AskForArt:
				case SocialRequestType.AskForScience:
					return RequestType.FacebookRequest;
				default:
					throw new Exception($@"Unknown SocialRequestType: {socialRequestType}");
			}
		}

		/// <summary>
		/// Returns null when the stored type string is not recognized; GetRequests drops those
		/// nulls.
		/// </summary>
		public static Request FromSocialRequest(SocialRequest socialRequest)
		{
			SocialRequestType? requestType = socialRequest.RequestType;
			if (requestType == null)
			{
				Logger.Write(LogLevel.Error, $"(FBMessages) Unknown request type: {socialRequest.Type}");
				return null;
			}

			// The sender is matched on either Id or RaveId; if no user matches, a placeholder user
			// is built so Sender is never null.
			SocialUser sender = The.SocialDatabase.Users.Find(f => f.Id == socialRequest.FriendId || f.RaveId == socialRequest.FriendId) ?? new SocialUser(true)
			{
				Id = socialRequest.FriendId,
				Name = "[27]Assistant",
			};

			string messageText = socialRequest.Message;
			if (socialRequest.RequestType != null)
			{
				// The type's own message replaces the stored text unless it is null or empty.
				string defaultRequestMessage = socialRequest.RequestType.Value.GetMessage();
				if (!string.IsNullOrEmpty(defaultRequestMessage))
				{
					messageText = defaultRequestMessage;
				}
			}

			// The text goes into Title, and Message is built from an empty key. Social requests
			// are always removed after claiming and always carry exactly one reward.
			return new Request
			{
				Id = socialRequest.Id,
				ExpirationDateTime = socialRequest.ExpirationDateTime,
				Title = LocalizationMessage.FromString(messageText),
				Message = LocalizationMessage.FromString(""),
				baseObject = socialRequest,
				Type = GetTypeFrom(requestType.Value),
				Sender = sender,
				ShouldRemoveAfterClaim = true,
				Reward = new List<ChestBonusConfig> { GetRewardFrom(requestType.Value) },
				IsRequestFromHelper = socialRequest.FriendId == "@Helper",
			};
		}

		/// <summary>
		/// Rewards parsed from payloads, keyed by the payload token object and shared by every
		/// Request; entries are added and never removed here.
		/// </summary>
		static Dictionary<JTokenForLoad, List<ChestBonusConfig>> rewardCache = new Dictionary<JTokenForLoad, List<ChestBonusConfig>>();

		/// <summary>
		/// Collects the per-language texts of every content entry, builds the request with a
		/// placeholder sender, then lets ParsePayloadAndType set its type and rewards.
		/// </summary>
		public static Request FromGameBoxMessage(GameBoxMessage gameBoxMessage)
		{
			var localizedMessages = new Dictionary<string, string>();
			var localizedTitles = new Dictionary<string, string>();

			foreach (MessageContent messageContent in gameBoxMessage.messageContents)
			{
				// A language code that can't be translated is stored under "EN"; a later entry
				// with the same key overwrites an earlier one.
				string langKey = Application.TranslateISOLanguageName(messageContent.languageCode) ?? "EN";

				localizedMessages[langKey] = messageContent.body;
				localizedTitles[langKey] = messageContent.header;
			}

			MessageAction action = GameBoxManager.Instance.GetMessageAction(gameBoxMessage);

			// Type and Reward stay at their defaults here and are filled by ParsePayloadAndType.
			Request request = new Request
			{
				Id = gameBoxMessage.id,
				Message = LocalizationMessage.FromDictionary(localizedMessages),
				Title = LocalizationMessage.FromDictionary(localizedTitles),
				baseObject = gameBoxMessage,
				Sender = new SocialUser(true)
				{
					Id = null,
					Name = "[27]Assistant",
				},
				IsRequestFromHelper = false,
				ShouldRemoveAfterClaim = action.preventAction,
				ExpirationDateTime = gameBoxMessage.endTimestamp <= 0 ? (DateTime?)null : Toolbox.DateTimeFromUnixTimeMilliseconds(gameBoxMessage.endTimestamp)
			};

			ParsePayloadAndType(action, request);

			return request;
		}

		/// <summary>
		/// Picks the type from the action type and payload. OPEN and PROCESS_PAYLOAD become a
		/// social gift or ask for an "fbrequest" payload, Gift for any other payload, and Message
		/// when there is none. Deeplink and ExternalUrl map directly; any other action type leaves
		/// Type unchanged. Service-message types then take their rewards from the payload.
		/// </summary>
		static void ParsePayloadAndType(MessageAction messageAction, Request request)
		{
			MessageActionType messageActionType = GameBoxManager.Instance.GetActionType(messageAction);
			JToken payload = GameBoxManager.Instance.GetPayload(messageAction, messageActionType);
			// A payload that exists but has no child values, such as an empty object, counts as no
			// payload.
			bool hasPayload = payload != null && payload.HasValues;

			if (messageActionType == MessageActionType.OPEN ||
				messageActionType == MessageActionType.PROCESS_PAYLOAD)
			{
				if (hasPayload)
				{
					string payloadType = payload.Value<string>("type");
					if (payloadType == "fbrequest")
					{
						FBRequestData requestData = payload["details"]?.ToObject<FBRequestData>();

						// The "fbrequest" path reuses the social mappings, so the request gets the
						// same type, reward and remove-after-claim rule as a stored social
						// request.
						request.Type = GetTypeFrom(requestData.Type);
						request.ShouldRemoveAfterClaim = true;
						// A sender that isn't in the database is built from the payload, with the
						// friend id used as both Id and RaveId.
						request.Sender = SocialDatabase.Instance.Users.Find(u => u.Id == requestData.FriendId || u.RaveId == requestData.FriendId) ??
						new SocialUser
						{
							Id = requestData.FriendId,
							Name = requestData.FriendName,
							RaveId = requestData.FriendId
						};
						request.Reward = new List<ChestBonusConfig> { GetRewardFrom(requestData.Type) };
					}
					else
					{
						request.Type = RequestType.Gift;
					}
				}
				else
				{
					request.Type = RequestType.Message;
				}
			}
			else if (messageActionType == MessageActionType.OPEN_DEEPLINK)
			{
				request.Type = RequestType.Deeplink;
			}
			else if (messageActionType == MessageActionType.OPEN_EXTERNAL_URL)
			{
				request.Type = RequestType.ExternalUrl;
			}

			// Optimization for parsing big payloads
			if (request.Type.IsServiceMessage() && hasPayload)
			{
				if (!rewardCache.TryGetValue(payload, out List<ChestBonusConfig> rewards))
				{
					RewardsJson rewardsToConvert = payload.ToObject<RewardsJson>();

					// Without a rewards array, rewards stays null, and that null is cached and
					// assigned, leaving Reward null for such messages.
					if (rewardsToConvert.rewards != null)
					{
						rewards = new List<ChestBonusConfig>();

						foreach (RewardJson reward in rewardsToConvert.rewards)
						{
							// Entries whose type text doesn't parse as a ChestBonusType are
							// skipped; each kept entry gets a fixed amount with MinAmount equal to
							// MaxAmount.
							if (Toolbox.TryParseEnum(reward.type, true, out ChestBonusType convertedReward) == true)
							{
								rewards.Add(new ChestBonusConfig { MaxAmount = reward.amount, MinAmount = reward.amount, Type = convertedReward });
							}
						}
					}

					// TryAdd leaves an existing entry in place and does not throw on a duplicate
					// key.
					rewardCache.TryAdd(payload, rewards);
				}

				request.Reward = rewards;
			}
		}

		/// <summary>
		/// Deletes the request from the social database and saves it. For ids with the "##BFGRQ##"
		/// prefix it also marks the item read in BFGManager, then saves the application data.
		/// </summary>
		static public void RemoveRequest(Request request)
		{
			The.SocialDatabase.RemoveRequest(request.Id, request.Type == RequestType.FacebookRequest);
			The.SocialDatabase.Save();

			if (request.Id.StartsWith("##BFGRQ##"))
			{
				The.BFGManager.MarkAsRead(request.Id);
			}

			The.ApplicationData.Save();
		}

		/// <summary>
		/// Social requests come first, then game-box messages; social entries with an unrecognized
		/// type are left out.
		/// </summary>
		static public List<Request> GetRequests()
		{
			List<Request> requests = new List<Request>();
			requests.AddRange(The.SocialDatabase.Requests.Select(Request.FromSocialRequest).Where(r => r != null));
			requests.AddRange(GameBoxManager.Instance.GetMessages().Select(Request.FromGameBoxMessage));
			return requests;
		}

		static public void AcknowledgeImpression(Request request)
		{
			var gameBoxMessage = request.AsGameBoxMessage;
			if (gameBoxMessage != null)
			{
				GameBoxManager.Instance.AcknowledgeImpression(gameBoxMessage, null);
			}
		}

		/// <summary>
		/// Counts the same entries GetRequests keeps, meaning social requests with a recognized
		/// type plus every game-box message, without building Request objects.
		/// </summary>
		static public int GetCount()
		{
			int count = 0;

			foreach (SocialRequest request in The.SocialDatabase.Requests)
			{
				if (request.RequestType != null)
				{
					count++;
				}
			}

			count += GameBoxManager.Instance.GetMessages().Count();

			return count;
		}

		/// <summary>
		/// Runs once, on first use of Request. The handler is attached before TrySync so that a
		/// sync finishing during that call still reaches FacebookSynced.
		/// </summary>
		static Request()
		{
			The.SocialManager.Synced += FacebookSynced;
			The.SocialManager.TrySync();
		}

		/// <summary>
		/// Runs on every sync; while connected, it seeds each helper gift whose progress flag is
		/// still false.
		/// </summary>
		static private void FacebookSynced()
		{
			if (The.SocialManager.IsConnected)
			{
				if (The.Progress.IsFacebookRewardLifeAchieved == false)
				{
					AddLifeRequestFromHelper();
				}

				if (The.Progress.IsFacebookRewardMoneyAchieved == false)
				{
					AddMoneyRequestFromHelper();
				}
			}
		}

		static private void AddLifeRequestFromHelper()
		{
			// The fixed id keeps this idempotent, so repeated syncs add the request once. The
			// "@Helper" friend id sets IsRequestFromHelper in FromSocialRequest.
			string helperRequestId = "Helper_000";
			SocialRequest request = The.SocialDatabase.Requests.Find(existing => existing.Id == helperRequestId);
			if (request == null)
			{
				The.SocialDatabase.AddRequest(new SocialRequest
				{
					Id = helperRequestId,
					FriendId = "@Helper",
					Type = Match.Social.SocialRequestType.SendLife.GetId(),
					Message = Match.Social.SocialRequestType.SendLife.GetMessage()
				});
			}

			AddHelperToSocialUsers();
		}

		static private void AddMoneyRequestFromHelper()
		{
			// Same pattern as the life gift, under a separate fixed id, so both helper gifts can
			// exist at once.
			string helperRequestId = "Helper_001";
			SocialRequest request = The.SocialDatabase.Requests.Find(existing => existing.Id == helperRequestId);
			if (request == null)
			{
				The.SocialDatabase.AddRequest(new SocialRequest
				{
					Id = helperRequestId,
					FriendId = "@Helper",
					Type = Match.Social.SocialRequestType.Send50Coins.GetId(),
					Message = Match.Social.SocialRequestType.Send50Coins.GetMessage()
				});
			}

			AddHelperToSocialUsers();
		}

		/// <summary>
		/// Ensures the helper user exists, so FromSocialRequest finds it as the sender instead of
		/// building a placeholder; a helper is created on each call and discarded if one with its
		/// id is already present.
		/// </summary>
		static private void AddHelperToSocialUsers()
		{
			SocialUser helper = SocialUser.CreateHelper();
			SocialUser user = The.SocialDatabase.Users.Find(u => u.Id == helper.Id);
			if (user == null)
			{
				The.SocialDatabase.Users.Add(helper);
			}
		}
	}
}
