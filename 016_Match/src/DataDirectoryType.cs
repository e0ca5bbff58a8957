namespace Match
{
	/// <summary>
	/// Documents is zero, so it is the value used when nothing is chosen.
	/// </summary>
	public enum DataDirectoryType
	{
		// search for library and cache: https://developer.apple.com/library/ios/qa/qa1719/_index.html
		Documents,
		Library,
		Cache
	}
}
