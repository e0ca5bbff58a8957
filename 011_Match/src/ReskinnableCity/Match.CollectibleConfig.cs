/*
 * Holds plain settings fields for one collectible and has no behavior.
 */
namespace Match.ReskinnableCity
{
	public class CollectibleConfig
	{
		public string CharWidgetName;
		public string Marker;
		public string InitString;
		public string GoalString;
		public int AppearsAfter;
		public string StoryIcon;
	}
}
