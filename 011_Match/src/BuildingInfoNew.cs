/*
 * Shows the info dialog for one key building of a city, chosen by id, with an optional button that
 * shares to the user's Facebook wall for a one-time reward. Content comes either from the city's
 * KB configs, with the photo scaled to fit its frame, or from animation markers positioned for
 * each building by Setup. SetupShareBtn recomputes the share button state at construction and on
 * each SocialManager sync. Rewards are generated lazily and cached per city and building in a
 * static map, then applied from the post callback and recorded in the city's SharedBuildingInfo.
 * Close unsubscribes from sync and invokes the closed callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Newtonsoft.Json;
using RainbowDash;
using TravelMatch;
using TravelMatch.Types;
using TravelMatch.Types.Configs;
using Match.RewardDialogs;

namespace Match
{
	public class BuildingInfoNew : Dialog
	{
		/// <summary>
		/// Each value maps to an animation of the same name on BtnShareGroup in SetShareBtnState.
		/// </summary>
		private enum ShareState
		{
			Hidden,
			Connect,
			NoReward,
			WithReward,
			Continue
		}
		protected override bool DisableBackgroundRendering => true;
		protected override bool DisableBackgroundUpdating => true;
		/// <summary>
		/// Static cache, so a generated bonus stays the same for a city and building when the
		/// dialog is reopened.
		/// </summary>
		static Dictionary<City,Dictionary<int,ChestBonus>> bonusMap = new Dictionary<City,Dictionary<int,ChestBonus>>();

		private City city;
		private ChestBonus bonus;
		private int id;
		private Action closed;
		/// <summary>
		/// PostFBMessage and the debug menu can switch this off; SetupShareBtn forces the Continue
		/// state when it is false.
		/// </summary>
		private bool showShareButton;

		public BuildingInfoNew(City city, int id, Action closed = null, bool showShareButton = false) : base("Shell/BuildingInfoNEW.Sam", "Show", Layer.Dialog)
		{
			Root.Find<TravelMatch.Types.Sam.SamWidget>("Sam").Skin = city.GetSamSkin();
			this.city = city;
			this.id = id;
			this.closed = closed;
			this.showShareButton = showShareButton;

			// Coerce name to lines limit for the case of little font reduce
			(Root["Name"] as IText).TextProcessor += Toolbox.StripBracketsWithText;
			(Root["Name"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Info"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			// Per-language spacing tweaks for the title and info texts, matched on the exact codes
			// DE, JP and NL.
			if (The.Application.CurrentLanguage == "DE")
			{
				(Root["BuildInfoWindow/InfoGroup/Info"] as SimpleText).Spacing += 9;
				(Root["BuildInfoWindow/TitleGroup/Title"] as SimpleText).Spacing += 9;
			}
			if (The.Application.CurrentLanguage == "JP")
				(Root["BuildInfoWindow/TitleGroup/Title"] as SimpleText).Spacing += 10;
			if (The.Application.CurrentLanguage == "NL")
				(Root["BuildInfoWindow/TitleGroup/Title"] as SimpleText).Spacing += 11;
			if (city.UsingNewKBConfigs())
			{
				var infoWindow = Root["BuildInfoWindow/InfoGroup/Info"];
				var buildingPhoto = Root["BuildInfoWindow/Photo/BaseImage"];
				var buildingName = Root["BuildInfoWindow/Photo/Name"];
				var title = Root["BuildInfoWindow/TitleGroup/Title"];
				bool usePadding = city.UsePaddingInKBInfo();
				var KBConfigs = city.GetKBConfigs();
				// Entries are indexed directly by id, so id must lie within the KB config list.
				infoWindow.Text = KBConfigs[id].Description;
				buildingPhoto.Sprite = new SerializableSprite(KBConfigs[id].Image);
				buildingName.Text = KBConfigs[id].Name;
				title.Text = city.GetBuildingInfoTitle();
				var sizeLimit = Root["BuildInfoWindow/Photo/NineGrid2"];
				var limits = sizeLimit.Size;
				var bsize = buildingPhoto.Sprite.Size;
				buildingPhoto.Scale = new Vector2(1f, 1f);
				buildingPhoto.Pivot = new Vector2(0.5f, 0.5f);
				buildingPhoto.Position = sizeLimit.Center;
				int fieldOffsets = 15;
				// Fits the photo's longer side to the frame while keeping its aspect ratio, minus
				// 15 when padding is on: a 400x200 sprite in a 300-wide frame without padding
				// becomes 300x150.
				if (bsize.X > bsize.Y)
				{
					var ratio = (float)bsize.Y / bsize.X;
					float width = limits.X - (usePadding ? fieldOffsets : 0);
					buildingPhoto.Size = new Vector2(width, width * ratio);
				}
				else
				{
					var ratio = (float)bsize.X / bsize.Y;
					float height = limits.Y - (usePadding ? fieldOffsets : 0);
					buildingPhoto.Size = new Vector2(height * ratio, height);
				}

				// Shrinks the photo again when it plus an 80-unit padding margin would overflow.
				// For example, a 300x300 frame with padding turns a 400x200 sprite into 285x142.5;
				// then kx = 300/365 ≈ 0.82 and ky ≈ 1.35, so the size is scaled by 0.82. Photos
				// that already fit are never enlarged.
				float kx = sizeLimit.Size.X / (buildingPhoto.Size.X + (usePadding ? 80 : 0));
				float ky = sizeLimit.Size.Y / (buildingPhoto.Size.Y + (usePadding ? 80 : 0));
				var bestK = Mathf.Min(kx, ky);
				if (bestK < 1f) buildingPhoto.Size *= bestK;
			}
			else
			{
				Setup(Root["BuildInfoWindow/InfoGroup"], city, id);
				Setup(Root["BuildInfoWindow/Photo"], city, id);
				// The title uses id 0, so every building in the city shows the same title frame.
				Setup(Root["BuildInfoWindow/TitleGroup"], city, 0);
			}

			Root["BtnShare"].Find<SimpleText>("Text").OverflowMode = TextOverflowMode.Ellipsis;
			Root["BtnShare"].Clicked = ShareButton_Clicked;
			Root["BtnExit"].Clicked = ExitButton_Clicked;
			Root["BtnContinue"].Clicked = ExitButton_Clicked;
			Root["BtnConnect"].Clicked = () => The.SocialManager.RequestFacebookConnection(SocialManager.LoginPlacement.KBInfo);


			// Subscribing to Synced updates the button after a social login; Close removes the
			// handler.
			if (showShareButton && The.Config.KeyBuildingInfoShareEnabled != 0)
			{
				The.SocialManager.Synced += SetupShareBtn;
				SetupShareBtn();
			}
			else
			{
				SetShareBtnState(ShareState.Hidden);
			}
		}

		private void SetupShareBtn()
		{
			bool claimed = The.Progress.GetCityData(city).SharedBuildingInfo.Contains(id);

			// GreenValley building 1, and GreenValley building 0 until its reward is claimed, show
			// Continue instead of sharing, as does any dialog with sharing switched off.
			if (((city == City.GreenValley) && ((!claimed && id == 0) || id == 1)) || !showShareButton)
			{
				SetShareBtnState(ShareState.Continue);
			}
			else if (The.SocialDatabase.AccessToken == null)
			{
				SetShareBtnState(ShareState.Connect);
			}
			else if (The.Config.KeyBuildingInfoShareBonus.Count > 0 && !claimed)
			{
				Dictionary<int,ChestBonus> cityBonuses;
				if(!bonusMap.TryGetValue(city,out cityBonuses)){
					cityBonuses = new Dictionary<int, ChestBonus>();
					bonusMap[city] = cityBonuses;
				}

				// A null cached entry is regenerated, so a failed earlier generation is tried
				// again on the next sync.
				if (!cityBonuses.TryGetValue(id, out bonus) || bonus == null)
				{
					// Only currently available bonus types are candidates; with none, bonus stays
					// null and NoReward is shown.
					ChestBonusConfig[] notNullBonusConfigs = The.Config.KeyBuildingInfoShareBonus.Where(b => ChestBonus.IsAvailable(b.Type)).ToArray();
					if (notNullBonusConfigs.Length > 0)
					{
						// Picks one config at random and caches the result, possibly null, for
						// this city and building.
						bonus = cityBonuses[id] = notNullBonusConfigs.Random().TryGenerateBonus(true);
					}
				}
				if(bonus != null)
				{
					SetShareBtnState(ShareState.WithReward);
					RewardDialog.SetupRewardTemplate(Root["RewardTemplate"], bonus);
				}
				else
				{
					SetShareBtnState(ShareState.NoReward);
				}
				
			}
			else
			{
				SetShareBtnState(ShareState.NoReward);
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			ExitButton_Clicked();
			return true;
		}

		private void ShareButton_Clicked()
		{
			// Without network, nothing is posted and the button state is left unchanged.
			if (!Toolbox.IsNetworkAvailable())
			{
				new NoInternetConnectionDialog();
				return;
			}

			string userName = The.SocialDatabase.Me.LocalizedName;
			string cityName = city.GetLocalizationName();
			string kbName = Toolbox.LocalizeAndStripBracketsWithText(city.KeyBuildingName(id));
			string icon = city.CompleteKBShareIcon(id);
			string message = "[11861]{0} helped {1} and built: {2}".Localize(userName, cityName, kbName);

			// Building ids are reported one-based, e.g. "city.2" for id 1.
			DataTracking.FireEvent("UI", "build_kb", string.Format("{0}.{1}", city, id + 1), "fb_sharing", 0, new DataTracking.StatGroup[] {
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(city),
				new DataTracking.ABTestStats(),
				new DataTracking.FlagStats(),
				new DataTracking.UserStats()
			});
			Root.Tasks.Add(PostFBMessage(message, icon));
		}

		private void ApplyRewardBonus()
		{
			// Checking SharedBuildingInfo makes the reward one-time per city and building, even if
			// the post callback runs more than once.
			if (bonus == null || The.Progress.GetCityData(city).SharedBuildingInfo.Contains(id))
			{
				return;
			}
			The.Progress.GetCityData(city).SharedBuildingInfo.Add(id);
			bonus.Apply(city, The.Progress);
			// Saved immediately so the claim persists.
			The.ApplicationData.Save();
		}

		private void ExitButton_Clicked()
		{
			Close();
		}

		private void SetShareBtnState(ShareState state)
		{
			var group = Root["BtnShareGroup"];
			switch (state)
			{
				case ShareState.Hidden:
					group.RunAnimation("Hidden");
					break;
				case ShareState.Connect:
					group.RunAnimation("Connect");
					break;
				case ShareState.NoReward:
					group.RunAnimation("NoReward");
					break;
				case ShareState.WithReward:
					group.RunAnimation("WithReward");
					break;
				case ShareState.Continue:
					group.RunAnimation("Continue");
					break;
				default:
					break;
			}
		}

		private IEnumerator<object> PostFBMessage(string message, string icon)
		{
			string caption = "[37]Yeah!".Localize();
			// Switching to Continue and clearing showShareButton before posting stops a later sync
			// from bringing the share button back.
			SetShareBtnState(ShareState.Continue);
			showShareButton = false;
			// The finally block releases the orientation lock even if the task is stopped or the
			// post throws.
			try
			{
				Toolbox.LockOrientation();
				yield return The.SocialManager.PostUserWall(caption, message, null, icon, () =>
				{
					ApplyRewardBonus();
				});
			}
			finally
			{
				Toolbox.UnlockOrientation();
			}
		}

		static void Setup(Widget root, City city, int id)
		{
			// The lookup tries the city id first, then the enum name for GreenValley. For
			// SanFrancisco with UseNewSanFrancisco, the SanFranciscoNew marker overrides both.
			var marker = root.DefaultAnimation.Markers.TryFind(city.Id());
			if (city == City.GreenValley && marker == null)
			{
				marker = root.DefaultAnimation.Markers.TryFind(city.ToString());
			}
			if (city == City.SanFrancisco && CityExtensions.UseNewSanFrancisco)
			{
				marker = root.DefaultAnimation.Markers.TryFind("SanFranciscoNew");
			}
			if (marker != null)
			{
				// Each building sits two frames after the previous one, counting from the city's
				// marker, e.g. a marker at frame 40 with id 3 gives frame 46.
				root.DefaultAnimation.Frame = marker.Frame + id * 2;
				root.DefaultAnimation.ApplyAnimators(true);
			}
			else
			{
				// A city without a matching marker aborts construction of the dialog.
				throw new Exception("Marker not found for city " + city.Id());
			}
		}

		public override void Close()
		{
			// The closed callback runs before the sync handler is removed and before base.Close.
			closed.SafeInvoke();
			The.SocialManager.Synced -= SetupShareBtn;
			base.Close();
		}

		/// <summary>
		/// Debug items toggle sharing, flip the og_data config flag and clear SharedBuildingInfo at
		/// three scopes, saving and recomputing the button after each reset.
		/// </summary>
		public override void FillDebugMenuItems(Menu menu)
		{
			Section section = menu.Section("Main");
			if (showShareButton)
			{
				section.Item("Disable share", () =>
				{
					showShareButton = false;
					SetupShareBtn();
				});
			}
			else
			{
				section.Item("Enable share", () => {
					showShareButton = true;
					// Also sets the config flag, which the constructor checks; SetupShareBtn
					// itself only checks showShareButton.
					The.Config.KeyBuildingInfoShareEnabled = 1;
					SetupShareBtn();
				});
			}
			section.CheckBox("Use og_data parameter", () => The.Config.UseOGDataParameterInFBShare, () => The.Config.UseOGDataParameterInFBShare = !The.Config.UseOGDataParameterInFBShare);
			section.Item("Reset reward status for current KB", () =>
			{
				The.Progress.GetCityData(city).SharedBuildingInfo.Remove(id);
				The.ApplicationData.Save();
				SetupShareBtn();
			});
			section.Item("Reset reward status for all KB in city", () =>
			{
				The.Progress.GetCityData(city).SharedBuildingInfo.Clear();
				The.ApplicationData.Save();
				SetupShareBtn();
			});
			section.Item("Reset reward status for all KB in all cities", () =>
			{
				foreach (var c in Toolbox.GetEnumValues<City>())
				{
					The.Progress.GetCityData(c).SharedBuildingInfo.Clear();
				}
				The.ApplicationData.Save();
				SetupShareBtn();
			});

			base.FillDebugMenuItems(menu);
		}
	}
}
