/*
 * Moves focus among registered widgets under a root by keyboard and mouse, through four endless
 * tasks added to root.Tasks. Widgets are keyed by integer index, and verticalIndices and
 * horizontalIndices hold the same indices sorted by screen position, re-sorted through OnChanged
 * when a registration changes. KeyTraversalTask maps Tab and Shift+Tab to index order and arrows
 * to position order, with auto-repeat. MouseHoverTask moves focus to the hovered widget,
 * DeselectionTask clicks a focused Button on Enter or drops focus on a mouse press, and
 * FocusAnimationTask pulses the focused widget's scale. All tasks share currentIndex and
 * isActivated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public class WidgetFocusingManager 
	{
		private enum Navigation { Any, Left, Right, Up, Down }

		/// <summary>
		/// Order or Distance selects which ordering is walked; Decremental steps by -1 and
		/// otherwise the step is +1.
		/// </summary>
		[Flags]
		private enum Strategy
		{
			Order = 1,
			Distance = 2,
			Incremental = 4,
			Decremental = 8
		}

		/// <summary>
		/// Because verticalIndices is sorted by Y descending, Up (Incremental) steps toward smaller
		/// Y and Down toward larger Y.
		/// </summary>
		private static readonly Dictionary<Key, (Strategy strategy, Navigation navigation)> keymap = new Dictionary<Key, 
			(Strategy strategy, Navigation navigation)>
		{
				[Key.MapShortcut(Key.Tab)] = (Strategy.Order | Strategy.Incremental, Navigation.Any),
				[Key.MapShortcut(Modifiers.Shift, Key.Tab)] = (Strategy.Order | Strategy.Decremental, Navigation.Any),
				[Key.MapShortcut(Key.Left)] = (Strategy.Distance | Strategy.Decremental, Navigation.Left),
				[Key.MapShortcut(Key.Down)] = (Strategy.Distance | Strategy.Decremental, Navigation.Down),
				[Key.MapShortcut(Key.Right)] = (Strategy.Distance | Strategy.Incremental, Navigation.Right),
				[Key.MapShortcut(Key.Up)] = (Strategy.Distance | Strategy.Incremental, Navigation.Up)
		};

		private readonly Widget root;
		private readonly List<int> verticalIndices = new List<int>();
		private readonly List<int> horizontalIndices = new List<int>();
		private readonly Dictionary<int, Widget> widgets = new Dictionary<int, Widget>();
		/// <summary>
		/// -1 means nothing focused yet; that key holds the placeholder widget.
		/// </summary>
		private int currentIndex = -1;
		private bool isActivated;
		private bool wasTraversedByKey;
		private event Action OnChanged;

		/// <summary>
		/// Null whenever focus is inactive, even though currentIndex may still hold the last index.
		/// </summary>
		public Widget FocusedWidget => isActivated ? widgets[currentIndex] : null;

		public static bool CheatEnabled = false;
		/// <summary>
		/// Focus navigation applies when the cheat is set, a window cursor exists, or the platform
		/// is ChromeOS.
		/// </summary>
		public static bool IsEnabled() {
			return CheatEnabled || (The.Application.Window.Cursor != null || Toolbox.IsChromeOS());
		}

		public WidgetFocusingManager(Widget root)
		{
			this.root = root;
			// Occupies the -1 slot, so widgets.Count is one more than the number of targeted
			// widgets and Target appends just past the highest index.
			widgets[-1] = new Widget();
			OnChanged += RecalcDistances;
			root.Tasks.Add(DeselectionTask);
			root.Tasks.Add(MouseHoverTask);
			root.Tasks.Add(KeyTraversalTask);
			root.Tasks.Add(FocusAnimationTask);
		}

		public void Target(params Widget[] widgets)
		{
			foreach (var widget in widgets) {
				Target(widget);
			}
		}

		public void Target(Widget widget)
		{
			// With keys -1, 0 and 1 the widget gets index 2; on a fresh manager it gets 0.
			TargetByIndex(widget, widgets.Keys.Max() + 1);
		}

		public void TargetByIndex(Widget widget, int index)
		{
			// A negative index means remove: the widget is looked up among the non-negative indices and
			// its slot is dropped from both ordering lists.
			if (index < 0) {
				foreach (var i in widgets.Keys.Where(k => k >= 0).ToList()) {
					if (widgets[i].Equals(widget)) {
						widgets.Remove(i);
						verticalIndices.Remove(i);
						horizontalIndices.Remove(i);
						OnChanged.Invoke();
						// Removing the focused widget also drops focus.
						if (widgets.Count == 0 || i == currentIndex) {
							currentIndex = -1;
							isActivated = false;
						}
						break;
					}
				}
			} else {
				// A new index joins both ordering lists; re-registering the same widget at its
				// index returns early without re-sorting.
				if (!widgets.TryGetValue(index, out var _)) {
					verticalIndices.Add(index);
					horizontalIndices.Add(index);
				} else if (widget.Equals(widgets[index])) {
					return;
				}
				widgets[index] = widget;
				OnChanged.Invoke();
			}
		}

		private void RecalcDistances()
		{
			// Positions are read only at sort time, so widgets that move later keep their old
			// order until the next registration change.
			verticalIndices.Sort((i1, i2) =>
			{
				return widgets[i1].GlobalPosition.Y > widgets[i2].GlobalPosition.Y ? -1
					: widgets[i1].GlobalPosition.Y < widgets[i2].GlobalPosition.Y ? 1
					: 0;
			});
			horizontalIndices.Sort((i1, i2) => 
			{
				return widgets[i1].GlobalPosition.X < widgets[i2].GlobalPosition.X ? -1
					: widgets[i1].GlobalPosition.X > widgets[i2].GlobalPosition.X ? 1
					: 0;
			});
		}

		private IEnumerator<object> KeyTraversalTask()
		{
			while (true) {
				yield return Task.WaitWhile(() => widgets.Count == 0);
				foreach (var (key, (strategy, navigation)) in keymap) {
					if (root.Input.IsKeyPressed(key)) {
						Traverse(strategy, navigation);
						// Finds the physical key behind the shortcut, so holding is checked on the
						// main key alone. A release within 30 × 0.01 s ends the scan for this
						// frame; otherwise traversal repeats every 0.05 s until release.
						var mainKey = Key.ShortcutMap.Keys.Where(k => Key.ShortcutMap[k] == key).First().Main;
						var released = false;
						for (var i = 0; i < 30; i++) {
							yield return 0.01f;
							if (!root.Input.IsKeyPressed(mainKey)) {
								released = true;
								break;
							}
						}
						if (released) {
							break;
						}
						while (root.Input.IsKeyPressed(mainKey)) {
							Traverse(strategy, navigation);
							yield return 0.05f;
						}
					}
				}
				yield return null;
			}
		}

		private void Traverse(Strategy strategy, Navigation navigation)
		{
			// A count of 1 means only the placeholder is present.
			if (widgets.Count <= 1) {
				return;
			}
			isActivated = true;
			wasTraversedByKey = true;
			int increment = (strategy & Strategy.Decremental) != 0 ? -1 : 1;
			if ((strategy & Strategy.Order) != 0) {
				var lastIndex = widgets.Keys.Max();
				// With keys -1, 0, 1 and 3 and index 1 focused, Tab skips the missing 2 and lands
				// on 3, and Tab again gives (3 + 1) % 4 = 0.
				do {
					// Wraps within 0 to the highest index and skips indices with no widget; a step below zero
					// wraps to the last index.
					currentIndex = (currentIndex + increment) % (lastIndex + 1);
					if (currentIndex < 0) {
						currentIndex = lastIndex; 
					}
				} while (!widgets.TryGetValue(currentIndex, out var _));
			} else if ((strategy & Strategy.Distance) != 0) {
				switch (navigation) {
					case Navigation.Left:
					case Navigation.Right: {
						// Steps one place in X order, clamped at both ends without wrapping; from
						// -1, which is not in the list, both Left and Right land on the first
						// entry.
						var newIndex = horizontalIndices.FindIndex(v => v == currentIndex);
						currentIndex = horizontalIndices[Mathf.Clamp(newIndex + increment, 0, horizontalIndices.Count - 1)];
						break;
					}
					case Navigation.Up:
					case Navigation.Down: {
						// Scans in the step direction and keeps only widgets whose Y differs by at
						// least half the focused widget's height, then picks the nearest by
						// straight-line distance, with ties going to the later one. If none
						// qualify, focus stays put.
						var newIndex = verticalIndices.FindIndex(v => v == currentIndex);
						var validIndex = newIndex + increment;
						var traverseThreshold = widgets[currentIndex].Height / 2f;
						// filter off distant widgets vertically
						var validIndices = new List<int>();
						while (validIndex >= 0 && validIndex < verticalIndices.Count) {
							if (Math.Abs(widgets[currentIndex].GlobalPosition.Y - 
								widgets[verticalIndices[validIndex]].GlobalPosition.Y) >= traverseThreshold)  {
								validIndices.Add(validIndex);
							}
							validIndex += increment;
						}
						// find the closest widget from the list
						var candidateIndex = newIndex;
						var minimumDistance = float.MaxValue;
						foreach (var indexInValidList in validIndices) {
							var currentDistance = Vector2.Distance(
								widgets[currentIndex].GlobalPosition, 
								widgets[verticalIndices[indexInValidList]].GlobalPosition);
							if (currentDistance <= minimumDistance) {
								candidateIndex = indexInValidList;
								minimumDistance = currentDistance;
							}
						}
						currentIndex = verticalIndices[Mathf.Clamp(candidateIndex, 0, verticalIndices.Count - 1)];
						break;
					}
					case Navigation.Any: {
						var rand = new System.Random();
						var oldIndex = currentIndex;
						do {
							currentIndex = rand.Next(0, widgets.Count - 1);
						} while (currentIndex == oldIndex);
						break;
					}
				}
			}
		}

		private IEnumerator<object> DeselectionTask()
		{
			while (true) {
				if (isActivated) {
					if (root.Input.ConsumeKeyPress(Key.Enter)) {
						// Enter is consumed every frame while active but acts only on a Button,
						// which is clicked and loses focus; any mouse press also drops focus.
						if (widgets[currentIndex] is Button button) {
							button.Clicked?.Invoke();
							isActivated = false;
							yield return null;
						}
					}
					if (root.Input.WasMousePressed()) {
						isActivated = false;
						yield return null;
					}
				}
				yield return null;
			}
		}

		private IEnumerator<object> MouseHoverTask()
		{
			var lastMousePos = root.Input.MousePosition;
			while (true) {
				// After a key traversal, hover is ignored until the mouse moves more than 10 px
				// from the last sampled position.
				yield return Task.WaitWhile(() => wasTraversedByKey && Vector2.Distance(root.Input.MousePosition, lastMousePos) <= 10f);
				lastMousePos = root.Input.MousePosition;
				bool hovered = false;
				foreach (var (i, w) in widgets) {
					if (widgets[i] != null) {
						if (w.ParentWidget != null && 
						    w.ParentWidget.Animations.Any(a => a.IsRunning)) continue;
						if (w.IsMouseOverThisOrDescendant()) {
							currentIndex = i;
							isActivated = true;
							hovered = true;
							wasTraversedByKey = false;
							break;
						}
					}
				}
				// Focus that came from the mouse is dropped when nothing is hovered, while focus
				// that came from a key press is kept.
				if (!hovered && !wasTraversedByKey) {
					isActivated = false;
				}
				yield return null;
			}
		}

		private IEnumerator<object> FocusAnimationTask()
		{
			while (true) {
				if (isActivated) {
					// Iterates a snapshot because registrations can change during the yields. The
					// focused widget pulses until focus moves, then gets back its original scale.
					foreach (var (index, widget) in widgets.ToList()) {
						if (widget != null) {
							var initialScale = widget.Scale;
							var scaleDelta = initialScale / 100f;
							while (index == currentIndex && isActivated) {
								yield return Animate(widget, scaleDelta);
								if (currentIndex == index && isActivated) {
									yield return Animate(widget, -scaleDelta);
								} else {
									break;
								}
							}
							widget.Scale = initialScale;
						}
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Over 0.33 s, adds scaleDelta × 20 in proportion to elapsed time: a scale of 1 gets a
		/// delta of 0.01 and grows to 1.2. It stops early if focus changes, leaving
		/// FocusAnimationTask to restore the scale.
		/// </summary>
		private IEnumerator<object> Animate(Widget w, Vector2 scaleDelta)
		{
			var animationThreshold = 0.33f;
			var totalDelta = scaleDelta * 20f;
			var remain = animationThreshold;
			while (remain > 0f && FocusedWidget == w && isActivated) {
				var newRemain = (remain - Task.Current.Delta).Max(0f);
				var currentDelta = (remain - newRemain) / animationThreshold * totalDelta;
				w.Scale += currentDelta;
				remain = newRemain;
				yield return null;
			}
		}
	}
}
