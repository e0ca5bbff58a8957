/*
 * Builds the slot strip for the VIP spin wheel and hands it to a list view, which does all drawing
 * and scrolling; this class only passes on activate, close and scroll calls. Slots are shuffled
 * within each rarity, then interleaved in a fixed rarity order, and one random Premium slot is
 * picked as the stopping point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Events.VIPAccount.SpinTheWheel;

namespace Match.Events.VIPAccount
{
	public class SlotMachine
	{
		private readonly SlotMachineListView listView;

		public SlotMachineListView.Stage RollingStage => listView.RollingStage;

		public SlotMachine(Dictionary<Slot.ItemRarity, ChestBonus[]> rewards, Frame root)
		{
			var slots = CreateSlots(rewards);
			// The stopping point is drawn only from the Premium slots.
			var stoppingPoint = GetRandomPremiumSlot(slots);

			// The IAP variant has no arrows widget and no stop callback.
			listView = new IAPSlotMachineListView(root, null, slots, stoppingPoint, null);
		}

		public SlotMachine(SpinTheWheel.Event @event, Frame root, Widget arrows, Action<ChestBonus, Widget> wheelStopped)
		{
			var slots = CreateSlots(@event.Rewards);
			var stoppingPoint = GetRandomPremiumSlot(slots);

			listView = new SlotMachineListView(root, arrows, slots, stoppingPoint, wheelStopped);
			// The wheel starts active only when the event is ready to spin.
			listView.SetActive(@event.IsReadyToSpin, true);
		}

		private Slot GetRandomPremiumSlot(List<Slot> slots) =>
			Toolbox.Random(slots.FindAll(s => s.Rarity == Slot.ItemRarity.Premium));

		public void SetActive() => listView.SetActive(true, false);

		public void OnClose() => listView.OnClose();

		public void StartScroll(ChestBonus reward) => listView.StartScroll(reward);

		private List<Slot> CreateSlots(Dictionary<Slot.ItemRarity, ChestBonus[]> rewards)
		{
			var slotsDict = new Dictionary<Slot.ItemRarity, List<Slot>>();

			// ToList copies each rarity's bonuses before shuffling.
			foreach (var (rarity, bonuses) in rewards)
				slotsDict[rarity] = bonuses.ToList().Shuffle().Select(bonus => new Slot(bonus, rarity)).ToList();

			var rarityOrder = new[]
			{
				Slot.ItemRarity.Basic,      // Basic
				Slot.ItemRarity.Medium,     // Medium
				Slot.ItemRarity.Advanced,   // Advanced
				Slot.ItemRarity.High,       // High
				Slot.ItemRarity.Premium     // Premium
			};

			var shuffledSlots = new List<Slot>();
			var currentIndex = 0;

			// Round-robin: each pass takes the head of one rarity's list and skips empty ones,
			// until every list is empty. Example: Basic has 2 slots, Premium 1, the rest 0: Basic,
			// Premium, Basic.
			while (slotsDict.Any(kvp => kvp.Value.Any()))
			{
				var currentRarity = rarityOrder[currentIndex];
				// Every rarity in rarityOrder must be a key of rewards, or this lookup throws.
				var rarityList = slotsDict[currentRarity];

				if (rarityList.Any())
				{
					shuffledSlots.Add(rarityList[0]);
					rarityList.RemoveAt(0);
				}

				currentIndex = (currentIndex + 1) % rarityOrder.Length;
			}

			return shuffledSlots;
		}
	}
}
