// Stand-in for the publisher's game-services client (namespace GSF.lib): no server is reached here, so a request
// is logged and sent nowhere, its reply callback never comes, and the session never logs in.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GSF.lib.friends;
using GSF.lib.messaging;
using GSF.lib.uis;

namespace GSF.lib
{
	public delegate void OnServerReply (string response, Exception exc);

	static class NoServer
	{
		/// <summary>
		/// CallerMemberName fills member with the calling method's name, so each console line names
		/// the request that was not sent, such as Login.
		/// </summary>
		public static void Call ([CallerMemberName] string member = null) => Console.WriteLine ("[game services] not sent, no server: " + member);
	}

	public class GSFConfiguration
	{
		public string serverUrl;
		public bool isInternalServer;
		public string platform;
		public string deviceID;
		public string raveDeviceId;
		public string timeZone;
	}

	public class HttpClient
	{
		public void Removeheader (string name) { }
	}

	public class GSFServer
	{
		public GSFServer (GSFConfiguration config) { }
		public HttpClient _httpClient { get; } = new HttpClient ();
		public UISClient UISClient { get; } = new UISClient ();
		public MessageClient MessageClient { get; } = new MessageClient ();
		public FriendsClient FriendsClient { get; } = new FriendsClient ();
		public void Update () { }
		public void Login (string raveId, string token, string appId, OnServerReply callback, string eventName) => NoServer.Call ();
	}
}

namespace GSF.lib.exception
{
	public class InvalidSessionException : Exception { }
	public class ServiceException : Exception { }
}

namespace GSF.lib.uis
{
	public delegate void OnRedemptionReply (RedemptionResponse response, Exception exc);
	public delegate void OnSegmentReply (IsUserInSegmentResponse response, Exception exc);

	public class RedemptionResponse
	{
		public object payload;
	}

	public class IsUserInSegmentResponse
	{
		public bool inSegment;
		public string promoCode;
	}

	public class UISClient
	{
		public void isUserInSegment (string segmentName, OnSegmentReply callback, string eventName) => NoServer.Call ();
		public void redeemPromoCode (OnRedemptionReply callback, string promoCode, string eventName) => NoServer.Call ();
	}
}

namespace GSF.lib.messaging
{
	public delegate void OnGetMessage (GetMessageResponse response, Exception exc);

	public class UserMessage
	{
		public string messageId;
		public string status;
		public string content;
	}

	public class GetMessageResponse
	{
		public List<UserMessage> messages = new List<UserMessage> ();
		public int Count => messages.Count;
	}

	public class SendMessageResponse
	{
		public List<string> unregisteredUsers;
		public List<string> GetUnregisteredUsers () => unregisteredUsers;
	}

	public class Recipients
	{
		public Recipients (string [] ids) { recipientsList = new List<string> (ids); }
		public List<string> recipientsList;
	}

	public class MessageClient
	{
		public void getLocalNote (OnGetMessage callback, string eventName) => NoServer.Call ();
		public void sendLocalNote (string message, Recipients recipients, DateTime startTime, DateTime endTime, OnServerReply callback, string eventName, int type) => NoServer.Call ();
		public void markAsRead (string [] messageIds, OnServerReply callback, string eventName) => NoServer.Call ();
	}
}

namespace GSF.lib.friends
{
	public delegate void OnGetRegisteredFriends (RegistredFriendsResponse response, Exception exc);

	public class RegistredFriendsResponse
	{
		public string [] registeredFriends;
	}

	public class FriendsClient
	{
		public void getRegisteredFriends (string [] friends, string eventName, OnGetRegisteredFriends callback) => NoServer.Call ();
	}
}
