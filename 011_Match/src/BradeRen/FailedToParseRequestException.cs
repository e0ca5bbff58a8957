/*
 * An exception that carries only a message string.
 */
namespace Match.BradeRen
{
	public class FailedToParseRequestException : System.Exception
	{
		public FailedToParseRequestException (string msg)
			: base (msg)
		{
		}
	}
}
