/*
 * Holds the map's level bullets for one city and answers queries about them. CreateBulletsTask
 * must run first. It stores the city, map, progress data and level group, then waits for the
 * subclass's CreateBulletsInternalTask to fill Bullets and BranchBullets. After that it attaches
 * view cullers to the visible bullets, initialises the decorations and marks the current bullet.
 * Most later members read CityData and levels, so they assume that task has run. Branch bullets
 * are keyed by the index of the main level they hang off, and enumeration yields each main bullet
 * before its branch bullets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types;

namespace Match.Bullets
{
	public abstract class BulletsController
	{
		/// <summary>
		/// Main-path bullets in level order; the list position is the level index used by
		/// CurrentBullet, PreviousBullet and the indexers.
		/// </summary>
		public readonly List<Bullet> Bullets = new List<Bullet>();
		public readonly List<Bullet> CurrentFadingPartBullets = new List<Bullet>();
		public readonly List<Bullet> HiddenGroup = new List<Bullet>();
		public readonly List<Bullet> SecretBranchBullets = new List<Bullet>();
		/// <summary>
		/// Branch bullets keyed by the main level index; the position in each list is the branch
		/// sub-index.
		/// </summary>
		public readonly Dictionary<int, List<Bullet>> BranchBullets = new Dictionary<int, List<Bullet>>();

		protected bool advanceCurrentBullet;
		protected LevelsGroup levels;
		protected int bulletsCount;

		public ScreensAndDialogs.Map.Map Map;
		public Action<int, int> BulletClicked;
		public City City;
		public CityData CityData;
		public abstract Dictionary<string, Widget> Placeholders { get; set; }
		protected abstract IEnumerator<object> CreateBulletsInternalTask();

		/// <summary>
		/// Single-tier cities report the whole level count here; all other cities report zero.
		/// </summary>
		public virtual int LockedTiers => City.IsSingleTierCity() ? levels.Count : 0;
		public virtual BulletsDecorationController Decorations { get; } = new BulletsDecorationController();

		protected virtual bool ShouldRunJumpAnimation { get => advanceCurrentBullet; }
		protected virtual bool ShouldSuspendAvatarJumpAnimation { get => false; }

		public virtual Bullet FirstBullet => Bullets[0];
		/// <summary>
		/// Indexed by the progress level count and clamped into range: with a count of 5 and 10
		/// levels this is Bullets[5], and once the count reaches 10 the clamp keeps it at
		/// Bullets[9].
		/// </summary>
		public virtual Bullet CurrentBullet => Bullets[NumericExtensions.Clamp(CityData.Levels.Count, 0, levels.Count - 1)];
		/// <summary>
		/// One before CurrentBullet; at a count of 0 both clamp to Bullets[0], so they are the same
		/// bullet.
		/// </summary>
		public virtual Bullet PreviousBullet => Bullets[NumericExtensions.Clamp(CityData.Levels.Count - 1, 0, levels.Count - 1)];

		/// <summary>
		/// Plays the 'Current' animation on the current bullet and, when a jump is wanted, prepares
		/// the avatar's flight from the previous bullet. Returns early when there is no avatar
		/// decoration or when the progress count equals the level count.
		/// </summary>
		public void InitCurrentBullet(bool forceAvatarAnimation = false)
		{
			var avatarDecoration = GetDecorationOfType<FBAvatarBulletsDecoration>();
			if (avatarDecoration == null || CityData.Levels.Count == levels.Count)
			{
				return;
			}
			if (ShouldRunJumpAnimation || forceAvatarAnimation || ShouldSuspendAvatarJumpAnimation)
			{
				if (CurrentBullet != null && !CurrentBullet.IsLockedByKb)
				{
					CurrentBullet.Button["BulletGroup"].RunAnimation("Current");
				}
				avatarDecoration.PrepareAvatarFlyingAnimation();
				// A suspended jump only prepares the 'BeforeJump' pose; forceAvatarAnimation still
				// runs the jump.
				if (!ShouldSuspendAvatarJumpAnimation || forceAvatarAnimation)
				{
					avatarDecoration.RunJumpAnimation();
				}
			}
			else
			{
				if (CurrentBullet != null && !CurrentBullet.IsLockedByKb)
				{
					CurrentBullet.Button["BulletGroup"].RunAnimation("Current");
				}
			}
		}

		public IEnumerator<object> CreateBulletsTask(City city, ScreensAndDialogs.Map.Map map, bool advanceCurrentBullet = false)
		{
			City = city;
			Map = map;
			// Stored for ShouldRunJumpAnimation, which InitCurrentBullet reads at the end of this
			// task.
			this.advanceCurrentBullet = advanceCurrentBullet;
			CityData = The.Progress.GetCityData(city);
			levels = LevelsGroup.GetOrAddFromCache(city);
			yield return CreateBulletsInternalTask();
			foreach (var b in EnumerateVisibleBullets())
			{
				var bullet = b.Button;
				var viewCuller = MapViewCullerHelper.AttachViewCuller(bullet);
				// Bounds run from minus the size to half the height: a 100 by 80 button gets
				// corners (-100,-80) and (100,40).
				viewCuller.Bounds = new Rectangle(-bullet.Size, new Vector2(bullet.Size.X, bullet.Size.Y / 2));
				viewCuller.HideCulled = false;
			}
			// Decorations start after the bullets exist because the decorations read this
			// controller's bullets in their Init.
			yield return InitDecorationsTask();
			InitCurrentBullet();
		}

		private IEnumerator<object> InitDecorationsTask()
		{
			yield return Decorations.Init(this);
		}

		public T GetDecorationOfType<T>() where T : BulletsDecoration => Decorations.GetDecorationOfType<T>();
		/// <summary>
		/// Returns null only when there are no bullets at all; with bullets present, an
		/// out-of-range index throws.
		/// </summary>
		public Bullet this[int index] => Bullets.Any() ? Bullets[index] : null;

		public Bullet this[int index, int subIndex]
		{
			// A subIndex of -1 selects the main bullet; any other value reads the branch list
			// under index, which throws if that level has no branches.
			get => subIndex == -1 ? Bullets[index] : BranchBullets[index][subIndex];
		}

		public Bullet GetCurrentBranchBullet(int branchIndex)
		{
			// Picks the last recorded branch level: with 3 recorded it returns sub-index 2; with
			// none, -1 yields the main bullet itself.
			int index = CityData.Levels[branchIndex].BranchLevels.Count - 1;
			return this[branchIndex, index];
		}

		public void HideAllBullets()
		{
			Bullets.ForEach(b => b.Visible = false);
			foreach (var v in BranchBullets.Values)
			{
				v.ForEach(b => b.Visible = false);
			}
		}

		/// <summary>
		/// Unlocks each bullet of the fading part, fades it to full opacity through a task on the
		/// map root, and blends it to 'Current' or 'Normal'.
		/// </summary>
		public void RevealCurrentFadingPartBullets()
		{
			foreach (var bullet in CurrentFadingPartBullets)
			{
				bullet.IsLockedByKb = false;
				var button = bullet.Button;
				Map.Root.Tasks.Add(RevealWidget(button, 2));
				button["BulletGroup"].RunBlendedAnimation(bullet == CurrentBullet ? "Current" : "Normal", 0.2f);
				GetDecorationOfType<TimeTrialBulletsDecoration>()?.UnlockBullet(button);
			}
		}

		/// <summary>
		/// Raises opacity by frame delta times speed until it reaches 1, so at speed 2 a widget
		/// starting at 0 takes about half a second. It starts from the widget's current opacity, so
		/// an opaque widget finishes at once.
		/// </summary>
		public IEnumerator<object> RevealWidget(Widget w, float speed)
		{
			float opacity = w.Opacity;
			while (opacity < 1)
			{
				opacity = Mathf.Clamp(opacity + Task.Current.Delta * speed, 0, 1);
				w.Opacity = opacity;
				yield return null;
			}
		}

		public bool IsBulletClickable(int level)
		{
			// Out-of-range levels and bullets locked by Kb are rejected before the widget checks;
			// only main bullets are considered.
			if (level >= Bullets.Count || Bullets[level].IsLockedByKb)
			{
				return false;
			}
			var bullet = this[level].Button;
			return bullet.Enabled && bullet.Input.IsAcceptingMouse() && bullet.GloballyVisible;
		}

		/// <summary>
		/// Yields visible bullets, branches included, whose level is unlocked and sits exactly at
		/// this tier.
		/// </summary>
		public IEnumerable<Widget> EnumerateBulletsAtTier(int tier)
		{
			foreach (var bullet in EnumerateVisibleBullets())
			{
				int levelIndex = bullet.LevelIdentity.Index;
				int subIndex = bullet.LevelIdentity.SubIndex;
				if (CityData.IsLevelUnlocked(levelIndex, subIndex) && CityData.GetTier(levelIndex, subIndex) == tier)
				{
					yield return bullet.Button;
				}
			}
		}

		public IEnumerable<Widget> EnumerateBulletsWithTierLessThan(int tier)
		{
			foreach (var bullet in EnumerateVisibleBullets())
			{
				int levelIndex = bullet.LevelIdentity.Index;
				int subIndex = bullet.LevelIdentity.SubIndex;
				if (CityData.IsLevelUnlocked(levelIndex, subIndex) && CityData.GetTier(levelIndex, subIndex) < tier)
				{
					yield return bullet.Button;
				}
			}
		}

		public IEnumerable<Bullet> EnumerateAllBullets() => EnumerateBullets(_ => true);

		/// <summary>
		/// Main bullets only; a bullet in the hidden group stays clickable unless the map hides
		/// uncompleted bullets.
		/// </summary>
		public IEnumerable<Bullet> EnumerateClickableBullets()
		{
			return EnumerateBullets(b => !b.IsLockedByKb
				&& !CurrentFadingPartBullets.Contains(b)
				&& (!HiddenGroup.Contains(b) || !Map.AreUncompletedBulletsShouldBeHidden()), false);
		}

		private IEnumerable<Bullet> EnumerateVisibleBullets()
		{
			return EnumerateBullets(b => b.Button.GloballyVisible);
		}

		/// <summary>
		/// Walks the main bullets in order, yielding each one that passes and then, if
		/// includeBranches, the passing branch bullets stored under its level index; a branch list
		/// is visited even when its main bullet fails.
		/// </summary>
		private IEnumerable<Bullet> EnumerateBullets(Func<Bullet, bool> condition, bool includeBranches = true)
		{
			foreach (var bullet in Bullets)
			{
				if (condition(bullet))
				{
					yield return bullet;
				}
				if (includeBranches && BranchBullets.TryGetValue(bullet.LevelIdentity.Index, out var branchList))
				{
					foreach (var branchBullet in branchList)
					{
						if (condition(branchBullet))
						{
							yield return branchBullet;
						}
					}
				}
			}
		}
	}
}
