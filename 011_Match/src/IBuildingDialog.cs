/*
 * Declares IBuildingDialog, the results a caller reads from a building dialog, and
 * BuildThisBuilding, an async dialog that implements it for a key building. After loading,
 * InitializeTask runs Refresh, then starts ResourceWatcher and a one-time tutorial.
 * ResourceWatcher redraws the cost slots every tick and reruns Refresh when affordability flips;
 * Setup picks the button-group state. Button handlers set result or needFindHelpers and close, and
 * Close fires Closed before closing so callers can read Build and NeedFindHelpers.
 * flashWhenNotEnough is rebuilt by UpdateResourcesIcons and read by BtnBuildClick.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Tutorial;
using Match.Social;
using Match.ScreensAndDialogs;

namespace Match
{
	public interface IBuildingDialog
	{
		/// <summary>
		/// Build returns true only if the build button was pressed while building was allowed.
		/// </summary>
		Boolean Build();
		Boolean IsEnoughResources();
		Boolean NeedFindHelpers();
	};

	public class BuildThisBuilding : AsyncDialog, IBuildingDialog
	{
		/// <summary>
		/// While set, the build, exit and find-more buttons and the Android back button do nothing,
		/// though back is still reported as handled.
		/// </summary>
		public bool DisableInteraction;
		public System.Action Closed;
		public Action<bool> RefreshMoneyAndResources;

		private City city;
		private bool result;
		private bool isBuildingAllowed;
		private bool needFindHelpers;
		private KeyBuildingDesc desc;
		private Widget resBar;
		/// <summary>
		/// loaded stays false during the first Refresh, so Setup does not play a reload animation
		/// on first display.
		/// </summary>
		private bool loaded = false;
		private int id;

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

		/// <summary>
		/// Each unaffordable cost adds two widgets, one landscape and one portrait slot; the list
		/// is cleared on every icon update.
		/// </summary>
		List<Widget> flashWhenNotEnough = new List<Widget>();

		public BuildThisBuilding(City city, int id, KeyBuildingDesc desc, Widget resBar = null) : base("Shell/BuildThisBuildingNEW", "Show", Layer.DialogWithResBar)
		{
			this.city = city;
			this.desc = desc;
			this.resBar = resBar;
			this.id = id;
			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Refresh();
			loaded = true;
			Root.Tasks.Add(ResourceWatcher());
			Root.Tasks.Add(ShowBuildKBTutorial());
			yield break;
		}

		IEnumerator<object> ShowBuildKBTutorial()
		{
			// The tutorial waits until the dialog and button-group show animations have finished.
			while (Root.DefaultAnimation.IsRunning || Root["ButtonsGroup"].DefaultAnimation.IsRunning)
				yield return null;
			// The tutorial runs once, only in Dehradun for building id 1, and only when the player
			// can already afford it.
			if (IsEnoughResources() && !TutorialType.BuildKB.IsShown() && city == City.Dehradun && id == 1)
			{
				resBar.Visible = false;
				TutorialType.BuildKB.SetAsShown(The.Progress, true);
				TutorialInfo tutorialInfo = new TutorialInfo()
				{
					Text = "[17480]Press the Checkmark button to build National Maritime Museum",
					ForcePlacement = TutorialPlacement.Top,
					CloseMode = TutorialCloseMode.ClickThrough,
					Accent = TutorialAccent.Fade,
					SamAnimation = TravelMatch.Types.Sam.SamAnimation.Speak
				};
				Root["BtnBuild"].Layer = 26;
				TutorialScene tutorialScene = new TutorialScene(tutorialInfo, Layer.DialogTutorial, this.city);
				// Clicking build restores the resource bar and closes the tutorial if it is still
				// open.
				Action clickedAction = () => 
				{
					resBar.Visible = true;
					if (tutorialScene != null && !tutorialScene.Closed)
						tutorialScene.Close();
				};
				(Root["BtnExit"] as Button).Enabled = false; // the back button is masked by the dark background during the tutorial, for this reason we disable it
				Root["BtnBuild"].Clicked += clickedAction;
				tutorialScene.ReloadFrame();
			}
		}

		public IEnumerator<object> ResourceWatcher()
		{
			// The starting value comes from isBuildingAllowed, which the Refresh in InitializeTask
			// has already set.
			var enoughResources = IsEnoughResources();
			while (true)
			{
				UpdateResourcesIcons();
				// Refresh runs only when affordability changes, which rebuilds the buttons and may
				// play the reload animation.
				if (enoughResources != IsEnoughResourcesInternal())
				{
					enoughResources = !enoughResources;
					Refresh();
				}
				// The task yields 0.1f between polls rather than running every frame.
				yield return 0.1f;
			}
		}

		private void Refresh()
		{
			var btnAskFriendsTitle = Root.TryFind<SimpleText>("BtnAskFriendsTitle");
			if (btnAskFriendsTitle != null)
				btnAskFriendsTitle.OverflowMode = TextOverflowMode.Ellipsis;
			var pic = (Image)Root["BluePrint/Pic"];
			// The sprite is replaced only when it is a SerializableSprite; the path uses id + 1,
			// so id 0 loads BluePrints/1.
			if (pic.Sprite is SerializableSprite) 
				pic.Sprite = new SerializableSprite($"{city.GetDataPath()}/KeyBuildings/BluePrints/{id + 1}");
			Setup();
			// Handlers are assigned rather than added, so repeated Refresh calls do not stack
			// them.
			Root.SafeClicked("BtnFindMore", BtnFindMoreClick);
			Root.SafeClicked("BtnAskFriends", BtnAskFriendsClick);
			((IText)Root["BtnAskFriends/Title"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)Root["BtnFindMore/Title"]).OverflowMode = TextOverflowMode.Ellipsis;
			Root["BtnBuild"].Clicked = BtnBuildClick;
			Root["BtnExit"].Clicked = BtnExitClick;
		}

		private void UpdateResourcesIcons()
		{
			var data = The.Progress.GetCityData(city);
			flashWhenNotEnough.Clear();
			int numRes = 0;
			if (desc.CostTech > 0)
			{
				numRes++;
				SetupResourceSlot(($"Res{numRes}"), "Tech", desc.CostTech, desc.CostTech <= data.TechResources);
			}
			if (desc.CostScience > 0)
			{
				numRes++;
				SetupResourceSlot(($"Res{numRes}"), "Science", desc.CostScience, desc.CostScience <= data.ScienceResources);
			}
			if (desc.CostArt > 0)
			{
				numRes++;
				SetupResourceSlot(($"Res{numRes}"), "Art", desc.CostArt, desc.CostArt <= data.ArtResources);
			}
			if (desc.CostGems > 0)
			{
				numRes++;
				SetupResourceSlot(($"Res{numRes}"), "GreenGem", desc.CostGems, desc.CostGems <= The.Progress.GemsResources);
			}
			// Both layouts are kept in sync because either one may be on screen.
			SetupPriceGroup(Root["PriceGroupLandscape"], numRes);
			SetupPriceGroup(Root["PriceGroupPortrait"], numRes);
			if (resBar != null)
			{
				// Resource-bar icons for required resources that are at zero are forced visible
				// while the dialog is open.
				if (!IsClosed)
					ToggleMissingResButtons(true);
				HUD.ShowResAddButtons(resBar);
			}
		}

		void Setup()
		{
			var data = The.Progress.GetCityData(city);
			UpdateResourcesIcons();
			var enoughResources = data.TechResources >= desc.CostTech && data.ScienceResources >= desc.CostScience && data.ArtResources >= desc.CostArt;
			var enoughGems = The.Progress.GemsResources >= desc.CostGems;
			// != binds tighter than &&, so this means loaded && enoughResources && (enoughGems !=
			// isBuildingAllowed), using the old isBuildingAllowed. For example, if resources are
			// sufficient and gems go from short to enough, false != true plays the reload.
			bool playRefreshAnim = loaded && enoughResources && enoughGems != isBuildingAllowed;
			var timePassed = TimeServer.GetTime() - The.Progress.LatestAskFriendsForResourcesTimeStamp;
			// Asking friends is limited to once per 24 hours unless the command-line flag allows
			// it at any time.
			var canAskForResources = timePassed.TotalHours >= 24.0 || The.Application.CommandLineFlags[CommandLineFlag.AllowToAskForResourcesAnyTime];
			// Asking is also hidden in event cities and when gems are the only shortfall, since
			// friends cannot send gems.
			canAskForResources = canAskForResources && !city.IsEventCity() && (!enoughResources || enoughGems);
			isBuildingAllowed = enoughResources && enoughGems;
			var suffix = isBuildingAllowed ?  "Def" : (canAskForResources ? "NotEnoughResources" : "NotEnoughResourcesNoAsk");
			var buttonsGroup = Root["ButtonsGroup"];
			// The reload animation name is built from the current marker, so a running
			// "NotEnoughResources" marker plays "ReloadFromNotEnoughResources".
			buttonsGroup.RunAnimation(playRefreshAnim ? "ReloadFrom" + buttonsGroup.DefaultAnimation.RunningMarkerId : suffix);
		}

		bool IsEnoughResourcesInternal()
		{
			var data = The.Progress.GetCityData(city);
			var enoughResources = data.TechResources >= desc.CostTech
				&& data.ScienceResources >= desc.CostScience
				&& data.ArtResources >= desc.CostArt;
			var enoughGems = The.Progress.GemsResources >= desc.CostGems;
			return enoughResources && enoughGems;
		}

		private void SetupPriceGroup(Widget group, int numRes)
		{
			if (numRes > 0)
			{
				group["PriceGroup"].Visible = true;
				group["PriceGroup"].RunAnimation($"Need{numRes}Res");
			}
			else
				group["PriceGroup"].Visible = false;
		}

		private void SetupResourceSlot(string slotId, string res, int value, bool enough)
		{
			SetupResourceSlotBase(Root["PriceGroupLandscape"][slotId], res, value, enough);
			SetupResourceSlotBase(Root["PriceGroupPortrait"][slotId], res, value, enough);
		}

		private void SetupResourceSlotBase(Widget slot, string res, int value, bool enough)
		{
			slot["IconGroup"].RunAnimation(res);
			slot["Score"].Text = value.Localize();
			slot.RunAnimation(enough ? "Def" : "NotEnoughResources");
			if (!enough)
				flashWhenNotEnough.Add(slot);
		}

		protected override bool HandleAndroidBackButton()
		{
			if (DisableInteraction)
				return true;
			Close();
			return true;
		}

		private void BtnExitClick()
		{
			if (DisableInteraction)
				return;
			// Leaving by the exit button asks for helpers only in Sydney.
			needFindHelpers = city == City.Sydney;
			Close();
		}

		public override void Close()
		{
			// The guard makes Closed fire once even if Close is called again.
			if (IsClosed)
				return;
			if (resBar != null)
			{
				// This undoes the forced visibility set while the dialog was open, then resets the
				// add buttons.
				ToggleMissingResButtons(false);
				HUD.HideResAddButtons(resBar);
				HUD.ShowResAddButtons(resBar);
			}
			// Closed runs before base.Close, while result and needFindHelpers are final.
			Closed.SafeInvoke();
			base.Close();
		}

		private void BtnBuildClick()
		{
			if (DisableInteraction)
				return;
			if (isBuildingAllowed)
			{
				result = true;
				Close();
				return;
			}

			var isPurchasedGreenGemFactory = The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange");
			// Flash count 2 (landscape and portrait slot) with a gem shortfall means gems are the only thing missing.
			var isOnlyGreenGemInsufficient = flashWhenNotEnough.Count == 2 && desc.CostGems > The.Progress.GemsResources;
			// The buy-resources dialog is offered when the exchange is owned and either something
			// besides gems is short or the gem factory is built. Its Closed reruns Setup to
			// refresh the buttons.
			if (isPurchasedGreenGemFactory && (!isOnlyGreenGemInsufficient || The.Progress.IsGreenGemFactoryConstructed()))
			{
				if (Toolbox.AllowKBContextSensitiveIAPs())
				{
					var buyNeededRes = new BuyNeededRes(city, desc);
					buyNeededRes.RefreshMoneyAndResources = RefreshMoneyAndResources;
					buyNeededRes.Closed = Setup;
					return;
				}
			}
				
			// Reached when no purchase dialog opened; each short slot replays its warning
			// animation.
			foreach(var widget in flashWhenNotEnough)
				widget.RunAnimation("NotEnoughResources");
		}

		private void BtnFindMoreClick()
		{
			if (DisableInteraction)
				return;
			needFindHelpers = true;
			Close();
		}

		private void BtnAskFriendsClick()
		{
			// The social-features check runs before DisableInteraction and may show its own alert.
			if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
				return;
			if (DisableInteraction)
				return;
			// Without a social access token, this requests a Facebook connection instead of asking
			// friends.
			if (The.SocialDatabase.AccessToken != null)
				AskFriendsForResource();
			else
				The.SocialManager.RequestFacebookConnection(Match.SocialManager.LoginPlacement.KBBuild);
		}

		private void AskFriendsForResource()
		{
			// Coins are the fallback; later checks override earlier ones, so with both Tech and
			// Art short the request is for Art.
			var type = SocialRequestType.AskForCoins;
			string resPicture = "Coins";
			var prizeCategory = PrizeCategory.Coins;
			int prizeValue = SocialRequestType.Send1Coin.GetAdjustedResourceValue();
			var data = The.Progress.GetCityData(city);
			if (data.TechResources < desc.CostTech)
			{
				type = SocialRequestType.AskForTech;
				resPicture = "ResTech";
				prizeCategory = PrizeCategory.Resources;
				prizeValue = SocialRequestType.Send500Tech.GetAdjustedResourceValue();
			}
			if (data.ScienceResources < desc.CostScience)
			{
				type = SocialRequestType.AskForScience;
				resPicture = "ResScience";
				prizeCategory = PrizeCategory.Resources;
				prizeValue = SocialRequestType.Send500Science.GetAdjustedResourceValue();
			}
			if (data.ArtResources < desc.CostArt)
			{
				type = SocialRequestType.AskForArt;
				resPicture = "ResArt";
				prizeCategory = PrizeCategory.Resources;
				prizeValue = SocialRequestType.Send500Art.GetAdjustedResourceValue();
			}
			// The friend picker opens only when messaging is enabled, but the dialog closes either
			// way.
			if (The.BrainCloud.MessagingEnabled)
			{
				var prize = new PrizeData(0, resPicture, prizeCategory, type, () => { }, prizeValue);
				new SelectFriends(SelectFriends.Type.AskForRes, prize, "[37]Outstanding!", "build_kb", city);
			}
			Close();
		}

		/// <summary>
		/// Only resources this building needs and the player has at most zero of are toggled, each
		/// as an icon and amount pair.
		/// </summary>
		private void ToggleMissingResButtons(bool enable)
		{
			var data = The.Progress.GetCityData(city);
			if (data.TechResources <= 0 && desc.CostTech > 0)
				resBar["TechIcon"].Visible = resBar["TechAmount"].Visible = enable;
			if (data.ScienceResources <= 0 && desc.CostScience > 0)
				resBar["ScienceIcon"].Visible = resBar["ScienceAmount"].Visible = enable;
			if (data.ArtResources <= 0 && desc.CostArt > 0)
				resBar["ArtIcon"].Visible = resBar["ArtAmount"].Visible = enable;
			if (The.Progress.GemsResources <= 0 && desc.CostGems > 0)
				resBar["GemsIcon"].Visible = resBar["GemsAmount"].Visible = enable;
		}
	}
}
