namespace Match
{
	/// <summary>An island screen that shows passport goals.</summary>
	public interface IBuildYourIslandScreen
	{
		void RefreshGoals();
	}
}
