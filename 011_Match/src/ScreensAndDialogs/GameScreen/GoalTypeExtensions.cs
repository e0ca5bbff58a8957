/*
 * Maps between goal types and item kinds for marble goals, and sorts goal types into marble,
 * resource and multi-cell groups. A marble goal's index is its enum value minus 16, and its item
 * kind is that index plus 3. GetGoalTypeFromMarbleKind therefore inverts GetMarbleGoalKind, and
 * the int helpers apply the same offset of 3.
 */
namespace Match.ScreensAndDialogs.GameScreen
{
	public static class GoalTypeExtensions
	{
		public static bool IsMarbleGoal (this GameScreen.GoalType goalType)
		{
			// Relies on Marble00 through Marble07 being consecutive values in the enum.
			return goalType >= GameScreen.GoalType.Marble00 && goalType <= GameScreen.GoalType.Marble07;
		}

		public static bool IsResourceGoal (this GameScreen.GoalType goalType)
		{
			return goalType == GameScreen.GoalType.Art || goalType == GameScreen.GoalType.Tech ||  goalType == GameScreen.GoalType.Sci;
		}

		public static int GetMarbleGoalIndex (this GameScreen.GoalType goalType)
		{
			// This does no range check, so a goal that is not a marble goal gives an index with no
			// meaning; test IsMarbleGoal first.
			return (int)goalType - 16;
		}

		public static ItemKind GetMarbleGoalKind (this GameScreen.GoalType goalType)
		{
			return (ItemKind)(GetMarbleGoalIndex(goalType) + 3);
		}

		public static GameScreen.GoalType GetGoalTypeFromMarbleKind (this ItemKind kind)
		{
			// Example: kind value 5 gives 16 + 2 = 18, which is returned only if it lies in the
			// Marble00..Marble07 range; otherwise the result is None.
			var goalType = 16 + ((int)kind - 3);
			if (GoalTypeExtensions.IsMarbleGoal((GameScreen.GoalType)goalType))
				return (GameScreen.GoalType)goalType;
			else
				return GameScreen.GoalType.None;
		}

		public static int GetMarbleGoalIndexFromKind (int kind)
		{
			return kind - 3;
		}

		public static ItemKind GetMarbleKindFromIndex (int index)
		{
			return (ItemKind)(index + 3);
		}

		public static int GetIndexFromResGoal (this GameScreen.GoalType goalType)
		{
			// The resource order is Tech 0, Art 1, Sci 2, and any other goal gives -1.
			switch (goalType) {
				case GameScreen.GoalType.Tech:
					return 0;
				case GameScreen.GoalType.Art:
					return 1;
				case GameScreen.GoalType.Sci:
					return 2;
				default:
					return -1;
			}
		}

		public static bool IsMultiCellMechanic (this GameScreen.GoalType type)
		{
			return type == GameScreen.GoalType.Cornerstone
			|| type == GameScreen.GoalType.MatchAround
			|| type == GameScreen.GoalType.HiddenObject
			|| type == GameScreen.GoalType.Walker
				|| type == GameScreen.GoalType.BakingMold
				|| type == GameScreen.GoalType.Carpet;
		}
	}
}
