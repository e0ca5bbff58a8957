/*
 * Defines the contract for the analytics manager and a shared base class. The base picks QA or
 * production credentials, batches user attributes and pushes them on a timer, posts tracking
 * events and sends a GDPR consent request, while subclasses make the actual SDK calls. Callers run
 * Initialize, then the Start coroutine, and Tick does nothing until a subclass has set Started.
 * SetUserAttributes coerces values into a pending map. Each publishing Tick adds the common
 * profile attributes to that map, passes it to SendUserAttributes, clears it and requests a
 * content update that ends in VariablesUpdatedHandler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lime;
using Yuzu;
using Newtonsoft.Json.Linq;

namespace Match.Leanplum
{
	public interface ILeanplumManager : IDisposable
	{
		bool IsStarted { get; }
		string LeanplumAppId { get; }
		string LeanplumAccessKey { get; }
		void Initialize();
		IEnumerator<object> Start();
		IEnumerator<object> Reset();
		IEnumerator<object> Tick(bool forceUpdate = false);
		void SetUserId(string userId);
		string GetUserId();
		void SetDeviceId(string deviceId);
		void SetUserAttributes(Dictionary<string, object> attrs);
		void PostTrackingEvent(string eventId, params (string Key, object Value)[] parameters);
		void PostPurchaseEvent(string iapName, double purchasePrice, string currencyCode, IDictionary<string, object> parameters);
		void ForceContentUpdate(Action onContentUpdated = null);
		IEnumerator<object> SetLeanplumGDPRConsent(bool consent);
		void InAppMessageCheckpoint();
		bool ReadyForInAppMessaging { get; set; }
	}

	public abstract class CommonLeanplumManager : ILeanplumManager
	{
		/// <summary>
		/// Always the iOS manager, built when the class is first used; Initialize still has to be
		/// called on it before Start or Tick.
		/// </summary>
		public static readonly CommonLeanplumManager Instance = new iOSLeanplumManager();
		public const string QA_APP_ID = "YOUR_QA_APP_ID";
		public const string QA_ACCESS_KEY = "YOUR_QA_ACCESS_KEY";
		public const string PROD_APP_ID = "YOUR_PROD_APP_ID";
		public const string PROD_ACCESS_KEY = "YOUR_PROD_ACCESS_KEY";

		/// <summary>
		/// Set only by Initialize and null before it; the iOS CreateGDPRPostData copies both into
		/// the consent request body.
		/// </summary>
		protected string AppId;
		protected string AccessKey;

		public bool IsStarted { get { return Started; } }
		public string LeanplumAppId { get { return AppId; } }
		public string LeanplumAccessKey { get { return AccessKey; } }
		/// <summary>
		/// While false, the iOS message filter delays every in-app message indefinitely; Reset sets
		/// it back to false.
		/// </summary>
		public bool ReadyForInAppMessaging { get; set; } = false;

		protected bool Started;
		/// <summary>
		/// Holds the user id read at the last attribute publish; the iOS OnProfileSynched compares
		/// it with the current id and forces a Tick when they differ.
		/// </summary>
		protected string LastSyncedUserID;
		/// <summary>
		/// Collects every caller waiting on one in-flight content update; VariablesUpdatedHandler
		/// invokes them together and then clears the field.
		/// </summary>
		protected Action ForceUpdateCompletionCallback;
		/// <summary>
		/// Stays true from the SDK request until VariablesUpdatedHandler, so repeated
		/// ForceContentUpdate calls only queue callbacks instead of issuing new requests.
		/// </summary>
		protected bool ForceUpdating;

		/// <summary>
		/// Pending attributes between publishes; a later value for the same key replaces the
		/// earlier one.
		/// </summary>
		Dictionary<string, object> attributes = new Dictionary<string, object>();
		/// <summary>
		/// MinValue makes the first Tick after Start, or after Reset, publish at once instead of
		/// waiting ten minutes.
		/// </summary>
		DateTimeOffset lastAttributePublish = DateTimeOffset.MinValue;
		protected CommonLeanplumManager()
		{
		}
		public virtual void Dispose()
		{
		}

		public void Initialize()
		{
			// Cheats.Enabled selects the QA pair, and DoInitialize gets its negation as the
			// production flag.
			AppId = Cheats.Enabled ? QA_APP_ID : PROD_APP_ID;
			AccessKey = Cheats.Enabled ? QA_ACCESS_KEY : PROD_ACCESS_KEY;
			DoInitialize(!Cheats.Enabled, AppId, AccessKey);
			// Subscribed after the SDK is configured; each call to Initialize adds one more
			// subscription.
			The.SocialManager.Synced += OnProfileSynched;
		}
		protected abstract void DoInitialize(bool production, string appId, string accessKey);
		public abstract IEnumerator<object> Start();
		/// <summary>
		/// Drops pending attributes and the publish timer and blocks in-app messages until
		/// ReadyForInAppMessaging is set again; the iOS override clears SDK content before this and
		/// runs Start after it.
		/// </summary>
		public virtual IEnumerator<object> Reset()
		{
			attributes = new Dictionary<string, object>();
			lastAttributePublish = DateTimeOffset.MinValue;
			ReadyForInAppMessaging = false;
			SetUserId(null);
			SetDeviceId(null);
			yield return null;
		}
		public abstract void SetUserId(string userId);
		public abstract string GetUserId();
		public abstract void SetDeviceId(string deviceId);
		public abstract void ForceContentUpdate(Action onContentUpdated = null);

		/// <summary>
		/// Asynchronously sets the user's GDPR consent in Leanplum.
		/// </summary>
		public IEnumerator<object> SetLeanplumGDPRConsent(bool consent)
		{
			// true becomes the action "unblock" and false becomes "block"; the string is used both
			// in the log and as the API action.
			string consentString = consent ? "unblock" : "block";
			Logger.Write("Leanplum GDPR Set Consent: {0}", consentString);
			Dictionary<string, string> header = new Dictionary<string, string>() {
					{ "Content-Type", "application/json" },
					{ "Accept", "application/json" },
				};

			JObject postData = CreateGDPRPostData();
			var request = CreateAPIRequest(consentString, postData, header);
			// Polls once per frame; the coroutine only finishes after the request completes.
			while (!request.IsDone)
			{
				yield return 0;
			}
			// A transport failure is logged and ends the coroutine with no retry.
			if (request.Exception != null)
			{
				Logger.Write("Leanplum GDPR Network/HTTPS error: " + (request.Exception?.ToString() ?? ""));
				yield break;
			}
			try
			{
				// The body is read as UTF-8 JSON, and any "error" key marks a failure; a body that
				// does not parse is caught and ends the coroutine without a log.
				string responseString = System.Text.Encoding.UTF8.GetString(request.Response.Data);
				var jsonResponse = Newtonsoft.Json.Linq.JObject.Parse(responseString);
				if (jsonResponse["error"] != null)
				{
					Logger.Write("Leanplum GDPR error: " + responseString);
					yield break;
				}
				Logger.Write("Leanplum GDPR update success");
			}
			catch (Exception)
			{
			}
		}
		protected abstract JObject CreateGDPRPostData();

		HTTP.IRequest CreateAPIRequest(string action, JToken postData, Dictionary<string, string> header = null, string method = "POST")
		{
			string url = $"{Foundation.NSBundle.MainBundle.ObjectForInfoDictionary("LeanplumURL")?.ToString() ?? "https://api.leanplum.com/"}api?action={action}";
			var settings = new HTTP.RequestSettings() { URI = new Uri(url), Headers = header };
			if (postData != null)
			{

				string dataAsString = postData.ToString();
				Logger.Write("Leanplum GDPR request: {0}", action);
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(dataAsString);
				settings.Method = method;
				settings.Data = bytes;
			}
			var request = HTTP.Send(settings);
			return request;
		}

		public IEnumerator<object> Tick(bool forceUpdate = false)
		{
			// Both the config switch and a successful Start are required; otherwise the coroutine
			// ends without touching the timer.
			if (!The.Config.LeanplumEnabled || !Started)
			{
				yield break;
			}
			var now = DateTimeOffset.Now;
			// With the last publish at 12:00, a Tick at 12:09:59 does nothing and one at 12:10:00
			// publishes; forceUpdate skips the wait.
			if (forceUpdate || now - lastAttributePublish >= TimeSpan.FromMinutes(10))
			{
				if (The.Config.LeanplumUserAttributesEnabled)
				{
					// Captured before sending so that OnProfileSynched can later detect a change
					// of user.
					LastSyncedUserID = GetUserId();
					UpdateCommonAttributes();
					SendUserAttributes(attributes);
					// Cleared after sending so the next batch starts empty; attributes set after
					// this wait for the next publish.
					attributes.Clear();
				}
				// The timer advances even when attribute sending is off, so content updates keep
				// the ten-minute rhythm.
				lastAttributePublish = now;
				// Yields one frame between sending attributes and requesting content.
				yield return 0;
				ForceContentUpdate();
			}
		}
		protected abstract void SendUserAttributes(IDictionary<string, object> attributes);

		/// <summary>
		/// null, string, bool and the built-in numeric types pass unchanged; DateTime,
		/// DateTimeOffset and TimeSpan become formatted strings, and anything else becomes its
		/// ToString. For example, a TimeSpan of 1 hour 30 minutes with "G" becomes
		/// "0:01:30:00.0000000".
		/// </summary>
		static object CoercePlatformDataType(object value)
		{
			if (value != null
				&& !(value is string)
				 && !(value is bool)
				 && !(value is sbyte)
				 && !(value is byte)
				 && !(value is short)
				 && !(value is ushort)
				 && !(value is int)
				 && !(value is uint)
				 && !(value is long)
				 && !(value is ulong)
				 && !(value is float)
				 && !(value is double)
				 && !(value is decimal))
			{
				if (value is DateTime)
				{
					// .Net's default serialization should be acceptable by Leanplum
					// 2019-04-10T05:23:34.0000000Z
					value = ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ", CultureInfo.InvariantCulture);
				}
				else if (value is DateTimeOffset)
				{
					// ISO 8601
					value = ((DateTimeOffset)value).ToString("O");
				}
				else if (value is TimeSpan)
				{
					value = ((TimeSpan)value).ToString("G");
				}
				else
				{
					value = value.ToString();
				}
			}
			return value;
		}
		public void SetUserAttributes(Dictionary<string, object> attrs)
		{
			// An empty map changes nothing; for each key the coerced value replaces any pending
			// one.
			if (attrs.Count == 0)
			{
				return;
			}
			foreach (var kv in attrs)
			{
				object value = CoercePlatformDataType(kv.Value);
				attributes[kv.Key] = value;
			}
		}

		private void UpdateCommonAttributes()
		{
			// Stays -1 if the version lookup throws, so the other attributes are still sent.
			int currentConfigVersion = -1;
			try
			{
				currentConfigVersion = CfgManager.GetCurrentVersion();
			}
			catch (Exception ex)
			{
				Logger.Write("Exception in \"Match.CfgManager.GetCurrentVersion()\".", ex);
			}

			var usedPlugins = RavePlugins.GetUsedPlugins();

			try
			{
				// If any property read here throws, none of these attributes are stored; the
				// exception is logged and reported to Crashlytics. Date values are turned into
				// strings by SetUserAttributes. DefaultIfEmpty gives Average one default element
				// when RealMoneySpent has no entries.
				var parameters = new Dictionary<string, object>
				{
					{ "authEmail", The.SocialManager.IsConnected && usedPlugins.Contains("bigfish") ? "Y" : "N" },
					{ "authFB", The.SocialManager.IsConnected && usedPlugins.Contains("facebook") ? "Y" : "N" },
					{ "martketplace", Toolbox.GetCurrentPlatform().ToString() },
					{ "sessionDateLast", The.Progress.LastTimeSeen },
					{ "maxLevelCompleted", The.Progress.TotalLevelsCompletedInFlow },
					{ "balanceGreenGems", The.Progress.GemsResources },
					{ "balanceLives", The.Progress.Lives },
					{ "balanceExtraMoves", The.Progress.PowerUpExtraMovesCount },
					{ "profileCreationDate", The.Progress.InitializedTimeStamp.HasValue ? (object)The.Progress.InitializedTimeStamp.Value : null },
					{ "configVersion", currentConfigVersion },

					{ "balanceBoostColdFusion", The.Progress.FreeColdFusionOnWheelCount },
					{ "balanceBoostColorBlast", The.Progress.PowerUpColorBombCount },
					{ "balanceBoostEternal", The.Progress.PowerUpFreezerCount },
					{ "balanceBoostKite", The.Progress.BoosterKitesCount },
					{ "balanceBoostLightning", The.Progress.BoosterLightningCount },
					{ "balanceBoostLineCrush", The.Progress.PowerUpStripesCount },
					{ "balanceBoostOasis", The.Progress.PowerUpOasisCount },
					{ "balanceBoostPlasma", The.Progress.BoosterPlasmaBallCount },
					{ "balanceBoostQuakeBoost", The.Progress.PowerUpEarthquakeCount },
					{ "balanceBoostRainStorm", The.Progress.PowerUpCloudCount },
					{ "balanceBoostShovel", The.Progress.PowerUpShovelCount },
					{ "balanceBoostShuffle", The.Progress.PowerUpShuffleCount },
					{ "balanceBoostSonicWave", The.Progress.PowerUpSonicWaveCount },
					{ "balanceBoostSunshine", The.Progress.PowerUpSunshineCount },
					{ "balanceBoostWaterfall", The.Progress.PowerUpWaterfallCount },
					{ "balanceBoostWind", The.Progress.PowerUpWindCount },
					{ "balanceBoostCombo", The.Progress.BiggestCombo },
					{ "balanceCoin", The.Progress.Gold },
					{ "balanceTravelVoucher", The.Progress.Vouchers },
					{ "balanceResourceArt", The.Progress.GetCurrentCity().Data(The.Progress).ArtResources },
					{ "balanceResourceScience", The.Progress.GetCurrentCity().Data(The.Progress).ScienceResources },
					{ "balanceResourceTech", The.Progress.GetCurrentCity().Data(The.Progress).TechResources  },
					{ "lifeLifter", The.Progress.IsPurchased("AbilityLife") ? "Y" : "N" },
					{ "purchaseCountLT", The.Progress.NumTransactions },
					{ "purchaseDateFirst", The.Progress.FirstPurchaseTime },
					{ "purchaseDateLast", The.Progress.LastPurchaseTime },
					{ "purchaseAverageLT", The.Progress.RealMoneySpent.Values.DefaultIfEmpty().Average() }
				};

				if (The.Config.LeanplumSendEmail)
				{
					// Email is sent only with GDPR consent and only if it contains '@'; otherwise
					// the key is sent as null, which replaces any pending email value.
					string email = The.Application.GetGDPRConsentStatus() ? The.SocialDatabase.Me?.Email : null;
					if (!String.IsNullOrEmpty(email) && email.Contains('@'))
					{
						parameters.Add("email", email);
					}
					else
					{
						parameters.Add("email", null);
					}
				}
				SetUserAttributes(parameters);
			}
			catch (Exception ex)
			{
				Logger.Write("Exception while publishing Leanplum values.", ex);
				Crashlytics.RecordException(ex);
			}
		}

		public void PostTrackingEvent(string eventId, params (string Key, object Value)[] parameters)
		{
			if (!The.Config.LeanplumEnabled || !The.Config.LeanplumEventTrackingEnabled)
			{
				return;
			}

			// Two pairs give an array of 3 with orientation at index 2, and null parameters give
			// an array holding only orientation. Array.Resize allocates a new array, so the
			// caller's array is left as it was.
			var parametersLength = parameters == null ? 1 : parameters.Length + 1;
			Array.Resize<(string Key, object Value)>(ref parameters, parametersLength);
			parameters[parameters.Length - 1] = ("orientation", The.Application.IsPortraitOrientation ? "portrait" : "landscape");
			DoPostTrackingEvent(eventId, parameters);
		}
		protected abstract void DoPostTrackingEvent(string eventId, params (string Key, object Value)[] parameters);

		public void PostPurchaseEvent(string iapName, double purchasePrice, string currencyCode, IDictionary<string, object> parameters)
		{
			// Uses the same two config switches as PostTrackingEvent but adds no orientation pair.
			if (!The.Config.LeanplumEnabled || !The.Config.LeanplumEventTrackingEnabled)
			{
				return;
			}
			DoPostPurchaseTrackingEvent(iapName, purchasePrice, currencyCode, parameters);
		}

		public abstract void DoPostPurchaseTrackingEvent(string iapName, double purchasePrice, string currencyCode, IDictionary<string, object> parameters);

		protected abstract void OnProfileSynched();

		public abstract void InAppMessageCheckpoint();

		/// <summary>
		/// Runs every queued callback once, clears the queue, then resets ForceUpdating so the next
		/// ForceContentUpdate reaches the SDK again.
		/// </summary>
		protected void VariablesUpdatedHandler()
		{
			// exists so that callers could be notified when LP decides that it is done updating everyone's content
			ForceUpdateCompletionCallback?.Invoke();
			ForceUpdateCompletionCallback = null;

			Logger.Write($"{nameof(VariablesUpdatedHandler)} CALLED");
			ForceUpdating = false;
		}
	}
}
