using Match.BuildYourIsland.CityCollectable;
using Match.BuildYourIsland.PredefinedMatchEvent;
using Match.BuildYourIsland.TicketMania;
using Match.Configuration.Story;
using Match.ScreensAndDialogs.FriendsInBulletList;
using Match.ScreensAndDialogs.Map.CityDecorator;
using Match.ScreensAndDialogs.Map.PurchasableTimeTrial;
using Match.TimeTrialEvent;

namespace Match.Bullets
{
	/// <summary>
	/// The regular map adds daily, marathon, friends, story and time-trial decorations on top of
	/// the common set.
	/// </summary>
	public class MapBulletsDecorationController : CommonBulletsDecorationController
	{
		public MapBulletsDecorationController()
		{
			AddDecoration(new DailyEventBulletsDecoration());
			AddDecoration(new MarathonBulletsDecoration());
			AddDecoration(new FriendsAvatarsBulletsDecoration());
			AddDecoration(new StoryItemBulletsDecoration());
			AddDecoration(new TimeTrialBulletsDecoration());
		}
	}
}
