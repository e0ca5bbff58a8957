namespace Match
{
	/// <summary>
	/// Boosts all resources that game is given after the level.
	/// </summary>
	public interface IResourceBoosterEvent
	{
		/// <summary>
		/// Amount of boost in range for instance (0..1]
		/// zero means that booster is disabled (no boost happens).
		/// </summary>
		float ResourceBoosterAmount { get; }
	}
}
