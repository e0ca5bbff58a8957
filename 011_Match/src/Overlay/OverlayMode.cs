/*
 * Base class for overlay pages, which fill in Update using the text, graph and changing-list
 * helpers. UpdateInternal sets Manager only while Update runs, so the helpers work only when
 * called from Update. The graph samples and changing-list timestamps are per-instance state,
 * created on first use.
 */
using System;
using System.Collections.Generic;
using Lime;
using System.Linq;
using Match.ScreensAndDialogs;

namespace Match.Overlay.Modes
{
	public abstract class OverlayMode
	{
		public string Name { get; private set; }

		protected OverlayManager Manager { get; private set; }

		protected OverlayMode(string name) => Name = name;

		public virtual void OnActivate() { }

		public virtual void OnDeactivate() { }

		public abstract void Update(float delta);

		public virtual void Render() { }

		internal void UpdateInternal(OverlayManager manager, float delta)
		{
			// Manager is assigned just for this call and cleared afterward, so it is null outside
			// Update.
			Manager = manager;
			Update(delta);
			Manager = null;
		}

		/// <summary>
		/// Maps a list title to each item and the time that item was last seen.
		/// </summary>
		private Dictionary<string, Dictionary<string, DateTime>> changingListsData;
		
		private Queue<float> deltas;
		private float elapsed = 0f;
		private float median = 0f;

		/// <summary>
		/// Samples 1/delta at most once per delay (default 1/20 s) and keeps the last 50 samples.
		/// The displayed median changes only when the new median differs from it by more than a
		/// fifth. For example, with a median of 60, a new median of 70 is ignored but 75 replaces
		/// it.
		/// </summary>
		protected void AddDeltaFPSGraph(float delta, float delay = 1/20f)
		{
			if (deltas == null)
				deltas = new Queue<float>(50);

			// Graph size and node scale are divided by the world scale, so the graph's size tracks
			// the world scale.
			float scale = 1 / ResolutionWorldCoordinator.Instance.WorldScale;
			Vector2 graphSize = new Vector2(350, 125) * scale;
			float nodeScale = scale;

			elapsed += delta;

			if (elapsed > delay)
			{
				// The leftover time past the delay is dropped rather than carried over.
				elapsed = 0f;

				deltas.Enqueue(1 / delta);

				if (deltas.Count > 50)
					deltas.Dequeue();

				float newMedian = deltas.Median();

				if (Mathf.Abs(newMedian - median) > median / 5)
					median = newMedian;
			}

			// The graph is drawn on every call, even between samples, and CurrentPos moves down by
			// its height.
			Manager.RenderGraph(Manager.CurrentPos, graphSize, deltas.ToArray(), median, true, nodeScale);
			Manager.CurrentPos.Y += graphSize.Y;
		}

		/// <summary>
		/// For handling lists that are changing rapidly (like time series - innit?).
		/// </summary>
		/// <param name="name">Name of group of items (Title)</param>
		/// <param name="fields">Elem's of list (singular)</param>
		/// <param name="showDeletedTimeout">Seconds to show deleted entries</param>
		/// <param name="padding">Padding for list</param>
		protected void AddChangingList(string name, IEnumerable<string> fields, float showDeletedTimeout = 3f, string padding = "- ")
		{
			// Fields seen now are drawn in the default colours. Fields missing now but seen within
			// showDeletedTimeout are drawn in yellow, fading out over the last quarter of that
			// time.
			if (changingListsData == null)
				changingListsData = new Dictionary<string, Dictionary<string, DateTime>>();

			Color4 color = new Color4(255, 255, 127, 255);

			// With the default 3 seconds, a missing entry stays fully visible for 2.25 s, then
			// fades over 0.75 s.
			float deleteShowStageTimeout = showDeletedTimeout * 3f / 4f;

			if (!changingListsData.TryGetValue(name, out var typeDict))
			{
				typeDict = new Dictionary<string, DateTime>();
				changingListsData.Add(name, typeDict);
			}

			// Keys are copied to a list because entries are removed while iterating. Entries
			// unseen for longer than the timeout are dropped here.
			foreach (var item in typeDict.Keys.ToList())
			{
				var elapsed = DateTime.Now - typeDict[item];

				if (elapsed.TotalSeconds > showDeletedTimeout)
					typeDict.Remove(item);
			}

			// This snapshot is taken before the refresh, so it holds current fields too; they
			// already have a line by the time the fade loop runs, so only missing ones fade.
			var deletedItems = typeDict.Keys.ToList();

			foreach (var field in fields)
				typeDict[field] = DateTime.Now; // Without time delta between iterations might be 0:00;

			var lines = new Dictionary<string, Tuple<Color4, Color4>>();

			foreach (var field in fields)
				if (!lines.ContainsKey(field))
					lines.Add(field, new Tuple<Color4, Color4>(Manager.DefaultTextColor, Manager.DefaultBackColor));
			foreach (var field in deletedItems)
				if (!lines.ContainsKey(field))
				{
					var elapsed = DateTime.Now - typeDict[field];
					float elapsedSec = (float)elapsed.TotalSeconds;

					// For example, an entry last seen 2.6 s ago gives (2.6 - 2.25) / 0.75 ≈ 0.47,
					// so it is drawn at about 53% alpha.
					float colorPerc = 1f - Mathf.Clamp((elapsedSec - deleteShowStageTimeout) / (showDeletedTimeout - deleteShowStageTimeout), 0, 1);

					Color4 textColor = color * new Color4(255, 255, 255, (byte)(colorPerc * 255));
					Color4 backColor = Manager.DefaultBackColor * new Color4(0, 0, 0, (byte)(colorPerc * 255));

					lines.Add(field, new Tuple<Color4, Color4>(textColor, backColor));
				}

			// Adds a colon if the title lacks one, plus the current count: "Mouse Capture Stack"
			// with two fields becomes "Mouse Capture Stack: (2)".
			name = name.Trim() + (name.Trim().Last() == ':' ? "" : ":") + string.Format(" ({0})", fields.Count());
			AddInfoString(name);
			// Lines are sorted by text, so fading entries sit among current ones.
			foreach (var field in lines.OrderBy(kv => kv.Key))
				AddInfoString(padding + field.Key, field.Value.Item1, field.Value.Item2);
		}

		/// <summary>
		/// Each overload fills in the manager's default colours or text height and ends in
		/// Manager.AddInfoString.
		/// </summary>
		protected void AddInfoString(string text) => AddInfoString(text, Manager.DefaultTextColor, Manager.DefaultBackColor);

		protected void AddInfoString(string text, Color4 textColor, Color4 backColor) =>
			AddInfoString(text, Manager.DefaultTextHeight, textColor, backColor);

		protected void AddInfoString(string text, float height, Color4 textColor, Color4 backColor) =>
			Manager.AddInfoString(text, height, textColor, backColor);
	}

}
