/*
 * Declares a city's progression number.
 */
namespace Match
{
	public interface IProgressionCity
	{
		int ProgressionNumber { get; }
	}
}
