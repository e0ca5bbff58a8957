/*
 * Gathers every inbox item into one list of Request objects: brainCloud user requests, GameBox
 * messages in the current language, Leanplum messages when that inbox is enabled, and
 * customer-support messages. Each From* factory copies its source's fields, keeps the source in
 * baseObject and reads rewards from its JSON payload. Expired items are filtered on read or purged
 * by ClearExpiredRequests, while RemoveRequest deletes at the source and raises RequestsChanged so
 * listeners recount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BradeRen;
using Match.LORVOZAServices;
using Match.Social;
using Newtonsoft.Json.Linq;
using static Match.WELRARIOBrainCloudWrapper;
using LeanplumInbox = Match.Leanplum.Inbox.Inbox;
using LeanplumMessage = Match.Leanplum.Inbox.Message;

namespace Match.BFGServices
{
	/// <summary>
	/// One inbox item: a friend's gift or ask (brainCloud user request), a publisher (GameBox) or Leanplum message, or
	/// a customer-support message; the As* views name its source, and the reward fields what claiming it grants.
	/// </summary>
	public class Request
	{
		/// <summary>
		/// Holds the source object; each As* view returns it cast to its own type, or null for
		/// items from other sources.
		/// </summary>
		protected object baseObject;
		public GameBoxMessage AsGameBoxMessage => baseObject as GameBoxMessage;
		public LeanplumMessage AsLeanplumMessage => baseObject as LeanplumMessage;
		public UserRequestData AsBrainCloudUserRequest => baseObject as UserRequestData;
		public BrainCloudCustomerSupportMessageEntity AsCustomerSupportMessage => baseObject as BrainCloudCustomerSupportMessageEntity;

		public string Id;
		public RequestType Type;
		public string Title;
		public string Message;
		public string CTAText;
		public bool ShouldRemoveAfterClaim;
		public List<ChestBonusConfig> Reward;
		public SocialUser Sender;
		public DateTime? ExpirationDateTime;
		public bool IsRequestFromHelper;
		public UnlockCityReward UnlockCityReward;
		public ProgressReward ProgressReward;
		public ProgressCityReward ProgressCityReward;
		public Dictionary<City, Resources> ResourcesReward;
		public string AvatarElementId;

		public static event Action RequestsChanged;

		public static void FireRequestsChangedEvent() => RequestsChanged?.Invoke();

		/// <summary>After a social sync the inbox counters refresh.</summary>
		public static void Initialize() => The.SocialManager.Synced += FireRequestsChangedEvent;

		/// <summary>Acknowledges a request that needs no server call.</summary>
		public virtual IEnumerator<object> RequestAccepted(TaskResult<bool> taskResult)
		{
			taskResult.Value = true;
			yield break;
		}

		/// <summary>
		/// A null ExpirationDateTime makes the lifted comparison false, so items without an expiry
		/// never expire.
		/// </summary>
		bool IsExpired => ExpirationDateTime < TimeServer.GetTime();

		public static List<Request> GetRequests(bool includeExpired)
		{
			// FromUserRequest returns null for unknown request types, hence the filter; the other
			// factories always build an item.
			var requests = Messaging.Requests.Select(FromUserRequest).Where(r => r != null)
				.Concat(GameBoxManager.Instance.GetGameboxMessages(The.Application.CurrentLanguage?.ToLowerInvariant()).Select(FromGameBoxMessage))
				.Concat(LeanplumInbox.IsEnabled ? LeanplumInbox.Instance.AllMessages.Select(FromLeanplumMessage) : Enumerable.Empty<Request>())
				.Concat(The.BrainCloud.CustomerSupport.Messages);
			return requests.Where(r => includeExpired || !r.IsExpired).ToList();
		}

		public static void ClearExpiredRequests(List<Request> requests)
		{
			// ToList copies the expired items first, so the loop can remove them from the same
			// list without changing what it enumerates.
			foreach (var request in requests.Where(r => r.IsExpired).ToList()) {
				requests.Remove(request);
				RemoveRequest(request);
			}
		}

		public static int GetCount() => GetRequests(false).Count;

		public static void RemoveRequest(Request request)
		{
			// Only user requests and Leanplum messages are deleted at their source; for GameBox
			// and customer-support items this just raises RequestsChanged.
			if (request.AsBrainCloudUserRequest != null) {
				Messaging.RemoveRequest(request.Id);
			}
			request.AsLeanplumMessage?.Remove();
			FireRequestsChangedEvent();
		}

		public static void AcknowledgeImpression(Request request)
		{
			if (request.AsGameBoxMessage != null) {
				GameBoxManager.Instance.AcknowledgeImpressionAsync(request.Id);
			}
		}

		public static Request FromBrainCloudCustomerSupportMessageEntity(BrainCloudCustomerSupportMessageEntity entity)
		{
			// Defaults to CustomerSupportGift with removal after claim. A payload "type" naming a
			// RequestType in any case overrides that default, and each reward key that is left out
			// leaves its field null.
			var request = new BrainCloudCustomerSupportMessage(entity) { Type = RequestType.CustomerSupportGift, ShouldRemoveAfterClaim = true };
			if (entity.Payload is JObject payload) {
				if (Toolbox.TryParseEnum(payload.Value<string>("type"), true, out RequestType type)) {
					request.Type = type;
				}
				request.ReadRewards(payload);
				request.UnlockCityReward = payload["unlockCity"]?.ToObject<UnlockCityReward>();
				request.ProgressReward = payload["progress"]?.ToObject<ProgressReward>();
				request.ProgressCityReward = payload["progressCity"]?.ToObject<ProgressCityReward>();
				request.ResourcesReward = payload["resources"]?.ToObject<Dictionary<City, Resources>>();
				request.AvatarElementId = payload.Value<string>("avatarElementId");
			}
			return request;
		}

		/// <summary>A payload's "rewards" list of {type, amount}; names are ChestBonusType names in any case.</summary>
		void ReadRewards(JToken payload)
		{
			// Non-object payloads and a missing "rewards" list leave Reward as it was, and entries
			// with unknown type names are dropped. For example, [{coins,100},{bogus,5}] gives a
			// single Coins reward of 100.
			if (payload is JObject && payload.ToObject<RewardsJson>().rewards is { } rewards) {
				Reward = rewards.Select(r => Toolbox.TryParseEnum(r.type, true, out ChestBonusType t) ? new ChestBonusConfig(t, r.amount) : null)
					.Where(r => r != null).ToList();
			}
		}

		static Request FromUserRequest(UserRequestData data)
		{
			// Unknown type strings give null, which GetRequests drops.
			if (SocialRequest.RequestTypeStringToEnum(data.Type) is not { } type) {
				return null;
			}
			var name = type.ToString();
			// Enum names starting with Ask become FacebookRequest and all others FacebookGift. The
			// sender comes from the social database by RaveId, or is built from the request's own
			// sender data.
			return new Request {
				baseObject = data,
				Id = data.Id,
				Type = name.StartsWith("Ask") ? RequestType.FacebookRequest : RequestType.FacebookGift,
				Title = type.GetMessage(),
				Message = "",
				Sender = The.SocialDatabase.Users.Find(u => u.RaveId == data.From.RaveId) ?? new SocialUser { RaveId = data.From.RaveId, Name = data.From.Name },
				ShouldRemoveAfterClaim = true,
				Reward = RewardOf(type) is { } reward ? new List<ChestBonusConfig> { reward } : null,
			};
		}

		/// <summary>
		/// Checked in order, and the first part found in the type name wins.
		/// </summary>
		static readonly (string Part, ChestBonusType Type)[] resourceKinds = {
			("Life", ChestBonusType.Lives), ("Coin", ChestBonusType.Coins), ("Tech", ChestBonusType.Tech),
			("Art", ChestBonusType.Art), ("Science", ChestBonusType.Science), ("Vouchers", ChestBonusType.Vouchers),
		};

		/// <summary>
		/// A gift grants what its name sends (Send500Tech: tech, the type's resource value or the number in its name);
		/// an ask carries one of the asked resource, which answering sends back.
		/// </summary>
		static ChestBonusConfig RewardOf(SocialRequestType type)
		{
			var name = type.ToString();
			foreach (var (part, kind) in resourceKinds) {
				if (name.Contains(part)) {
					var amount = type.GetAdjustedResourceValue();
					// Because && binds before ||, an ask always gets 1. Otherwise a non-positive
					// resource value falls back to the digits in the name, or to 1 if there are
					// none; Send500Tech with a value of 0 gives 500.
					if (amount <= 0 && !int.TryParse(new string(name.Where(char.IsDigit).ToArray()), out amount) || name.StartsWith("Ask")) {
						amount = 1;
					}
					return new ChestBonusConfig(kind, amount);
				}
			}
			// A name with no resource part drops its first four characters, and the rest must name
			// a ChestBonusType to give a one-unit reward; otherwise there is no reward.
			return Toolbox.TryParseEnum(name.Substring("Send".Length), out ChestBonusType bonus) ? new ChestBonusConfig(bonus, 1) : null;
		}

		static Request FromGameBoxMessage(GameBoxMessage message)
		{
			// An EndTime of zero or less means no expiry. Deeplink and external-URL actions keep
			// their own type, and other messages count as gifts only when they carry a payload.
			var request = new Request {
				baseObject = message,
				Id = message.MessageId,
				Title = message.Title,
				Message = message.Body,
				CTAText = message.CTAButton?.CustomText,
				ShouldRemoveAfterClaim = message.Fleeting,
				ExpirationDateTime = message.EndTime <= 0 ? null : Toolbox.DateTimeFromUnixTimeMilliseconds(message.EndTime),
				Type = message.MessageActionType switch {
					MessageActionType.OPEN_DEEPLINK => RequestType.Deeplink,
					MessageActionType.OPEN_EXTERNAL_URL => RequestType.ExternalUrl,
					_ => message.HasPayload ? RequestType.Gift : RequestType.Message,
				},
			};
			request.ReadRewards(message.Payload);
			return request;
		}

		static Request FromLeanplumMessage(LeanplumMessage message)
		{
			var request = new Request {
				baseObject = message,
				Id = message.MessageId,
				Title = message.Title,
				Message = message.Subtitle,
				ExpirationDateTime = message.ExpirationTimestamp,
				ShouldRemoveAfterClaim = true,
			};
			request.ReadRewards(message.Data);
			// Set after ReadRewards because it depends on the result: a null or empty Reward makes
			// the item a plain Message.
			request.Type = request.Reward?.Count > 0 ? RequestType.Gift : RequestType.Message;
			return request;
		}
	}
}
