/*
 * Plain data holder with four Range fields for score goal, turn limit, time limit and difficulty,
 * plus boolean flags for goal kinds and board elements.
 */
using Lime;
using System;

namespace Match.Analytics.Types.LevelSearcher
{
	public class SearchPattern
	{
		public Range ScoreGoal;
		public Range TurnLimit;
		public Range TimeLimit;
		public Range Difficulty;

		public bool GoalTiles;
		public bool GoalDrop;
		public bool GoalResourse;

		/// <summary>
		/// The only flag that starts true; every other flag defaults to false.
		/// </summary>
		public bool Enabled = true;

		public bool Boosters;
		public bool Chains;
		public bool ColorBomb;
		public bool DeepDesert;
		public bool Desert;
		public bool Ice;
		public bool EvilStickers;
		public bool Stickers;
		public bool Teleports;
		public bool TimeBomb;
		public bool FreezeBomb;
		public bool Tornados;
		public bool Trash;
		public bool Walls;
		public bool BreakableWalls;
	}
}
