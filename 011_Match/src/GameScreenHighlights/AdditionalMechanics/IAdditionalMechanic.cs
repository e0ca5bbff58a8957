/*
 * Mechanics render themselves to text against a BoardModel and can produce copies through Clone.
 */
namespace Match.GameScreenHighlights.AdditionalMechanics
{
	public interface IAdditionalMechanic
	{
		string ToString(BoardModel model);

		IAdditionalMechanic Clone();
	}
}
