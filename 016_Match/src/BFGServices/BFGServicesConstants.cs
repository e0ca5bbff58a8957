/*
 * String keys for BFG service calls covering login, user segments, reward redemption, local notes,
 * read marking and registered friends.
 */
namespace Match.BFGServices
{
	public static class BFGServicesConstants
	{
		public const string LOGIN = "login";
		public const string GET_USER_SEGMENT_STATUS = "get_user_segment_status";
		public const string REDEEM_USER_REWARD = "redeem_user_reward";
		public const string GET_LOCAL_NOTE = "get_local_note";
		/// <summary>
		/// Same key as GET_LOCAL_NOTE with a _bg suffix added.
		/// </summary>
		public const string GET_LOCAL_NOTE_BG = "get_local_note_bg";
		public const string MARK_AS_READ = "mark_as_read";
		public const string REGISTERED_FRIENDS = "registered_friends";
	}
}
