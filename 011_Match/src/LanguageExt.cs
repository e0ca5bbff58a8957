namespace Match
{
	public static class LanguageExt
	{
		/// <summary>Languages outside English, French, Italian, German and Spanish.</summary>
		public static readonly string[] NoEfigsCountries = { "BR", "RU", "JP", "NL", "KR", "CN" };
	}
}
