/*
 * Two map flow events share the current bingo's badge on the map and coordinate through the
 * badge's CanBeShown flag. The introduction flow runs while bingo is pre-active and its
 * introduction tutorial is unseen: it reveals and scrolls to the badge under an input lock, then
 * plays the tutorial. The badge flow covers the other case, where assets are missing or the
 * tutorial is already shown, and only reveals the badge. Neither is show-once; setting CanBeShown
 * is what stops the badge flow from triggering again.
 */
using System.Collections.Generic;
using System.Linq;
using TravelMatch.Types;
using Match.ScreensAndDialogs.Map;
using Match.Tutorial;

namespace Match {
	public class BingoIntroductionFlow : MapFlowEvent<Map> {
		public override bool ShowOnce => false;

		public override IEnumerator<object> PlayEventTask(Map map) {
			var bingo = The.EventManager.ActualBingo;
			var badge = map.BadgeManager.Badges.OfType<Bingo.BingoBadge>().FirstOrDefault(b => b.@event == bingo);
			// As in the badge flow, badge is null-checked here. ShouldShow checks only the
			// bingo state, not whether a badge exists.
			if(badge == null) {
				yield break;
			}
			badge.CanBeShown = true;
			using(new LockingFrame(map.Root)) {
				yield return Map.AwaitForCrossfadeClosureTask();
				yield return map.BadgeManager.TryShowBadgeTask(badge, false);
				map.BadgeManager.ScrollTo(badge);
			}
			yield return bingo.ShowIntroductionTutorialTask(badge, map.City);
		}

		public override bool ShouldShow(Map map) {
			var bingo = The.EventManager.ActualBingo;
			return bingo.IsAssetsAvailable() && bingo.IsPreActive() && !TutorialType.BingoIntroduction.IsShown() && Bingo.IsAvailableOnCityMap(map.City);
		}
	}

	public class BingoBadgeIntroductionFlow : MapFlowEvent<Map> {
		public override bool ShowOnce => false;

		public override IEnumerator<object> PlayEventTask(Map map) {
			var bingo = The.EventManager.ActualBingo;
			var badge = map.BadgeManager.Badges.OfType<Bingo.BingoBadge>().FirstOrDefault(b => b.@event == bingo);
			if(badge == null) {
				yield break;
			}
			badge.CanBeShown = true;
			yield return Map.AwaitForCrossfadeClosureTask();
			yield return map.BadgeManager.TryShowBadgeTask(badge, false);
		}

		public override bool ShouldShow(Map map) {
			var bingo = The.EventManager.ActualBingo;
			var badge = map.BadgeManager.Badges.OfType<Bingo.BingoBadge>().FirstOrDefault(b => b.@event == bingo);
			// This is true only when assets are missing or the tutorial has been seen, a badge
			// exists, and it is still hidden. Once PlayEventTask sets CanBeShown this returns
			// false, so the flow does not repeat.
			if(!bingo.IsAssetsAvailable() || TutorialType.BingoIntroduction.IsShown()) {
				if(badge != null) {
					return !badge.CanBeShown;
				}
			}
			return false;
		}
	}
}
