/*
 * Loads a per-event puzzle config from the PuzzleEventCommon DLC bundle and caches it by event
 * name, then uses it to build a puzzle map. The PuzzleGrid constructor must run first: it hides
 * the tiles, records which tile pieces overlap each tiled map part, and rebuilds the tiled group
 * from clones. ApplyMasks shows the tiles below an index. SetupPuzzleAnimation stages the
 * animation group for one piece. ShowPuzzleAnimation plays that animation and reveals the next
 * tile when it stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Match;
using Match.ConfigParser;

namespace Match.ScreensAndDialogs.Map
{
	public class PuzzleEventStaticCityConfig
	{
		/// <summary>
		/// Shared by all callers and guarded by locking it in GetConfig; nothing here removes
		/// entries.
		/// </summary>
		private static Dictionary<string, PuzzleEventStaticCityConfig> configCache = new Dictionary<string, PuzzleEventStaticCityConfig>();

		public int LevelsForReward;

		public int LevelsPerPuzzleDefault;

		public Dictionary<int, int> LevelsPerPuzzle;

		/// <summary>
		/// Tile suffixes in reveal order: position i names the widget "Tile_" + PuzzlePath[i], and
		/// ApplyMasks and ShowPuzzleAnimation index into this list.
		/// </summary>
		public List<string> PuzzlePath;

		/// <summary>
		/// Returns null for a blank name, an uninstalled bundle or a missing file; those nulls are
		/// not cached, so later calls try again.
		/// </summary>
		public static PuzzleEventStaticCityConfig GetConfig(string eventName)
		{
			if (eventName.IsNullOrWhiteSpace())
			{
				return null;
			}
			lock (configCache)
			{
				if (configCache.TryGetValue(eventName, out var value))
				{
					return value;
				}
				DLCBundle puzzleEventCommon = DLCBundles.PuzzleEventCommon;
				if (!puzzleEventCommon.Installed)
				{
					return null;
				}
				// The bundle is attached before FileExists and OpenFile query AssetBundle.Current.
				puzzleEventCommon.Attach();
				string configPath = GetConfigPath(eventName);
				if (!AssetBundle.Current.FileExists(configPath))
				{
					return null;
				}
				using (Stream stream = AssetBundle.Current.OpenFile(configPath, FileMode.Open))
				{
					value = GenericConfigLoader<PuzzleEventStaticCityConfig>.LoadFromStream(stream, configPath);
				}
				Logger.Debug("Puzzle config for " + eventName + " is loaded and cached");
				configCache[eventName] = value;
				return value;
			}
		}

		private static string GetConfigPath(string eventName)
		{
			return "Game/Levels/" + eventName + "/Config/Puzzle.config";
		}
	}
	internal class PuzzleGrid
	{
		private readonly Widget map;

		private readonly Widget animationWidget;

		private readonly PuzzleEventStaticCityConfig puzzleEventCityConfig;

		/// <summary>
		/// Maps each index in tiledMapParts to the indices in tilePieces whose hulls overlap it;
		/// one tile can be listed under several parts.
		/// </summary>
		private readonly Dictionary<int, List<int>> puzzlesPerMapPart = new Dictionary<int, List<int>>();

		private readonly List<Widget> tilePieces = new List<Widget>();

		private readonly List<Widget> tiledMapParts = new List<Widget>();

		public PuzzleGrid(Widget root, PuzzleEventStaticCityConfig puzzleConfig)
		{
			puzzleEventCityConfig = puzzleConfig;
			map = root["Map"];
			animationWidget = root["Common/PuzzlePieces"];
			Widget tiles = map["Tiles"];
			foreach (string path in puzzleConfig.PuzzlePath)
			{
				Widget tile = tiles["Tile_" + path];
				tile.Visible = false;
				tilePieces.Add(tile);
			}
			Widget tiledGroup = map["MapGroupTiled"];
			tiledMapParts.AddRange(tiledGroup.Nodes.Select((Node n) => n.AsWidget));
			for (int i = 0; i < tiledMapParts.Count; i++)
			{
				Widget mapPart = tiledMapParts[i];
				puzzlesPerMapPart.Add(i, new List<int>());
				// Both hulls are taken in map space, so a part and a tile from different subtrees
				// are compared in the same coordinates.
				Quadrangle partHull = mapPart.CalcHullInSpaceOf(map);
				for (int j = 0; j < tilePieces.Count; j++)
				{
					Quadrangle tileHull = tilePieces[j].CalcHullInSpaceOf(map);
					if (partHull.Overlaps(tileHull))
					{
						puzzlesPerMapPart[i].Add(j);
					}
				}
			}
			for (int k = 0; k < tiledMapParts.Count; k++)
			{
				List<int> list = puzzlesPerMapPart[k];
				Widget mapPart = tiledMapParts[k];
				// The original part leaves tiledGroup. For each overlapping tile, a combiner, a
				// part clone and a tile clone are appended in that order, so a part overlapping 3
				// tiles adds 9 nodes. A part with no overlapping tile is not re-added.
				mapPart.Unlink();
				foreach (int item in list)
				{
					ImageCombiner animationNode = new ImageCombiner
					{
						Shader = ShaderId.Default
					};
					tiledGroup.AddNode(animationNode);
					Widget mapPartClone = mapPart.DeepCloneFast<Widget>();
					tiledGroup.AddNode(mapPartClone);
					Widget tileClone = tilePieces[item].DeepCloneFast<Widget>();
					tiledGroup.AddNode(tileClone);
				}
			}
			Widget pathWidget = map["Path"];
			Widget spot = pathWidget["Spot"];
			spot.Unlink();
			// ToList snapshots the children because inserting siblings while enumerating would
			// change the collection; each Image gets an Exclude combiner before it and a Spot
			// clone after it.
			foreach (Node node in pathWidget.Nodes.ToList())
			{
				if (node is Image)
				{
					new ImageCombiner
					{
						Shader = ShaderId.Default,
						Blending = Blending.Alpha,
						Operation = ImageCombinerOperation.Exclude
					}.InsertBefore(node);
					spot.DeepCloneFast<Widget>().InsertAfter(node);
				}
			}
		}

		public void ApplyMasks(int index, bool updatePath)
		{
			Widget tiledGroup = map["MapGroupTiled"];
			List<string> puzzlePath = puzzleEventCityConfig.PuzzlePath;
			for (int i = 0; i < tilePieces.Count; i++)
			{
				// Tile i is visible only when i < index, so index 2 shows the first two tiles; the
				// Id lookup reaches every clone of that tile.
				bool visible = i < index;
				foreach (Lime.Node item in tiledGroup.Nodes.Where((Node n) => n.Id == "Tile_" + puzzlePath[i]))
				{
					item.AsWidget.Visible = visible;
				}
			}
			if (updatePath)
			{
				map["Path"].RunAnimation($"Finished_{index}");
			}
		}

		public void SetupPuzzleAnimation(int index)
		{
			// Clamping keeps the index valid: with 5 tiles, index 7 becomes 4 and -1 becomes 0.
			int clampedIndex = Mathf.Clamp(index, 0, tilePieces.Count - 1);
			Widget puzzleGroup = animationWidget["PuzzleGroup"];
			ImageCombiner imageCombinerTemplate = puzzleGroup.Find<ImageCombiner>("ImageCombiner");
			Widget tiledMapWidget = puzzleGroup["TiledMap"];
			Widget puzzlePieceWidget = puzzleGroup["PuzzlePiece"];
			// The templates are unlinked, and only their clones are added back, as one combiner,
			// part and piece triple for each map part containing the tile.
			imageCombinerTemplate.Unlink();
			tiledMapWidget.Unlink();
			puzzlePieceWidget.Unlink();
			List<KeyValuePair<int, List<int>>> list = puzzlesPerMapPart.Where((KeyValuePair<int, List<int>> p) => p.Value.Contains(clampedIndex)).ToList();
			for (int i = 0; i < list.Count; i++)
			{
				ImageCombiner animationNode = imageCombinerTemplate.DeepCloneFast<ImageCombiner>();
				puzzleGroup.AddNode(animationNode);
				Widget mapPart = tiledMapParts[list[i].Key].DeepCloneFast<Widget>();
				// Averages the group's X and Y scale, so (0.8, 1.2) gives 1.0; the clone's
				// position and size are scaled to match.
				float scale = (map["MapGroupTiled"].Scale.X + map["MapGroupTiled"].Scale.Y) / 2f;
				Vector2 position = mapPart.CalcPositionInSpaceOf(puzzleGroup) * scale;
				mapPart.Unlink();
				mapPart.Size *= scale;
				mapPart.Position = position;
				puzzleGroup.AddNode(mapPart);
				Widget puzzlePiece = puzzlePieceWidget.DeepCloneFast<Widget>();
				puzzleGroup.AddNode(puzzlePiece);
			}
		}

		public IEnumerator<object> ShowPuzzleAnimation(int index)
		{
			animationWidget.RunAnimation(puzzleEventCityConfig.PuzzlePath[index]);
			// Tile indices start at zero and path animation names at one, so tile 0 plays Start_1.
			map["Path"].RunAnimation($"Start_{index + 1}");
			// When the animation stops, the tiles up to and including index are shown and the
			// animation widget is hidden.
			animationWidget.AnimationStopped += delegate
			{
				ApplyMasks(index + 1, updatePath: false);
				animationWidget.Visible = false;
			};
			yield return animationWidget;
		}
	}
}
