namespace Match.BoardLogger
{
	/// <summary>
	/// A random-number event recorded in a board log frame.
	/// </summary>
	public interface IRandomData
	{
	}
}
