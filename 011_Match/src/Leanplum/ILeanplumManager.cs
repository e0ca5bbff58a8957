/*
 * Declares a disposable Leanplum manager: Start, Reset, Tick and the consent setter return
 * IEnumerator<object>, so callers drive them by stepping the enumerator, while user, device,
 * attribute and event calls are plain methods.
 */
using System;
using System.Collections.Generic;

namespace Match.Leanplum
{
	public interface ILeanplumManager : IDisposable
	{
		void Initialize();

		IEnumerator<object> Start();

		IEnumerator<object> Reset();

		bool IsStarted { get; }

		string LeanplumAppId { get; }

		string LeanplumAccessKey { get; }

		bool ReadyForInAppMessaging { get; set; }

		void SetUserId(string userId);

		string GetUserId();

		void SetDeviceId(string deviceId);

		void SetUserAttributes(Dictionary<string, object> attributes);

		IEnumerator<object> SetLeanplumGDPRConsent(bool consent);

		/// <summary>
		/// Because parameters is a params array of named tuples, callers pass zero or more (name,
		/// value) pairs inline after the event id.
		/// </summary>
		void PostTrackingEvent(string eventId, params (string Name, object Value)[] parameters);

		IEnumerator<object> Tick(bool forceUpdate = false);

		/// <summary>
		/// The callback is optional and defaults to null.
		/// </summary>
		void ForceContentUpdate(Action onContentUpdated = null);

		void InAppMessageCheckpoint();

		void PostPurchaseEvent(string iapName, double purchasePrice, string currencyCode, IDictionary<string, object> parameters);
	}
}
