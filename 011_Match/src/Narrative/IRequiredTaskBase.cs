namespace Match.Narrative
{
	/// <summary>
	/// A narrative task that must still run its effect when the narrative is skipped.
	/// </summary>
	public interface IRequiredTaskBase
	{
	}
}
