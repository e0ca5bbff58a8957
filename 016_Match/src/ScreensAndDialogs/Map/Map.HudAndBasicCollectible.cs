/*
 * Runs the map dialog's on-screen extras (passport button, message counter, goals panel,
 * cross-promotion button, seasonal skins) and the per-city collectible characters. Most of this
 * work runs as coroutines added to Root.Tasks or tasks, and each one polls map state such as
 * CanShowPopups, IsTopDialog, flyingToViewTarget and lockDragging before it acts. Tutorial and
 * intro coroutines set lockDragging while the camera flies, and each waits for that flag to clear,
 * so they run one after another. The nested BasicCollectible adds itself to the owner's
 * basicCollectibles and reads map, cityData and config through the owner. Its status moves from
 * NotShownYet through Collecting or Reward to Done as the ten levels from its baseLevel pass their
 * key tiers.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using Lime; 
using Match; 
using Match.BFGServices; 
using Match.Tournament; 
using Match.Tutorial; 

namespace Match.ScreensAndDialogs.Map 
{ 
	public partial class Map : Dialog, IMapInternalsForTournament 
	{ 
		/// <summary>
		/// Evaluated once when the type initialises and shared by every map instance; true only
		/// when the device check returns false.
		/// </summary>
		public static bool TransitionFromStartLevelDialogEnabled = !Toolbox.IsDeviceGreaterThanEqualTo(23); 
		public static City? LastCity = null; 
 
		static RenderTexture mapRenderTexture = null; 
 
		protected void RefreshPassportIcon(bool checkRewardsCount = true) 
		{ 
			if (city == City.LasVegas) return; // until there are Sam's passport 
			// Lazy lookup: the child widgets are resolved on the first refresh and reused after
			// that, so later calls skip the tree search.
			if (passportGroup == null) { 
				passportGroup = Root["PassportGroup"]; 
				passportBtn = passportGroup["BtnPassport"]; 
				passportRewardGroup = passportGroup["CounterGroup"]; 
				passportIcoGroup = passportGroup["IcoGroup"]; 
				passportStateGroup = passportGroup["State"]; 
				passportHighlightGroup = passportGroup["Highlight"]; 
			} 
			// The icon animation runs only when it differs from the current one, so repeated
			// refreshes don't restart it; the state group shows Def once the passport bundle is
			// installed and Downloading until then.
			if (!The.Progress.ShouldSuppressPassports()) { 
				if (passportIcoGroup.CurrentAnimation != "Unlocked") { 
					passportIcoGroup.RunAnimation("Unlocked"); 
				} 
				passportStateGroup.SwitchAnimation(DLCBundles.Passport.Installed ? "Def" : "Downloading"); 
				if (checkRewardsCount) { 
					RefreshPassportRewardsCount(); 
				} 
			} else { 
				// When checkRewardsCount is false, neither branch touches the reward counter.
				if (checkRewardsCount) { 
					passportRewardGroup.Visible = false; 
				} 
				if (passportIcoGroup.CurrentAnimation != "Locked") { 
					passportIcoGroup.RunAnimation("Locked"); 
				} 
			} 
		} 
 
		protected override void AdjustInterfaceSize() 
		{ 
			base.AdjustInterfaceSize(); 
			// After base sizing, the goals button is centred vertically in its parent, with 12
			// added to Y on iPhone X; if the button is absent, nothing is adjusted.
			var globalGoalsButton = Root.TryFind<Widget>("UI/GlobalGoalsGroup/BtnGlobalGoals"); 
			if (globalGoalsButton != null) { 
				var parent = globalGoalsButton.Parent.AsWidget; 
				globalGoalsButton.Position = new Vector2 (globalGoalsButton.Position.X, parent.Height / 2 + (Toolbox.IsIPhoneX() ? 12 : 0)); 
			} 
		} 
 
		int GetPassportUnclaimedRewardCount() 
		{ 
			// -1 marks the other-city total as not yet computed, so that sum is cached once while
			// the current city's count is read on every call. Example: other cities hold 3 and 2
			// and the current city 4, so the first call caches 5 and returns 9; if the current
			// count later drops to 1, the result is 6.
			if (otherCitiesUnclaimedRewardCount == -1) { 
				otherCitiesUnclaimedRewardCount = Toolbox.EnumerateAvailableCities() 
					.Where(c => c != city && c != City.LasVegas && !c.IsMutableCity()) 
					.Sum(c => c.GetUnclaimedRewardsCount()); 
			} 
			return (city.GetUnclaimedRewardsCount() + otherCitiesUnclaimedRewardCount); 
		} 
 
		bool IMapInternalsForTournament.CanShowDialogs { 
			get { return CanShowPopups(); } 
		} 
		 
		bool IMapInternalsForTournament.CanShowPromo { 
			get { return true; } 
		} 
 
		Widget IMapInternalsForTournament.TournamentBadge { 
			// Cached after the first successful lookup; a null result is searched for again on the
			// next access.
			get { return gummyTournamentGroup ?? (gummyTournamentGroup = Root.TryFind<Widget> ("GummyTournament")); } 
		} 
 
		City? IMapInternalsForTournament.City { 
			get { return city; } 
		} 
 
		protected bool ShowPassportTutorialIfFirstTime() 
		{ 
			// SetAsShown happens inside the queued task, so if the map closes before the tutorial
			// can appear, the tutorial remains unshown; true tells the caller the tutorial is
			// pending.
			if (Toolbox.IsPassportAvailable() && !TutorialType.Passport.IsShown()) { 
				tasks.Add(ShowPassportTutorialTask()); 
				return true; 
			} 
			return false; 
		} 
 
		IEnumerator<object> ShowPassportTutorialTask() 
		{ 
			// After popups become allowed and the camera stops, the task waits another 0.5 s and
			// checks again, so a camera move that starts within that half second sends it back to
			// waiting.
			while (!CanShowPopups() || flyingToViewTarget) { 
				while (!CanShowPopups() || flyingToViewTarget) { 
					yield return null; 
				} 
				// Ugly hack. Wait for slight move of camera caused by RefillInProgress, GMO income delivery, etc... 
				yield return 0.5f; 
			} 
			if (closing) { 
				yield break; 
			} 
			TutorialType.Passport.SetAsShown(); 
			// Dragging stays locked and the passport button captures all input until the
			// tutorial's UnlockHandler releases both; the arrow position is recalculated through
			// the lambda each time it is asked for.
			lockDragging = true; 
			var passportButton = Root["BtnPassport"]; 
			passportButton.Input.CaptureAll(); 
			var tutorialData = new TutorialData { 
				Text = "[3969]Passport tutorial", 
				Highlight = Highlight.Arrow, 
				HighlightPositionFunc = () => Root["BtnPassport"].CalcPositionInSpaceOf(The.World), 
				UnlockHandler = () => 
				{ 
					lockDragging = false; 
					passportButton.Input.ReleaseAll(); 
				} 
			}; 
			NewTutorialDialog (tutorialData, city); 
		} 
 
		protected override void ApplyOrientationAnimation(Node node, string name, string preferredCustom, string preferredNarrow, string preferredIPad, string preferredIPhoneX) 
		{ 
			// Orientation animations are skipped for the passport stamp root and everything under
			// it; when that root is null, every node goes to the base implementation.
			if (passportStampAnimRoot == null || (node != passportStampAnimRoot && !node.IsDescendantOf(passportStampAnimRoot))) { 
				base.ApplyOrientationAnimation(node, name, preferredCustom, preferredNarrow, preferredIPad, preferredIPhoneX); 
			} 
		} 
 
		/// <summary>
		/// Polls the message count every 5 seconds for as long as the task lives.
		/// </summary>
		IEnumerator<object> RefreshMsgGroupTask() 
		{ 
			while (true) { 
				RefreshMsgGroup(); 
				yield return 5f; 
			} 
		} 
 
		IEnumerator<object> HighlightMessagesTask() 
		{ 
			msgGroup["BtnMessagesGroup"].RunAnimation("NMShow"); 
			yield return msgGroup["BtnMessagesGroup"]; 
			// Starts only after the task resumes from yielding the button group, which runs after
			// NMShow has been started.
			msgGroup["BtnMessagesGroup/Highlight"].RunAnimation("Start"); 
		} 
		 
		void RefreshMsgGroup() 
		{ 
			// The Connected animation runs once; msgGroupStatus remembers it so later polls skip
			// it.
			if (msgGroupStatus != MsgGroupStatus.Connected) { 
				msgGroup.RunAnimation("Connected"); 
				msgGroupStatus = MsgGroupStatus.Connected; 
			} 
			 
			int count = Request.GetCount (); 
 
			// A highlight starts only when the count rises, and not while one is still running.
			// Example: 2→3 highlights, 3→1 does not, then 1→2 highlights again because
			// currentMsgCount always holds the last value seen.
			if (count > currentMsgCount) { 
				if (higlightTask == null || higlightTask.Completed) { 
					higlightTask = Root.Tasks.Add(HighlightMessagesTask()); 
				} 
			} 
 
			currentMsgCount = count; 
			 
			msgGroup["CounterGroup"].Visible = count > 0; 
			msgGroup["Counter"].Text = count.ToString(); 
		} 
 
		/// <summary>
		/// Returns the Info child when present, otherwise the bubble group itself;
		/// SetupCollectibleBubbleGroup tells the two apart by Id, so a plain group gets no icon or
		/// text.
		/// </summary>
		protected static Widget GetCollectibleBubbleGroup(Widget characterRoot) 
		{ 
			var group = characterRoot["BubbleGroup"]; 
			var found = group.TryFind<Widget>("Info"); 
			return found ?? group; 
		} 
 
		protected void SetupCollectibleBubbleGroup(Widget bubbleGroup, int index, string initialString) 
		{ 
			if (bubbleGroup != null && bubbleGroup.Id == "Info") 
			{ 
				var tex = new SerializableTexture(city.CollectibleItemIconPath(index)); 
				bubbleGroup["Icon"].Texture = tex; 
				bubbleGroup["IconAdd"].Texture = tex; 
				bubbleGroup["Text"].Text = initialString; 
			} 
		} 
 
		/// <summary>
		/// Returns true when basicCollectibles is empty.
		/// </summary>
		protected bool AreAllCollectiblesCompleted() 
		{ 
			foreach (var c in basicCollectibles) { 
				if (!c.Completed) { 
					return false; 
				} 
			} 
			return true; 
		} 
 
		void IMapInternalsForTournament.OnDialogShown(Dialog dialog) 
		{ 
			// Shares childDialog with LVLimoOpenTask, so whichever sets it last is held.
			childDialog = dialog; 
		} 
 
		void IMapInternalsForTournament.AddTask(IEnumerator<object> taskEnumerator) 
		{ 
			Root.Tasks.Add(taskEnumerator); 
		} 
 
		void IMapInternalsForTournament.RefreshMoneyAndResources() 
		{ 
			RefreshMoneyAndResourcesAnimated(); 
		} 
 
		void IMapInternalsForTournament.OnPromoOkButtonPressed() 
		{ 
		} 
 
		protected void PointOnCharacter(Widget charWidget, string text) 
		{ 
			// The first AABB and diameter are captured by the lambdas; CalcCircleAccentRadius
			// recomputes both captured variables, so the highlight offset uses the diameter from
			// its latest call. Example: a 80×120 box gives radius 120 and offset (0, -60).
			var aabb = charWidget.CalcAABBInSpaceOf(The.World); 
			var diameter = Mathf.Max(aabb.Width, aabb.Height); 
			var t = new TutorialInfo { 
				Text = text, 
				ForcePlacement = TutorialPlacement.Bottom, 
				Highlight = TutorialHighlight.Arrow, 
				Accent = TutorialAccent.Circle, 
				CalcCircleAccentRadius = () => { 
					aabb = charWidget.CalcAABBInSpaceOf(The.World); 
					diameter = Mathf.Max(aabb.Width, aabb.Height); 
					return diameter; 
				}, 
				CalcHighlightRotationAngle = () => 0, 
				CalcTargetPoint = () => charWidget.CalcPositionInSpaceOf(The.World), 
				CalcHighlightOffset = () => new Vector2(0, -(diameter / 2)), 
				UpdateHighlightEveryFrame = true, 
				CloseMode = TutorialCloseMode.TapAnywhere 
			}; 
			ShowTutorialScene(t, city); 
		} 
		 
		/// <summary>
		/// Waits 0.5 s, then another 0.5 s if already on top, then until on top. It retries
		/// ZoomAndFlyTo every frame until the call returns true, waits out the flight, and plays
		/// Open until both the limo and its EpicOpen child stop. After one more second it shows the
		/// promo.
		/// </summary>
		IEnumerator<object> LVLimoOpenTask() 
		{ 
			// let Limo start open animation first 
			yield return 0.5f; 
			if (IsTopDialog()) { 
				// extra time for player to observe animation 
				yield return 0.5f; 
			} 
			while (!IsTopDialog()) { 
				yield return null; 
			} 
			var limo = map["Limo"]; 
			while (!ZoomAndFlyTo(limo, zoomToBounds: false, zoomRightAway: false)) { 
				yield return null; 
			} 
			while (flyingToViewTarget) { 
				yield return null; 
			} 
			limo.RunAnimation("Open"); 
			while (!limo.IsStopped || !limo["EpicOpen"].IsStopped) { 
				yield return null; 
			} 
			yield return 1.0f; 
			childDialog = new PromoLasVegas(() => { 
				new ScreenCrossfade(() => { 
					Close(); 
					// Reuses the first visible GlobalMap and creates a new one only when none is
					// open.
					var dlg = Dialog.VisibleDialogs.Select(d => d as GlobalMap).Where(d => d != null).FirstOrDefault(); 
					if (dlg == null) { 
						dlg = new GlobalMap(); 
					} 
					dlg.SelectCity(dlg.GetCityInfo(City.LasVegas), true); 
				}); 
			}); 
		} 
 
		public override GoldBar GetGoldBar() 
		{ 
			// Each delivered gold item plays Collected only when the effect has stopped, so
			// overlapping deliveries don't restart it.
			var collectFX = GetCollectFXGroup(FlyResourceType.Gold); 
			return new GoldBar { 
				Icon = collectFX, 
				AmountUpdater = (amount) => scoreGold.Set(amount), 
				ItemDeliveryHandler = () => 
					{ 
						if (collectFX.IsStopped) { 
							collectFX.RunAnimation("Collected"); 
						} 
					} 
			}; 
		} 
 
		/// <summary>
		/// Each frame the panel counts as visible while its global X is left of the world's width;
		/// Open or Close runs only when that changes. The flag starts false, so a panel already on
		/// screen gets Open on the first frame.
		/// </summary>
		IEnumerator<object> GoalsListVisibilityWatcher() 
		{ 
			var panel = Root["GlobalGoals"]; 
			var isVisible = false; 
			while (true) { 
				var newVisible = panel.GlobalPosition.X < The.World.Size.X; 
				if (isVisible != newVisible) { 
					isVisible = newVisible; 
					if (isVisible) { 
						panel.RunAnimation("Open"); 
					} else { 
						panel.RunAnimation("Close"); 
					} 
				} 
				yield return null; 
			} 
		} 
 
		/// <summary>
		/// After the initial delay, the task checks once per frame and ends as soon as
		/// cross-promotion is disabled. The button is shown when the map becomes eligible (top
		/// dialog, not force-hidden, arrival shown) or when ccsRefresh is set while eligible, and
		/// hidden when it stops being eligible. prevIsTop starts false, so an eligible map shows
		/// the button on the first check.
		/// </summary>
		IEnumerator<object> CcsUpdateTask(float timeout) 
		{ 
			bool prevIsTop = false; 
			yield return timeout; 
			while (true) { 
				if (!BFGCCS.IsBFGCrossPromotionEnabled()) { 
					yield break; 
				} 
				bool isTop = IsTopDialog() && !ccsForceHide && cityData.ArrivalShown; 
				if ((isTop && !prevIsTop) || (ccsRefresh && isTop)) { 
					ShowCcsButton(); 
					ccsRefresh = false; 
				} else if (!isTop && prevIsTop) { 
					HideCcsButton(); 
				} 
				prevIsTop = isTop; 
				yield return 0; 
			} 
		} 
 
		void ShowCcsButton() 
		{ 
			if (!BFGCCS.IsBFGCrossPromotionEnabled()) { 
				return; 
			} 
			int magic_X = 25; 
			int magic_Y = 120; // This offset is used for Dialog feed and comments buong 
			// Resulting offsets: portrait (25, 260), or (25, 300) on iPhone X; landscape (25,
			// 120), or (85, 120) on iPhone X.
			if (The.Application.IsPortraitOrientation) { 
				magic_Y += 140; 
				if (Toolbox.IsIPhoneX()) { 
					magic_Y += 40; 
				} 
			} else { 
				if (Toolbox.IsIPhoneX()) { 
					magic_X += 60; 
				} 
			} 
			BFGCCS.ShowButton (BFGCCS.Location.BottomLeft, 14, "map", new Vector2(magic_X, magic_Y)); 
		} 
 
		void HideCcsButton() 
		{ 
			BFGCCS.HideButton(); 
		} 
 
		void AddCcsButton() 
		{ 
			// Replaces any running update task; the new one starts at once if an old task was
			// removed, otherwise after one second.
			bool isRemoved = RemoveCcsButton(); 
			Root.Tasks.Add (CcsUpdateTask(isRemoved ? 0.0f : 1.0f), CcsUpdateTaskTag); 
		} 
 
		/// <returns><c>true</c>, if ccs button was removed, <c>false</c> if it wasn't task</returns> 
		bool RemoveCcsButton() 
		{ 
			// Running tasks are detected by tag; the button is hidden whether or not one was
			// found.
			bool wasCcsButtonTask = Root.Tasks.Any(t => t.Tag != null && t.Tag.Equals(CcsUpdateTaskTag)); 
			if (wasCcsButtonTask) { 
				Root.Tasks.StopByTag(CcsUpdateTaskTag); 
			} 
			HideCcsButton(); 
			return wasCcsButtonTask; 
		} 
 
		/// <summary>
		/// Loads the skin scene once and gives every SkinContainer in the map its own deep clone.
		/// Scale signs are forced positive so mirrored containers don't flip the skin. Each
		/// container marker whose Id also exists on the clone becomes a key on the clone's Trigger
		/// animator. Example: a container marker "A" at frame 30 adds key (30, "A").
		/// </summary>
		protected void SetupMapSkin(string scenePath) 
		{ 
			var skin = new Frame(scenePath); 
			foreach (var marker in from i in map.Descendants.OfType<Widget>() where i.Id == "SkinContainer" select i) { 
				var s = marker.Scale; 
				s.X = Mathf.Abs(s.X); 
				s.Y = Mathf.Abs(s.Y); 
				marker.Scale = s; 
				marker.Visible = true; 
				var node = skin.DeepCloneFast<Widget>(); 
				node.PushToNode(marker); 
				var animation = node.Animators["Trigger"] as Animator<string>; 
				foreach (var m in marker.Markers) { 
					if (node.Markers.FindIndex(mm => mm.Id == m.Id) != -1) { 
						animation.Keys.Add(m.Frame, m.Id); 
					} 
				} 
			} 
		} 
 
		protected void SetupRandomMapSkin(string[] scenePaths) 
		{ 
			SetupMapSkin(Toolbox.Random(scenePaths)); 
		} 
 
		protected virtual void ApplyMapSkin() 
		{ 
			// Checked in order, and the first true check wins; the Halloween branch adds nothing
			// for Halloween2018 and doesn't fall through to the later checks, and when no check
			// passes, no skin is applied.
			if (Toolbox.ChristmasSkin()) { 
				SetupMapSkin("Shell/ChristmasSkin"); 
			} else if (Toolbox.HalloweenSkin()) { 
				if (city != City.Halloween2018) { 
					SetupMapSkin("Shell/HalloweenSkin"); 
				} 
			} else if (Toolbox.HalloweenMuertosSkin()) { 
				SetupRandomMapSkin(new[] { "Shell/HalloweenMuertosSkin01", "Shell/HalloweenMuertosSkin02" }); 
			} else if (Toolbox.EasterSkin()) { 
				SetupMapSkin("Shell/EasterSkin"); 
			} else if (Toolbox.BirthdaySkin()) { 
				SetupRandomMapSkin(new[] { "Shell/BirthdaySkin01"}); 
			} 
		} 
 
		/// <summary>
		/// Scans from the last bullet backwards and centres viewPos on the first bullet that isn't
		/// hidden by hideGroup, measured in Map space. viewPos is left unchanged when the list is
		/// empty or every bullet is hidden.
		/// </summary>
		public void MoveToCurrentBullet() 
		{ 
			if (bullets.Count > 0) { 
				for (var i = bullets.Count - 1; i >= 0; i--) { 
					var b = bullets[i]; 
					if (!hideGroupBulletsHidden || !hideGroup.Contains(b)) { 
						var t = b.CalcTransitionToSpaceOf(map["Map"]); 
						viewPos = t * (b.Size / 2); 
						break; 
					} 
				} 
			} 
		} 
 
		protected override bool NeedToConsiderHomeBar(bool portrait) 
		{ 
			return true; 
		} 
 
		/// <summary>
		/// Industrial maps to Tech and None maps to Gold; any other value throws.
		/// </summary>
		public FlyResourceType ResBuildingTypeToFlyResType(ResourceBuildingType resBuildingType) 
		{ 
			switch (resBuildingType) { 
				case ResourceBuildingType.Art: 
					return FlyResourceType.Art; 
				case ResourceBuildingType.Science: 
					return FlyResourceType.Science; 
				case ResourceBuildingType.Industrial: 
					return FlyResourceType.Tech; 
				case ResourceBuildingType.GreenGemFactory: 
					return FlyResourceType.GreenGem; 
				case ResourceBuildingType.None: 
					return FlyResourceType.Gold; 
				default: 
					throw new InvalidOperationException(); 
			} 
		} 
 
		public abstract partial class BasicCollectible 
		{ 
			/// <summary>
			/// Owning map, set in the constructor; map and cityData below read through it, so they
			/// always show the owner's current fields.
			/// </summary>
			protected Map m; 
			 
			protected Widget map { get { return m.map; } } 
			protected CityData cityData { get { return m.cityData; } } 
 
			/// <summary>
			/// Defaults to the runtime subclass name, so each subclass gets its own goal marker
			/// unless it overrides this.
			/// </summary>
			public virtual string GetDialogMarkerName() 
			{ 
				return GetType().Name; 
			} 
 
			protected virtual string GetCharacterRootWidgetName() 
			{ 
				return collectibleMetadata.CharRootName; 
			} 
			 
			protected virtual string GetFlyingItemRootWidgetName() 
			{ 
				// Appends "Flying" to the character root name, e.g. "X" gives "XFlying".
				return GetCharacterRootWidgetName() + "Flying"; 
			} 
 
			protected Widget characterRoot; 
			protected Widget bubbleGroup; 
 
			protected Status status; 
			protected bool bubbleVisible; 
			protected bool bubbleLocked; 
			protected bool characterClickGivesReward; 
			protected Goal goal; 
 
			protected abstract bool IsRewardCollected(); 
 
			protected virtual string GetInitialString() 
			{ 
				return collectibleMetadata.InitialString; 
			} 
 
			protected virtual string GetGoalString() 
			{ 
				return collectibleMetadata.GoalString; 
			} 
 
			/// <summary>
			/// Reached only from GetCfgRewardResources when the city config has no entry, so a
			/// subclass without config rewards must override it.
			/// </summary>
			protected virtual Resources GetRewardResources() 
			{ 
				throw new NotImplementedException(); 
			} 
 
			/// <summary>
			/// Subclasses may set showBubble to false to suppress the bubble after the first
			/// appearance.
			/// </summary>
			protected virtual void OnCharacterAppearFirstTime(ref bool showBubble) 
			{ 
			} 
 
			public int BaseLevel { 
				get { return baseLevel; } 
			} 
 
			public bool Completed { 
				get { return status == Status.Done; } 
			} 
 
			protected int baseLevel; 
			bool characterJustIntroduced; 
			CollectibleMetadata collectibleMetadata; 
 
			/// <summary>
			/// The collectible joins owner.basicCollectibles before anything else, so even
			/// completed ones count in AreAllCollectiblesCompleted. GetCharacterRootWidgetName is
			/// virtual and called here, so a subclass override runs before that subclass's own
			/// constructor body has set its fields.
			/// </summary>
			public BasicCollectible(Map owner, bool characterAlreadyIntroduced, int baseLevel, 
				string rootName = null, 
				string iconTexturePath = null, 
				CollectibleMetadata metadata = null) 
			{ 
				collectibleMetadata = metadata; 
				m = owner; 
				this.baseLevel = baseLevel; 
				owner.basicCollectibles.Add(this); 
				characterRoot = map[rootName ?? GetCharacterRootWidgetName()]; 
				if (owner.UseLayersForCharacterBubbles()) { 
					characterRoot["Bubble"].Layer = 9; 
				} 
				// Completed collectibles return early: they get no click handlers, goal, culler or
				// resource location, and for cities without a done animation characterRoot is
				// unlinked and left null.
				if (IsRewardCollected()) { // Collectible was completed 
					status = Status.Done; 
 
					if (owner.City.UseAnimationForCompletedCollectibles()) { 
						characterRoot.RunAnimation("ShownDone"); 
						var btn = characterRoot["CharacterBtn"] as Button; 
						btn.Draggable = true; 
						return; 
					} else { // For cities without Done animation just remove characterRoot to prevent code duplication 
						characterRoot.Unlink(); 
						characterRoot = null; 
						return; 
					} 
				} 
 
				m.OnBeforeGoldReward += OnTierCompleted; 
 
				int collectedItems = CalcCollectedItems(); 
				 
				characterRoot["CharacterBtn"].DraggableClicked(CharacterClick); 
				characterRoot["BubbleXRed"].DraggableClicked(BubbleXRedClick); 
 
				bubbleGroup = GetCollectibleBubbleGroup(characterRoot); 
				bubbleGroup.RunAnimation("Progress"); 
				// Example: 4 collected shows "4 / 10" and previous "3 / 10"; 0 shows "0 / 10" for
				// both because the previous value is clamped at zero.
				bubbleGroup["Counter"].Text = string.Format("{0} / 10", collectedItems); 
				bubbleGroup["CounterPrev"].Text = string.Format("{0} / 10", (collectedItems - 1).Max(0)); 
				((IText)bubbleGroup["Text"]).OverflowMode = TextOverflowMode.Minify; 
 
				var dummy = bubbleGroup.TryFind<Button>("BtnDummy"); 
				if (dummy != null) { 
					dummy.Draggable = true; 
				} 
				 
				// Not yet introduced stays hidden in NotShownYet until IntroduceCharacter.
				// Introduced with all ten items goes straight to Reward, with no goal. Otherwise
				// it is Collecting, gets a goal and animates bullets after load.
				if (!characterAlreadyIntroduced) { 
					this.status = Status.NotShownYet; 
					characterRoot.Visible = false; 
				} else { 
					characterRoot.RunAnimation("Shown"); 
					if (collectedItems == 10) { 
						this.status = Status.Reward; 
						characterClickGivesReward = true; 
					} else { 
						status = Status.Collecting; 
						CreateGoal (iconTexturePath); 
						m.AfterLoad += () => { 
							m.AnimateBullets (baseLevel); 
						}; 
					} 
				} 
 
				// Attaches the view culler only once per character root.
				if (!owner.CulledWidgets.Contains (characterRoot)) { 
					owner.AttachViewCuller (characterRoot); 
				} 
 
				SetupCollectibleBubbleRewardGroup(characterRoot, GetCfgRewardResources(), baseLevel); 
				// The predicate reads status live, so this location stops counting once the
				// collectible reaches Done or is still NotShownYet.
				m.AddCollectibleResourceLocation(characterRoot, GetCfgRewardResources(), 
					() => status == Status.Collecting || status == Status.Reward, ResourceLocationTag.Collectible); 
			} 
 
			public virtual void Initialize(int assignedIndex) 
			{ 
				// Called apart from the constructor; assignedIndex picks the city icon, and only
				// an Info bubble receives icon and text.
				m.SetupCollectibleBubbleGroup(bubbleGroup, assignedIndex, GetInitialString()); 
			} 
 
			protected Resources GetCfgRewardResources() 
			{ 
				// Config is keyed by baseLevel + 1, e.g. baseLevel 20 reads entry 21; a missing
				// entry falls back to the virtual GetRewardResources.
				var completionReward = m.cityConfig.CollectibleByLevel(baseLevel + 1); 
				if (completionReward == null) { 
					return GetRewardResources(); 
				} else { 
					return completionReward.Reward; 
				} 
			} 
 
			protected virtual void GiveReward() 
			{ 
				var rewardResources = GetCfgRewardResources(); 
				// Resources drop from the character's DropContainer, and the four soft amounts are
				// reported with the city.
				m.DropResources(characterRoot["DropContainer"], rewardResources); 
				DataTracking.FireEventCollectSoft (rewardResources.Art, 
					rewardResources.Tech, rewardResources.Science, rewardResources.GreenGem, "htl", m.city); 
			} 
 
			/// <summary>
			/// Counts the levels in [baseLevel, baseLevel + 10) that the city data marks
			/// key-tier-completed (bounds-checked) or whose tier exceeds the key tier, so the
			/// result runs 0–10. Example: baseLevel 10 with levels 10–13 past their key tier gives
			/// 4.
			/// </summary>
			protected int CalcCollectedItems() 
			{ 
				int count = 0; 
				for (int level = baseLevel; level < baseLevel + 10; level++) { 
					if ((level < cityData.Levels.Count && cityData.Levels[level].KeyTierAlreadyCompleted) || (m.GetTier(level) > m.levels.GetKeyTier(level))) { 
						count++; 
					} 
				} 
				return count; 
			} 
 
			public bool HasItemOnLevel(int level) 
			{ 
				// A level inside the window counts even when it lies beyond cityData.Levels; only
				// an already-completed key tier excludes it, and the current tier isn't checked.
				if (level < baseLevel || level >= baseLevel + 10) { 
					return false; 
				} 
				if (level < cityData.Levels.Count && cityData.Levels[level].KeyTierAlreadyCompleted) { 
					return false; 
				} 
				return true; 
			} 
 
			protected void IntroduceCharacter() 
			{ 
				// Only valid from NotShownYet; in any other status it logs an error and changes
				// nothing. With all ten items done it enters Reward, and CreateGoal then makes no
				// goal.
				if (status == Status.NotShownYet) 
				{ 
					characterClickGivesReward = (CalcCollectedItems() == 10); 
					status = characterClickGivesReward ? Status.Reward : Status.Collecting; 
 
					characterRoot.Visible = true; 
					bubbleGroup.RunAnimation("Def"); 
 
					m.tasks.Add(ShowCharacterFirstTimeTask ()); 
					CreateGoal (); 
					cityData.HasNewGoals	= true; 
					characterJustIntroduced	= true; 
				} 
				else 
				{ 
					Logger.Write(LogLevel.Error, "Attempted to show already visible character! ({0})", GetCharacterRootWidgetName()); 
				} 
			} 
 
			public void ShowCharacterInitialTextCheat() 
			{ 
				// Does nothing once Done; it only opens the bubble and never closes it.
				if (status == Status.Done) { 
					return; 
				} 
				bubbleGroup.RunAnimation("Def"); 
				if (!bubbleVisible) { 
					ToggleBubble(); 
				} 
			} 
 
			protected virtual IEnumerator<object> ShowCharacterFirstTimeTask() 
			{ 
				// Waits until the map is on top and dragging is free, then locks dragging for the
				// flight.
				while (!m.IsTopDialog() || m.lockDragging) { 
					yield return 0; 
				} 
				m.dragging = false; 
				m.lockDragging = true; 
				float scale = m.MapScaleBubble; 
				var characterBubbleCameraTarget = characterRoot ["BubbleCameraTarget"]; 
				// For cities at or after this City enum value, zoom comes from the average of the
				// target's X and Y scale, clamped to the map limits, unless NaN. Example: scale
				// (1.2, 0.8) gives 1.0 when inside the limits.
				if (m.city >= City.Christmas2017) { 
					float appliedScale = ((characterBubbleCameraTarget.Scale.X + characterBubbleCameraTarget.Scale.Y) / 2).Clamp(m.MapScaleMin, m.MapScaleMax);  
					if (!Toolbox.IsNaN(appliedScale)) { 
						scale = appliedScale; 
					} 
 
				} 
				m.ZoomAndFlyTo (characterRoot["BubbleCameraTarget"], scale, zoomToBounds: false, zoomRightAway: false); 
				while (m.flyingToViewTarget) { 
					yield return 0; 
				} 
				m.AnimateBullets (baseLevel); 
				characterRoot.RunAnimation("Show"); 
				bool showBubble = true; 
				OnCharacterAppearFirstTime(ref showBubble); 
				yield return 1.5f; 
				// Dragging unlocks 1.5 s after Show starts; the bubble opens only if the map isn't
				// closing and the hook left showBubble true.
				m.lockDragging = false; 
				if (!m.closing & showBubble) { 
					ShowIntroductionBubble (); 
				} 
			} 
 
			protected virtual void ShowIntroductionBubble() 
			{ 
				if (!bubbleVisible) { 
					bubbleGroup.RunAnimation("Def"); 
					ToggleBubble (); 
				} 
			} 
			 
			protected void ReintroduceCharacter() 
			{ 
				// Ignored unless Collecting.
				if (status == Status.Collecting) 
				{ 
					m.tasks.Add(ShowIntroductionAgainTask()); 
				} 
			} 
 
			IEnumerator<object> ShowIntroductionAgainTask() 
			{ 
				while (!m.IsTopDialog() || m.lockDragging) { 
					yield return 0; 
				 } 
 
				m.dragging = false; 
				m.lockDragging = true; 
				// Unlike the first intro, this always uses MapScaleBubble; dragging is unlocked
				// even when the map is closing.
				m.ZoomAndFlyTo(characterRoot["BubbleCameraTarget"], m.MapScaleBubble, zoomToBounds: false, zoomRightAway: false); 
				while (m.flyingToViewTarget) { 
					yield return 0; 
				} 
				if (!m.closing) { 
					ShowIntroductionBubble(); 
				} 
				m.lockDragging = false; 
			} 
 
			void CreateGoal(string iconTexturePath = null) 
			{ 
				int collectedItems = CalcCollectedItems(); 
				// No goal when all ten items are collected. Progress is a fraction, e.g. 7 items
				// gives 0.7.
				if (collectedItems < 10) { 
					goal					= m.goals.CreateGoalCollectible(GetDialogMarkerName(), GetCfgRewardResources(), iconTexturePath ?? GetIconTexturePath()); 
					goal.Text				= GetGoalString(); 
					goal.Progress = collectedItems / 10f; 
 
					goal.Clicked = () => 
					{ 
						// Clicks are ignored while dragging is locked. Otherwise the camera flies
						// to the first window level not yet past its key tier whose bullet exists
						// and is visible, and to the character button when there is none.
						if (!m.lockDragging) 
						{ 
							int bulletIndex = -1; 
							for (int level = baseLevel; level < baseLevel + 10; level++) { 
								if (m.GetTier(level) <= m.levels.GetKeyTier(level) && level < m.bullets.Count && m.bullets[level].GloballyVisible) { 
									bulletIndex = level; 
									break; 
								} 
							} 
							if (bulletIndex != -1) { 
								m.ZoomAndFlyToFromGoal(m.bullets[bulletIndex]); 
							} else { 
								m.ZoomAndFlyToFromGoal(characterRoot["CharacterBtn"]); 
							} 
						} 
					}; 
				} 
			} 
			 
			public virtual string GetIconTexturePath() 
			{ 
				return collectibleMetadata == null ? null : collectibleMetadata.IconTexturePath;  
			} 
			 
			void CharacterClick() 
			{ 
				// The reward flag is cleared before the reward is given, so a second click can't
				// pay again; otherwise the bubble toggles unless Done or locked, switching to
				// Progress content before opening while Collecting.
				if (characterClickGivesReward) { 
					characterClickGivesReward = false; 
					GiveRewardHelper(); 
				} else if (status != Status.Done && !bubbleLocked) { 
					if ((status == Status.Collecting) && !bubbleVisible) { 
						bubbleGroup.RunAnimation("Progress"); 
					} 
 
					ToggleBubble(); 
				} 
			} 
 
			public void ToggleBubble() 
			{ 
				// bubbleVisible is the only record of bubble state; every open and close goes
				// through here to keep it in step with the animation.
				bubbleVisible = !bubbleVisible; 
				characterRoot["Bubble"].RunAnimation(bubbleVisible ? "Show" : "Hide"); 
			} 
 
			void BubbleXRedClick() 
			{ 
				ToggleBubble(); 
				// Closing the bubble through its red X is what triggers the one-time zoom to the
				// first bullet after an introduction.
				if (!bubbleVisible) { 
					TryZoomOnfirstBulletAfterIntroduction (); 
				} 
			} 
 
			protected void TryZoomOnfirstBulletAfterIntroduction() 
			{ 
				// One-shot after an introduction, and only in Collecting; the flag stays set in
				// other states. The zoom goes to the bullet at baseLevel only if it isn't past its
				// key tier, exists and is visible.
				if (characterJustIntroduced) { 
					if (status == Status.Collecting) { 
						int bulletIndex = baseLevel; 
						if (m.GetTier (bulletIndex) <= m.levels.GetKeyTier (bulletIndex) && bulletIndex < m.bullets.Count && m.bullets [bulletIndex].GloballyVisible) { 
							m.ZoomAndFlyTo (m.bullets [bulletIndex], zoomToBounds: false, zoomRightAway: false); 
						} 
						characterJustIntroduced = false; 
					} 
				} 
			} 
			 
			void GiveRewardHelper() 
			{ 
				// The goal is removed and status set to Done before the reward, so Completed and
				// the resource-location predicate change before resources drop.
				if (goal != null) { 
					m.goals.RemoveGoal(goal); 
					goal = null; 
				} 
 
				status = Status.Done; 
				if (bubbleVisible) { 
					ToggleBubble(); 
				} 
				HideCharacterAndGiveReward(); 
			} 
 
			virtual protected void HideCharacterAndGiveReward() 
			{ 
				// Cities with a completed-collectible animation keep the character visible; the
				// others hide it before the reward is given.
				if (!m.City.UseAnimationForCompletedCollectibles()) { 
					characterRoot.RunAnimation("Hide"); 
				} 
				GiveReward(); 
			} 
		} 
	} 
} 
