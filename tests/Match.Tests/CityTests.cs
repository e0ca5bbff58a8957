using Xunit;

namespace Match.Tests
{
	/// <summary>The hub and the cities from the QA start, a new player each run, driven by the scripts city_*.txt.</summary>
	public class CityTests
	{
		// The intro level, tapped through its own button, ends its wait and shows the level's first tutorial.
		[Fact]
		public void TapOnTheIntroShowsItsTutorial()
		{
			var log = QaStartTests.Run("--frames 1800 --testscript:city_intro.txt --TestLocal");
			Assert.Contains("Clicking `BtnTapAnywhere`", log);
			Assert.Contains("top dialog: TutorialScene", log);
		}
	}
}
