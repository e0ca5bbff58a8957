/*
 * Marathon decoration for the long marathon type. It shows the flag only on levels not yet
 * completed, and on medal levels it fetches MedalGroup and makes its Medal node clickable. Medal
 * setup and event-end hiding act on this asset's own node layout.
 */
using Lime;
using Match.RewardDialogs.New;
using Yuzu.Json;

namespace Match.Bullets
{
	public class LongMarathonBulletDecoration : MarathonBulletDecoration
	{
		private readonly Widget medalGroup;
		protected override bool ShouldShowFlag => !this.isLevelCompleted;

		protected override void SetupFlag()
		{
			// Plays the entry animation until the marathon beginning has been handled, and idles
			// after that.
			this.flagGroup.RunAnimation(The.Progress.MarathonBeginningHandled ? "Idle" : "Show");
		}

		protected override void SetupMedal()
		{
			// Tier index of this level among the targets. With start level 10 and level 14, this
			// looks up 14 + 1 - 10 = 5, and gives -1 when 5 is not a target.
			string medalName =
				The.EventManager.Marathon.GetMarathonMedalName(
					this.targets.IndexOf(this.level + 1 - The.Progress.MarathonStartLevel),
					The.Progress.MarathonType);
			this.medalGroup.Nodes["Medal"].RunAnimation(medalName);
			this.medalGroup.Nodes["MedalSubGroup"].RunAnimation("Idle");
			string medalAnimation = this.isCurrentLevel ? "Current" : this.isPreviousLevel ? "SlideDown" : "Def";
			this.Asset.RunAnimation(medalAnimation);
		}

		private void SetupButton()
		{
			Widget button = Asset.Nodes["Medal"] as Widget;
			button.Layer = 2;
			button.HitTestTarget = true;
			// The tier is computed once, here, and captured by the click handler.
			var tier = this.targets.IndexOf(this.level + 1 - The.Progress.MarathonStartLevel);
			// Assigning the handler replaces any earlier Clicked handler on the medal.
			button.Clicked = () =>
			{
				var bonuses = The.EventManager.Marathon.GetMarathonReward(tier);
				CityRewardInfo reawardInfo = new CityRewardInfo(this.city, bonuses.GenerateBonuses(checkAvailable: true))
				{
					Title = The.EventManager.Marathon.GetTitleForReawardInfo(tier, MarathonType.Long),
				};
			};
		}

		public override void HandleEventEnded()
		{
			// Hides the medal and flags only if their animation has left frame 0 and is not
			// already running "Hide".
			if (this.isMedalLevel && !this.isLevelCompleted)
			{
				var medalSubGroup = Asset.Nodes["MedalSubGroup"];
				if (medalSubGroup.DefaultAnimation.Frame != 0 && medalSubGroup.DefaultAnimation.RunningMarkerId != "Hide")
					medalSubGroup.RunAnimation("Hide");
			}
			var flagGroup = Asset.Nodes["FlagGroup"] as Widget;
			var flagLockedGroup = Asset.Nodes["FlagLockedGroup"] as Widget;
			if (flagGroup.DefaultAnimation.Frame != 0 && flagGroup.DefaultAnimation.RunningMarkerId != "Hide")
				flagGroup.RunAnimation("Hide");
			if (flagLockedGroup.DefaultAnimation.Frame != 0 && flagLockedGroup.DefaultAnimation.RunningMarkerId != "Hide")
				flagLockedGroup.RunAnimation("Hide");
		}

		public LongMarathonBulletDecoration(BulletsController controller, int level, Widget asset, bool isLocked) : base(
			controller, level, asset, isLocked)
		{
			if (isMedalLevel)
			{
				medalGroup = Asset.Nodes["MedalGroup"] as Widget;
				SetupButton();
			}

			// On locked bullets, a medal group present plays its locked state.
			if (isLocked && medalGroup != null)
				medalGroup.RunAnimation("Locked");
		}
	}
}
