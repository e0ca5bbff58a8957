/*
 * Keeps validation messages behind a single lock, so pool workers can add messages while other
 * code reads them. Reads return copied lists rather than the live collection. Each
 * ValidationMessage writes itself to the log when it is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.Testing.BundleValidation
{
	public class ValidationResult
	{
		public string ValidationTargetName;

		public List<ValidationMessage> Messages
		{
			get
			{
				List<ValidationMessage> messages = null;
				lock (collectionLock) {
					messages = this.messages.ToList();
				}
				return messages;
			}
		}

		private readonly List<ValidationMessage> messages = new List<ValidationMessage>();
		private readonly object collectionLock = new object();

		public void AddMessage(ValidationMessage message)
		{
			lock (collectionLock) {
				messages.Add(message);
			}
		}

		/// <summary>
		/// Returns true only when the message was not already contained and was added.
		/// </summary>
		public bool AddUniqueMessage(ValidationMessage message)
		{
			var success = false;
			lock (collectionLock) {
				if (!messages.Contains(message)) {
					messages.Add(message);
					success = true;
				}
			}
			return success;
		}

		public int MessagesCount()
		{
			var count = 0;
			lock (collectionLock) {
				count = messages.Count;
			}
			return count;
		}

		public IEnumerable<ValidationMessage> GetMessagesByCategory(MessageCategory category, bool exclude = false)
		{
			IEnumerable<ValidationMessage> filteredMessages = null;
			lock (collectionLock) {
				// With exclude false, the result holds messages whose Category has the flag; with
				// exclude true, it holds the others. For example, Error with exclude true returns
				// every message without the Error flag.
				filteredMessages = messages.Where(m => exclude != m.Category.HasFlag(category)).ToList();
			}
			return filteredMessages;
		}

		public bool NoErrors()
		{
			return !GetMessagesByCategory(MessageCategory.Error, false).Any();
		}

		public bool NoWarnings()
		{
			return !GetMessagesByCategory(MessageCategory.Warning, false).Any();
		}

		public bool NoWarningsAndErrors()
		{
			return NoWarnings() && NoErrors();
		}
	}

	public class ValidationMessage
	{
		public MessageCategory Category;
		public string Message;

		public ValidationMessage(MessageCategory category, string message)
		{
			this.Category = category;
			this.Message = message;

			// The message is logged at construction, whether or not it is ever added to a result.
			Logger.Write(GetLoggerMessage());
		}

		public string GetLoggerMessage()
		{
			return $"[{Category.ToString().ToUpper()}][VALIDATE_BUNDLES] {Message}";
		}
	}
}
