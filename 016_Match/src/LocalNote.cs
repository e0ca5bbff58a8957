/*
 * Serializable note holding a sender, display fields and a SocialRequest, with flags kept as one
 * '|'-joined string; FromRequestType fills a note from the current user.
 */
using System;
using Match.Social;
using CO.Valmelia.Sdk.Core;

namespace Match
{
	[Serializable]
	public class LocalNote
	{
		public string SenderName;
		public string SenderRaveId;

		public string Message;
		public string Title;
		public string Icon;
		public string Sound;

		public SocialRequest GiftRequest;

		public string Flags;

		/// <summary>
		/// NONE is ignored; adding A then B gives "A|B", and a flag already present is appended
		/// again.
		/// </summary>
		public void AddFlag(LocalNoteFlag flag)
		{
			if (flag == LocalNoteFlag.NONE)
				return;

			if (Flags.IsNullOrWhiteSpace())
				Flags = flag.ToString();
			else
				Flags = string.Format("{0}|{1}", Flags, flag.ToString());
		}

		/// <summary>
		/// The creation time comes from TimeServer, and FriendId holds the sender's own id, the
		/// same value as SenderRaveId.
		/// </summary>
		public static LocalNote FromRequestType(SocialRequestType requestType)
		{
			var currentUser = RaveUsers.Current;

			var request = new SocialRequest();
			request.CreationDateTime = TimeServer.GetTime(false);
			request.FriendId = currentUser.RaveId;
			request.Type = requestType.GetId();
			request.Message = requestType.GetMessage();

			var note = new LocalNote()
			{
				GiftRequest = request,
				SenderName = currentUser.DisplayName,
				SenderRaveId = currentUser.RaveId,
			};

			return note;
		}
	}
}
