/*
 * A reef map bullet whose state depends on its branch. Setup wires the click with the branch
 * number as the sub index. It picks the animation from the current branch and progress, then
 * numbers the button.
 */
using Match.ScreensAndDialogs.Map;

namespace Match.Bullets
{
	public class ReefBullet : Bullet
	{
		public ReefBullet(Lime.Button button, Lime.Widget placeholder, LevelIdentity levelIdentity, CityData cityData)
				: base(button, placeholder, levelIdentity, cityData)
		{ }

		public void Setup(ReefCityMap.ReefBranch branch, bool animate = true)
		{
			var city = LevelIdentity.City;
			var level = LevelIdentity.Index;
			var currentBranch = ReefCityMap.GetCurrentBranch(city);
			var isCompletedBranch = ReefCityMap.IsBranchCompleted(branch, city);
			// The first bullet flashes only when no branch is current yet and this branch is not
			// completed.
			var isVeryFirstBullet = currentBranch == ReefCityMap.ReefBranch.None && level == 0 && !isCompletedBranch;
			var isCurrentLevel = isVeryFirstBullet || (branch == currentBranch && level == cityData.Levels.Count);
			// Every level of a completed branch counts as completed. In the current branch, only
			// levels below the completed count do.
			var isCompletedLevel = isCompletedBranch || (branch == currentBranch && level < cityData.Levels.Count);

			// The handler is added with +=, so calling Setup again adds a second handler.
			Button.Clicked += delegate () { Clicked(level, (int)branch); };

			if (animate)
			{
				if (isCurrentLevel)
					Button["BulletGroup"].RunAnimation(isVeryFirstBullet ? "Flashing" : "Current");
				else if (isCompletedLevel)
					Button["BulletGroup"].RunAnimation("Major");
				else
					Button["BulletGroup"].RunAnimation("Locked");
			}

			var numberText = Button["Number"] as Lime.RichText;
			numberText.Text = (level + 1).ToString();
			numberText.RescaleToFitWidth();

			// Until the arrival is shown, the hide animation runs and replaces the animation
			// started above.
			if (!cityData.ArrivalShown && animate)
				Button["BulletGroup"].RunAnimation("Hiden");
		}
	}
}
