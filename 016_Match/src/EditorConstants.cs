/*
 * Defines a single integer constant, the default stone interval, set to 20.
 */
namespace Match
{
	public static class EditorConstants
	{
		public const int DefaultStoneInterval = 20;
	}
}
