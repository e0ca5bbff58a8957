namespace Match
{
	/// <summary>
	/// As an extension method, it can be called on a null string without throwing.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// Return true if value represents empty or whitespace only Unicode string.
		/// If value is null returns true.
		/// </summary>
		public static bool IsNullOrWhiteSpace(this string value)
		{
			return string.IsNullOrWhiteSpace(value);
		}
	}
}
