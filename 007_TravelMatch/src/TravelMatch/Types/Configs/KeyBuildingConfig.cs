/*
 * Plain data holder for a key building's name, description, helper message and image.
 */
namespace TravelMatch.Types.Configs;

public class KeyBuildingConfig
{
	public string Name;
	public string Description;
	public string HelperMessage;
	public string Image;
}
