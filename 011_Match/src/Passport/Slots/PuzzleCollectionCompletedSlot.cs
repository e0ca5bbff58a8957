/*
 * Counts the completed puzzles in the given collection and passes the count, formatted with "N0",
 * as the localization argument of the "Value" text.
 */
using System.Linq;
using Lime;
using Match.PuzzleEvent;

namespace Match.Passport.Slots
{
	public class PuzzleCollectionCompletedSlot : SlotWithTip
	{
		public PuzzleCollectionCompletedSlot(Widget root, PassportController passport, string collection) : base(root, passport)
		{
			var countCompleted = PuzzleEventCollectionsConfig.GetCompletedPuzzlesInCollection(collection).ToList().Count;
			(Root["Value"] as IText).SetLocalizeArguments(countCompleted.Localize("N0"));
		}
	}
}
