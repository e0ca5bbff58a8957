namespace Match.BuildYourIsland
{
	/// <summary>
	/// Implemented by the global Match.Config; no caller reads members through it.
	/// </summary>
	public interface IConfig
	{
	}
}
