namespace Match
{
	/// <summary>
	/// Values of tracking events that carry no amount; an informational event weighs nothing.
	/// </summary>
	public static class MetricWeight
	{
		public const int Information = 0;
	}
}
