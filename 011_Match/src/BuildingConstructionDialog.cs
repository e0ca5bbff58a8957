/*
 * Shows a dialog for building one key building. It lists up to four resource costs, compares them
 * with the city's stocks and the player's gems, and switches the button group between the enough
 * and not-enough states. After loading, a polling task rechecks every 0.1 seconds and calls
 * Refresh when that verdict flips. Pressing Build when allowed records the result, locks input and
 * opens the nested ConstructionAnimationDialog. That dialog closes this one at a centre marker
 * through a callback and fires the completion callback at its Hide marker. Otherwise the buttons
 * lead to buying missing resources, flashing the short slots, or asking friends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Yuzu;
using Lime;
using System.Collections;
using Match.ScreensAndDialogs;
using Match.AnimationAcceleration;
using TravelMatch.Types;
using Match.Social;

namespace Match
{
	public class BuildingConstructionDialog : AsyncDialog, IBuildingDialog
	{
		public event System.Action AnimationAccelerated;
		public System.Action Closed;
		public System.Action<bool> RefreshMoneyAndResources;
		public System.Action<Widget, float> CenterScreenCallback;
		public System.Action AnimationStartedCallback;
		public System.Action AnimationCompletedCallback;
		public float MaxScaleMultiplier;
		
		private City city;
		private KeyBuildingDesc description;
		private int id;
		private bool result = false;
		/// <summary>
		/// Cached verdict of the last Setup: all three city resources and the gems cover the costs.
		/// ResourceWatcher seeds its comparison from this value.
		/// </summary>
		private bool isBuildingAllowed = false;
		/// <summary>
		/// Set only by BtnFindMoreClick just before closing, and read back through NeedFindHelpers.
		/// </summary>
		private bool needFindHelpers;
		/// <summary>
		/// Slots whose cost is not covered, rebuilt on every UpdateResourcesIcons call.
		/// BtnBuildClick flashes them and counts them.
		/// </summary>
		private List<Widget> flashWhenNotEnough = new List<Widget>();
		public Widget resBar;
		/// <summary>
		/// Stays false during the first Refresh from InitializeTask, so the first Setup never plays
		/// the reload-transition animations.
		/// </summary>
		private bool loaded;
		
		public BuildingConstructionDialog(City city, int id, KeyBuildingDesc description, Widget resBar = null)
			: base("Shell/BuildThisBuildingEPIC", "Show", Layer.DialogWithResBar, false, DataTracking.PurchaseLocation.None)
		{
			this.city = city;
			this.description = description;
			this.id = id;
			this.resBar = resBar;

			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Refresh();
			loaded = true;

			// The watcher is added after loaded is set, so any Refresh it triggers may play the
			// transition animations.
			Root.Tasks.Add(ResourceWatcher());

			yield break;
		}

		/// <summary>
		/// Redraws the price slots on every tick. It reruns Refresh, which rebinds the buttons,
		/// only when IsEnoughResourcesInternal differs from the last known verdict, for example
		/// when gems gained elsewhere push the total over the cost.
		/// </summary>
		public IEnumerator<object> ResourceWatcher()
		{
			bool enoughResources = IsEnoughResources();

			while (true)
			{
				UpdateResourcesIcons();

				if (enoughResources != IsEnoughResourcesInternal())
				{
					// The local copy is flipped instead of re-read, which keeps it equal to the
					// isBuildingAllowed that the following Refresh recomputes from the same data.
					enoughResources = !enoughResources;
					Refresh();
				}

				yield return 0.1F;
			}
		}

		/// <summary>
		/// Can run many times. BtnBuild and BtnExit handlers are assigned rather than added, so
		/// repeated calls do not stack them.
		/// </summary>
		public void Refresh()
		{
			var e = Root.TryFind<SimpleText>("BtnAskFriendsTitle");
			if (e != null)
			{
				e.OverflowMode = TextOverflowMode.Ellipsis;
			}

			Setup();
		    Root.SafeClicked("BtnFindMore", BtnFindMoreClick);
            Root.SafeClicked("BtnAskFriends", BtnAskFriendsClick);

			((IText)Root["BtnAskFriends/Title"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)Root["BtnFindMore/Title"]).OverflowMode = TextOverflowMode.Ellipsis;

			Root["BtnBuild"].Clicked = BtnBuildClick;
			Root["BtnExit"].Clicked = Close;
			
			Toolbox.LogCustomPlacement("construction_dialog");
		}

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
		/// Fills slots Res1 to Res4 in a fixed order (Tech, Science, Art, Gems) and skips zero
		/// costs, so slot numbers stay contiguous. Example: a building costing only Science and
		/// Gems puts Science in Res1 and Gems in Res2, and the price groups run "Need2Res". Gems
		/// are compared with the player-wide stock, the others with the city's.
		/// </summary>
		private void UpdateResourcesIcons()
		{
			CityData cityData = The.Progress.GetCityData(city);

			flashWhenNotEnough.Clear();

			int numRes = 0;
			if (description.CostTech > 0)
			{
				++numRes;
				SetupResourceSlot("Res" + numRes, "Tech", description.CostTech, description.CostTech <= cityData.TechResources);
			}

			if (description.CostScience > 0)
			{
				++numRes;
				SetupResourceSlot("Res" + numRes, "Science", description.CostScience, description.CostScience <= cityData.ScienceResources);
			}

			if (description.CostArt > 0)
			{
				++numRes;
				SetupResourceSlot("Res" + numRes, "Art", description.CostArt, description.CostArt <= cityData.ArtResources);
			}

			if (description.CostGems > 0)
			{
				++numRes;
				SetupResourceSlot("Res" + numRes, "GreenGem", description.CostGems, description.CostGems <= The.Progress.GemsResources);
			}

			SetupPriceGroup(Root["PriceGroupLandscape"], numRes);
			SetupPriceGroup(Root["PriceGroupPortrait"], numRes);

			// With a resource bar attached, the missing-resource icons are shown while the dialog
			// is open, and the add buttons are re-shown on each pass.
			if (resBar != null)
			{
				if (!IsClosed)
				{
					ToggleMissingResButtons(true);
				}
				
				Match.ScreensAndDialogs.HUD.ShowResAddButtons(resBar);
			}
		}

		private void Setup()
		{
			CityData cityData = The.Progress.GetCityData(city);

			UpdateResourcesIcons();

			bool enoughRes = cityData.TechResources >= description.CostTech && cityData.ScienceResources >= description.CostScience && cityData.ArtResources >= description.CostArt;
			bool enoughGems = The.Progress.GemsResources >= description.CostGems;
			// Must be computed before isBuildingAllowed is overwritten. Example: city resources
			// suffice, the dialog was previously not allowed, and gems now suffice; enoughGems
			// true differs from false, so "ReloadFromNotEnoughResources" plays.
			bool resBlinkingEnabled = loaded && enoughRes && (enoughGems != isBuildingAllowed);

			isBuildingAllowed = enoughRes & enoughGems;

			// Allowed with a transition plays ReloadFromNotEnoughResources, and allowed without
			// one plays Def. Not allowed with a transition plays ReloadFromDef, and not allowed
			// without one plays NotEnoughResources.
			Root["ButtonsGroup"].RunAnimation(isBuildingAllowed ? resBlinkingEnabled ? "ReloadFromNotEnoughResources" : "Def" : resBlinkingEnabled ? "ReloadFromDef" : "NotEnoughResources");
			bool notEnoughGemsInBox = enoughRes && !enoughGems;
			
			
			// Asking friends is limited to once per 24 hours after the stored timestamp unless the
			// command-line flag is set. It is also disabled when city resources suffice but gems
			// do not, since AskFriendsForResource only requests coins, Tech, Science or Art.
			bool timerExpired = (TimeServer.GetTime() - The.Progress.LatestAskFriendsForResourcesTimeStamp).TotalHours >= 24;
			bool debug = The.Application.CommandLineFlags[CommandLineFlag.AllowToAskForResourcesAnyTime];
			Root.SafeEnabled("BtnAskFriends", (timerExpired || debug) && !notEnoughGemsInBox);
		}

	    /// <summary>
	    /// Set once construction starts. It blocks Build, Find More, Ask Friends and the Android
	    /// back button.
	    /// </summary>
	    public bool DisableInteraction { get; set; }

	    /// <summary>
	    /// Same test as Setup without side effects, so the watcher can detect a change before
	    /// calling Refresh.
	    /// </summary>
	    private bool IsEnoughResourcesInternal()
		{
			CityData cityData = The.Progress.GetCityData(city);
			bool enoughRes = cityData.TechResources >= description.CostTech && cityData.ScienceResources >= description.CostScience && cityData.ArtResources >= description.CostArt;
			bool enoughGems = The.Progress.GemsResources >= description.CostGems;

			return enoughRes && enoughGems;
		}

		/// <summary>
		/// Shows the group and plays NeedNRes for N filled slots, or hides it when the building
		/// costs nothing.
		/// </summary>
		private void SetupPriceGroup(Widget group, int numRes)
		{
			if (numRes > 0)
			{
				group["PriceGroup"].Visible = true;
				group["PriceGroup"].RunAnimation(string.Format("Need{0}Res", numRes));
			}
			else
			{
				group["PriceGroup"].Visible = false;
			}
		}

		/// <summary>
		/// Each slot exists in both the landscape and the portrait layout, and both are filled so
		/// whichever orientation is active is current.
		/// </summary>
		private void SetupResourceSlot(string slotId, string res, int value, bool enough)
		{
			SetupResourceSlotBase(Root["PriceGroupLandscape"][slotId], res, value, enough);
			SetupResourceSlotBase(Root["PriceGroupPortrait"][slotId], res, value, enough);
		}

		/// <summary>
		/// A short slot is added once per layout, so one missing resource yields two entries in
		/// flashWhenNotEnough.
		/// </summary>
		private void SetupResourceSlotBase(Widget slot, string res, int value, bool enough)
		{
			slot["IconGroup"].RunAnimation(res);
			slot["Score"].Text = value.Localize("N0");
			slot.RunAnimation(enough ? "Def" : "NotEnoughResources");

			if (!enough)
			{
				flashWhenNotEnough.Add(slot);
			}
		}

		/// <summary>
		/// Consumes the back press even while interaction is disabled, so back never closes the
		/// dialog during construction.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (DisableInteraction)
			{
				return true;
			}
			
			Close();
			return true;
		}

		public override void Close()
		{
			Close("Hide");
		}

        /// <summary>
        /// Calls made after the dialog is closed return early. Otherwise it hides the resource-bar
        /// icons for missing resources, refreshes the add buttons, then raises Closed before the
        /// base close.
        /// </summary>
        public override void Close(string marker)
        {
			if (IsClosed)
			{
				return;
			}
			
			ToggleMissingResButtons(false);
			
			if (resBar != null)
			{
				Match.ScreensAndDialogs.HUD.HideResAddButtons(resBar);
				Match.ScreensAndDialogs.HUD.ShowResAddButtons(resBar);
			}
			
			Closed.SafeInvoke();
			base.Close(marker);
		}

		/// <summary>
		/// On the allowed path the animation dialog takes over. Its centre callback centres the
		/// screen on the building image, copies the speed to this dialog (5 when skipped, 1
		/// otherwise) and closes this dialog with "Hidden".
		/// </summary>
		private void BtnBuildClick()
        {
	        if (DisableInteraction)
	        {
		        return;
	        }
	        
			if (isBuildingAllowed)
			{
				result = true;
				DisableInteraction = true;

				ConstructionAnimationDialog cAnim = new ConstructionAnimationDialog(city, id, (dialog, animationSpeed, scale) =>
				{
					CenterScreenCallback.Invoke(((Widget)dialog.Root)["Build2/KBImage"], scale);
					Root.AnimationSpeed = animationSpeed;
					Close("Hidden");

				}, AnimationCompletedCallback, Root["BluePrintStill"], MaxScaleMultiplier);

				cAnim.Showing += () =>
				{
					AnimationStartedCallback?.Invoke();
				};
				
				cAnim.AnimationAccelerated += () =>
				{
					AnimationAccelerated?.Invoke();
				};
				
			}
			else
			{
				// Method to check out if player have green gem box built
				bool greenGemBoxExists = The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange");

				// Method to check out if we will have not enough gems
				bool onlyGemsNeeded = flashWhenNotEnough.Count == 2 && (description.CostGems > The.Progress.GemsResources);

				// The buy screen opens when a gem exchange exists, context IAPs are allowed, and
				// either more than gems is missing or a gem factory exists. onlyGemsNeeded relies
				// on the two entries per short resource, so a count of 2 with a gem shortfall
				// means only gems are missing.
				if (greenGemBoxExists && (!onlyGemsNeeded || The.Progress.IsGreenGemFactoryConstructed()) && Toolbox.AllowKBContextSensitiveIAPs())
				{
					var screen = new BuyNeededRes(city, description);
					screen.RefreshMoneyAndResources = RefreshMoneyAndResources;
					// Setup reruns when the buy screen closes, so bought resources update the
					// buttons at once.
					screen.Closed = Setup;
				}
				else
				{
					// Without a purchase route, the short slots replay their NotEnoughResources
					// animation as a hint.
					foreach (Widget w in flashWhenNotEnough)
					{
						w.RunAnimation("NotEnoughResources");
					}
				}
			}
		}

		private void BtnFindMoreClick()
		{
	        if (DisableInteraction)
	        {
		        return;
	        }
	        
			needFindHelpers = true;
			Close();
		}

		private void BtnAskFriendsClick()
		{
			// The social availability check runs before the interaction lock. Without an access
			// token, a Facebook connection is requested instead.
			if (Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
			{
				if (DisableInteraction)
				{
					return;
				}

				if (The.SocialDatabase.AccessToken != null)
				{
					AskFriendsForResource();
				}
				else
				{
					The.SocialManager.RequestFacebookConnection(SocialManager.LoginPlacement.KBBuild);
				}
			}
		}

		/// <summary>
		/// Defaults to coins. Each later shortfall check overrides the previous one, so the last
		/// short resource in Tech, Science, Art order wins. Example: short on Tech and Art gives
		/// AskForArt with the Send500Art amount.
		/// </summary>
		private void AskFriendsForResource()
		{
			Social.SocialRequestType requestType = Social.SocialRequestType.AskForCoins;
			string resource = "Coins";
			PrizeCategory category = PrizeCategory.Coins;
			int amount = Social.SocialRequestType.Send1Coin.GetAdjustedResourceValue();

			if (The.Progress.GetCityData(city).TechResources < description.CostTech)
			{
				requestType = Social.SocialRequestType.AskForTech;
				resource = "ResTech";
				category = PrizeCategory.Resources;
				amount = Social.SocialRequestType.Send500Tech.GetAdjustedResourceValue();
			}

			if (The.Progress.GetCityData(city).ScienceResources < description.CostScience)
			{
				requestType = Social.SocialRequestType.AskForScience;
				resource = "ResScience";
				category = PrizeCategory.Resources;
				amount = Social.SocialRequestType.Send500Science.GetAdjustedResourceValue();
			}

			if (The.Progress.GetCityData(city).ArtResources < description.CostArt)
			{
				requestType = Social.SocialRequestType.AskForArt;
				resource = "ResArt";
				category = PrizeCategory.Resources;
				amount = Social.SocialRequestType.Send500Art.GetAdjustedResourceValue();
			}

			// The friend picker opens only when messaging is enabled, but the dialog closes either
			// way.
			if (The.BrainCloud.MessagingEnabled)
			{
				PrizeData prize = new PrizeData(0, resource, category, requestType, () => { }, amount);
				new SelectFriends(SelectFriends.Type.AskForRes, prize, "[37]Outstanding!", "build_kb", city);
			}

			Close();
		}

		/// <summary>
		/// Toggles the icon and amount pair only for resources the building costs and the player
		/// holds none of (stock zero or below).
		/// </summary>
		private void ToggleMissingResButtons(bool enable)
		{
			if (resBar == null)
			{
				return;
			}

			CityData cityData = The.Progress.GetCityData(city);

			if (cityData.TechResources <= 0 && description.CostTech > 0)
			{
				resBar["TechIcon"].Visible = resBar["TechAmount"].Visible = enable;
			}

			if (cityData.ScienceResources <= 0 && description.CostScience > 0)
			{
				resBar["ScienceIcon"].Visible = resBar["ScienceAmount"].Visible = enable;
			}

			if (cityData.ArtResources <= 0 && description.CostArt > 0)
			{
				resBar["ArtIcon"].Visible = resBar["ArtAmount"].Visible = enable;
			}

			if (The.Progress.GemsResources <= 0 && description.CostGems > 0)
			{
				resBar["GemsIcon"].Visible = resBar["GemsAmount"].Visible = enable;
			}
		}
		
		/// <summary>
		/// Plays the construction sequence over the map. Initialisation halves the music volume,
		/// loads the building sprite, computes its scale and wires three hooks. The centre marker
		/// resumes background work and closes the parent through the callback. The Hide marker
		/// restores the music, closes this dialog and signals completion.
		/// </summary>
		public class ConstructionAnimationDialog : AsyncDialog
		{
			public event System.Action AnimationAccelerated;
			
			private Task slideDownMusicTask;
			private Widget skipAnimationButton;
			private AnimationAccelerator animationAccelerator;
			
			private City city;
			private int id;
			private Action<Dialog, float, float> closeConstructionDialogCallback;
			private Action sequenceCompletedCallback;
			private Widget animationTarget;

			private float maxScale;

			private bool disableBackgroundRendering;
			private bool disableBackgroundUpdating;

			protected override bool DisableBackgroundRendering
			{
				get { return disableBackgroundRendering; }
			}

			protected override bool DisableBackgroundUpdating
			{
				get { return disableBackgroundUpdating; }
			}

			public ConstructionAnimationDialog(City city, int id, Action<Dialog, float, float> closeConstructionDialogCallback, Action sequenceCompletedCallback, Widget animationTarget, float maxScale)
				: base("Shell/UiScenes/UniversaKBAni", "Start", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
			{
				this.city = city;
				this.id = id;
				this.closeConstructionDialogCallback = closeConstructionDialogCallback;
				this.sequenceCompletedCallback = sequenceCompletedCallback;
				this.animationTarget = animationTarget;
				this.maxScale = maxScale;

				StartLoading();
			}

			protected override IEnumerator<object> InitializeTask()
			{
				animationAccelerator = new AnimationAccelerator(3, 1);

				skipAnimationButton = Root["SkipAni"];
				skipAnimationButton.RunAnimation("Def");
				
				bool needHideSkipButton = false;
				// Revealing the skip button marks it to be hidden at the centre marker, unless
				// skip was used by then.
				skipAnimationButton["ShowSkipButton"].Clicked += () =>
				{
					skipAnimationButton.RunAnimation("Show");
					needHideSkipButton = true;
				};
				
				bool isSkipped = false;
				// Skipping runs this dialog at speed 3, and the centre callback later passes speed
				// 5 to the parent.
				skipAnimationButton["SkipAniButton"].Clicked += () =>
				{
					isSkipped = true;
					needHideSkipButton = false;
					
					skipAnimationButton.RunAnimation("Hide");
					Root.AnimationSpeed = 3f;
					AnimationAccelerated.SafeInvoke();
				};

				// Saved audio values stay locked until RestoreMusicVolumeTask has slid the volume
				// back.
				The.ApplicationData.LockSavedAudioValues();
				float prevVolume = AudioSystem.GetGroupVolume(AudioChannelGroup.Music);
				
				// Halves the music over 0.5 seconds. This task is disposed at the Hide marker
				// before the restore starts.
				slideDownMusicTask = The.World.Tasks.Add(Toolbox.SlideVolume(AudioChannelGroup.Music, prevVolume / 2, 0.5F));

				animationAccelerator.RunAnimation(Root["BluePrintAni"], "Start");

				Widget buildWidget = Root["Build2/KBImage"];

				// Uses a two-digit one-based index, for example id 0 gives "/KB_01". For cities
				// before Miami whose texture is a stub, the unpadded "/KB_1" form is tried
				// instead.
				SerializableSprite keyBuildingSprite = new SerializableSprite(city.GetKeyBuildingImagesPath()
					+ string.Format("/KB_{0:00}", id + 1));

				if (city < City.Miami
					&& (keyBuildingSprite == null || keyBuildingSprite.AtlasTexture.IsStubTexture))
				{
					keyBuildingSprite = new SerializableSprite(city.GetKeyBuildingImagesPath()
						+ string.Format("/KB_{0}", id + 1));
				}
			
				float portraitScale = The.Application.IsPortraitOrientation ? 1.45f : 1;
				float visibleArea = this.maxScale;
				float minPercent = keyBuildingSprite.Size.Y;

				// Computed before buildWidget is resized to the sprite: sprite height times 1.6
				// over widget height (times 1.45 in portrait), clamped to between 1 and maxScale.
				// Example: sprite 500, widget 400 in landscape gives 2.0. Only variable-zoom
				// cities shrink the image by 1/scale, and that factor is passed to the parent
				// callback.
				float scale = Mathf.Clamp(minPercent * 1.6f / (buildWidget.Size.Y * portraitScale), 1, visibleArea) ;
				float imageScale = city.ShouldUseVariableMapZoomForKBBuildingAnimation() ? 1 / scale : 1;

				buildWidget.Sprite = keyBuildingSprite;
				buildWidget.Size = keyBuildingSprite.Size;
				
				if (city.ShouldUseVariableMapZoomForKBBuildingAnimation())
				{
					buildWidget.Scale = new Vector2(imageScale);
				}
				
				// Cities from Porto on use the "CenterHere" marker, earlier ones
				// "CenterHereLegacy".
				string marker = city >= City.Porto ? "CenterHere" : "CenterHereLegacy";
				Root.DefaultAnimation.Markers[marker].CustomAction += () =>
				{
					// Background rendering and updating, switched off after showing, resume here
					// so the map behind is live when the parent closes.
					disableBackgroundRendering = false;
					disableBackgroundUpdating = false;
					Dialog.SetDialogsActivity();
					
					closeConstructionDialogCallback((Dialog)this, isSkipped ? 5 : 1, imageScale);
					
					if (!isSkipped && needHideSkipButton)
					{
						skipAnimationButton.RunAnimation("Hide");
					}
				};

				// Blueprint keyframes are retargeted onto the parent's blueprint widget as the
				// dialog shows.
				this.Showing += () =>
				{
					SetupAnimationFrames(animationTarget);
				};

				// Once shown, the dialog plays HideDialogAndPutMapHere and suspends background
				// rendering and updating until the centre marker.
				OnAfterShow += () =>
				{
					Root.RunAnimation("HideDialogAndPutMapHere");
					disableBackgroundRendering = true;
					disableBackgroundUpdating = true;
					Dialog.SetDialogsActivity();
				};

				Root.DefaultAnimation.Markers["Hide"].CustomAction += () =>
				{
					slideDownMusicTask.Dispose();
					The.World.Tasks.Add(RestoreMusicVolumeTask(prevVolume));
					Close();
					sequenceCompletedCallback.SafeInvoke();
				};

				yield break;
			}

			/// <summary>
			/// Adjusts only the BluePrintAni children whose Id starts with "BluePrintGroup", and
			/// only at the Start marker's frame.
			/// </summary>
			private void SetupAnimationFrames(Lime.Widget target)
			{
				Node buildingEffectLayerNode = Root["BluePrintAni"];
				var keyframe = buildingEffectLayerNode.DefaultAnimation.Markers["Start"].Frame;

				IEnumerable<Node> bpNodes = buildingEffectLayerNode.Nodes.Where(n => n.Id.StartsWith("BluePrintGroup"));

				foreach (Widget widget in bpNodes)
				{
					TransformAnimationKeyframesAccordingToTarget(widget, target, keyframe);
				}
			}

			/// <summary>
			/// Overwrites the Scale and Position keys at exactly that frame with the target's
			/// transform in the widget's parent space. Widgets lacking such an animator or key stay
			/// unchanged.
			/// </summary>
			private void TransformAnimationKeyframesAccordingToTarget(Widget widget, Widget target, int frame)
			{
				Transform2 transformRelativeToParent = target.CalcTransformInSpaceOf(widget.ParentWidget);
				IAnimator scaleAnimator;
				IAnimator positionAnimator;
				if (widget.Animators.TryFind("Scale", out scaleAnimator))
				{
					var keyframeIndex = scaleAnimator.Keys.FirstOrDefault(f => f.Frame == frame);
					if (keyframeIndex != null)
					{
						keyframeIndex.Value = transformRelativeToParent.Scale;
					}
				}

				if (widget.Animators.TryFind("Position", out positionAnimator))
				{
					var keyframeIndex = positionAnimator.Keys.FirstOrDefault(f => f.Frame == frame);
					if (keyframeIndex != null)
					{
						keyframeIndex.Value = target.CalcPositionInSpaceOf(widget.ParentWidget);
					}
				}
			}

			private IEnumerator<object> RestoreMusicVolumeTask(float prevVolume)
			{
				yield return Toolbox.SlideVolume(AudioChannelGroup.Music, prevVolume, 0.5F);
				The.ApplicationData.UnlockSavedAudioValues();
			}
		}
	}
}
