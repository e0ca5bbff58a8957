/*
 * Prepares pooled bullet widgets for a city before the bullets controller takes them.
 * LoadBulletsWidgetsTask first loads the normal, hard and optional secret-branch templates. On the
 * asset thread pool it then clones one widget per main level and per branch level into the
 * matching queue, and disposes the templates. Queues are filled in level order, main levels before
 * branches. CheckAndDisposePoolIfNecessary runs after the controller has dequeued what it needs,
 * logging and disposing whatever is left.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.Bullets
{
	public class BulletWidgetsPool
	{
		/// <summary>
		/// Queues of cloned buttons that are not yet attached, one queue per bullet kind.
		/// </summary>
		public Queue<Button> Bullets = new Queue<Button>();
		public Queue<Button> HardBullets = new Queue<Button>();
		public Queue<Button> SecretBullets = new Queue<Button>();
	}

	public class BulletsLoader
	{
		public static readonly string BulletAssetPath = "Game/Bullets/Bullet";
		public static readonly string HardLevelBulletAssetPath = "Game/Bullets/HardLevelBullet";

		private readonly City city;
		private readonly CityData data;
		private readonly int levelsCount;
		private readonly LevelsGroup levels;

		private Button bulletTemplate;
		private Button hardLevelBulletTemplate;
		private Button bulletTemplateForSecretBranch;

		public readonly BulletWidgetsPool Pool = new BulletWidgetsPool();

		public BulletsLoader(City city, LevelsGroup levels, int levelsCount)
		{
			this.city = city;
			this.levels = levels;
			data = city.Data(The.Progress);
			this.levelsCount = levelsCount;
		}

		public IEnumerator<object> LoadBulletsWidgetsTask()
		{
			yield return PrepareBulletsAssets();
			var branches = city.GetBranches();
			yield return AssetLoader.ThreadPool.EnqueueAssetsSafeWorkAndWait(() =>
			{
				for (int level = 0; level < levelsCount; level++)
				{
					// The tier is capped at 2, so a level at tier 4 reads its hard flag from the
					// tier-2 data.
					bool isHard = levels.tier[System.Math.Min(city.GetTier(level, data), 2)][level].IsHard;
					EnqueueBullet(isHard);
				}
				// Branches are visited in the order GetBranches returns them, and the loop stops
				// at the first one whose level index exceeds levelsCount.
				foreach ((int levelIndex, int branchCount) in branches)
				{
					if (levelIndex > levelsCount)
					{
						 break;
					}
					var levelInfo = levels.tier[System.Math.Min(city.GetTier(levelIndex, data), 2)][levelIndex];
					// Only branches off level 0 use the secret template, and only when the city
					// contains a secret branch.
					bool isSecretBranch = levelIndex == 0 && city.IsContainsSecretBranch();
					for (int i = 0; i < branchCount; i++)
					{
						bool isHard = levelInfo.branch[i].IsHard;
						if (isSecretBranch)
						{
							Pool.SecretBullets.Enqueue(bulletTemplateForSecretBranch.Clone<Button>());
						}
						else if (isHard)
						{
							Pool.HardBullets.Enqueue(hardLevelBulletTemplate.Clone<Button>());
						}
						else
						{
							Pool.Bullets.Enqueue(bulletTemplate.Clone<Button>());
						}
					}
				}
				// The templates serve only as clone sources, so they are disposed and cleared once
				// cloning ends.
				bulletTemplate?.Dispose();
				hardLevelBulletTemplate?.Dispose();
				bulletTemplateForSecretBranch?.Dispose();

				bulletTemplate = null;
				hardLevelBulletTemplate = null;
				bulletTemplateForSecretBranch = null;

				void EnqueueBullet(bool isHard)
				{
					if (isHard)
					{
						Pool.HardBullets.Enqueue(hardLevelBulletTemplate.Clone<Button>());
					}
					else
					{
						Pool.Bullets.Enqueue(bulletTemplate.Clone<Button>());
					}
				}
			});
		}

		private IEnumerator<object> PrepareBulletsAssets()
		{
			var assets = new List<WaitPredicate>();
			assets.Add(new NodeAssetLoader<Button>(BulletAssetPath, out var bulletTemplateAssetResult).LoadAsync());
			assets.Add(new NodeAssetLoader<Button>(HardLevelBulletAssetPath, out var hardLevelBulletTemplateAssetResult).LoadAsync());
			// The secret-branch template is specific to each city and is loaded only when its .tan
			// file exists in the current bundle; otherwise its result stays null and the field is
			// not set.
			var bulletTemplateForSecretBranchAssetPath = "Game/Levels/" + city.Id() + "/BulletSecretBranchTemplate";
			AssetLoader<Button>.AssetResult bulletTemplateForSecretBranchAssetResult = null;
			if (AssetBundle.Current.FileExists(bulletTemplateForSecretBranchAssetPath + ".tan"))
			{
				assets.Add(new NodeAssetLoader<Button>(bulletTemplateForSecretBranchAssetPath, out bulletTemplateForSecretBranchAssetResult).LoadAsync());
			}
			// All loads run at the same time, and the template fields are assigned only after
			// every one has finished.
			yield return TaskExtensions.WaitAll(assets);
			bulletTemplate = bulletTemplateAssetResult.Asset;
			hardLevelBulletTemplate = hardLevelBulletTemplateAssetResult.Asset;
			if (bulletTemplateForSecretBranchAssetResult != null)
			{
				bulletTemplateForSecretBranch = bulletTemplateForSecretBranchAssetResult.Asset;
			}
		}

		/// <summary>
		/// Non-empty queues are logged as errors, their buttons are disposed and the queues are
		/// cleared; empty queues are left as they are.
		/// </summary>
		public void CheckAndDisposePoolIfNecessary()
		{
			void CheckAndDisposeQueueIfNecessary(Queue<Button> queue, string name)
			{
				int count = queue.Count;
				if (count <= 0)
				{
					return;
				}
				Logger.Error("Pool {0} still contains {1} elements after bullets controller initialization", name, count);
				foreach (var bullet in queue)
				{
					bullet.Dispose();
				}
				queue.Clear();
			}
			CheckAndDisposeQueueIfNecessary(Pool.Bullets, "Bullets");
			CheckAndDisposeQueueIfNecessary(Pool.HardBullets, "Bullets");
			CheckAndDisposeQueueIfNecessary(Pool.SecretBullets, "Bullets");
		}
	}
}
