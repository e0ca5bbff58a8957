/*
 * Declares the callback signatures, small value structs and result enums that the other parts of
 * the PlayBoard partial class share. It holds no state and no logic.
 */
using System.Collections.Generic;
using Lime;

namespace Match
{
	public partial class PlayBoard : Board
	{
		public delegate void CollectedResourceCallback(Vector2 pos, ItemKind type);
		public delegate void DecorativeItemCollectedCallback(Item item);
		public delegate void DecorativeLiteItemCollectedCallback(Item item);
		public delegate Dictionary<Match.ScreensAndDialogs.GameScreen.GameScreen.GoalType, int> GetGoalsCallback();
		public delegate void TicketManiaCollectedCallback(Item item);
		public delegate void TimeBonusActivatedCallback(Vector2 pos);
		public delegate bool TryToCollectMarbleCallback(Vector2 pos, ItemKind type);

		/// <summary>
		/// Tells where a kite was launched from.
		/// </summary>
		public enum KiteSource
		{
			None,
			KiteGenerator
		}

		/// <summary>
		/// Carries the projectile widget, its hit effect name and its colour settings to the
		/// board's kite-destroy call. The kite generator's launcher leaves ShouldColorized false
		/// and Color at its default.
		/// </summary>
		private struct KiteProjecileProperties
		{
			public Widget KiteWidget;
			public string KiteFX;
			public bool ShouldColorized;
			public ItemKind Color;
		}

		/// <summary>
		/// Two board positions kept together as one pair.
		/// </summary>
		private struct SwapPair
		{
			public IntVector2 pos1;
			public IntVector2 pos2;

		}

		public enum PowerUpApplyingResult
		{
			Failed,
			Success,
			Waiting
		}

		private enum WalkerMoveAttemptResult
		{
			Blocked,
			Pending,
			Success,
			Fail
		}

		private enum CellScoreType
		{
			Cell,
			VerticalWall,
			HorizontalWall,
			Null
		}
	}
}
