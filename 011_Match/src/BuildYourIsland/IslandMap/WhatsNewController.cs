/*
 * Plays the reward presentation on the island map as a coroutine. It first takes every scheduled
 * reward from the economy manager and saves the application data. If any rewards were taken, it
 * builds a WhatsNewGroup, hides the rest of the UI and runs two coroutines in parallel: the reward
 * sequence and a watcher for the scroll overflow arrows. Both coroutines read the shared whatsNew
 * field, so Run must assign it before either starts. The sequence animates the slots in, handles
 * reveals, waits for a claim click, and flies tickets, slots and fame to their targets. It then
 * hides the group, and hiding the group ends the watcher.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;
using TravelMatch.Types.Components;
using Toolbox = Lime.Toolbox;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.BuildYourIsland.IslandMap.Interface.WhatsNew;

namespace Match.BuildYourIsland.IslandMap;

public class WhatsNewController(IslandMapDialog map)
{
	/// <summary>
	/// Null until Run creates the group; ProcessScrollOverflow, ProcessWhatsNew, RevealRewardsLoop
	/// and TapToSkip all dereference it.
	/// </summary>
	private WhatsNewGroup whatsNew;

	private UserInterface ui => map.UI;

	public IEnumerator<object> Run()
	{
		// Consuming the model
		List<EconomyManager.IReward> rewards = new();
		// Keeps consuming until TryConsumeScheduledReward reports nothing left, so all pending
		// rewards are shown in one pass.
		while (true)
		{
			if (!map.EconomyManager.TryConsumeScheduledReward(map.Model, out var reward))
				break;
			rewards.Add(reward);
		}

		// Saves even when nothing was consumed, so consumption is persisted before any animation
		// runs.
		The.ApplicationData.Save();

		// With no rewards the group is never created and whatsNew stays unset.
		if (!rewards.Any())
			yield break;

		TaskResult<WhatsNewGroup> whatsNewTR = new();
		yield return ui.CreateWhatsNew(whatsNewTR);
		whatsNew = whatsNewTR.Value;

		// The group is disposed once the whole sequence and the counter restore have finished.
		using (whatsNew)
		{
			// Hide all group
			yield return ui.HideAll(false);
			ui.SidePanel.IndicationAni.Disable(true);
			ui.TicketCounter.PlusShowHideAni.Hide(true);

			// Open the group
			yield return whatsNew.ShowHideAni.Show(false);

			// ProcessScrollOverflow loops while the group is shown, and ProcessWhatsNew hides the
			// group as its last step, so the two coroutines finish together.
			yield return TaskExtensions.RunParallel
			(
				ProcessWhatsNew(rewards),
				ProcessScrollOverflow()
			);

			// Restores the plus button that was hidden before the group opened, then syncs the
			// counter to the economy's ticket total.
			ui.TicketCounter.PlusShowHideAni.Show(false);
			ui.TicketCounter.Set(map.EconomyManager.Tickets, true);
		}

	}

	private IEnumerator<object> ProcessScrollOverflow()
	{
		// A slot counts as cut off only when more than this many units of it lie past the view
		// edge, so thin slivers do not light an arrow.
		float detectionThreshold = 40;
		WaitPredicate waitAction = TaskExtensions.CompletedPredicate;
		while (whatsNew.ShowHideAni.IsShown)
		{
			// Each pass first waits for the hide/show animations started by the previous pass,
			// then re-evaluates.
			yield return waitAction;
			waitAction = TaskExtensions.CompletedPredicate;

			if (whatsNew.SlotScrollView.IsContentFits)
			{
				waitAction = TaskExtensions.WaitAll
				(
					whatsNew.OverflowLeftShowHideAni.Hide(false),
					whatsNew.OverflowRightShowHideAni.Hide(false)
				);
				continue;
			}

			// Ticket slots already playing their removal animation are ignored, so departing slots
			// do not keep an arrow lit.
			var slotsEnumerable = whatsNew.SlotScrollView.Slots.Where
			(
				s => s is not TicketsSlot { RemoveAni.IsActivated: true }
			);


			var leftSlotsToCheck = slotsEnumerable.Where
			(
				s => whatsNew.SlotScrollView.ScrollPosition > whatsNew.SlotScrollView.PositionToView(s.Root.Position.X + detectionThreshold, 0)
			);

			var rightSlotsToCheck = slotsEnumerable.Where
			(
				s => whatsNew.SlotScrollView.ScrollPosition < whatsNew.SlotScrollView.PositionToView(s.Root.Position.X + s.Root.Size.X - detectionThreshold, 0)
			);

			// An arrow is shown only if at least one slot that has already appeared is cut off on
			// that side.
			if (!leftSlotsToCheck.Any(s => s.IsAppeared))
				waitAction = TaskExtensions.WaitAll(waitAction, whatsNew.OverflowLeftShowHideAni.Hide(false));
			else
				waitAction = TaskExtensions.WaitAll(waitAction, whatsNew.OverflowLeftShowHideAni.Show(false));

			if (!rightSlotsToCheck.Any(s => s.IsAppeared))
				waitAction = TaskExtensions.WaitAll(waitAction, whatsNew.OverflowRightShowHideAni.Hide(false));
			else
				waitAction = TaskExtensions.WaitAll(waitAction, whatsNew.OverflowRightShowHideAni.Show(false));
		}
	}

	private IEnumerator<object> ProcessWhatsNew(List<EconomyManager.IReward> rewards)
	{
		yield return whatsNew.StateAni.SwitchState(WhatsNewState.Begin);
		// A true key sorts first, giving effects, then upgrades, then exact SpotSkinReward, then
		// types derived from it, then everything else. For example, [Upgrade, derived skin,
		// Effect, SpotSkin] becomes [Effect, Upgrade, SpotSkin, derived skin].
		rewards = rewards
			.OrderByDescending(r => r is EconomyManager.EffectReward)
			.ThenByDescending(r => r is EconomyManager.UpgradeReward)
			.ThenByDescending(r => r.GetType() == typeof(EconomyManager.SpotSkinReward))
			.ThenByDescending(r => r is EconomyManager.SpotSkinReward)
			.ToList();

		whatsNew.RewardsCountAni.Set(rewards.Count);
		yield return whatsNew.SetupSlots(map, rewards);

		using (whatsNew.SlotScrollView.LockScrolling())
		{
			// Slots visible on screen appear one by one and each is awaited; off-screen slots are
			// started with the true flag and not awaited.
			foreach (var slot in whatsNew.Slots)
			{
				if (whatsNew.SlotScrollView.IsSlotOnScreen(slot))
					yield return slot.RunAppearAni();
				else
					slot.RunAppearAni(true);
			}

			// Show skin side-panel
			yield return whatsNew.StateAni.SwitchState(WhatsNewState.SkinsAppeared);
		}

		// Show collect/reveal
		if (whatsNew.Slots.OfType<IRevealableSlot>().Any())
		{
			yield return whatsNew.StateAni.SwitchState(WhatsNewState.ShowReveal);
			yield return RevealRewardsLoop();
		}

		// After this state switch, events are discarded frame by frame until a ClaimClicked is
		// dequeued.
		yield return whatsNew.StateAni.SwitchState(WhatsNewState.Summary);

		// Show summary
		while (!ui.EventQueue.TryDequeue(out var generatedEvent) || generatedEvent is not ClaimClicked)
			yield return null;

		using (TapToSkip())
		using (whatsNew.SlotScrollView.LockScrolling())
		{
			// Started but not awaited here; it is awaited alongside the slot flight, or directly
			// when no slots remain.
			var claimSummaryPredicate = whatsNew.StateAni.SwitchState(WhatsNewState.ClaimSummary);

			TicketsSlot[] ticketSlots = whatsNew.Slots.OfType<TicketsSlot>().ToArray();
			if (ticketSlots.Any())
			{
				yield return ui.TicketCounter.ShowHideAni.Show(false);

				yield return whatsNew.SlotScrollView.ScrollTo(ticketSlots.First(), false);

				var spawnPredicates = new Dictionary<TicketsSlot, WaitPredicate>();
				var totalPredicates = new List<WaitPredicate>();
				var totalTickets = ticketSlots.Sum(s => s.Tickets);

				yield return TaskExtensions.RunParallel
				(
					ProcessSpawn(),
					ProcessDespawn()
				);

				yield return TaskExtensions.WaitAll(totalPredicates);

				var ticketsAttentionAni = ((TicketCounterGroup)ui.TicketCounter).AttentionAni;
				yield return ticketsAttentionAni.Show(false);
				yield return ticketsAttentionAni.Hide(false);

				IEnumerator<object> ProcessSpawn()
				{
					// A duration, not a rate: slot count times one fly animation plus the spawn
					// time of the last slot's tickets minus one. With 3 slots, 0.5 per animation
					// and a last spawn of 0.4, it is 1.9.
					float speed = (float)(ticketSlots.Length * ui.TicketCounter.ResourcesFlyAni.CalcAnimationDuration()
						+ ui.TicketCounter.ResourcesFlyAni.CalcSpawnDuration(ticketSlots.Last().Tickets - 1));
					var animationWasIncremented = false;

					foreach (var slot in ticketSlots)
					{
						slot.Set(0, (float)ui.TicketCounter.ResourcesFlyAni.CalcSpawnDuration(slot.Tickets));

						ui.TicketCounter.ResourcesFlyAni.FlyResources(slot.ResourcesFlyStartWidget, slot.Tickets, out var spawnContext);
						spawnPredicates[slot] = spawnContext.WaitSpawnCompleted();
						totalPredicates.Add(spawnContext.WaitAnimationCompleted());

						// The next slot starts spawning only after this slot's first item lands.
						yield return spawnContext.WaitFirstItemAnimationCompleted();

						// To avoid whole-UI blocking process by setting long tickets animation
						if (!animationWasIncremented)
						{
							// The counter is raised by the full total once, on the first landing,
							// and its completion joins totalPredicates.
							totalPredicates.Add(ui.TicketCounter.Set(ui.TicketCounter.CurrentValue + totalTickets, speed));
							animationWasIncremented = true;
						}
					}
				}

				IEnumerator<object> ProcessDespawn()
				{
					yield return TaskExtensions.RunParallel(ticketSlots.Select(s => ProcessSlotDespawn(s)).ToArray());
				}

				IEnumerator<object> ProcessSlotDespawn(TicketsSlot slot)
				{
					// Despawn coroutines start in parallel with ProcessSpawn and may run before
					// their slot is registered, so each one polls every frame.
					while (!spawnPredicates.TryGetValue(slot, out var spawnPredicate))
						yield return null;
					yield return spawnPredicates[slot];

					yield return slot.RemoveAni.Run();
					yield return whatsNew.SlotScrollView.RemoveSlotTask(slot, 0.35f);
					slot.Dispose();
				}
			}

			if (whatsNew.Slots.Any())
			{
				yield return ui.TicketCounter.ShowHideAni.Hide(false);

				// Scrolls to half of the span between the minimum and maximum scroll positions.
				yield return whatsNew.SlotScrollView.ScrollTo((whatsNew.SlotScrollView.MaxScrollPosition
					- whatsNew.SlotScrollView.MinScrollPosition) / 2, false);


				Widget slotTargets = whatsNew.SlotTargets;
				// Cast throws if any remaining slot is not a MapObjectSlot.
				MapObjectSlot[] slots = whatsNew.SlotScrollView.Slots.Cast<MapObjectSlot>().ToArray();

				// Reparents each slot under the targets widget while keeping its on-screen
				// position.
				foreach (var slot in slots)
				{
					var position = slot.Root.CalcPositionInSpaceOf(slotTargets);
					whatsNew.SlotScrollView.Erase(slot);
					slotTargets.AddNode(slot.Root);
					slot.Root.Position = position;
				}

				float speed = 170;
				var targetIterator = whatsNew.TargetIterator();
				whatsNew.CollectSound.Play();
				yield return TaskExtensions.WaitAll
				(
					slots
						.Zip(targetIterator)
						.Select
						(
							kv =>
							{
								// Slots farther from the middle fly faster. With 5 slots the
								// offset is 2, so indices 0 and 4 get multiplier 3 (speed 510) and
								// index 2 gets 1 (speed 170).
								float osset = (slots.Length - 1) / 2f;
								float multiplier = 1 + (osset - slots.IndexOf(kv.Item1)).Abs();
								kv.Item1.FameShowHideAni.Hide(false);
								return kv.Item1.FlyToTarget(kv.Item2, speed * multiplier);
							})
						.ToArray()
						.Append(claimSummaryPredicate)
						.Append(whatsNew.HighlightShowHideAni.Show(false))
				);
				whatsNew.CollectSound.Stop();

				yield return TaskExtensions.WaitAll
				(
					ui.ProgressBar.ShowHideAni.Show(false),
					ui.SidePanel.ShowHideAni.Show(false)
				);
				// Flies the summed fame of all fame rewards from the target named "1".
				yield return CommonFunctional.FlyResources
				(
					map,
					slotTargets["1"],
					rewards.OfType<EconomyManager.IFameReward>().Sum(r => r.Fame)
				);

				// The highlight is shown only when the bar sits exactly at its goal, but it is
				// hidden below in every case.
				if (ui.ProgressBar.CurrentValue == ui.ProgressBar.GoalAmount)
					yield return ui.ProgressBar.PenetrationHighlightAni.Show(false);

				var ignoreList = new List<WaitPredicate>
				{
					whatsNew.StateAni.SwitchState(WhatsNewState.ClaimSummaryEnd),
					whatsNew.HighlightShowHideAni.Hide(false)
				};

				yield return ui.ProgressBar.PenetrationHighlightAni.Hide(false);

				ui.SidePanel.WhatsNewHighlightAni.Run();

				foreach (var slot in slots)
				{
					// Flights are staggered: each slot's flight starts after the previous one
					// signals WaitForNext, and every flight joins ignoreList for the final wait.
					ignoreList.Add(slot.FlyAni.Run(ui.SidePanel.OpenPanelButton));

					yield return slot.FlyAni.WaitForNext();
				}

				yield return TaskExtensions.WaitAll(ignoreList);

				yield return ui.SidePanel.WhatsNewHighlightAni.End();
				ui.SidePanel.ShowHideAni.Hide(false);

				foreach (var slot in slots)
					slot.Dispose();
			}
			else
			{
				// With no slots left, only the claim states play out.
				yield return claimSummaryPredicate;
				yield return whatsNew.StateAni.SwitchState(WhatsNewState.ClaimSummaryEnd);
			}
		}

		// Hiding the group here also ends ProcessScrollOverflow.
		yield return CommonFunctional.CompleteThresholds(map);
		yield return whatsNew.ShowHideAni.Hide(false);
	}

	/// <summary>
	/// Polls the event queue once per frame. Clicking each unrevealed slot reveals them one at a
	/// time, and after the last one the state switches to Reveal. A reveal click reveals all
	/// remaining slots in turn, each scrolled to the centre first. The animations started by clicks
	/// are collected and awaited before the method returns.
	/// </summary>
	private IEnumerator<object> RevealRewardsLoop()
	{
		var revealPredicates = new List<WaitPredicate>();
		var exitLoop = false;
		while (!exitLoop)
		{
			if (!ui.EventQueue.TryDequeue(out var generatedEvent))
			{
				yield return null;
				continue;
			}

			switch (generatedEvent)
			{
				case SlotClicked { Value: IRevealableSlot slot } when !slot.IsRevealed:
					revealPredicates.Add(slot.RunRevealAni());

					// Inside the switch, continue resumes the while loop, waiting for more clicks
					// while any slot is still unrevealed.
					if (whatsNew.Slots.OfType<IRevealableSlot>().Any(s => !s.IsRevealed))
						continue;

					yield return whatsNew.StateAni.SwitchState(WhatsNewState.Reveal);
					exitLoop = true;
					break;

				// Clicks on slots already revealed or not revealable are ignored.
				case SlotClicked:
					continue;

				case RevealClicked:
					using (whatsNew.SlotScrollView.LockScrolling())
					using (TapToSkip())
					{
						yield return whatsNew.StateAni.SwitchState(WhatsNewState.Reveal);

						foreach (var slot in whatsNew.Slots.OfType<IRevealableSlot>().Where(s => !s.IsRevealed))
						{
							yield return whatsNew.SlotScrollView.ScrollTo(whatsNew.SlotScrollView.PositionToViewInCenter(slot.Root.Center.X), false);
							yield return slot.RunRevealAni();
						}
					}

					exitLoop = true;
					break;

				default:
					// Any other event type is passed to the shared handler and the loop continues.
					EventQueue.HandleUnknownEvent(generatedEvent, this);
					continue;
			}
		}

		yield return TaskExtensions.WaitAll(revealPredicates);
	}

	/// <summary>
	/// Creates a lock tied to the current group; callers scope it with using so it is disposed when
	/// the block ends.
	/// </summary>
	private TapToSkipLock TapToSkip() => new(whatsNew);
}
