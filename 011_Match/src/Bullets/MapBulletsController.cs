/*
 * Creates map bullets for a city only up to the end of the current block of ten levels past the
 * completed ones, loading pooled widgets first through BulletsLoader. CreateBullets finds
 * placeholders by an id pattern and builds progression bullets, then branch bullets, from the
 * pool. It then hides and renames the placeholders and fades the first unplayed bullet when the
 * next level is super-locked. Bullets in the upcoming block are also collected in HiddenGroup. The
 * fading range is computed before loading and used by FadeBulletsIfNecessary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.Bullets
{
	public class MapBulletsController : BulletsController
	{
		public override Dictionary<string, Lime.Widget> Placeholders { get; set; } = null;
		public override BulletsDecorationController Decorations { get; } = new MapBulletsDecorationController();
		BulletWidgetsPool BulletsPool => loader.Pool;
		private BulletsLoader loader;
		private const int levelsPerKb = 10;

		/// <summary>
		/// This is true right after a completed multiple of ten, such as 20, when the map hides
		/// uncompleted bullets. Zero completed levels never qualifies.
		/// </summary>
		protected virtual bool ShouldNextLevelBeSuperLocked =>
		completedLevels != 0 && completedLevels % levelsPerKb == 0 && Map.AreUncompletedBulletsShouldBeHidden();

		private readonly int fadingBulletsCount = 1;
		private int currentFadingPartStart, currentFadingPartEnd;
		private int completedLevels;

		protected override IEnumerator<object> CreateBulletsInternalTask()
		{
			completedLevels = CityData.Levels.Count;
			// 10 levels in row of KB, +1 as user still have the battery
			bulletsCount = (completedLevels / levelsPerKb + 1) * levelsPerKb;
			bulletsCount = Lime.NumericExtensions.Min(bulletsCount, levels.Count);

			if (City == City.Tokyo && completedLevels < 96)
				bulletsCount = Math.Min(bulletsCount, 96); // KB in Tokyo has a delay

			if (City == City.Moscow && completedLevels < 3)
				bulletsCount = Math.Min(bulletsCount, 3); // Story 1 triggered on the 3td level

			loader = new BulletsLoader(City, levels, bulletsCount);

			// With 20 completed levels, the fading range runs from index 20 up to 21. The value -1
			// marks that there is nothing to fade.
			currentFadingPartStart = ShouldNextLevelBeSuperLocked ? completedLevels : -1;
			currentFadingPartEnd = currentFadingPartStart != -1 ? currentFadingPartStart + fadingBulletsCount : -1;

			yield return loader.LoadBulletsWidgetsTask();
			
			CreateBullets();

			// This runs after the bullets have taken their widgets from the pool.
			loader.CheckAndDisposePoolIfNecessary();
		}

		private void CreateBullets()
		{
			// Matches ids such as "Bullet_5", "Bullet_5-2" and "Bullet_3_b", anchored at the end.
			Placeholders = Map.Root.TryFindNodesRegexId<Lime.Widget>(@"Bullet_(?:(\d+-\d+)|(\d+_b)|\d+)$");
			CreateProgressionBullets();
			CreateBranchBullets();
			HidePlaceholders();
			FadeBulletsIfNecessary();
		}

		private void HidePlaceholders()
		{
			foreach (var (id, placeholder) in Placeholders)
			{
				placeholder.Visible = false;
				// Renaming frees the "Bullet_" ids for the created buttons, which MapBullet names
				// the same way.
				placeholder.Id = "Placeholder_" + placeholder.Id;
			}
		}

		private void CreateProgressionBullets()
		{
			for (int level = 0; level < bulletsCount; level++)
			{
				// The first missing placeholder ends progression creation, so later levels get no
				// bullet.
				if (!TryGetProgressionPlaceholder(level, out var placeholder))
					break;

				// The tier is capped at 2 before it indexes levels.tier.
				int tier = Math.Min(City.GetTier(level, CityData), 2);
				bool isHard = levels.tier[tier][level].IsHard;
				placeholder.Visible = false;
				var bullet = new MapBullet(isHard ? BulletsPool.HardBullets.Dequeue() : BulletsPool.Bullets.Dequeue(), placeholder, new LevelIdentity(City, level), CityData);
				bullet.Clicked += BulletClicked;
				// Progression bullets from the first uncompleted level through the next nine go
				// into HiddenGroup.
				bool inHiddenGroup = level >= completedLevels && level < completedLevels + levelsPerKb;
				Bullets.Add(bullet);
				if (inHiddenGroup)
					HiddenGroup.Add(bullet);
			}
		}

		private void CreateBranchBullets()
		{
			foreach (var (level, subsCount) in City.GetBranches())
			{
				// This returns rather than continues, so any branch listed after this one is
				// skipped as well.
				if (level >= bulletsCount)
					return;

				// The strict greater-than leaves a branch at the first uncompleted level out of
				// the hidden group, unlike progression bullets.
				var inHiddenGroup = level > completedLevels && level < completedLevels + levelsPerKb;
				int tier = Math.Min(City.GetTier(level, CityData), 2);
				var levelInfo = levels.tier[tier][level];
				// Only branches at level 0 can be secret. Secret branches use the secret pool and
				// "_b" placeholder ids.
				var hasSecretBranch = level == 0 && City.IsContainsSecretBranch();
				for (int subLevel = 0; subLevel < subsCount; subLevel++)
				{
					if (!TryGetBranchPlaceholder(level, subLevel, hasSecretBranch, out var placeholder))
						break;

					// Make the original placeholder invisible for a while, until the new bullet will be created.
					placeholder.Visible = false;
					var isBranchHard = levelInfo.branch[subLevel].IsHard;
					var bullet = new MapBullet(hasSecretBranch ? BulletsPool.SecretBullets.Dequeue() : isBranchHard ? BulletsPool.HardBullets.Dequeue() : BulletsPool.Bullets.Dequeue(), placeholder, new LevelIdentity(City, level, subLevel), CityData, hasSecretBranch);
					bullet.Clicked += BulletClicked;

					// BranchBullets groups sub-level bullets by their main level index.
					if (BranchBullets.TryGetValue(level, out var branchList))
					{
						branchList.Add(bullet);
					}
					else
					{
						branchList = new List<Bullet>();
						branchList.Add(bullet);
						BranchBullets[level] = branchList;
					}
					if (inHiddenGroup)
						HiddenGroup.Add(bullet);
					if (hasSecretBranch)
						SecretBranchBullets.Add(bullet);
				}
			}
		}

		private bool TryGetProgressionPlaceholder(int index, out Lime.Widget placeholder)
		{
			if (!Placeholders.TryGetValue("Bullet_" + (index + 1), out placeholder))
			{
				Logger.Write(LogLevel.Warning, $"Bullet for level {index + 1} not found.");
				return false;
			}
			return true;
		}

		private bool TryGetBranchPlaceholder(int index, int subIndex, bool isSecret, out Lime.Widget placeholder)
		{
			var isNotFound =
				!Placeholders.TryGetValue(isSecret ? $"Bullet_{subIndex + 1}_b" : $"Bullet_{index + 1}-{subIndex + 1}", out placeholder);
			if (isNotFound)
			{
				if (isSecret)
					Logger.Warn($"Bullet for level {subIndex + 1}_b not found");
				else
					Logger.Write(LogLevel.Warning, $"Bullet for level {index + 1}-{subIndex + 1} not found.");
				return false;
			}
			return true;
		}

		private void FadeBulletsIfNecessary()
		{
			// Skips when there is no fading part or when it starts past the last level.
			if (currentFadingPartStart == -1 || currentFadingPartStart >= levels.Count)
				return;
			for (int i = currentFadingPartStart; i < currentFadingPartEnd; i++)
			{
				// Indexes Bullets by level, since progression bullets are added in level order
				// starting at index 0.
				var bullet = Bullets[i];
				// With fadingBulletsCount at 1, the single bullet gets opacity 1. More fading
				// bullets would step the opacity down linearly.
				var opacity = 1f * (1f - (float)(i - currentFadingPartStart) / (float)fadingBulletsCount);
				(bullet as MapBullet).Fade(opacity);
				CurrentFadingPartBullets.Add(bullet);
				// Faded bullets stay visible, so they are taken out of the hidden group.
				HiddenGroup.Remove(bullet);
			}
		}
	}
}
