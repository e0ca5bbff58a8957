/*
 * Dialog that lists every unlocked area with monuments as a scrolling column of area slots, each
 * holding its monument slots. Slot and close buttons post events to a local queue, and MainTask
 * drains it in EventLoop until an exit, reskin or build-of-owned-monument event ends the loop. The
 * dialog then closes, and the caller reads MonumentResult and ResultAction; both stay unset after
 * a plain exit. Buying happens inline through a BuyMonumentDialog, followed by a rebuild that
 * keeps the scroll position and animates the new slot.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.IslandMap.MonumentsSummary;
using Orientation = TravelMatch.Types.Components.OrientationComponent;

namespace Match.BuildYourIsland.IslandMap
{
	public class MonumentsSummaryDialog : AsyncDialog
	{
		public enum DialogResult
		{
			Info,
			Reskin
		}

		public Monument MonumentResult { get; private set; }
		public MonumentDialogResult ResultAction { get; private set; }

		private IslandMapDialog map;
		private SlotScrollView<AreaSlot> slotScrollView;
		/// <summary>
		/// Filled by the close button, the back button and the slots built in RebuildSlots; read
		/// only by EventLoop.
		/// </summary>
		private EventQueue uiEventQueue = new EventQueue();

		public MonumentsSummaryDialog(IslandMapDialog map, bool showManually = true)
			: base($"{map.Event.GetFolderPath()}/MonumentsSummary", "Show", Layer.Dialog, showManually)
		{
			this.map = map;

			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			slotScrollView = new SlotScrollView<AreaSlot>(Root["AreaSlotsContainer"].AsFrame(), ScrollDirection.Vertical)
			{
				BounceZoneThickness = 0
			};

			// The slots are built before the start animation runs, so the animation plays over the
			// full list.
			yield return RebuildSlots();

			Root.RunAnimation("Start", "PlusAnimation");

			var btnClose = ((Widget) Root)["BtnClose"];
			btnClose.Clicked += () => uiEventQueue.Enqueue(ExitClicked.Instance);

			Root.Tasks.Add(MainTask);

			// After each orientation change, the orientation animators are reapplied without the
			// animation running, and the close-button group is resized to match the new layout.
			Root.Components.Get<Orientation>().OrientationApplied += () =>
			{
				Animation rootOrientationAnimation = Root.Animations.Find("Orientations");
				rootOrientationAnimation.ApplyAnimators(false);
				rootOrientationAnimation.IsRunning = false;

				AdjustRootSize();
			};
		}

		private void AdjustRootSize()
		{
			var contentWidget = slotScrollView.Content;
			contentWidget.ParentWidget.Layout.InvalidateConstraintsAndArrangement();
			contentWidget.Layout.InvalidateConstraintsAndArrangement();
			contentWidget.LayoutManager?.Layout();

			// Shrinks the close-button group only when the content is shorter than its viewport:
			// content 600 high in an 800 viewport takes 200 off BtnCloseGroup.
			if (contentWidget.Size.Y < contentWidget.ParentWidget.Size.Y)
			{
				float diff = contentWidget.ParentWidget.Size.Y - contentWidget.Size.Y;
				Root["BtnCloseGroup"].Height -= diff;
			}
		}

		private IEnumerator<object> RebuildSlots()
		{
			slotScrollView.Clear();

			var areaSlotTemplate = (Widget) Root["AreaSlotTemplate"];
			var monumentSlotTemplate = (Widget) Root["MonumentSlotTemplate"];

			// Unlocked areas that have no monuments get no slot.
			var areas = map.Areas.Where(a => a.IsUnlocked && a.Monuments.Any()).ToArray();
			var areaCount = areas.Length;
			var monumentCount = areas.Select(a => a.Monuments.Count).Sum();

			Widget[] areaTemplates = new Widget[areaCount];
			Widget[] monumentTemplates = new Widget[monumentCount];

			// All clones are made in one batch on the asset thread pool, and slots are assembled
			// only after it finishes.
			yield return AssetLoader.ThreadPool.EnqueueAssetsSafeWorkAndWait(() =>
			{
				for (var i = 0; i < areaCount; i++)
					areaTemplates[i] = (Widget) areaSlotTemplate.Clone();

				for (var i = 0; i < monumentCount; i++)
					monumentTemplates[i] = (Widget) monumentSlotTemplate.Clone();
			});

			var templateOffset = 0;
			for (int i = 0; i < areaCount; i++)
			{
				var area = areas[i];
				// Monument clones are handed out in area order: areas with 2 and 3 monuments get
				// clones 0-1 and 2-4.
				var monumentSlots = monumentTemplates.Skip(templateOffset).Take(area.Monuments.Count);

				var areaSlot = new AreaSlot(areaTemplates[i], area, area.Monuments, uiEventQueue, monumentSlots);

				slotScrollView.Add(areaSlot);
				templateOffset += area.Monuments.Count;
			}

			AdjustRootSize();
		}

		protected override bool HandleAndroidBackButton()
		{
			uiEventQueue.Enqueue(ExitClicked.Instance);
			return true;
		}

		private IEnumerator<object> MainTask()
		{
			yield return EventLoop();
			Close();
		}

		private IEnumerator<object> EventLoop()
		{
			while (true)
			{
				// Takes one event per pass and yields a frame only when the queue is empty.
				if (uiEventQueue.TryDequeue(out var uiEvent))
				{
					switch (uiEvent)
					{
						case ExitClicked _:
							yield break;

						case MonumentReskinClicked reskinClicked:
							MonumentResult = reskinClicked.Value.Monument;
							ResultAction = MonumentDialogResult.Reskin;
							yield break;

						case MonumentBuildClicked buildClicked:
							var slot = buildClicked.Value;
							var monument = slot.Monument;

							// An owned monument ends the loop at once, as Info if built or as
							// Reskin if not yet built.
							if (monument.Model.IsPurchased)
							{
								MonumentResult = monument;
								if (monument.IsBuilt)
								{
									ResultAction = MonumentDialogResult.Info;
								}
								else
								{
									ResultAction = MonumentDialogResult.Reskin;
								}

								yield break;
							}

							// A monument that cannot be bought ignores the tap and keeps the list
							// open.
							if (!map.EconomyManager.CanPurchaseMonument(monument.Model, out _))
							{
								continue;
							}

							// Opened with manual close, so it stays on screen after a purchase
							// while the list is rebuilt behind it.
							var buyMonumentDialog = new BuyMonumentDialog(map.Event, monument.Model, true);
							yield return buyMonumentDialog.WaitFlowFinished();

							if (!buyMonumentDialog.IsPurchased)
							{
								buyMonumentDialog.Close();
								yield return buyMonumentDialog.WaitForDisappear();
								continue;
							}

							map.EconomyManager.PurchaseMonument(monument.Model);
							The.ApplicationData.Save();
							// The scroll position is saved before the rebuild, because
							// RebuildSlots clears the view, and is restored after a forced layout.
							var scrollPos = slotScrollView.ScrollPosition;
							yield return RebuildSlots();
							The.World.LayoutManager.Layout();
							slotScrollView.ScrollTo(scrollPos, true);
							// The rebuild replaced every slot, so the slot for the bought monument
							// is looked up again by area and monument.
							slot = slotScrollView.Slots.First(a => a.Area == monument.Area).Slots
								.First(m => m.Monument == monument);
							// The new slot is set to Locked at once, and the buy dialog then
							// closes, so the Locked-to-NoSkin change plays in view.
							slot.StateAni.SwitchState(MonumentSlot.SlotState.Locked, true);
							buyMonumentDialog.Close();
							yield return buyMonumentDialog.WaitForDisappear();
							yield return slot.StateAni.SwitchState(MonumentSlot.SlotState.NoSkin);

							continue;
					}

					// Only events no case matched get here, because every case above either ends
					// the loop or continues it.
					EventQueue.HandleUnknownEvent(uiEvent, this);
				}
				else
				{
					yield return null;
				}
			}
		}
	}
}
