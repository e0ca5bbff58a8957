/*
 * Declares a bool-returning handler that takes one of two animation kinds and an ExtraLives event.
 */
namespace Match.ExtraLives
{
	public interface IExtraLivesAttractionRequestHandler
	{
		bool TryHandleAttractionRequest(UserAttractionAnimation aniType, ExtraLives @event);
	}

	public enum UserAttractionAnimation
	{
		FirstApply,
		Prolongation
	}
}
