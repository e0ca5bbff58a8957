/*
 * Declares an inbox that downloads messages and reports counts and listings, plus a per-message
 * contract for reading, marking read and removal.
 */
using System.Collections.Generic;

namespace Match.Leanplum.Inbox
{
	public interface IInbox
	{
		void DownloadMessages();

		int Count { get; }

		int UnreadCount { get; }

		IEnumerable<Message> AllMessages { get; }

		IEnumerable<Message> UnreadMessages { get; }

		IEnumerable<string> MessageIds { get;  }

		void DisableImagePrefetching();
	}

	public interface IMessage
	{
		string MessageId { get; }

		string Title { get; }

		string Subtitle { get; }

		System.DateTime DeliveryTimestamp { get; }

		/// <summary>
		/// Nullable, so a message may carry no expiration time at all.
		/// </summary>
		System.DateTime? ExpirationTimestamp { get; }

		bool IsRead { get; }

		string ImageFilePath { get; }

		string ImageUrl { get; }

		Newtonsoft.Json.Linq.JToken Data { get; }

		void Read();

		void MarkAsRead();

		void Remove();
	}
}
