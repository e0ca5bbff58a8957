/*
 * Provides a no-op manager that sends nothing to the SDK. ForceContentUpdate invokes its callback
 * immediately, and GetUserId reads the id from the social database. Start finishes in one step
 * without setting Started, so Tick returns straight away. The null GDPR post data makes the
 * consent request go out without a body.
 */
using System;
using System.Collections.Generic;
using Lime;
using Newtonsoft.Json.Linq;

namespace Match.Leanplum
{
    internal class DummyLeanplumManager : Match.Leanplum.CommonLeanplumManager
    {
		protected override void DoInitialize(bool production, string appId, string accessKey)
		{
		}
		public override void SetDeviceId(string deviceId)
		{
		}
		protected override void SendUserAttributes(IDictionary<string, object> attributes)
		{
		}
		protected override void DoPostTrackingEvent(string eventId, params (string Key, object Value)[] parameters)
		{
		}
		public override void ForceContentUpdate(Action onContentUpdated = null)
		{
			if (onContentUpdated != null)
			{
				onContentUpdated();
			}
		}
		public override void SetUserId(string userId)
		{
		}
		public override string GetUserId()
		{
			return The.SocialDatabase.Me.RaveId;
		}
		public override IEnumerator<object> Start()
		{
			yield return null;
		}
		public override IEnumerator<object> Reset()
		{
			return base.Reset();
		}
		protected override JObject CreateGDPRPostData()
		{
			return null;
		}
		protected override void OnProfileSynched()
		{
		}
		public override void InAppMessageCheckpoint()
		{
		}
		public override void DoPostPurchaseTrackingEvent(string iapName, double purchasePrice, string currencyCode, IDictionary<string, object> parameters)
		{
		}
	}
}
