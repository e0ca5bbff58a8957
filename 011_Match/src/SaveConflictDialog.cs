namespace Match
{
	/// <summary>
	/// The save conflict prompt; the choice is Local or Remote, and Server names the remote side.
	/// </summary>
	public class SaveConflictDialog : SaveConflictDialogExtended
	{
		public enum PlayerChoice { Local, Remote, Server = Remote }

		public SaveConflictDialog(GameProgress local, GameProgress server) : base(local, server) { }
	}
}
