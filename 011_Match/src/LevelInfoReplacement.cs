/*
 * Override values for a level: item and board strings, marble goals, three separately stored
 * scored goals and an item kind replacement map.
 */
namespace Match
{
	public class LevelInfoReplacement
	{
		public string Items = null;
		public string Board = null;
		public LevelInfo.MarbleGoals Goals;
		public int ScienceGoal = 0;
		public int EngineeringGoal = 0;
		public int AestheticsGoal = 0;

		/// <summary>
		/// Marble kinds go into the Goals array at their marble number; the three scored goals are
		/// stored times 100, so setting 7 stores 700.
		/// </summary>
		public void SetGoalValue(ItemKind kind, int value)
		{
			if(kind.IsMarble()) {
				Goals.Goals[kind.ToMarbleNumber()] = value;
			} else if(kind == ItemKind.Marble1) {
				EngineeringGoal = value * 100;
			} else if(kind == ItemKind.Marble2){
				AestheticsGoal = value * 100;
			} else if(kind == ItemKind.Marble3) {
				ScienceGoal = value * 100;
			}
		}
		
		/// <summary>
		/// Reverses SetGoalValue's scaling, so a stored 700 reads back as 7; kinds matching no
		/// branch give -1.
		/// </summary>
		public int GetGoalValue(ItemKind kind)
		{
			if(kind.IsMarble()) {
				return Goals.Goals[kind.ToMarbleNumber()];
			} else if(kind == ItemKind.Marble1) {
				return EngineeringGoal / 100;
			} else if(kind == ItemKind.Marble2) {
				return AestheticsGoal / 100;
			} else if(kind == ItemKind.Marble3) {
				return ScienceGoal / 100;
			}
			return -1;
		}

		public System.Collections.Generic.Dictionary<ItemKind, ItemKind> ItemReplacements
			= new System.Collections.Generic.Dictionary<ItemKind, ItemKind>();
	}
}
