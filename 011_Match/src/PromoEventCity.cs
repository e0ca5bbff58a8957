/*
 * Builds a promotion dialog for one city: it sets the Sam skin, loads content from an event folder
 * or a city folder with a shared fallback, starts the intro animations and fills the monument
 * reward placeholder. The buttons, the back key and the checkbox all feed Close(bool), which uses
 * the closing field so the handler runs once with the accept choice and the hide-reminder flag.
 */
using System.Collections.Generic;
using Lime;
using System.Collections;
using Match.Tutorial;

namespace Match
{
	using BuildYourIsland;
	using TravelMatch.Types.Sam;
	using Yuzu;

	public class PromoEventCity : Dialog
	{
		public delegate void CloseHandler(bool accepted, bool hideRemainder);

		static bool cached;
		CloseHandler onClose;
		bool closing;
		bool hideRemainder;

		public static IEnumerator<object> PreloadDialogTask(bool force = false)
		{
			if (cached && !force) yield break;

			cached = true;

			yield break;
		}

		protected override bool DisableBackgroundRendering => true;
		protected override bool DisableBackgroundUpdating => true;

		public PromoEventCity(City city, CloseHandler onClose)
			: base("Shell/PromoEventCity.Sam")
		{
			SamWidget sam;
			if (Root.TryFind<SamWidget>("Sam", out sam))
			{
				sam.Skin = city.GetSamSkin();
			}

			this.onClose = onClose;
			Root["BtnClose"].Clicked = () => { Close(false); };
			Root["BtnOk"].Clicked = () => { Close(true); };

			var content = Root["Content"];

			// When the city's promo unlock has an event, content comes from that event's folder;
			// otherwise it comes from the city's level folder, and HardEverest uses the Everest
			// folder. For example, Cancun with no event gives
			// Game/Levels/Cancun/PromoEventCityContent.
			var oldEvent = city.PromoUnlock().Event;
			var cityPath = city == City.HardEverest ? "Everest" : city.ToString();
			var animationPath = oldEvent == null ? $"Game/Levels/{cityPath}/PromoEventCityContent" : $"Shell/Events/{oldEvent}/PromoEventCityContent";
			// The check looks for the .tan file. If it is absent, the shared content is used
			// instead, and Cancun without the Passport bundle switches to the Universal animation.
			if (AssetBundle.Current.FileExists(animationPath + ".tan"))
			{
				content.ReplaceContent(Lime.Node.Load(animationPath).AsWidget["Content"]);
			}
			else
			{
				content.ReplaceContent(Lime.Node.Load("Shell/PromoEventCityContent").AsWidget["Content"]);
				if (city == City.Cancun && !DLCBundles.Passport.Installed)
				{
					content.RunAnimation("Universal");
				}
			}

			Root["CityName"].Text = city.GetLocalizationName();
			if (city == City.Monsterville2_)
			{
				Root["FX"].Visible = false;
			}

			var check = Root["HideReminderCheckGroup/Check"];
			Root["HideReminderCheckGroup/BtnCheck"].Clicked = () =>
			{
				// Taps are ignored while closing or while the previous check animation is still
				// playing, so the flag and the visuals stay in step.
				if (closing || check.DefaultAnimation.IsRunning) return;
				hideRemainder = !hideRemainder;
				check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
			};

			(Root["CityName"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Text"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["HideReminderCheckGroup/MinifyText"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;


			Root["Sam"].TryRunAnimation("Joy");
			Root["Dialog"].RunAnimation("Start");

			content.TryRunAnimation(city.ToString());
			content.TryRunAnimation("Start");

			IEnumerable<ChestBonusConfig> cityBonus;
			// The placeholder is set up only when the city has configured rewards.
			if (MonumentUtility.TryGetCityRewards(city, out cityBonus))
			{
				MonumentUtility.TrySetupMonumentPlaceholder(Root, cityBonus.GenerateBonuses(false, false));
			}
		}

		public void Close(bool accepted)
		{
			// The early return stops the handler from firing a second time when several buttons or
			// the back key are used.
			if (closing) return;
			if (onClose != null)
			{
				onClose(accepted, hideRemainder);
			}
			closing = true;
			Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close(false);
			return true;
		}
	}
}
