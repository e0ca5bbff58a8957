namespace Match.CIAP
{
	/// <summary>
	/// Defines the source of CIAP popup
	/// </summary>
	public enum CIAPPopupType
	{
		/// <summary>
		/// Unknown is 0, the default when no source is set.
		/// </summary>
		Unknown = 0,

		StartLevel = 1,

		InLevel = 2
	}
}
