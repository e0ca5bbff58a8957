namespace Match
{
	/// <summary>
	/// Actions which can be used in e2e tests.
	/// </summary>
	public enum Match3TestItemKind
	{
		/// <summary>
		/// None is 0, the default for an unset action.
		/// </summary>
		None = 0,
		RandomItem = 1,
		Click = 2,
		PressAction = 3,
		MouseMove = 4,
		ReleaseAction = 5,
		PowerUpHighlight = 6,
	}
}
