using System;
using Newtonsoft.Json.Linq;

namespace Match
{
	/// <summary>
	/// Wraps a raw brainCloud entity JSON token and reads fields on demand rather than copying
	/// them.
	/// </summary>
	public abstract class BrainCloudEntity
	{
		/// <summary>
		/// Each property re-reads this token, so later edits to the token show through.
		/// </summary>
		protected readonly JToken JToken;

		/// <summary>
		/// The logical grouping of this entity. Examples: "PlayerCollection", "CustomerSupport"
		/// </summary>
		public string EntityId => JToken.Value<string>("entityId");

		/// <summary>
		/// These are user defined (Default = 1)
		/// </summary>
		public int EntityVersion => JToken.Value<int>("entityVersion");

		/// <summary>
		/// Type/classification of this entity. Examples: "MarketSectorEntity", "UKMarketSectorEntity"
		/// </summary>
		public string EntityType => JToken.Value<string>("entityType");

		/// <summary>
		/// If set, then the entity will expire at a certain point in time
		/// </summary>
		public DateTime? ExpiresAt => JToken.Value<DateTime?>("expiresAt");

		protected BrainCloudEntity(JToken jtoken)
		{
			JToken = jtoken;
		}
	}

	/// <summary>
	/// Message fields live under "data". When "data" is absent, each of them returns null rather
	/// than throwing.
	/// </summary>
	public class BrainCloudCustomerSupportMessageEntity : BrainCloudEntity
	{
		public BrainCloudCustomerSupportMessageEntity(JToken jtoken)
			: base(jtoken)
		{

		}

		/// <summary>
		/// A custom message that is provided by brainCloud
		/// </summary>
		public string Representative => JToken["data"]?.Value<string>("representative");

		/// <summary>
		/// Message title
		/// </summary>
		public string Title => JToken["data"]?.Value<string>("title");

		/// <summary>
		/// Message subtitle
		/// </summary>
		public string Subtitle => JToken["data"]?.Value<string>("subtitle");

		/// <summary>
		/// Message body
		/// </summary>
		public string Message => JToken["data"]?.Value<string>("message");

		/// <summary>
		/// When the message has been consumed, otherwise this is null
		/// </summary>
		public DateTime? ConsumedOn => JToken["data"]?.Value<DateTime?>("consumedOn");

		/// <summary>
		/// Any custom payload that is sent with the message (Can be null)
		/// </summary>
		public JToken Payload => JToken["data"]?["payload"];
	}
}
