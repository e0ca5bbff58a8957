/*
 * A city-map level marker that wraps a button and picks its look once, at construction, from saved
 * level data. LevelIdentity.Index selects a main level in cityData and SubIndex a branch of it,
 * with -1 meaning the main level itself. The constructor sets cityData and LevelIdentity before
 * InitTierStyle, because the tier and lock lookups read both.
 */
using System;
using Lime;

namespace Match.Bullets
{
	public abstract class Bullet
	{
		public Button Button;
		
		public LevelIdentity LevelIdentity;
		
		public Action<int, int> Clicked;
		
		public bool IsSecret;
		public bool IsLockedByKb;
		
		protected CityData cityData;
		
		/// <summary>
		/// A missing main level is locked and a recorded main level never is; a branch is locked
		/// only when SubIndex exceeds the recorded branch count, so with 2 branches SubIndex 2 is
		/// open and 3 is locked.
		/// </summary>
		private bool IsLockedByProgress
		{
			get
			{
				var index = LevelIdentity.Index;
				var subIndex = LevelIdentity.SubIndex;
				var count = cityData.Levels.Count;
				if (index >= count)
				{
					return true;
				}
				
				if (LevelIdentity.SubIndex == -1)
				{
					return false;
				}

				var branches = index < count ? cityData.Levels[index].BranchLevels : null;
				var isLockedByProgress = subIndex > (branches?.Count ?? 0);
				return isLockedByProgress;
			}
		}
		
		public bool Visible
		{
			get
			{
				return Button.Visible;
			}
			set
			{
				Button.Visible = value;
			}
		}

		public bool IsOneStar => Tier == 1;

		/// <summary>
		/// Rating of the main level or branch, clamped to 0..3; an unrecorded level or branch gives
		/// 0.
		/// </summary>
		public int Tier
		{
			get
			{
				var index = LevelIdentity.Index;
				var subIndex = LevelIdentity.SubIndex;
				var count = cityData.Levels.Count;
				if (index >= count)
				{
					return 0;
				}

				if (LevelIdentity.SubIndex != -1)
				{
					var branch = index < count ? cityData.Levels[index].BranchLevels : null;
					var branchCount = branch?.Count ?? 0;
					
					var r = subIndex < branchCount ? branch[subIndex].rating : 0;
					return r.Clamp(0, 3);
				}

				var rc = cityData.Levels[index].rating;
				return rc.Clamp(0, 3);
			}
		}

		public Bullet(Button button, Widget placeholder, LevelIdentity levelIdentity, CityData cityData, bool isSecret = false)
		{
			IsSecret = isSecret;
			Button = button;
			LevelIdentity = levelIdentity;
			this.cityData = cityData;
			InitTierStyle();
		}

		private void InitTierStyle()
		{
			var tier = Tier;
			var majorTier = LevelIdentity.City.IsSingleTierCity() ? 1 : 3;
			var secretFound =
				IsSecret && cityData.Levels.Count > LevelIdentity.Index && LevelIdentity.SubIndex < (cityData.Levels[LevelIdentity.Index].BranchLevels?.Count ?? 0);
			// Major wins when the tier reaches the city's major tier (1 in single-tier cities, 3
			// otherwise) or a secret branch is already recorded; otherwise Locked, then Normal.
			Button["BulletGroup"].RunAnimation((tier >= majorTier) | secretFound ? "Major" : IsLockedByProgress ? "Locked" : "Normal");
		}
	}
}
