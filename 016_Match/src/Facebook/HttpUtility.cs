/*
 * Forwards URL encoding to System.Web.HttpUtility.UrlEncode and returns its result unchanged.
 */
namespace Match.Facebook
{
	public static class HttpUtility
	{
		public static string UrlEncode(string str)
		{
			return System.Web.HttpUtility.UrlEncode(str);
		}
	}
}
