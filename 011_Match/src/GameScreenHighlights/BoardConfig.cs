/*
 * Takes score values and highlight priority lists from The.Config into fields when each instance
 * is built.
 */
using System.Collections.Generic;

namespace Match.GameScreenHighlights
{
	/// <summary>
	/// The scoring and highlight settings of the board model, copied from the config when made so
	/// that the highlight worker thread reads a fixed set.
	/// </summary>
	public class BoardConfig
	{
		/// <summary>
		/// Field initializers run for every new instance, so each BoardConfig reads The.Config at
		/// that moment, and later config changes leave it as it was.
		/// </summary>
		public readonly int Match3Score = The.Config.Match3Score, Match4Score = The.Config.Match4Score, Match5Score = The.Config.Match5Score,
			Match6Score = The.Config.Match6Score, Match7Score = The.Config.Match7Score;
		/// <summary>
		/// Some names differ from their source: DestroyIceScore comes from
		/// RemoveIceCubeBlockerScore, and EarthquakePowerUpDestroyCount is a count rather than a
		/// score.
		/// </summary>
		public readonly int DestroyWallScore = The.Config.DestroyWallScore, HitWallScore = The.Config.HitWallScore,
			DestroyIceScore = The.Config.RemoveIceCubeBlockerScore, EffectiveDestroyIceScore = The.Config.EffectiveDestroyIceScore,
			DestroyArmourScore = The.Config.DestroyArmourScore, DeliverCornerstoneScore = The.Config.DeliverCornerstoneScore,
			BonusKillMarbleScore = The.Config.BonusKillMarbleScore, DestroyMatchAroundScore = The.Config.DestroyMatchAroundScore,
			CollectHiddenObjectScore = The.Config.CollectHiddenObjectScore, RemoveWalkerScore = The.Config.RemoveWalkerScore,
			RemoveWholeBakingMoldScore = The.Config.RemoveWholeBakingMoldScore, RemoveStickerBlockerScore = The.Config.RemoveStickerBlockerScore,
			RemoveTrashLv1ItemScore = The.Config.RemoveTrashLv1ItemScore, RemoveTrashLv2ItemScore = The.Config.RemoveTrashLv2ItemScore,
			RemoveTrashLv3ItemScore = The.Config.RemoveTrashLv3ItemScore, HitWrappedCandyScore = The.Config.HitWrappedCandyScore,
			FireLineBombScore = The.Config.FireLineBombScore, Fire3x3BombScore = The.Config.Fire3x3BombScore, FireKiteScore = The.Config.FireKiteScore,
			EarthquakePowerUpDestroyCount = The.Config.EarthquakePowerUpDestroyCount;
		/// <summary>
		/// The list constructor copies the config's list, so later edits there don't show here;
		/// readonly fixes only the reference, not the contents.
		/// </summary>
		public readonly List<PowerUpType> HighlightPriority = new List<PowerUpType>(The.Config.NewHighlightsPriority);
		/// <summary>
		/// Copied the same way, for the simplify order.
		/// </summary>
		public readonly List<PowerUpType> HighlightSimplifyPriority = new List<PowerUpType>(The.Config.NewHighlightsSimplifyPriority);
	}
}
