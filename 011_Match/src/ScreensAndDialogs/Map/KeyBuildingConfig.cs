/*
 * Plain holder of four public strings, each null until assigned.
 */
namespace Match.ScreensAndDialogs.Map
{
	public class KeyBuildingConfig
	{
		public string Name;
		public string Description;
		public string HelperMessage;
		public string Image;
	}
}
