/*
 * Decides whether the player gets the current global gift and, if so, shows a dialog that grants
 * it. As a map flow event it always asks to be shown and simply runs TryToMakeGift, which is also
 * public and static. That method checks its gates in order: server time sync, a configured unlock
 * range covering the current server time, not having already claimed this same range, and a
 * non-empty reward list. The first failing gate writes its text to GlobalGiftMode.FailReason and
 * stops; passing all of them clears FailReason.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Overlay.Modes;

// ReSharper disable once CheckNamespace
namespace Match
{
	public class GlobalGiftEvent<T> : MapFlowEvent<T> where T : IMapInternals
	{
		public override IEnumerator<object> PlayEventTask(T map)
		{
			yield return TryToMakeGift();
		}

		public override bool ShouldShow(T map) => true;
		
		public static IEnumerator<object> TryToMakeGift()
		{
			if (!TimeServer.IsUsingServerTime())
			{
				GlobalGiftMode.FailReason = "Time not synced with server";
				yield break;
			}
			
			var utcNow = TimeServer.GetTime();
			var unlockRange = The.Config?.GlobalGiftUnlockRange;
			if (unlockRange == null)
			{
				GlobalGiftMode.FailReason = "GlobalGiftUnlockRange is null in config";
				yield break;
			}
			if (!unlockRange.Value.IsEffectiveInclusive(utcNow))
			{
				GlobalGiftMode.FailReason = "GlobalGiftUnlockRange is not effective in current time";
				yield break;
			}
			// Claiming stores the whole unlock range, so a player can claim again only once the
			// config holds a different range.
			if (The.Progress.LastReceivedGlobalGift.DeepEquals(unlockRange.Value))
			{
				GlobalGiftMode.FailReason = "Player just claimed current gift";
				yield break;
			}

			var giftDataList = The.Config?.GlobalGiftReward;
			if (giftDataList.IsNullOrEmpty())
			{
				GlobalGiftMode.FailReason = "GlobalGiftReward is null in config";
				yield break;
			}
			
			// A non-empty config list can still yield no rewards, so the result is checked on its
			// own.
			var rewards = giftDataList.GenerateBonuses(true);
			if (rewards.IsNullOrEmpty())
			{
				GlobalGiftMode.FailReason = "Rewards a empty after available check";
				yield break;
			}

			GlobalGiftMode.FailReason = null;
			// The dialog presents only the first reward, but the claim callback below applies the
			// whole list.
			var firstReward = rewards.First();
			// The callback runs only when the player claims. It applies the rewards, records the
			// range that the check above compares against, and then schedules a save.
			var giftDialog = new GiftDialog(firstReward, GetDescription(firstReward), () =>
			{
				rewards.Apply(null);
				The.Progress.LastReceivedGlobalGift = unlockRange.Value;
				The.ApplicationData.SaveOnNextFrame();
				DataTracking.FireEventCollectChestBonus(rewards, "gift", The.Progress.GetCurrentCity(null));
			});
			yield return giftDialog.WaitForDisappear();
		}

		private static string GetDescription(ChestBonus reward)
		{
			var rewardName = GetNameForReward(reward);

			// Only the three life types named in GetNameForReward get the detailed text, and only
			// when they are timed. Any other reward falls back to the generic message.
			if (rewardName != null && reward.IsTimedBonus)
			{
				var secondsInDay = (int) (3600 * 24);
				// Amount is read as seconds and divided into whole days, for example 172800 /
				// 86400 = 2.
				var timeText = Toolbox.FormatDays(reward.Amount / secondsInDay);
				var name = rewardName.Localize();
				return "[33370]Congrats! You’ve been randomly selected to receive {0} for the next {1}!".Localize(name, timeText);
			}
			
			return "[33371]Congrats! You’ve been randomly selected to receive gift.";
		}

		private static string GetNameForReward(ChestBonus reward)
		{
			return reward.Type switch
			{
				ChestBonusType.ExtraLives1 => "[33372]ExtraLives1",
				ChestBonusType.ExtraLives2 => "[33373]ExtraLives2",
				ChestBonusType.ExtraLives6 => "[33374]ExtraLives6",
				_ => null,
			};
		}
	}
}
