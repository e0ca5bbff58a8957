namespace Match
{
	public static class WindowUtils
	{
		/// <summary>Values of yes/no switches that the config keeps as ints.</summary>
		public static class YesNo
		{
			public const int No = 0;
		}
	}
}
