/*
 * Base for reskin controllers that edit one reskinable object on the island map and move the
 * player to another when a different spot or monument is tapped. The constructor records the
 * edited object, its current skin and the shared confirmation result, and marks the object as
 * current on the parent menu controller. HandleEvent runs the subclass's PrepareToSwap alongside
 * camera, menu and tap animations, clears pending UI events, then exits its loop with a fresh
 * controller for the tapped object.
 */
using Lime;
using Match.BuildYourIsland.IslandMap.Interface;

namespace Match.BuildYourIsland.IslandMap
{
	public abstract class BasicReskinController : SwitchController
	{
		protected IReskinable controlledReskinable;
		protected bool wasInitialyBuilt;
		protected IslandMapDialog map;
		protected ReskinMenuController parentController;
		protected BasicSkin jar;
		protected TaskResult<bool> isConfirmed;

		protected UserInterface ui => map.UI;
		protected ReskinMenuGroup reskinMenu => ui.ReskinMenu;

		public BasicReskinController(
			ReskinMenuController parentController,
			IslandMapDialog map,
			IReskinable reskinable,
			TaskResult<bool> isConfirmed,
			bool wasInitialyBuilt) : base(map.UI.EventQueue)
		{
			this.map = map;
			this.controlledReskinable = reskinable;
			this.jar = reskinable.CurrentSkin;
			this.isConfirmed = isConfirmed;
			this.parentController = parentController;
			this.wasInitialyBuilt = wasInitialyBuilt;

			// Done in the constructor, so the parent already points at this object before any
			// event is handled.
			parentController.CurrentReskinable = reskinable;
		}

		public override System.Collections.Generic.IEnumerator<object> HandleEvent(
			object @event,
			TaskResult<bool> wasHandled)
		{
			// Set to true first, so every tap case counts as handled even when it is ignored; only
			// unmatched event types reach the default case and reset it.
			wasHandled.Value = true;

			switch (@event)
			{
				case SpotTapDetected spotTapDetected:
				{
					Spot spot = spotTapDetected.Value;

					// Taps on the object already being edited, or when either side forbids
					// switching, are consumed without doing anything.
					if (spot == controlledReskinable
						|| !controlledReskinable.AllowToSwitchReskinable
						|| !spot.AllowToSwitchReskinable)
					{
						yield break;
					}

					// Map dragging stays locked across the whole transition and is released only
					// after the next controller has been passed on.
					using (var draggingLock = map.LockDragging())
					{
						yield return TaskExtensions.WaitAll(
							PrepareToSwap(),
							spot.BounceAni.Run(),
							spot.GlowAni.Enable(false),
							map.ZoomAndFlyTo(spot.FocusTargetWidget),
							reskinMenu.SwitchTo(spot));

						// Drops events queued while the animations ran, so taps made during the
						// flight are not replayed once the next controller takes over.
						ui.EventQueue.Clear();

						ExitLoop(new SpotReskinController(parentController, map, spot, isConfirmed));
					}
				}
				break;

				case MonumentTapDetected monumentTapDetected:
				{
					Monument monument = monumentTapDetected.Value;

					if (monument == controlledReskinable
						|| !controlledReskinable.AllowToSwitchReskinable
						|| !monument.AllowToSwitchReskinable)
					{
						yield break;
					}

					using (var draggingLock = map.LockDragging())
					{
						// Unlike the spot case, a monument switch also hides the pearl counter and
						// skips the glow change.
						yield return TaskExtensions.WaitAll(
							PrepareToSwap(),
							monument.BounceAni.Run(),
							map.ZoomAndFlyTo(monument.FocusTargetWidget),
							reskinMenu.SwitchTo(monument),
							ui.PearlCounter.ShowHideAni.Hide());

						ui.EventQueue.Clear();

						ExitLoop(new MonumentReskinController(parentController, map, monument, isConfirmed));
					}
				}
				break;

				default:
					wasHandled.Value = false;
					break;
			}
		}

		/// <summary>
		/// Subclasses return a wait that tears down their own editing state; it runs at the same
		/// time as the transition animations.
		/// </summary>
		protected abstract WaitPredicate PrepareToSwap();
	}
}
