/*
 * Immutable data for one inbox message: text, a call-to-action button, an action type, flags, an
 * end time and an optional JSON payload, each copied from the constructor argument of the same
 * role.
 */
using System;
using Lime;
using Newtonsoft.Json.Linq;

namespace Match
{
	/// <summary>
	/// Button type paired with a custom text string.
	/// </summary>
	public class CallToActionButtonInfo
	{
		public CallToActionButtonType Type;
		public string CustomText;
	}

	public class GameBoxMessage
	{
		public readonly string MessageId;
		public readonly string Title;
		public readonly string Body;
		public readonly CallToActionButtonInfo CTAButton;
		public readonly bool HasPayload;
		public readonly MessageActionType MessageActionType;
		public readonly bool Fleeting;
		public readonly long EndTime;
		public readonly JToken Payload;

		public GameBoxMessage(
			string messageId,
			string title,
			string body,
			CallToActionButtonInfo ctaButton,
			bool hasPayload,
			MessageActionType messageActionType,
			bool fleeting,
			long endTime,
			JToken payload)
		{
			MessageId = messageId;
			Title = title;
			Body = body;
			CTAButton = ctaButton;
			HasPayload = hasPayload;
			MessageActionType = messageActionType;
			Fleeting = fleeting;
			EndTime = endTime;
			Payload = payload;
		}
	}
}
