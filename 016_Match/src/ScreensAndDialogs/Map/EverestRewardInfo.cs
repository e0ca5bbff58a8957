/*
 * Shows the city's event completion bonuses that generate to a non-null value, in large boxes; OK
 * and the Android back button both close it.
 */
namespace Match.ScreensAndDialogs.Map
{
	using System.Linq;
	using Lime;
	using Match.RewardDialogs;
	using Orange;

	internal class EverestRewardInfo : RewardDialog
	{
		public EverestRewardInfo(City city)
			: base("Game/Levels/Everest/RewardInfo", "Show")
		{
			Root["BtnOk"].Clicked = Close;
			var CaveBonuses = city.GetEventCityCompletionBonuses()
			                      .Select(i => i.TryGenerateBonus())
			                      .Where(i => i != null).ToList();
			SetupRewards(Root, CaveBonuses, BoxType.Large);
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
