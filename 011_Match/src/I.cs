using Lime;

namespace Match
{
	public static class I
	{
		/// <summary>The text under a localization key, the given text where the dictionary lacks the key.</summary>
		public static class Texts
		{
			public static string Get(string key, string text) => $"[{key}]{text}".Localize();
		}
	}
}
