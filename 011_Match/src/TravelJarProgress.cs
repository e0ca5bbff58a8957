/*
 * Presents the travel jar state as properties that read and write the jar and PiggyBank fields on
 * The.Progress directly. The class holds no instance state of its own; its only field is a static
 * per-session flag. Balance changes normally go through AddCoins or SetCoins, which clamp to
 * 0..TravelJarMaximumBalance and stamp LastDeposit with server time. The event-over flag is stored
 * as the end time of the unlock range, so it reads as unshown again once a range with a different
 * end is set.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class TravelJarProgress
	{
		public bool PurchasableMessageShown
		{
			get { return The.Progress.JarIsPurchasableMessageShown; }
			set { The.Progress.JarIsPurchasableMessageShown = value; }
		}

		public bool FullMessageShown
		{
			get { return The.Progress.JarIsFullMessageShown; }
			set { The.Progress.JarIsFullMessageShown = value; }
		}

		public bool StartedMessageShown
		{
			get { return The.Progress.JarIsStartedMessageShown;}
			set { The.Progress.JarIsStartedMessageShown = value; }
		}

		public bool TwentyFourHoursRemainingMessageShown
		{
			get { return The.Progress.JarIsTwentyFourHoursRemainingMessageShown; }
			set { The.Progress.JarIsTwentyFourHoursRemainingMessageShown = value; }
		}

		/// <summary>
		/// Static and not stored in The.Progress, so it lasts only for the running process.
		/// </summary>
		public static bool TwentyFourHoursRemainingMessageShownCheckedThisSession;

		public int Balance
		{
			get { return The.Progress.PiggyBankBalance; }
			set { The.Progress.PiggyBankBalance = value; }
		}

		public DateTime LastDeposit
		{
			get { return The.Progress.PiggyBankLastDespoit; }
			set { The.Progress.PiggyBankLastDespoit = value; }
		}

		public DateTime LastCollect
		{
			get { return The.Progress.PiggyBankLastCollect; }
			set { The.Progress.PiggyBankLastCollect = value; }
		}

		public int LastCollectLevel
		{
			get { return The.Progress.PiggyBankLastCollectLevel; }
			set { The.Progress.PiggyBankLastCollectLevel = value; }
		}

		public DateTime UnlockStart
		{
			get { return The.Progress.PiggyBankUnlockStart; }
			set { The.Progress.PiggyBankUnlockStart = value; }
		}

		public DateTime UnlockFinish
		{
			get { return The.Progress.PiggyBankUnlockFinish; }
			set { The.Progress.PiggyBankUnlockFinish = value; }
		}

		public UnlockRange GetCurrentUnlockRange()
		{
			return new UnlockRange { Begin = UnlockStart, End = UnlockFinish };
		}

		/// <summary>
		/// Comparing against the current End, rather than keeping a bool, makes a new unlock period
		/// count as not yet shown.
		/// </summary>
		public bool IsEventOverMessageShown()
		{
			return The.Progress.PiggyBankEventOverMessageShownTime == GetCurrentUnlockRange().End;
		}

		public void SetEventOverMessageAsShown()
		{
			The.Progress.PiggyBankEventOverMessageShownTime = GetCurrentUnlockRange().End;
		}

		public DateTime TutorialShownTime { get { return The.Progress.PiggyBankTutorialShownTime; } }

		public int ActivatedLevel
		{
			get { return The.Progress.PiggyBankActivatedLevel; }
			set { The.Progress.PiggyBankActivatedLevel = value; }
		}

		public DateTime ActivatedTime
		{
			get { return The.Progress.PiggyBankActivatedTime; }
			set { The.Progress.PiggyBankActivatedTime = value; }
		}

		public int BoughtTimes
		{
			get { return The.Progress.PiggyBankBoughtTimes; }
			set { The.Progress.PiggyBankBoughtTimes = value; }
		}

		/// <summary>
		/// With a maximum of 1000 and a balance of 950, adding 100 stores 1000, but tracking still
		/// reports 100. A negative amount lowers the balance, never below 0, and sends no event.
		/// LastDeposit is updated for any amount, and a null tier is reported as 0.
		/// </summary>
		public void AddCoins(int amount, bool sendEvents = true, City? city = null, int? level = null, int? tier = null, int levelVersion = 0)
		{
			Balance = Mathf.Clamp(Balance + amount, 0, The.Config.TravelJarMaximumBalance);
			if (sendEvents && amount > 0)
			{
				The.EventManager.TravelJar.DataTrackingFireEvent("", "fill", amount, city, level?.ToString(), tier.GetValueOrDefault(), levelVersion);
			}
			LastDeposit = TimeServer.GetTime();
		}

		/// <summary>
		/// Same clamping as AddCoins but absolute, and it fires no tracking event.
		/// </summary>
		public void SetCoins(int amount)
		{
			Balance = Mathf.Clamp(amount, 0, The.Config.TravelJarMaximumBalance);
			LastDeposit = TimeServer.GetTime();
		}

		public int StartFinishSetForLevelsRangeHash
		{ 
			get { return The.Progress.PiggyBankStartFinishSetForLevelsRangeHash; }
			set { The.Progress.PiggyBankStartFinishSetForLevelsRangeHash = value; }
		}

		public bool JarIsFullEventSent
		{
			get { return The.Progress.PiggyBankJarIsFullEventSent; }
			set { The.Progress.PiggyBankJarIsFullEventSent = value;} 
		}
	}
}
