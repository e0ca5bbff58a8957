/*
 * Debug overlay for the island map. On each update it lists camera, economy, main-task call stack
 * and event-queue state, then draws map geometry. The geometry covers area bounds, links between
 * areas and between dependent spots coloured by lock and build state, the scroll and view area
 * outlines, and the camera position. It holds the dialog through a WeakReference, so the overlay
 * does not keep a discarded dialog alive; once the target is gone, Update draws nothing.
 */
using System;
using System.Linq;
using System.Reflection;
using Match.Overlay.Modes;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	public partial class IslandMapDialog
	{
		public class OverlayMode : global::Match.Overlay.Modes.OverlayMode
		{
			private readonly WeakReference<IslandMapDialog> mapRef;
			public OverlayMode(IslandMapDialog map) : base("BuildYourIslandMap") => mapRef = new WeakReference<IslandMapDialog>(map);

			public override void Update(float delta)
			{
				if (mapRef.TryGetTarget(out var map))
				{
					AddInfoString($"Pos : {map.Camera.Position}");
					AddInfoString($"Scale : {map.Camera.Scale}");
					AddInfoString($"MaxScale : {map.CalcMaxCameraScale()}");
					AddInfoString($"Fame : {map.EconomyManager.Fame}");
					AddInfoString($"Tickets : {map.EconomyManager.Tickets}");
					AddInfoString($"Threshold : {map.EconomyManager.GetCurrentThreshold(map.Model).Index}");
					// Only offers whose CanBeUsed is true are listed, each formatted as
					// index:(resource:tickets).
					var availableOffers = map.EconomyManager.GetDailyOffers(map.Model).Where(o => o.CanBeUsed()).Select(o => $"{o.Index}:({o.Resource}:{o.Tickets})");
					AddInfoString("DailyOffers : " + string.Join(", ", availableOffers));
					AddInfoString($"DailyOffersUnlockRange : {map.Event.Progress.EconomyProgress.DailyOffersUnlockRange}");
					AddInfoString($"Speed : {map.Camera.Speed}");

					PrintCallStack(map);

					AddInfoString("EventQueue:");
					foreach (var e in map.UI.EventQueue)
					{
						AddInfoString($"   {e}");
					}

					foreach (var a in map.Areas)
					{
						var p0 = a.Root.GlobalPosition;
						// The far corner is the area's size scaled by the camera's view scale for
						// that widget, added to its global position, which gives the outline in
						// global coordinates.
						var p1 = a.Root.GlobalPosition + a.Root.Size * map.Camera.CalcViewScaleToWidget(a.Root);
						Manager.Renderer.DrawRectOutline(p0, p1, Color4.Blue, 2);

						if (a.PreviousArea != null)
						{
							// The link to the previous area is dark grey once this area is
							// unlocked and yellow while it is locked.
							var lineColor = a.IsUnlocked ? Color4.DarkGray : Color4.Yellow;
							Manager.Renderer.DrawLine(a.Root.GlobalCenter, a.PreviousArea.Root.GlobalCenter, lineColor, 3);
						}

						foreach (var s in a.Spots)
						{
							foreach (var ds in s.DependantSpots)
							{
								// Green means unlocked and built, orange means unlocked but not
								// built, and red means locked.
								var lineColor = ds.IsUnlocked ? ds.IsBuilt ? Color4.Green : Color4.Orange : Color4.Red;
								Manager.Renderer.DrawLine(s.Root.GlobalCenter, ds.Root.GlobalCenter, lineColor, 2);
							}
						}
					}

					// Both areas are in transform-space widget coordinates, so their edges are
					// mapped into world space before drawing. Scroll edges are drawn orange and
					// view edges green.
					var (scrollArea, viewArea) = map.Camera.GetScrollArea();
					var toWorldTransform = map.Camera.TransformSpaceWidget.CalcTransitionToSpaceOf(The.World);

					foreach (var line in scrollArea.Edges)
					{
						var fromPos = toWorldTransform.TransformVector(line.From);
						var toPos = toWorldTransform.TransformVector(line.To);
						Manager.Renderer.DrawLine(fromPos, toPos, Color4.Orange, 2);
					}

					(scrollArea, viewArea) = map.Camera.GetScrollArea();
					toWorldTransform = map.Camera.TransformSpaceWidget.CalcTransitionToSpaceOf(The.World);

					foreach (var line in viewArea.Edges)
					{
						var fromPos = toWorldTransform.TransformVector(line.From);
						var toPos = toWorldTransform.TransformVector(line.To);
						Manager.Renderer.DrawLine(fromPos, toPos, Color4.Green, 2);
					}

					// The camera position is also in transform-space coordinates, so the
					// transition matrix maps it to world space for the red dot.
					var cameraPos = map.Camera.Position * map.Camera.TransformSpaceWidget.CalcTransitionToSpaceOf(The.World);

					Manager.Renderer.DrawCircle(cameraPos, 4, 10, Color4.Red);
				}
			}

			private void PrintCallStack(IslandMapDialog map)
			{
				AddInfoString("CallStack:");
				var task = map.mainTask;
				// Reads the task's private callStack by reflection, then follows each frame's
				// public Caller field until it is null, printing each Enumerator from the current
				// frame outward. If any of these field names differs, GetField returns null and
				// the GetValue call throws.
				object callStack = task.GetType().GetField("callStack", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(task);
				while (callStack != null)
				{
					object source = callStack.GetType().GetField("Enumerator", BindingFlags.Public | BindingFlags.Instance).GetValue(callStack);
					AddInfoString($"   {source}");
					callStack = callStack.GetType().GetField("Caller", BindingFlags.Public | BindingFlags.Instance).GetValue(callStack);
				}
			}
		}
	}
}
