using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		/// <summary>
		/// After a won level, highlights the first unbuilt key building when that level completed its ten.
		/// </summary>
		public class HighlightUnlockedKeyBuilding : HighlightKeyBuilding
		{
			public HighlightUnlockedKeyBuilding(CityData cityData, City city) : base(cityData)
			{
				keyBuildingIndex = cityData.KeyBuildings.IndexOf(false);
			}

			protected override IEnumerator<object> AfterInitializationTask(Map map)
			{
				yield return null;
			}

			public override bool ShouldShow(Map map) => cityData.Levels.Count == (keyBuildingIndex + 1) * 10 && base.ShouldShow(map);
		}
	}
}
