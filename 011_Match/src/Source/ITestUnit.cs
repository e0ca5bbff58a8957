namespace Match.Source
{
	/// <summary>Marks a test list entry (TestUnit).</summary>
	public interface ITestUnit
	{
	}
}
