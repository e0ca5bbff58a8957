namespace Match
{
	/// <summary>Scene paths, nested by folder.</summary>
	public static class Scene
	{
		public static class Shell
		{
			public static class Passport
			{
				public const string FunFact = "Shell/Passport/FunFact";
			}
		}
	}
}
