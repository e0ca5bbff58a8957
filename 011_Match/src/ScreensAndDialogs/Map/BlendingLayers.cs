namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Blend lengths, in frames, of the animation blenders put on map widgets.
	/// </summary>
	public enum BlendingLayers
	{
		CharacterA = 7
	}
}
