/*
 * Types of resource that can be shown flying on the map.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public enum FlyResourceType
	{
		Gold,
		Science,
		Tech,
		Art,

		/// <summary>
		/// GreenGem is fixed at 6, so Tournament is 7 and CommunityGoal is 8. No member has the
		/// value 4 or 5.
		/// </summary>
		GreenGem = 6,

		#region Rare
		Tournament,
		#endregion
		#region Community goal
		CommunityGoal,
		#endregion
	}
}
