// Stand-in for the game-server client (BrainCloudClient and its services) beside the parts of it that 011 holds;
// compiled into 011's project, since it uses 011's callback delegates. No server is reached here, so a request is
// logged and sent nowhere, its callbacks never come, and the client never becomes authenticated: a device with no account.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BrainCloud.Internal;

namespace BrainCloud
{
	public delegate void SuccessCallback (string jsonResponse, object cbObject);

	public enum eBrainCloudUpdateType
	{
		ALL,
	}

	static class NoServer
	{
		public static LogCallback Log;
		public static void Call ([CallerMemberName] string member = null) => Log?.Invoke ("not sent, no server: " + member);
	}

	public class BrainCloudClient
	{
		public bool Initialized { get; private set; }
		public bool Authenticated => false;
		public string ProfileId => null;
		public string SessionID => null;
		public BrainCloudComms Comms { get; } = new BrainCloudComms ();
		public BrainCloudAuthentication AuthenticationService { get; } = new BrainCloudAuthentication ();
		public BrainCloudPlayerState PlayerStateService { get; } = new BrainCloudPlayerState ();
		public BrainCloudScript ScriptService { get; } = new BrainCloudScript ();
		public BrainCloudCustomEntity CustomEntityService { get; } = new BrainCloudCustomEntity ();
		public BrainCloudTime TimeService { get; } = new BrainCloudTime ();
		public BrainCloudLeaderboard LeaderboardService { get; } = new BrainCloudLeaderboard ();
		public BrainCloudFriend FriendService { get; } = new BrainCloudFriend ();
		public BrainCloudIdentity IdentityService { get; } = new BrainCloudIdentity ();
		public BrainCloudRedemptionCode RedemptionCodeService { get; } = new BrainCloudRedemptionCode ();

		public void Initialize (string serverURL, string secretKey, string appId, string appVersion) => Initialized = true;
		public void InitializeIdentity (string profileId, string anonymousId) { }
		public void ResetCommunication () => Initialized = false;
		public void RegisterLogDelegate (LogCallback logDelegate) => NoServer.Log = logDelegate;
		/// <summary>
		/// Ignored, so the not-sent lines reach a registered log delegate even when logging is
		/// turned off. The real client writes to its log only while logging is enabled.
		/// </summary>
		public void EnableLogging (bool shouldEnable) { }
		public void RegisterGlobalErrorCallback (FailureCallback callback) { }
		public void Update (eBrainCloudUpdateType updateType) { }
	}

	public class BrainCloudAuthentication
	{
		public string GenerateAnonymousId () => Guid.NewGuid ().ToString ();
		public void AuthenticateExternal (string userId, string token, string externalAuthName, bool forceCreate, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
	}

	public class BrainCloudPlayerState
	{
		public void Logout (SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
		public void UpdateUserName (string userName, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
	}

	public class BrainCloudScript
	{
		public void RunScript (string scriptName, string jsonScriptData, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
	}

	public class BrainCloudCustomEntity
	{
		public void CreateEntity (string entityType, string dataJson, string acl, long? timeToLive, bool isOwned, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
		public void GetEntityPage (string entityType, string context, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
		public void UpdateEntityFields (string entityType, string entityId, int version, string fieldsJson, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
		public void UpdateEntityFieldsSharded (string entityType, string entityId, int version, string fieldsJson, string shardKeyJson, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
	}

	public class BrainCloudTime
	{
		public void ReadServerTime (SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
	}

	public class BrainCloudLeaderboard
	{
		public void RemovePlayerScore (string leaderboardId, int versionId, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
	}

	public class BrainCloudFriend
	{
		public enum FriendPlatform
		{
			All,
		}

		public void GetSummaryDataForProfileId (string profileId, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
		public void ListFriends (FriendPlatform friendPlatform, bool includeSummaryData, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
	}

	public class BrainCloudIdentity
	{
		public void AttachFacebookIdentity (string facebookId, string authenticationToken, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
		public void AttachFacebookLimitedIdentity (string facebookLimitedId, string authenticationToken, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
		public void RefreshIdentity (string externalId, string authenticationToken, Common.AuthenticationType authenticationType, SuccessCallback success = null, FailureCallback failure = null, object cbObject = null) => NoServer.Call ();
	}

	public class BrainCloudRedemptionCode { }

	public static class TimeUtil
	{
		public static DateTime UTCMillisToUTCDateTime (long utcMillis) => DateTimeOffset.FromUnixTimeMilliseconds (utcMillis).UtcDateTime;
		public static long UTCDateTimeToUTCMillis (DateTime utcDate) => new DateTimeOffset (DateTime.SpecifyKind (utcDate, DateTimeKind.Utc)).ToUnixTimeMilliseconds ();
	}
}

namespace BrainCloud.Common
{
	public enum AuthenticationType
	{
		Facebook,
	}
}

namespace BrainCloud.Internal
{
	// The request queues: nothing is ever queued, since no request is sent.
	public class BrainCloudComms
	{
		public Tuple<List<ServerCall>, List<ServerCall>, List<ServerCall>> GetQueues () => Tuple.Create (new List<ServerCall> (), new List<ServerCall> (), new List<ServerCall> ());
	}

	public class ServerCall
	{
		public System.Collections.IDictionary GetJsonData () => null;
		public string GetService () => null;
		public string GetOperation () => null;
	}

	public sealed class OperationParam
	{
		public static readonly OperationParam ScriptServiceRunScriptName = new OperationParam ("scriptName");
		OperationParam (string value) { Value = value; }
		public string Value { get; }
	}
}

namespace BrainCloud.JsonFx.Json
{
	// The client's JSON reader and writer, handed on to a JSON library.
	public static class JsonReader
	{
		/// <summary>
		/// Json.NET fills object-typed slots with JObject or JArray values and whole numbers with
		/// long. JsonFx gives nested dictionaries and arrays instead, so code that casts nested
		/// values can behave differently here.
		/// </summary>
		public static T Deserialize<T> (string value) => Newtonsoft.Json.JsonConvert.DeserializeObject<T> (value);
	}

	public class JsonWriter
	{
		public static string Serialize (object value) => Newtonsoft.Json.JsonConvert.SerializeObject (value);
	}
}
