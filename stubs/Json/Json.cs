// Stand-in for the rating server's JSON client library (namespace Json) that 016's RatingService names: parsed
// replies, requests, the authorized HTTP calls and the dialogs that a reply describes. No server is reached: a post
// answers nothing, so no reply is parsed and no dialog is shown.
using System.Collections.Generic;
using Lime;

namespace Json
{
	// A reply's JSON; null for text that doesn't parse.
	public class ParsedJson
	{
		readonly System.Text.Json.JsonElement root;

		ParsedJson(System.Text.Json.JsonElement root)
		{
			this.root = root;
		}

		public static ParsedJson Create(string text)
		{
			try {
				return text == null ? null : new ParsedJson(System.Text.Json.JsonDocument.Parse(text).RootElement);
			} catch (System.Text.Json.JsonException) {
				return null;
			}
		}
	}

	// A request's body: its named values as a JSON object.
	public class JsonRequest : Dictionary<string, string>
	{
		public override string ToString() => System.Text.Json.JsonSerializer.Serialize(this);
	}

	public static class HttpHelper
	{
		// No server is reached: nothing is sent and no reply comes.
		public static string AuthorizedPost(string url, string body) => null;
		public static void AuthorizedPut(string url, string body) { }
	}

	// A button's event in a server dialog: its name, and the request its payload calls back.
	public class Event
	{
		public string Name;
		public EventPayload Payload;
	}

	public class EventPayload
	{
		public EventCallback Callback;
	}

	public class EventCallback
	{
		public string Method;
		public string Uri;
	}

	// The dialog that a reply describes; never shown here (no reply comes): it answers no events.
	public static class GeneratedDialog
	{
		public static IEnumerator<object> ShowTask(ParsedJson json, string assetsUrl, TaskResult<List<Event>> events)
		{
			yield break;
		}
	}
}
