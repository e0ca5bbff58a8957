namespace Match.BuildYourIsland
{
	/// <summary>
	/// An interface that makes badge behave in a different way than when calling Show() and Hide()
	/// </summary>
	public interface IManualControlBadge
	{
		/// <summary>
		/// SetShown sets visibility directly, and RefreshShown recomputes it.
		/// </summary>
		void SetShown(bool isShown);
		void RefreshShown();
	}
}
