using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (city_kb_tutorial.txt, intro skipped, the key buildings' tutorials on): on Sydney's map,
	/// twenty levels won bring up the second key building's tutorial, which a tap on the building passes.
	/// </summary>
	public class CityTutorialTests
	{
		// The map's entry after the twenty levels shows the tutorial with the building's helper text; the building's build
		// button closes it and opens the build dialog.
		[Fact]
		public void TheKeyBuildingsTutorialShowsAndATapOnTheBuildingPassesIt()
		{
			var log = QaStartTests.Run("--frames 3000 --testscript:city_kb_tutorial.txt --TestLocal --DisableIntroAndTutorials");
			Assert.DoesNotContain("NullReferenceException", log);
			Assert.Contains("tutorial: TutorialScene", log);
			var text = log.IndexOf("tutorial text: [74]Time to build the Australian National Maritime Museum!");
			Assert.True(text > 0);
			Assert.True(log.IndexOf("Closing dialog: TutorialScene", text) > text);
			Assert.True(log.IndexOf("Finish loading dialog BuildThisBuilding", text) > text);
			Assert.Contains("after the tap: BuildThisBuildingNEW", log);
		}
	}
}
