namespace Match
{
	/// <summary>Lengths of time in seconds.</summary>
	public static class Times
	{
		public const int SecondsInHour = 3600;
		public const int SecondsInDay = 24 * SecondsInHour;
	}
}
