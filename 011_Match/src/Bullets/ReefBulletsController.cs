/*
 * The reef version of the map controller keeps bullets from all branches in one Bullets list.
 * Branches are stored in enum order, skipping None, and each branch takes GetLevelsCount of its
 * number minus one. The current, first and previous bullet getters walk the branches in the same
 * order and add up the sizes of earlier branches to get an offset into that list. The jump
 * animation is turned off.
 */
using Match.ScreensAndDialogs.Map;
using System.Collections.Generic;

namespace Match.Bullets
{
	public class ReefBulletsController : MapBulletsController
	{
		public Dictionary<ReefCityMap.ReefBranch, Lime.Widget> Paths;
		public bool Animate = true;

		protected override bool ShouldRunJumpAnimation => false;
		public override Bullet CurrentBullet
		{
			get
			{
				var branch = ReefCityMap.GetCurrentBranch(City);
				// levelNumber adds up the sizes of the branches before the current one, which
				// gives the branch's start index in Bullets.
				var levelNumber = 0;
				foreach (ReefCityMap.ReefBranch b in Toolbox.GetEnumValues<ReefCityMap.ReefBranch>())
				{
					if (b == ReefCityMap.ReefBranch.None)
						continue;
					var nextBranchNumber = (int)b - 1;
					var size = levels.GetLevelsCount(nextBranchNumber);
					if (b == branch)
					{
						// For example, with branches of 10 and 12 levels and the second one
						// current, 15 completed levels clamps to 11, which gives index 21.
						var levelIndex = Lime.NumericExtensions.Clamp(CityData.Levels.Count, 0, size - 1);
						levelIndex += levelNumber;
						return Bullets[levelIndex];
					}
					levelNumber += size;
				}
				// Returns null when no branch matches, such as when the current branch is None.
				return null;
			}
		}

		public override Bullet FirstBullet
		{
			get
			{
				var branch = ReefCityMap.GetCurrentBranch(City);
				var levelNumber = 0;
				foreach (ReefCityMap.ReefBranch b in Toolbox.GetEnumValues<ReefCityMap.ReefBranch>())
				{
					if (b == ReefCityMap.ReefBranch.None)
						continue;
					if (b == branch)
					{
						return Bullets[levelNumber];
					}
					var nextBranchNumber = (int)b - 1;
					levelNumber += levels.GetLevelsCount(nextBranchNumber);
				}
				return null;
			}
		}

		public override Bullet PreviousBullet
		{
			get
			{
				var branch = ReefCityMap.GetCurrentBranch(City);
				var levelNumber = 0;
				foreach (ReefCityMap.ReefBranch b in Toolbox.GetEnumValues<ReefCityMap.ReefBranch>())
				{
					if (b == ReefCityMap.ReefBranch.None)
						continue;
					var nextBranchNumber = (int)b - 1;
					var size = levels.GetLevelsCount(nextBranchNumber);
					if (b == branch)
					{
						// This is one step behind CurrentBullet, clamped so it never goes before
						// the branch's first bullet.
						var levelIndex = Lime.NumericExtensions.Clamp(CityData.Levels.Count - 1, 0, size - 1);
						levelIndex += levelNumber;
						return Bullets[levelIndex];
					}
					levelNumber += size;
				}
				return null;
			}
		}

		protected override IEnumerator<object> CreateBulletsInternalTask()
		{
			foreach (ReefCityMap.ReefBranch branch in Toolbox.GetEnumValues<ReefCityMap.ReefBranch>())
			{
				if (branch == ReefCityMap.ReefBranch.None)
					continue;

				var nextBranchNumber = (int)branch - 1;
				var levelsWidget = Paths[branch];
				for (int i = 0; i < levels.GetLevelsCount(nextBranchNumber); i++)
				{
					var placeholder = levelsWidget.TryFind<Lime.Button>("Bullet_" + (i + 1));
					// A missing placeholder ends the current branch early, and creation moves on
					// to the next branch.
					if (placeholder == null)
						break;
					// The placeholder button itself becomes the bullet, so no separate placeholder
					// widget is passed.
					var bullet = new ReefBullet(placeholder, null, new LevelIdentity(City, i), CityData);
					bullet.Clicked += BulletClicked;
					Bullets.Add(bullet);
					bullet.Setup(branch, Animate);
					MapViewCullerHelper.AttachViewCuller(bullet.Button, new Lime.Vector2(-150, -150), new Lime.Vector2(150, 150)).FreezeCulled = false;
				}
			}
			yield break;
		}

		public override BulletsDecorationController Decorations { get; } = new ReefBulletsDecorationController();
	}
}
