/*
 * Gameplay event whose value is an ExtraLives instance, compared by that value.
 */
using Match.ExtraLives;

namespace Match.BuildYourIsland.IslandMap
{
	public class ExtraLivesApply : BasicGameplayEvent<ExtraLives.ExtraLives>
	{
	}
}
