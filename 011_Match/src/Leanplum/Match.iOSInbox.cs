/*
 * Exposes the Leanplum inbox through the Inbox singleton. Inbox forwards to iOSInbox, which reads
 * the SDK inbox and wraps each SDK message first in iOSMessage and then in Message. iOSMessage
 * converts SDK values into .NET types, and Message forwards to it and adds TryGetData for
 * conversions that throw. DummyInbox and DummyMessage satisfy the same interfaces with empty
 * results and actions that do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlsaRo.Bindings;
using Lime;
using Newtonsoft.Json.Linq;

namespace Match.Leanplum
{
	namespace Inbox
	{
        /// <summary>
        /// Reports zero counts and empty sequences, and its methods do nothing.
        /// </summary>
        class DummyInbox : IInbox
        {
			public int Count => 0;

			public int UnreadCount => 0;

			public IEnumerable<Message> AllMessages => Enumerable.Empty<Message>();

			public IEnumerable<Message> UnreadMessages => Enumerable.Empty<Message>();

			public IEnumerable<string> MessageIds => Enumerable.Empty<string>();

			public void DisableImagePrefetching()
			{ 
			}

			public void DownloadMessages()
			{
			}
        }
        /// <summary>
        /// Plain settable properties whose actions do nothing.
        /// </summary>
        public class DummyMessage : IMessage
        {
			public string MessageId { get; set; }
			public string Title { get; set; }
			public string Subtitle { get; set; }
			public DateTime DeliveryTimestamp { get; set; }
			public DateTime? ExpirationTimestamp { get; set; }
			public bool IsRead { get; set; }
			public string ImageFilePath { get; set; }
			public string ImageUrl { get; set; }
			public JToken Data { get; set; }

			public void MarkAsRead()
			{
			}

			public void Read()
			{
			}

			public void Remove()
			{
			    
			}
        }

		/// <summary>
		/// Representation of Leanplum in-box. 
		/// </summary>
		public class Inbox : IInbox
		{
			/// <summary>
			/// Built together with the Inbox, so the SDK inbox is read when Instance is first
			/// accessed.
			/// </summary>
			readonly iOSInbox implementation = new iOSInbox();
			/// <summary>
			/// Read from config on each access; Inbox itself never checks it before calling the
			/// SDK.
			/// </summary>
			public static bool IsEnabled => The.Config.LeanplumInboxEnabled;

			private static Inbox instance;
			public static Inbox Instance => instance ?? (instance = new Inbox());
			public int Count => implementation.Count;

			public int UnreadCount => implementation.UnreadCount;

			public IEnumerable<Message> AllMessages => implementation.AllMessages;
			public IEnumerable<Message> UnreadMessages => implementation.UnreadMessages;
			public IEnumerable<string> MessageIds => implementation.MessageIds;

			public void DisableImagePrefetching() => implementation.DisableImagePrefetching();
			public void DownloadMessages() => implementation.DownloadMessages();
		}

		/// <summary>
		/// Casts SDK counts to int. The message lists are lazy Select projections, so each
		/// enumeration creates new wrapper objects.
		/// </summary>
		class iOSInbox : IInbox
		{
			/// <inheritdoc cref="LPInbox.Count"/>
			public int Count => (int) sdkInboxImplementation.Count;

			/// <inheritdoc cref="LPInbox.UnreadCount"/>
			public int UnreadCount => (int) sdkInboxImplementation.UnreadCount;

			/// <inheritdoc cref="LPInbox.AllMessages"/>
			public IEnumerable<Message> AllMessages =>
				sdkInboxImplementation.AllMessages.Select(m => new Message(new iOSMessage(m)));

			/// <inheritdoc cref="LPInbox.UnreadMessages"/>
			public IEnumerable<Message> UnreadMessages =>
				sdkInboxImplementation.UnreadMessages.Select(m => new Message(new iOSMessage(m)));

			/// <inheritdoc cref="LPInbox.MessagesIds"/>
			public IEnumerable<string> MessageIds => sdkInboxImplementation.MessagesIds;

			public void DisableImagePrefetching() => sdkInboxImplementation.DisableImagePrefetching();
			public void DownloadMessages() => sdkInboxImplementation.DownloadMessages();
			/// <summary>
			/// Read once when iOSInbox is constructed and kept for the instance's lifetime.
			/// </summary>
			LPInbox sdkInboxImplementation = global::AlsaRo.Bindings.Leanplum.Inbox;
		}

		/// <summary>
		/// Representation of Leanplum in-box message.
		/// </summary>
		public class Message : IMessage
		{
			/// <summary>
			/// Every member forwards here, so failures come from the iOS conversion.
			/// </summary>
			readonly iOSMessage implementation;

			public Message(iOSMessage m)
			{
				implementation = m;
			}

			/// <inheritdoc cref="LPInboxMessage.MessageId"/>
			public string MessageId => implementation.MessageId;

			/// <inheritdoc cref="LPInboxMessage.Title"/>
			public string Title => implementation.Title;

			/// <inheritdoc cref="LPInboxMessage.Subtitle"/>
			public string Subtitle => implementation.Subtitle;

			/// <inheritdoc cref="LPInboxMessage.DeliveryTimestamp"/>
			public DateTime DeliveryTimestamp => implementation.DeliveryTimestamp;

			/// <inheritdoc cref="LPInboxMessage.ExpirationTimestamp"/>
			public DateTime? ExpirationTimestamp => implementation.ExpirationTimestamp;

			/// <inheritdoc cref="LPInboxMessage.IsRead"/>
			public bool IsRead => implementation.IsRead;

			/// <inheritdoc cref="LPInboxMessage.ImageFilePath"/>
			public string ImageFilePath => implementation.ImageFilePath;

			/// <inheritdoc cref="LPInboxMessage.ImageURL"/>
			public string ImageUrl => implementation.ImageUrl;

			/// <inheritdoc cref="LPInboxMessage.Data"/>
			public JToken Data => implementation.Data;
			/// <inheritdoc cref="LPInboxMessage.MarkAsRead"/>
			public void MarkAsRead() => implementation.MarkAsRead();

			/// <inheritdoc cref="LPInboxMessage.Read"/>
			public void Read() => implementation.Read();

			/// <inheritdoc cref="LPInboxMessage.Remove"/>
			public void Remove() => implementation.Remove();

			/// <summary>
			/// Data serializes and parses on every call and can throw, for example when the payload
			/// is not a JSON object; the exception is logged, data is null and the method returns
			/// false.
			/// </summary>
			public bool TryGetData(out JToken data)
			{
				try
				{
					data = Data;
					return true;
				}
				catch (Exception exception)
				{
					data = default(JToken);
					Logger.Write($"[Leanplum] : failed to get data for inbox message : {exception}");
					return false;
				}
			}
		}

		public class iOSMessage : IMessage
		{
			readonly LPInboxMessage sdkImplementation;
			public iOSMessage(LPInboxMessage sdkImplementation)
			{
				this.sdkImplementation = sdkImplementation;
			}

			/// <inheritdoc cref="LPInboxMessage.MessageId"/>
			public string MessageId => sdkImplementation.MessageId;

			/// <inheritdoc cref="LPInboxMessage.Title"/>
			public string Title => sdkImplementation.Title;

			/// <inheritdoc cref="LPInboxMessage.Subtitle"/>
			public string Subtitle => sdkImplementation.Subtitle;

			/// <inheritdoc cref="LPInboxMessage.DeliveryTimestamp"/>
			public DateTime DeliveryTimestamp => (DateTime)sdkImplementation.DeliveryTimestamp;

			/// <inheritdoc cref="LPInboxMessage.ExpirationTimestamp"/>
			public DateTime? ExpirationTimestamp
			{
				get
				{
					// A missing SDK expiration gives null; otherwise the SDK date is cast to
					// DateTime.
					if (sdkImplementation.ExpirationTimestamp != null)
					{
						return (DateTime)sdkImplementation.ExpirationTimestamp;
					}

					return null;
				}
			}

			/// <inheritdoc cref="LPInboxMessage.IsRead"/>
			public bool IsRead => sdkImplementation.IsRead;

			/// <inheritdoc cref="LPInboxMessage.ImageFilePath"/>
			public string ImageFilePath => sdkImplementation.ImageFilePath;

			/// <inheritdoc cref="LPInboxMessage.ImageURL"/>
			public string ImageUrl => sdkImplementation.ImageURL?.ToString();

			/// <inheritdoc cref="LPInboxMessage.Data"/>
			public JToken Data
			{
				get
				{
					// The SDK dictionary is serialized to pretty-printed JSON and then parsed, and
					// missing data becomes "{}", so a message with no data yields an empty
					// JObject.
					var json = sdkImplementation.Data != null
						? Foundation.NSJsonSerialization.Serialize(
							sdkImplementation.Data, Foundation.NSJsonWritingOptions.PrettyPrinted, out var error
						).ToString()
						: "{}";
					return JObject.Parse(json);
				}
			}

			/// <inheritdoc cref="LPInboxMessage.MarkAsRead"/>
			public void MarkAsRead() => sdkImplementation.MarkAsRead();

			/// <inheritdoc cref="LPInboxMessage.Read"/>
			public void Read() => sdkImplementation.Read();

			/// <inheritdoc cref="LPInboxMessage.Remove"/>
			public void Remove() => sdkImplementation.Remove();

		}
	}
}
