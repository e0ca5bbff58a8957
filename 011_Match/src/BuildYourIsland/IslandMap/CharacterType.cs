/*
 * Lists island characters, numbered from Sam = 0.
 */
namespace Match.BuildYourIsland.IslandMap
{
	public enum CharacterType
	{
		Sam = 0,
		Liam,
		Ethan,
		Agatha,
		Betty,
	}
}
