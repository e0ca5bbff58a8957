/*
 * Plain data holder for a title, description, card name, character, card image and goal text.
 */
namespace TravelMatch.Types.Configs;

public class SoConfig
{
	public string Title;
	public string Description;
	public string CardName;
	public string Character;
	public string CardImage;
	public string GoalText;
}
