/*
 * Lets an event decide, and set, whether the game screen highlights stripes.
 */
namespace Match
{
	public interface IStripesHighlightEvent
	{
		bool ShouldGameScreenBeAbleToHighlightStripes();
		void SetGameScreenStripesHighlightShown(bool shown);
	}
}
