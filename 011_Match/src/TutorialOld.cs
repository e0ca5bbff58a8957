namespace Match
{
	/// <summary>The older tutorial's switches; no rule disables the global goals.</summary>
	public class TutorialOld
	{
		public bool IsGlobalGoalsDisabled() => false;
	}
}
