/*
 * Eight passport page groups with implicit values 0 to 7.
 */
namespace Match.Passport
{
	public enum PagesGroup
	{
		PlayerInfo,
		ProgressionCity,
		DecorativeLite,
		Decorative,
		PuzzlesMain,
		Puzzles,
		Events,
		EventCity
	}
}
