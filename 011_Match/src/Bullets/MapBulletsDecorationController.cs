/*
 * Registers map bullet decorations for daily events, marathons, friends' avatars, story items and
 * time trials, in that order.
 */
using Match.BuildYourIsland.TicketMania;

namespace Match.Bullets
{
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
