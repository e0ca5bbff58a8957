/*
 * Base dialog for the island map: it builds area and statue objects from the economy model, drives
 * a ConvexCamera over the map and moves that camera to areas and their objects. Construction hands
 * in the model storage; InitializeAsync waits for that storage to finish building, then sorts
 * areas into open and locked sets. InitializeTask then creates the camera, whose scroll limits
 * come from the top of a stack of bounds providers that CameraBoundsLock pushes and pops. Camera
 * scale is always clamped between a fixed minimum and a maximum derived from the scroll
 * rectangles, and every applied camera state is saved into the event's progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Yuzu;
using Lime;
using Logger = Lime.Logger;
using Task = Lime.Task;
using Match.BuildYourIsland.Animations;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.IslandMap
{
	public abstract class BasicIslandMapDialog : AsyncDialog
	{
		public readonly EconomyManager EconomyManager;
		public bool DontShowPearlsIntro;
		protected DateTime initTime;
		protected int shiftLockCount;
		protected Vector2 initialMapPos;
		protected Vector2 shiftOffset;
		private ModelStorage modelStorage;
		protected bool leaveMusicOnClose;
		private Sound ambientMusic;


		public BuildYourIsland Event { get; }
		public EconomyManager.MapModel Model => modelStorage.Model;
		public IEnumerable<MonumentStatue> AvailiableStatues => Model.GetAvailiableMonumentStatues().Select(m => AllStatues[m.Id]);
		public IEnumerable<MonumentStatue> UnlockedStatues => AllStatues.Where(s => s.IsUnlocked);
		public IdHashSet<Area> Areas = new IdHashSet<Area>();
		public IdHashSet<LockedArea> UnavailiableAreas = new IdHashSet<LockedArea>();
		public IdHashSet<MonumentStatue> AllStatues { get; protected set; }
		public ConvexCamera Camera { get; private set; }
		/// <summary>
		/// Offset of the camera's transform space widget from initialMapPos; ZoomAndFlyTo adds it
		/// to the target when asked to adjust for shifting.
		/// </summary>
		protected Vector2 kludgeShiftingDelta
		{
			get { return Camera.TransformSpaceWidget.Position - initialMapPos; }
		}
		protected float minCameraScale = 2.5f;
		protected override bool DisableBackgroundRendering => true;
		protected override bool DisableBackgroundUpdating => true;

		public BasicIslandMapDialog(BuildYourIsland @event, ModelStorage modelStorage, EconomyManager economyManager, bool showManually, bool runMusicOnShow)
			: base(@event.GetFolderPath() + "/Island", "Show", Layer.Dialog, showManually, DataTracking.PurchaseLocation.BuildYourIsland, true, default)
		{
			Event = @event;
			this.modelStorage = modelStorage;
			this.runMusicOnShow = runMusicOnShow;
			EconomyManager = economyManager;
		}

		/// <summary>
		/// The constructor's value wins, because field initializers run before the constructor
		/// body.
		/// </summary>
		private bool runMusicOnShow = true;

		protected override void InitializeAsync()
		{
			// Spins until the model is built, sleeping 1 ms whenever Thread.Yield finds no other
			// thread ready to run.
			while (modelStorage.IsBuilding())
			{
				if (!Thread.Yield())
					Thread.Sleep(1);
			}
			AllStatues = new IdHashSet<MonumentStatue>(Model.MonumentStatues.Select(m => new MonumentStatue(Event, m)));
			initTime = TimeServer.GetTime(false);
			var mapGroup = Root["MapGroup"];
			var areaComponents = Root["Areas"].Nodes.Where(n => n.Components.Contains<AreaComponent>()).Select(n => n.Components.Get<AreaComponent>());
			foreach (var model in Model.Areas)
			{
				// Areas without a matching node are logged and skipped, so they end up in neither
				// set.
				var areaComponent = areaComponents.FirstOrDefault(c => c.AreaId == model.Id);
				if (areaComponent == null)
				{
					Logger.Error($"Not found area node for '{model.UniqueId}'");
					continue;
				}
				var rootNode = areaComponent.Owner;
				var areaGroup = mapGroup[model.Id];
				// Areas not open at initTime, or whose assets are not ready, become LockedArea and
				// are left out of Areas.
				if (!model.IsAvailiableAtTime(initTime) || !model.IsAssetsAvailiable())
					UnavailiableAreas.Add(new LockedArea(rootNode.AsWidget, areaGroup, model));
				else
					Areas.Add(new Area(rootNode.AsWidget, areaGroup, this));
			}
			if (runMusicOnShow)
				Showing += () => ambientMusic = The.SoundManager.PlayMusic("BuildYourIsland/Map", true);
		}

		protected override IEnumerator<object> InitializeTask()
		{
			var dialogWidget = Root["Main"];
			dialogWidget.HitTestTarget = true;
			dialogWidget.Input.AcceptMouseBeyondWidget = false;
			dialogWidget.Input.AcceptMouseThroughDescendants = true;

			Camera = new ConvexCamera(Root["UI"], dialogWidget, dialogWidget["Content"]);
			// Default provider at the bottom of the stack; LockCameraBounds pushes temporary ones
			// above it, and the camera always reads the top.
			cameraBoundsProviders.Push(new DefaultCameraBoundsProvider(this));
			Camera.GetScrollRectangles = () => cameraBoundsProviders.Peek().GetRectangles();
			Camera.GetOverflowScrollRectangles = () => cameraBoundsProviders.Peek().GetOverflowRectangles();
			// Every state the camera applies is clamped to the allowed scale range and then saved
			// as the last view.
			Camera.ApplyingState += args => {
				args.Scale = ClampCameraScale(args.Scale);
				args.TargetScale = ClampCameraScale(args.TargetScale);
				Event.Progress.SavedViewPos = args.Position;
				Event.Progress.SavedViewScale = args.Scale;
			};

			// Statues finish initializing before any area starts; within each group the tasks run
			// in parallel.
			yield return AllStatues.Select(s => s.InitializeTask()).RunParallel();
			yield return Areas.Select(a => a.InitializeTask()).RunParallel();
		}


		public override void Close(string animation)
		{
			// Subclasses set leaveMusicOnClose to keep the ambient track playing after the map
			// closes.
			if (!leaveMusicOnClose)
				ambientMusic?.Stop();
			base.Close(animation);
		}


		/// <summary>
		/// Largest scale that still fits the view inside every scroll rectangle. Example: rectangle
		/// 2000x1000 over a view of 800x400 gives (2.5, 2.5), so 2.5; with no rectangles the result
		/// stays 100000.
		/// </summary>
		protected float CalcMaxCameraScale()
		{
			var viewSize = Camera.ViewWidget.Size;
			var maxScale = 100000.0f;
			foreach (var rect in Camera.GetScrollRectangles())
			{
				var scaleVec = rect.Size / viewSize;
				maxScale = maxScale.Min(scaleVec.X.Min(scaleVec.Y));
			}
			return maxScale;
		}

		protected float CalcMinCameraScale() => minCameraScale;

		protected float ClampCameraScale(float value) => value.Clamp(CalcMinCameraScale(), CalcMaxCameraScale());

		/// <summary>
		/// Example: a maximum of 6 gives 4 in portrait and 3 in landscape.
		/// </summary>
		protected float GetZoomInScale() => CalcMaxCameraScale() / (IsPortrait ? 1.5f : 2.0f);


		public Rectangle GetAreaCameraBounds(Area a, Func<CameraBoundsComponent, Rectangle> boundsSelector)
		{
			var transit = a.Root.CalcTransitionToSpaceOf(Camera.TransformSpaceWidget);
			var bc = a.Root.Components.Get<CameraBoundsComponent>();
			var p = boundsSelector(bc);
			var aVec = transit * p.A;
			Vector2 addVec = Vector2.Zero;
			// While a shift lock is held, only the B corner is moved back by shiftOffset.
			if (shiftLockCount != 0)
				addVec = -shiftOffset;
			return new Rectangle(aVec, aVec).IncludingPoint(transit * p.B + addVec);
		}

		/// <summary>
		/// Fly speed resets to 1 on every call unless given. Without a zoom speed, one is computed
		/// so that the zoom lasts as long as the flight, and at least 0.3 when the scale changes by
		/// more than 0.001. The returned predicate waits until the camera has no job left.
		/// </summary>
		public WaitPredicate ZoomAndFlyTo(Vector2 position, float? scale = null, float? speed = null, float? scaleSpeed = null, bool adjustShiftingKludge = false, bool instant = false)
		{
			if (scale.HasValue)
				scale = ClampCameraScale(scale.Value);
			if (speed.HasValue)
				Camera.FlyMovementCalculator.Scale = speed.Value;
			else
				Camera.FlyMovementCalculator.Scale = 1.0f;

			if (scaleSpeed.HasValue)
				Camera.ZoomMovementCalculator.Scale = scaleSpeed.Value;
			else
			{
				// Distance is measured to the closest reachable point inside the scroll area at
				// the target scale, not to the raw position.
				var closestPoint = Camera.GetScrollArea(scale).Item1.GetClosestPointInside(position);
				var distance = (Camera.Position - (closestPoint + (adjustShiftingKludge ? kludgeShiftingDelta : Vector2.Zero))).Length;

				var scaleDistance = scale.HasValue ? (Camera.Scale - scale.Value).Abs() : .0f;

				Camera.FlyMovementCalculator.CalculateMotion(distance, int.MaxValue, out var _, out var advanceTime);

				var zoomScaleValue = Camera.ZoomMovementCalculator.CalcScaleForAdvanceTime(scaleDistance, scaleDistance > 0.001f ? advanceTime.Max(.3f) : advanceTime);
				Camera.ZoomMovementCalculator.Scale = zoomScaleValue;
			}
			if (instant)
			{
				Camera.SetView(position, scale, true, true);
				// An instant move needs no waiting, so an already completed predicate is returned.
				return TaskExtensions.CompletedPredicate;
			}
			Camera.ZoomAndFlyTo(position, scale);
			return Task.WaitWhile(() => Camera.HasAJob);
		}
		public WaitPredicate ZoomAndFlyTo(Widget widget, bool adjustShiftingKludge = false, bool instant = false) => ZoomAndFlyTo(widget, Camera.CalcViewScaleToWidget(widget), adjustShiftingKludge, instant);
		public WaitPredicate ZoomAndFlyTo(Widget widget, float? scale, bool adjustShiftingKludge = false, bool instant = false) => ZoomAndFlyTo(Camera.CalcViewPositionToWidget(widget), scale, null, null, adjustShiftingKludge, instant);
		public WaitPredicate ZoomAndFlyTo(Spot spot, bool adjustShiftingKludge = false, bool instant = false) => ZoomAndFlyTo(spot.FocusTargetWidget, adjustShiftingKludge, instant);
		public WaitPredicate ZoomAndFlyTo(Monument monument, bool adjustShiftingKludge = false, bool instant = false) => ZoomAndFlyTo(monument.FocusTargetWidget, adjustShiftingKludge, instant);
		public WaitPredicate ZoomAndFlyTo(Upgrade upgrade, bool adjustShiftingKludge = false, bool instant = false) => ZoomAndFlyTo(upgrade.FocusTargetWidget, adjustShiftingKludge, instant);
		/// <summary>
		/// Areas are always shown at the maximum scale, ignoring their own size.
		/// </summary>
		public WaitPredicate ZoomAndFlyTo(Area area, float? speed = null, float? scaleSpeed = null, bool adjustShiftingKludge = false, bool instant = false) => ZoomAndFlyTo(Camera.CalcViewPositionToWidget(area.Root), CalcMaxCameraScale(), speed, scaleSpeed, adjustShiftingKludge, instant);
		public WaitPredicate ZoomAndFlyTo(ICameraZoomable zoomable, float? speed = null, float? scaleSpeed = null, bool adjustShiftingKludge = false, bool instant = false)
		{
			switch (zoomable)
			{
				case Area area:
					return ZoomAndFlyTo(area, speed, scaleSpeed, adjustShiftingKludge, instant);
				case Effect effect:
					return ZoomAndFlyTo(effect.Area, speed, scaleSpeed, adjustShiftingKludge, instant);
				case Spot spot:
					return ZoomAndFlyTo(spot, adjustShiftingKludge, instant);
				case Monument monument:
					return ZoomAndFlyTo(monument, adjustShiftingKludge, instant);
				case Upgrade upgrade:
					return ZoomAndFlyTo(upgrade, adjustShiftingKludge, instant);
				default:
					// Any zoomable type not listed here throws.
					throw new InvalidOperationException($"ZoomAndFlyTo not implemented for '{zoomable}'");
			}
		}

		/// <summary>
		/// Returns the unlocked area whose bounds contain the camera position; otherwise the
		/// unlocked area with a bounds corner closest to it. If no area is unlocked, the first area
		/// is returned, and an empty Areas makes First throw.
		/// </summary>
		public Area GetClosestToViewArea()
		{
			var inner = Areas.Where(a => a.IsUnlocked).Select(a => new { Area = a, AABB = a.Root.CalcAABBInSpaceOf(Camera.TransformSpaceWidget) }).ToArray();
			var innerArea = inner.FirstOrDefault(pair => pair.AABB.Contains(Camera.Position))?.Area;
			if (innerArea != null)
				return innerArea;
			var closest = Areas.First();
			var minLength = 1000000.0f;
			foreach (var pair in inner)
			{
				foreach (var p in new[] { pair.AABB.A, pair.AABB.B, new Vector2(pair.AABB.Right, pair.AABB.Top), new Vector2(pair.AABB.Left, pair.AABB.Bottom) })
				{
					var len = (p - Camera.Position).Length;
					if (len < minLength)
					{
						minLength = len;
						closest = pair.Area;
					}
				}
			}
			return closest;
		}

		/// <summary>
		/// Starts from the model's current area and walks back through PreviousArea until one
		/// exists in Areas, so locked or skipped areas fall back to an earlier open one; throws if
		/// the chain runs out.
		/// </summary>
		public Area GetCurrentArea()
		{
			var model = Model.GetCurrentArea(initTime, true);
			Area area;
			while (!Areas.TryGetValue(model.Id, out area))
			{
				model = model.PreviousArea;
				if (model == null)
					throw new IslandOperationException("Unable to get current area");
			}
			return area;
		}

		private Stack<ICameraBoundsProvider> cameraBoundsProviders = new Stack<ICameraBoundsProvider>();

		public CameraBoundsLock LockCameraBounds(ICameraBoundsProvider cameraBoundsProvider) => new CameraBoundsLock(this, cameraBoundsProvider);

		/// <summary>
		/// Pushes a bounds provider on creation and pops it on Dispose, so locks must be released
		/// in reverse order of taking them; a mismatch is only logged.
		/// </summary>
		public struct CameraBoundsLock : IDisposable
		{
			BasicIslandMapDialog map;
			ICameraBoundsProvider provider;

			public CameraBoundsLock(BasicIslandMapDialog map, ICameraBoundsProvider provider)
			{
				this.map = map;
				this.provider = provider;
				map.cameraBoundsProviders.Push(provider);
			}

			public void Dispose()
			{
				if (!ReferenceEquals(provider, map.cameraBoundsProviders.Pop()))
					Logger.Error("Pop wrong camera bounds prover");
				map = null;
			}
		}
	}
}
