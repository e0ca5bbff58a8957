/*
 * Shows the confirmation dialog for building one key building of a city: it lists the tech,
 * science, art and gem costs and lets the player build, find helpers, ask friends or buy the
 * missing resources. The constructor calls Refresh once, which fills in the blueprint and buttons
 * through Setup and UpdateResourcesIcons. It then starts ResourceWatcher, which redraws the price
 * slots every tenth of a second and calls Refresh again whenever affordability flips. After the
 * dialog closes, the caller reads the outcome through Build, IsEnoughResources and
 * NeedFindHelpers, and the Closed callback tells it the dialog has gone.
 */
using System;
using System.Collections.Generic;
using Lime;
using RainbowDash;
using Match.Social;

namespace Match
{
	public class BuildThisBuilding : Dialog, IBuildingDialog
	{
		/// <summary>
		/// When set, the build, find-more and ask-friends handlers return without acting, but the
		/// exit button and the back button still close the dialog.
		/// </summary>
		public bool DisableInteraction;
		/// <summary>
		/// Invoked from Close just before the base dialog closes, and at most once because Close
		/// checks IsClosed first.
		/// </summary>
		public Action Closed;
		/// <summary>
		/// Handed on to BuyNeededRes so the owner can redraw its money and resource displays after
		/// a purchase.
		/// </summary>
		public Action<bool> RefreshMoneyAndResources;
		private City city;
		/// <summary>
		/// Set only when the build button is pressed while resources suffice; Build reads it.
		/// </summary>
		private bool result;
		/// <summary>
		/// The affordability last computed by Setup; the next Setup also compares against it to
		/// choose the switch animation.
		/// </summary>
		private bool isBuildingAllowed;
		private bool needFindHelpers;
		private KeyBuildingDesc desc;
		private Widget resBar;
		/// <summary>
		/// False during the constructor's first Refresh, so the button group starts in a static
		/// state instead of playing a switch animation.
		/// </summary>
		private bool loaded;

		public bool Build()
		{
			return result;
		}

		public bool IsEnoughResources()
		{
			return isBuildingAllowed;
		}

		public bool NeedFindHelpers()
		{
			return needFindHelpers;
		}

		public BuildThisBuilding(City city, int id, KeyBuildingDesc desc, Widget resBar = null)
			: base("Shell/BuildThisBuildingNEW", showAnimationId: Layer.DialogWithResBar)
		{
			this.city = city;
			this.desc = desc;
			this.resBar = resBar;
			Refresh(id);
			loaded = true;

			Root.Tasks.Add(ResourceWatcher(id));
		}

		/// <summary>
		/// enoughResources starts from the state Setup just computed, and Refresh reruns only when
		/// IsEnoughResourcesInternal differs from it, so the buttons change on transitions only.
		/// Example: with 90 of 100 tech, gaining 10 tech makes the next tick see true against
		/// false, flip the flag and refresh once.
		/// </summary>
		public IEnumerator<object> ResourceWatcher(int id)
		{
			var enoughResources = IsEnoughResources();
			while (true) {
				UpdateResourcesIcons();
				if (enoughResources != IsEnoughResourcesInternal()) {
					enoughResources = !enoughResources;
					Refresh(id);
				}
				yield return 0.1f; //10 times per second
			}
		}

		/// <summary>
		/// Clicked is assigned rather than added to, so the repeated calls from ResourceWatcher
		/// replace the build and exit handlers instead of stacking them.
		/// </summary>
		public void Refresh(int id)
		{
			var btnAskFriendsTitle = Root.TryFind<SimpleText>("BtnAskFriendsTitle");
			if (!The.Application.NonSocialMode && btnAskFriendsTitle != null) {
				btnAskFriendsTitle.OverflowMode = TextOverflowMode.Ellipsis;
			}
			// Poses the blueprint at the city's marker frame plus id; this throws if the city has
			// no marker.
			BuildingInfo.Setup(Root["BluePrint"], city, id);
			Setup();
			Root.SafeClicked("BtnFindMore", BtnFindMoreClick);
			if (!The.Application.NonSocialMode) {
				Root.SafeClicked("BtnAskFriends", BtnAskFriendsClick);
				(Root["BtnAskFriends/Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			}
			(Root["BtnFindMore/Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

			Root["BtnBuild"].Clicked = BtnBuildClick;
			Root["BtnExit"].Clicked = Close;
		}

/// <summary>
/// Holds the price slots, in both layouts, whose cost is above the current stock; it is cleared and
/// rebuilt on every UpdateResourcesIcons call.
/// </summary>
private List<Widget> flashWhenNotEnough = new List<Widget>();

	private void UpdateResourcesIcons()
		{
			var cityData = The.Progress.GetCityData(city);
			flashWhenNotEnough.Clear();

			// Slots fill in a fixed order (tech, science, art, gems) and skip zero costs. A
			// building that costs only art and gems therefore puts art in Res1 and gems in Res2.
			var slotCounter = 0;
			if (desc.CostTech > 0) {
				slotCounter++;
				SetupResourceSlot("Res" + slotCounter, "Tech", desc.CostTech, desc.CostTech <= cityData.TechResources);
			}
			if (desc.CostScience > 0) {
				slotCounter++;
				SetupResourceSlot("Res" + slotCounter, "Science", desc.CostScience, desc.CostScience <= cityData.ScienceResources);
			}
			if (desc.CostArt > 0) {
				slotCounter++;
				SetupResourceSlot("Res" + slotCounter, "Art", desc.CostArt, desc.CostArt <= cityData.ArtResources);
			}

			if (desc.CostGems > 0) {
				slotCounter++;
				SetupResourceSlot("Res" + slotCounter, "GreenGem", desc.CostGems, desc.CostGems <= The.Progress.GemsResources);
			}

			SetupPriceGroup(Root["PriceGroupLandscape"], slotCounter);
			SetupPriceGroup(Root["PriceGroupPortrait"], slotCounter);

			if (resBar != null) {
				ScreensAndDialogs.HUD.ShowResAddButtons(resBar);
			}
		}

		/// <summary>
		/// Redraws the slots, recomputes isBuildingAllowed, picks the button animation and decides
		/// whether asking friends is enabled. BuyNeededRes also calls it through Closed.
		/// </summary>
		void Setup()
		{
			var cityData = The.Progress.GetCityData(city);
			UpdateResourcesIcons();
			var enoughCommonRes =
				   cityData.TechResources >= desc.CostTech
				&& cityData.ScienceResources >= desc.CostScience
				&& cityData.ArtResources >= desc.CostArt;
			var enoughGems = The.Progress.GemsResources >= desc.CostGems;
			// A switch animation plays only after loading, only while the common resources
			// suffice, and only when gem sufficiency differs from the previous isBuildingAllowed.
			// Example: blocked before by gems alone and now with enough gems gives true against
			// false, so ReloadFromNotEnoughResources plays.
			var playSwitchAnimation =
				loaded
				&& enoughCommonRes
				&& enoughGems != isBuildingAllowed;
			// Assigned only after playSwitchAnimation, because that test needs the old value.
			isBuildingAllowed = enoughCommonRes && enoughGems;
			Root["ButtonsGroup"].RunAnimation(isBuildingAllowed ? (playSwitchAnimation ? "ReloadFromNotEnoughResources" : "Def") : (playSwitchAnimation ? "ReloadFromDef" : "NotEnoughResources"));

			// Asking friends needs 24 hours since the last request or the command-line flag, and
			// it is disabled when gems are the only shortfall.
			bool needOnlyGems = enoughCommonRes && !enoughGems;
			const int hours = 24;
			bool wasRenewed = (TimeServer.GetTime() - The.Progress.LatestAskFriendsForResourcesTimeStamp).TotalHours >= hours;
			bool expetionalCase = The.Application.CommandLineFlags[CommandLineFlag.AllowToAskForResourcesAnyTime];
			Root.SafeEnabled("BtnAskFriends", (wasRenewed || expetionalCase) && !needOnlyGems);
		}

		/// <summary>
		/// The same test as in Setup but with no UI side effects, so the watcher can poll it
		/// cheaply.
		/// </summary>
		bool IsEnoughResourcesInternal()
		{
			var cityData = The.Progress.GetCityData(city);
			var enoughCommonRes =
				   cityData.TechResources >= desc.CostTech
				&& cityData.ScienceResources >= desc.CostScience
				&& cityData.ArtResources >= desc.CostArt;
			var enoughGems = The.Progress.GemsResources >= desc.CostGems;
			return enoughCommonRes && enoughGems;
		}

		/// <summary>
		/// numRes runs from 0 to 4. Zero hides the group; otherwise the animation named
		/// Need{numRes}Res lays out that many slots.
		/// </summary>
		void SetupPriceGroup(Widget group, int numRes)
		{
			if (numRes > 0) {
				group["PriceGroup"].Visible = true;
				group["PriceGroup"].RunAnimation($"Need{numRes}Res");
			} else {
				group["PriceGroup"].Visible = false;
			}
		}

		void SetupResourceSlot(string slotId, string res, int value, bool enough)
		{
			SetupResourceSlotBase(Root["PriceGroupLandscape"][slotId], res, value, enough);
			SetupResourceSlotBase(Root["PriceGroupPortrait"][slotId], res, value, enough);
		}

		/// <summary>
		/// A short resource is drawn in both layouts, so it adds two entries to flashWhenNotEnough.
		/// </summary>
		void SetupResourceSlotBase(Widget slot, string res, int value, bool enough)
		{
			slot["IconGroup"].RunAnimation(res);
			slot["Score"].Text = value.Localize();
			slot.RunAnimation(enough ? "Def" : "NotEnoughResources");
			if (!enough) {
				flashWhenNotEnough.Add(slot);
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		public override void Close()
		{
			// Stops Closed from firing twice, for example when the back button arrives after the
			// build button has already closed the dialog.
			if (IsClosed) {
				return;
			}
			Closed.SafeInvoke();
			base.Close();
		}

		void BtnBuildClick()
		{
			if (DisableInteraction) return;
			if (isBuildingAllowed) {
				result = true;
				Close();
				return;
			}
			// Two flashing slots (landscape and portrait) that are the gems slot mean gems are the
			// only shortfall.
			var gemsAndNoOtherResAreMissing = flashWhenNotEnough.Count == 2 && desc.CostGems > The.Progress.GemsResources;
			// The buy dialog opens only when resources can be exchanged, the shortfall is not gems
			// alone without a green gem factory, and context-sensitive purchases are allowed.
			// Otherwise the short slots flash. Setup becomes the buy dialog's Closed callback, so
			// the buttons are recomputed afterwards.
			var hasResourceBuilder = The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange");
			if (hasResourceBuilder && 
				!(gemsAndNoOtherResAreMissing && !The.Progress.IsGreenGemFactoryConstructed()) &&
				Toolbox.AllowKBContextSensitiveIAPs()) {
				var dlg = new BuyNeededRes(city, desc);
				dlg.RefreshMoneyAndResources = RefreshMoneyAndResources;
				dlg.Closed = Setup;
			} else {
				foreach (var slot in flashWhenNotEnough) {
					slot.RunAnimation("NotEnoughResources");
				}
			}
		}

		/// <summary>
		/// Closes with needFindHelpers set and result still false.
		/// </summary>
		void BtnFindMoreClick()
		{
			if (DisableInteraction) {
				return;
			}
			needFindHelpers = true;
			Close();
		}
	
		/// <summary>
		/// The platform check runs before DisableInteraction. Without an access token, it asks for
		/// a social connection instead of sending anything.
		/// </summary>
		void BtnAskFriendsClick()
		{
			if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert()) {
				return;
			}
			if (DisableInteraction) return;
			if (The.SocialDatabase.AccessToken != null) {
				tasks.Add(AskFriendsForResourceTask());
			} else {
				The.SocialManager.RequestFacebookConnection();
			}
		}

		/// <summary>
		/// Starts from a coin request and then checks tech, science and art in that order, each
		/// later match overriding the earlier one. If tech and art are both short, art is asked
		/// for. Either path closes the dialog when it finishes. The callback passed to SendRequest
		/// records the time that Setup's 24-hour check reads.
		/// </summary>
		IEnumerator<object> AskFriendsForResourceTask()
		{
			var socialRequestType = Social.SocialRequestType.AskForCoins;
			string prizeName = "Coins";
			var category = PrizeCategory.Coins;
			var amount = Social.SocialRequestType.Send1Coin.GetAdjustedResourceValue();
			if (The.Progress.GetCityData(city).TechResources < desc.CostTech) {
				socialRequestType = Social.SocialRequestType.AskForTech;
				prizeName = "ResTech";
				category = PrizeCategory.Resources;
				amount = Social.SocialRequestType.Send500Tech.GetAdjustedResourceValue();
			}
			if (The.Progress.GetCityData(city).ScienceResources < desc.CostScience) {
				socialRequestType = Social.SocialRequestType.AskForScience;
				prizeName = "ResScience";
				category = PrizeCategory.Resources;
				amount = Social.SocialRequestType.Send500Science.GetAdjustedResourceValue();
			}
			if (The.Progress.GetCityData(city).ArtResources < desc.CostArt) {
				socialRequestType = Social.SocialRequestType.AskForArt;
				prizeName = "ResArt";
				category = PrizeCategory.Resources;
				amount = Social.SocialRequestType.Send500Art.GetAdjustedResourceValue();
			}
			if (Toolbox.IsBFGGiftingEnabled()) {
				// Don't use IAPStarterSuccessful path here. It was used in old flow.
				// And now select friends window used only for "aks for recources" flow.
				PrizeData data = new PrizeData(0, prizeName, category, socialRequestType, () => {}, amount);
				new SelectFriends(SelectFriends.Type.AskForRes, data, "[37]Outstanding!", true, city);
			} else {
				yield return The.SocialManager.SendRequest(
					socialRequestType,
					10,
					null,
					() => { The.Progress.LatestAskFriendsForResourcesTimeStamp = TimeServer.GetTime(); });
			}
			Close();
		}
	}
}
