/*
 * A tutorial that reports Closed and can be closed, immediately if asked.
 */
namespace Match
{
	public interface ITutorial
	{
		bool Closed { get; }
		void Close(bool immediate = false);
	}
}
