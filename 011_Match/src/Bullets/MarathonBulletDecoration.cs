/*
 * Per-bullet marathon decoration for flags and medals. The constructor works out, from progress
 * and the controller, whether this level is the start, a medal target, completed, current or
 * previous. Setup then uses these flags to decide whether to set up the flag and the medal.
 * HandleEventEnded hides whichever groups have been animated.
 */
using System.Linq;
using Lime;
using TravelMatch.Types.CustomWidgets;

namespace Match.Bullets
{
	public class MarathonBulletDecoration
	{
		public readonly Widget Asset;
		/// <summary>
		/// Targets count levels from the marathon start. Field initializers run before the
		/// constructor body, so the constructor can use targets.
		/// </summary>
		protected readonly int[] targets = The.EventManager.Marathon.GetMarathonTargets(The.Progress.MarathonType);
		private readonly bool beginningHandled;
		private readonly bool isStartLevel;
		protected readonly bool isMedalLevel;
		private Marathon marathon = The.EventManager.Marathon;
		protected readonly City city;
		
		protected readonly bool isCurrentLevel;
		protected readonly bool isPreviousLevel;
		protected readonly bool isLevelCompleted;
		protected readonly int level;
		
		protected readonly Widget flagGroup;

		/// <summary>
		/// The start level always shows a flag. Other uncompleted levels show one only when
		/// MarathonShowFlagsOnlyOnTargets is 0.
		/// </summary>
		protected virtual bool ShouldShowFlag =>
			this.isStartLevel || (!this.isLevelCompleted && The.Config.MarathonShowFlagsOnlyOnTargets == 0);

		/// <summary>
		/// Needs a medal level and a handled beginning. The medal then shows if the level is
		/// uncompleted or current, or if it is the completed previous level while marathon rewards
		/// are pending.
		/// </summary>
		private bool ShouldShowMedal => this.isMedalLevel && The.Progress.MarathonBeginningHandled &&
		                                ((this.isPreviousLevel && this.isLevelCompleted &&
										  The.Progress.PendingMarathonRewards.Any()) || (!isLevelCompleted ||
		                                    this.isCurrentLevel));

		public void Setup()
		{
			if (this.ShouldShowFlag)
				this.SetupFlag();
			if (this.ShouldShowMedal)
				this.SetupMedal();
		}

		protected virtual void SetupFlag()
		{
			string flagName = marathon.GetMarathonFlagNameByLevel(this.city, this.level);
			flagGroup.Nodes["Flag"].RunAnimation(flagName);
			flagGroup.RunAnimation(beginningHandled ? "Idle" : "Show");
		}

		protected virtual void SetupMedal()
		{
			// Medal name from the target's index, computed the same way as in the long variant.
			string medalName = The.EventManager.Marathon.GetMarathonMedalName(targets.IndexOf(level + 1 - The.Progress.MarathonStartLevel), The.Progress.MarathonType);
			Asset.Nodes["MedalGroup"].Nodes["Medal"].RunAnimation(medalName);
			Asset.Nodes["MedalGroup"].RunAnimation("Idle");
			// The current bullet plays "Current", the one just before it plays "SlideDown", and
			// all others play "Def".
			string medalAnimation = this.isCurrentLevel ? "Current" : this.isPreviousLevel ? "SlideDown" : "Def";
			this.Asset.RunAnimation(medalAnimation);
		}

		public MarathonBulletDecoration(BulletsController controller, int level, Widget asset, bool isLocked)
		{
			this.level = level;
			this.Asset = asset;
			this.city = controller.City;
			// Locked bullets use the separate locked flag group.
			string flagName = isLocked ? "FlagLockedGroup" : "FlagGroup";
			beginningHandled = The.Progress.MarathonBeginningHandled;
			flagGroup = asset.Nodes[flagName] as Widget;
			isStartLevel = level == The.Progress.MarathonStartLevel;
			// Target t falls on level index t + start - 1. For example, start 10 and target 5 give
			// level 14.
			isMedalLevel = targets.Any(t => t + The.Progress.MarathonStartLevel - 1 == level);
			// A level counts as completed when its index is below the number of completed-level
			// entries.
			isLevelCompleted = level < controller.CityData.Levels.Count;
			isCurrentLevel = level == controller.CurrentBullet.LevelIdentity.Index;
			isPreviousLevel = level == controller.CurrentBullet.LevelIdentity.Index - 1;
		}

		public virtual void HandleEventEnded()
		{
			// Each group is hidden only if its animation has moved past frame 0 and is not already
			// running "Hide".
			if (this.isMedalLevel && !this.isLevelCompleted)
			{
				var medalGroup = Asset.Nodes["MedalGroup"];
				if (medalGroup.DefaultAnimation.Frame != 0 && medalGroup.DefaultAnimation.RunningMarkerId != "Hide")
					medalGroup.RunAnimation("Hide");
			}
			var flagGroup = Asset.Nodes["FlagGroup"] as Widget;
			var flagLockedGroup = Asset.Nodes["FlagLockedGroup"] as Widget;
			if (flagGroup.DefaultAnimation.Frame != 0 && flagGroup.DefaultAnimation.RunningMarkerId != "Hide")
				flagGroup.RunAnimation("Hide");
			if (flagLockedGroup.DefaultAnimation.Frame != 0 && flagLockedGroup.DefaultAnimation.RunningMarkerId != "Hide")
				flagLockedGroup.RunAnimation("Hide");
		}
	}
}
