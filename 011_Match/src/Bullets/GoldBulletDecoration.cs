/*
 * Adds gold-coin decorations to bullets. Init loads the coin counts for the city of the first
 * bullet. It gathers main bullets with tier below 3 plus every branch bullet, loads one Gold asset
 * per bullet from a pool, and places it in each bullet's GoldGroup. InitBullet then picks the
 * animations, and SetupBulletTiers shows or hides the tiers by locked state and sizes each tier's
 * coin pile.
 */
using System.Collections.Generic;
using Lime;
using System.Linq;
using TravelMatch.Types.CustomWidgets;

namespace Match.Bullets
{
	public class GoldBulletDecoration : BulletsDecoration
	{
		private List<int> coinsPerTier;
		
		public override void Dispose()
		{
		}

		public void InitBullet(Bullet bullet)
		{
			bool isSingleTier = bulletsController.City.IsSingleTierCity();
			var button = bullet.Button;
			
			// Single-tier cities and secret bullets skip tier setup. A secret bullet whose
			// SubIndex is not -1 shows the unrevealed state.
			if (isSingleTier || bullet.IsSecret)
			{
				if (bullet.IsSecret && bullet.LevelIdentity.SubIndex != -1)
					button.Nodes["Gold"].RunAnimation("TiersUnrevealed");
			}
			else
			{
				button.Nodes["Gold"].RunAnimation(bullet.Tier.ToString());
				SetupBulletTiers(bullet);
			}

			if (!isSingleTier)
				bullet.Button.Nodes["GoldGroup"].RunAnimation("Shown");
		}

		private void SetupBulletTiers(Bullet bullet)
		{
			int lockedTiers = bulletsController.LockedTiers;
			int level = bullet.LevelIdentity.Index;

			// Village bullets of tier 0 below the locked-tier boundary can show the group in its
			// unrevealed form when the config allows it.
			if (The.Config.ShowGoldWithLockedTiers && level < lockedTiers && bulletsController.City == City.Village && bullet.Tier == 0)
			{
				bullet.Button.Nodes["GoldGroup"].RunAnimation("Shown");
				bullet.Button.Nodes["GoldGroup/Gold"].RunAnimation("TiersUnrevealed");
			}
			else if (level >= lockedTiers)
			{
				bullet.Button.Nodes["GoldGroup"].RunAnimation("Shown");
			}
			else
			{
				bullet.Button.Nodes["GoldGroup"].RunAnimation("Hidden");
				bullet.Button.Nodes["GoldGroup/Gold"].RunAnimation("TiersUnrevealedHidden");
			}

			for (int i = 0; i < 3; i++)
			{
				var group = bullet.Button.Nodes["GoldGroup"].Nodes[$"Gold{i + 1}Group"];
				// Maps the coin count to an animation from 1 to 6. For example, 35 gives 3, 5
				// gives 0 and is raised to 1, and 90 gives 9 and is capped at 6. coinsPerTier
				// needs at least three entries.
				group.TryRunAnimation(Mathf.Clamp(coinsPerTier[i] / 10, 1, 6).ToString());
			}
		}

		public override IEnumerator<object> Init(BulletsController bulletsController)
		{
			yield return base.Init(bulletsController);
			coinsPerTier = The.Config.CityCoinsConfig.GetCoinsConfig(bulletsController.Bullets.First().LevelIdentity.City);

			List<Bullet> bullets = bulletsController.Bullets.Where(b => b.Tier < 3).ToList();
			foreach (var (_, branchBullets) in bulletsController.BranchBullets)
				bullets.AddRange(branchBullets);

			int bulletsCount = bullets.Count;
			var bulletAssetPool = new NodeAssetPool<Frame>("Game/Bullets/Decorations/Gold", out var pool,
				count: bulletsCount);
			yield return bulletAssetPool.LoadAsyncTask();

			foreach (var bullet in bullets)
			{
				bullet.Button.Nodes["GoldGroup"].ReplaceContent(pool.Dequeue());
				InitBullet(bullet);
			}
		}

		/// <summary>
		/// Forces the lazily loaded gold frame of one bullet to load.
		/// </summary>
		public void EnsureAssetLoaded(int level, int subLevel)
		{
			bulletsController[level, subLevel].Button.Find<LazyFrame>("GoldGroup").EnsureLoaded();
		}
	}
}
