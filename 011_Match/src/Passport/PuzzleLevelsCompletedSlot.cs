/*
 * Sums the level counts of the city data of every puzzle in the player's progress and shows the
 * total.
 */
using System.Linq;
using Lime;
using Match.PuzzleEvent;

namespace Match.Passport
{
	namespace Slots
	{
		public class PuzzleLevelsCompletedSlot : SlotWithTip
		{
            public PuzzleLevelsCompletedSlot(Widget root, PassportController passport) : base(root, passport)
			{
				var value = PuzzleEventCollectionsConfig
					.GetPuzzles(The.Progress)
					.Sum(p => p.CityData.Levels.Count);

				(Root["Value"] as IText).SetLocalizeArguments(value.Localize());
			}
		}
	}
}
