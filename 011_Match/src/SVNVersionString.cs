namespace Match
{
	/// <summary>
	/// The source revision that a release build writes in; a build from this tree has none.
	/// </summary>
	public static class SVNVersionString
	{
		public const string SvnRevisionString = "";
	}
}
