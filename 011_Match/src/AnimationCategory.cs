namespace Match
{
	/// <summary>Blend lengths, in frames, of the kinds of animation that characters switch between.</summary>
	public static class AnimationCategory
	{
		public const int Show = 7;
	}
}
