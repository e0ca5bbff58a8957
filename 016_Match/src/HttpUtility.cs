/*
 * Wraps System.Web.HttpUtility.UrlEncode and returns the URL-encoded string.
 */
namespace Match
{
	public static class HttpUtility
	{
		public static string UrlEncode(string str)
		{
			return System.Web.HttpUtility.UrlEncode(str);
		}
	}
}
