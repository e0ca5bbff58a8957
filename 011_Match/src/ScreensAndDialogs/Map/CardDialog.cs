using System;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// A secondary-level card. Activating pays the card's cost from the city's resources and gold, hands
	/// what the card gives to ResourcesCollected (gold, science, tech, art, gems) and closes; the close
	/// callback gets (activated, free). Without enough resources nothing is paid and it closes unactivated.
	/// </summary>
	public class CardDialog : Dialog
	{
		public Action<int, int, int, int, int> ResourcesCollected;

		private readonly City city;
		private readonly ExtraLevelDesc desc;
		private Action<bool, bool> onClose;
		private bool activated;

		public CardDialog(City city, int id, ExtraLevelDesc desc, SecondaryLevel data, Action<bool, bool> onClose, Widget resBar)
			: base("Shell/CardDialog", "Show", Layer.DialogWithResBar)
		{
			this.city = city;
			this.desc = desc;
			this.onClose = onClose;
			new SecondaryLevelCardControl(Root, city, id, desc, data);
			Root["BtnActivate"].Clicked = Activate;
			Root["BtnExit"].Clicked = Close;
		}

		private void Activate()
		{
			var cityData = The.Progress.GetCityData(city);
			if (Resources.CalcLack(cityData.Resources, desc.NeedResources).Total == 0)
			{
				cityData.Resources -= desc.NeedResources;
				activated = true;
				ResourcesCollected?.Invoke(desc.GivesGold, desc.GivesScience, desc.GivesTech, desc.GivesArt, desc.GivesGems);
			}
			Close();
		}

		public override void Close()
		{
			base.Close();
			var callback = onClose;
			onClose = null;
			callback?.Invoke(activated, activated && !desc.NeedResources.Any());
		}
	}
}
