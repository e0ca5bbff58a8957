/*
 * BreakList is a countdown queue of board positions: Execute lowers each timer by delta, then
 * yields and removes the entries at or below zero. BaffleWallsBoard holds vertical and horizontal
 * wall grids, a break list for each, and per-cell wave timers that UpdateWave counts down the same
 * way.
 */
using System.Collections.Generic;
using Lime;
using Match;

namespace Match
{
	public class BreakList
	{
		class ListItem
		{
			public IntVector2 Position;
			public float timer;
		}

		List<ListItem> list = new List<ListItem>();

		public void Add(IntVector2 position, float time) =>
			list.Add(new ListItem { Position = position, timer = time });

		public IEnumerable<IntVector2> Execute(float delta)
		{
			// The loop runs backward so that RemoveAt does not shift unvisited entries. Because
			// this is an iterator, timers advance only while the caller enumerates, and stopping
			// early leaves the rest untouched.
			for (var i = list.Count - 1; i >= 0; i--)
			{
				list[i].timer -= delta;
				if (list[i].timer <= 0.0f)
				{
					var position = list[i].Position;
					list.RemoveAt(i);
					yield return position;
				}
			}
		}

		public bool IsEmpty() => list.Count == 0;
	}

	public class BaffleWallsBoard
	{
		public BreakList verticalBreakList = new BreakList();
		public BreakList horizontalBreakList = new BreakList();
		public Wall[,] verticalWalls;
		public Wall[,] horizontalWalls;
		public float[,] waveTimers;

		public BaffleWallsBoard(int width, int height)
		{
			verticalWalls = new Wall[width, height];
			horizontalWalls = new Wall[width, height];
			waveTimers = new float[width, height];
		}

		public bool AreBreakListsEmpty() => verticalBreakList.IsEmpty() && horizontalBreakList.IsEmpty();

		public IEnumerable<IntVector2> UpdateWave(float delta)
		{
			int width = waveTimers.GetLength(0);
			int height = waveTimers.GetLength(1);
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					// Only positive timers tick, so a cell is yielded once when its timer crosses
					// zero and then stays idle until it is set positive again.
					if (waveTimers[x, y] > 0.0f)
					{
						waveTimers[x, y] -= delta;
						if (waveTimers[x, y] <= 0.0f)
						{
							yield return new IntVector2(x, y);
						}
					}
				}
			}
		}
	}
}
