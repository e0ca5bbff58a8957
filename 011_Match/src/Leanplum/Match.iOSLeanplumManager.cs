using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using AlsaRo.Bindings;
using Lime;
using Newtonsoft.Json.Linq;

namespace Match.Leanplum
{
    public class iOSLeanplumManager : CommonLeanplumManager
	{
		/// <summary>
		/// Production and development app ids go through different SDK setters.
		/// </summary>
		protected override void DoInitialize(bool production, string appId, string accessKey)
		{
			Logger.Debug("iOSLeanplumManager Initialize with production: {0}, appId: {1}",
				production, appId);
			if (production)
			{
				global::AlsaRo.Bindings.Leanplum.SetAppIdProduction(appId, accessKey);
			}
			else
			{
				global::AlsaRo.Bindings.Leanplum.SetAppId(appId, accessKey);
			}

			// To track the virtual items that a user sees in-game with
			// Leanplum, make this call in your app's startUp:
			global::AlsaRo.Bindings.Leanplum.DefineAction(
				"Virtual Goods SKU",
				LeanplumActionKind.Action,
				new[] {
					LPActionArg.ArgNamed("iTunes", ""),
					LPActionArg.ArgNamed("Google", ""),
					LPActionArg.ArgNamed("Amazon", "")
				},
				new NSDictionary<NSString, NSObject>(),
				new LeanplumActionBlock(delegate (LPActionContext context)
				{
					// Missing or empty SKU fails the action; otherwise the purchase result decides
					// success.
					var iTunes = context.Args?["iTunes"] as NSString;
					if (iTunes != null && iTunes.Length > 0)
					{
						// Add and fire purchase request
						if (!BFGPurchaseManager.Purchase(iTunes))
						{
							Logger.Write("[ERROR]: Unable to complete purchase.");
							return false;
						}
					}
					else
					{
						Logger.Write("[ERROR]: Purchase failed. SKU missing or malformed");
						return false;
					}
					return true;
				}),
				new LeanplumActionBlock(delegate (LPActionContext context)
				{
					// Return NO if it should block the current action
					// from being triggered immediately. Call
					// context:actionDismissed to resume the blocked
					// action.
					context.ActionDismissed();
					return true;
				})
			);

			// By default, PrioritizeMessages returns the first provided option.
			LPActionManager.Shared.PrioritizeMessages((contexts, trigger) =>
			{
				return contexts;
			});

			// filter messages to be triggered upon receiving response
			LPActionManager.Shared.ShouldDisplayMessage(context =>
			{
				// build a list of conditions. For example, a user needs to see first arrival in Sydney
				// Let's make use of the DelayedMessages API. It allows delaying an in-app message until
				// it's more advantageous for cross-promo - such as after a user has visited a specific city.
				// In this case, we're waiting until the user has visited Sydney before showing in-game messages

				if (!ReadyForInAppMessaging || !(The.Progress.GetCityData(City.Sydney)?.ArrivalShown ?? false))
				{
					return MessageDisplayChoice.DelayIndefinitely();

				}

				return MessageDisplayChoice.Show();
			});

		}

		public override void InAppMessageCheckpoint()
		{
			LPActionManager.Shared.TriggerDelayedMessages();
		}

		public override IEnumerator<object> Start()
		{
			Logger.Write("iOSLeanplumManager Start");
			bool startComplete = false;
			// Started takes the handler's result, so a failed start leaves Tick and SetUserId
			// inactive.
			global::AlsaRo.Bindings.Leanplum.StartWithResponseHandler(success =>
			{
				Started = success;
				startComplete = true;
			});
			yield return Lime.Task.WaitWhile(() => !startComplete);
		}

		/// <summary>
		/// Clears content, resets state, then starts again; base.Reset runs before Started is
		/// refreshed, so its null ids are skipped anyway.
		/// </summary>
		public override IEnumerator<object> Reset()
		{
			global::AlsaRo.Bindings.Leanplum.ClearUserContent();
			yield return base.Reset();
			yield return Start();
		}

		public override void SetUserId(string userId)
		{
			Logger.Write("iOSLeanplumManager SetUserId: {0}", userId);
			// Ignored before start, for null/empty ids, and when unchanged.
			if (Started && !string.IsNullOrEmpty(userId) && global::AlsaRo.Bindings.Leanplum.UserId != userId)
			{
				global::AlsaRo.Bindings.Leanplum.SetUserId(userId);
			}
		}
		public override string GetUserId()
		{
			return global::AlsaRo.Bindings.Leanplum.UserId;
		}
		public override void SetDeviceId(string deviceId)
		{
			Logger.Write("iOSLeanplumManager SetDeviceId: {0}", deviceId);
			if (!string.IsNullOrEmpty(deviceId) && global::AlsaRo.Bindings.Leanplum.DeviceId != deviceId)
			{
				global::AlsaRo.Bindings.Leanplum.DeviceId = deviceId;
			}
		}

		protected override JObject CreateGDPRPostData()
		{
			bool devMode = false;
			string userId = global::AlsaRo.Bindings.Leanplum.UserId;
			string deviceId = global::AlsaRo.Bindings.Leanplum.DeviceId;

			var postData = new JObject();
			postData["appId"] = AppId;
			postData["clientKey"] = AccessKey;
			postData["apiVersion"] = "1.0.6";
			// Sends the user id only when it is set and differs from the device id; otherwise the
			// device id identifies the user.
			if (!String.IsNullOrEmpty(userId) && userId != deviceId)
			{
				postData["userId"] = userId;
			}
			else
			{
				postData["deviceId"] = deviceId;
			}
			postData["devMode"] = devMode;
			return postData;
		}

		/// <summary>
		/// Callbacks accumulate; only the first call while idle starts an SDK update, and all wait
		/// for VariablesUpdatedHandler.
		/// </summary>
		public override void ForceContentUpdate(Action onContentUpdated = null)
		{
			ForceUpdateCompletionCallback += onContentUpdated;
			if (!ForceUpdating)
			{
				ForceUpdating = true;
				global::AlsaRo.Bindings.Leanplum.ForceContentUpdate(VariablesUpdatedHandler);
			}
		}

		protected override void SendUserAttributes(IDictionary<string, object> attributes)
		{
			var values = attributes.Values.ToArray();
			var keys = attributes.Keys.ToArray();
			global::AlsaRo.Bindings.Leanplum.SetUserAttributes(NSDictionary.FromObjectsAndKeys(values, keys));
		}

		protected override void DoPostTrackingEvent(string eventId, params (string Key, object Value)[] parameters)
		{
			var eventName = eventId;
			var parametersDict = parameters == null ? null : NSDictionary<NSString, NSObject>.FromObjectsAndKeys(
							parameters.Select(t => t.Value).ToArray(),
							parameters.Select(t => t.Key).ToArray());

			global::AlsaRo.Bindings.Leanplum.Track(eventName, parametersDict);
		}

		public override void DoPostPurchaseTrackingEvent(string iapName, double purchasePrice, string currencyCode, IDictionary<string, object> parameters)
		{
			var eventName = "Purchase";
			// Passed through unchanged; no conversion to cents happens here.
			var priceIncents = purchasePrice;
			var currency = currencyCode;
			// Throws on null parameters, unlike DoPostTrackingEvent which accepts null.
			var extraParameters = NSDictionary<NSString, NSObject>.FromObjectsAndKeys(
							parameters.Select(t => t.Value).ToArray(),
							parameters.Select(t => t.Key).ToArray());

			global::AlsaRo.Bindings.Leanplum.Track(eventName, priceIncents, currency, extraParameters);
		}

		/// <summary>
		/// Forces a publish when the SDK user id changed since the last publish.
		/// </summary>
		protected override void OnProfileSynched()
		{
			if (LastSyncedUserID != GetUserId())
			{
				The.World.Tasks.Add(The.LeanplumManager.Tick(forceUpdate: true));
			}
		}
	}
}
