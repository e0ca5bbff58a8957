/*
 * Marathon types, Default = 0 or Long = 1.
 */
namespace Match
{
	public enum MarathonType
	{
		Default = 0,
		Long    = 1,
	}
}
