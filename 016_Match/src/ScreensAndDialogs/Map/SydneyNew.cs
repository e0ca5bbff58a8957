/*
 * Runs the Sydney map: it preloads the map's textures, attaches view cullers to sea, ground and
 * landmark widgets, registers six collectible characters, plays one of three config-chosen arrival
 * cutscenes and auto-plays early levels. The crocodile-eggs, wombats and lenses characters share
 * the CrocodileEggsShown and LittleWombatsShown flags, so they first appear in that order.
 * SetupArrival decides whether SydneyArrivalTask runs; that task then either highlights key
 * building 0 through ShowKeyBuildingHelper and HighlightKeyBuilding, or builds it itself.
 * AutoPlayLevel is queued after arrival and after each result in LevelCompleted, and bulletClicked
 * stops it.
 */
using System;
using Match;
using Lime;
using System.Collections.Generic;
using System.Linq;
using Match.Tutorial;
using Launcher;
using Sam;
using Match.Web;

namespace Match.ScreensAndDialogs.Map
{
	public class SydneyNew : Map
	{
		/// <summary>
		/// Bullet indices handed to the base map through IgnoredBulletsForLayerBatching.
		/// </summary>
		private int[] ignoredBullets = new[] { 33, 84 };
		
		protected override int[] IgnoredBulletsForLayerBatching {
			get {
				return ignoredBullets;
			}
		}

		/// <summary>
		/// Set by the BulletClicked override and never cleared in this class; AutoPlayLevel reads
		/// it to stop waiting and to skip its own click.
		/// </summary>
		private bool bulletClicked = false;

		/// <summary>
		/// The second base argument matches the level named in the strings minus one (0 for level
		/// 1, 10 for level 11), and the same holds for the other five collectibles.
		/// </summary>
		private class SydneyNewLenses : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SydneyNewCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[11897]SydneyNew: Lou asks for lenses at level 1";
			}

			protected override string GetGoalString()
			{
				return "[11898]SydneyNew: Collect all lenses";
			}

			public SydneyNewLenses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, 0, null, null, null)
			{
			}

			/// <summary>
			/// Waits for both flags set by the egg and wombat characters, so lenses appear only
			/// after those two.
			/// </summary>
			protected override IEnumerator<object> ShowCharacterFirstTimeTask()
			{
				var sydney = (SydneyNew)m;
				while (!sydney.CrocodileEggsShown || !sydney.LittleWombatsShown) {
					yield return 0;
				}
				// The base presentation is stepped by hand so the bullet animations below run only
				// after it has finished.
				var en = base.ShowCharacterFirstTimeTask();
				while (en.MoveNext()) {
					yield return en;
				}
				m.AnimateBullets(0, true);
				m.AnimateBullets(10, true);
			}

			/// <summary>
			/// The collectible tutorial is a global one-time flag, so it appears for whichever
			/// character triggers this first; showBubble is left unchanged.
			/// </summary>
			protected override void OnCharacterAppearFirstTime(ref bool showBubble)
			{
				if (!Match.Tutorial.TutorialType.Collectible.IsShown()) {
					Match.Tutorial.TutorialType.Collectible.SetAsShown();
					m.childDialog = m.NewTutorialDialog(
						new TutorialData {
							Text = "[11918]It seems some locals need your help. Tap on them to find out what they want.",
							Highlight = Highlight.Arrow,
							HighlightPositionFunc = () => characterRoot["CameraTarget"].CalcPositionInSpaceOf(The.World),
						}, m.City);
				}
			}
		}

		private class SydneyNewCrocodileEggs : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "SydneyNewCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[11899]SydneyNew: Crocodile Trainer asks for crocodile eggs at level 11";
			}

			protected override string GetGoalString()
			{
				return "[11900]SydneyNew: Collect all crocodile eggs";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			private const int AppearsAfterKeyBuildingId = 2;

			public SydneyNewCrocodileEggs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, 10, null, null, null)
			{
			}

			/// <summary>
			/// Sets CrocodileEggsShown one second after its presentation ends, which releases the
			/// wombat and lens characters waiting on it.
			/// </summary>
			protected override IEnumerator<object> ShowCharacterFirstTimeTask()
			{
				var en = base.ShowCharacterFirstTimeTask();
				while (en.MoveNext()) {
					yield return en;
				}
				yield return 1.0f;
				((SydneyNew)m).CrocodileEggsShown = true;
			}
		}

		private class SydneyNewLittleWombats : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "SydneyNewCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[11901]SydneyNew: Zoo worker asks for Little wombats at level 21";
			}

			protected override string GetGoalString()
			{
				return "[11902]SydneyNew: Collect all Little wombats";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			private const int AppearsAfterKeyBuildingId = 2;

			public SydneyNewLittleWombats(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, 20, null, null, null)
			{
			}

			/// <summary>
			/// Waits for the eggs flag, then sets LittleWombatsShown one second after its own
			/// presentation, releasing the lens character.
			/// </summary>
			protected override IEnumerator<object> ShowCharacterFirstTimeTask()
			{
				var sydney = (SydneyNew)m;
				while (!sydney.CrocodileEggsShown) {
					yield return 0;
				}
				var en = base.ShowCharacterFirstTimeTask();
				while (en.MoveNext()) {
					yield return en;
				}
				yield return 1.0f;
				sydney.LittleWombatsShown = true;
			}
		}

		private class SydneyNewSausages : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "SydneyNewCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[11903]SydneyNew: BBQ maker asks for Sausages at level 51";
			}

			protected override string GetGoalString()
			{
				return "[11904]SydneyNew: Collect all Sausages";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			private const int AppearsAfterKeyBuildingId = 5;

			public SydneyNewSausages(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, 50, null, null, null)
			{
			}
		}

		private class SydneyNewSurfboards : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "SydneyNewCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[11905]SydneyNew: Surfer girl asks for surfboards at level 91";
			}

			protected override string GetGoalString()
			{
				return "[11906]SydneyNew: Collect all surfboards";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			private const int AppearsAfterKeyBuildingId = 9;

			public SydneyNewSurfboards(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, 90, null, null, null)
			{
			}
		}

		private class SydneyNewRareButterflies : AfterBuildingCollectible
		{
			public override string GetDialogMarkerName()
			{
				return "SydneyNewCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[11907]SydneyNew: Entomologist asks for rare butterflies at level 111";
			}

			protected override string GetGoalString()
			{
				return "[11908]SydneyNew: Collect all rare butterflies";
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			private const int AppearsAfterKeyBuildingId = 11;

			public SydneyNewRareButterflies(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, 110, null, null, null)
			{
			}
		}

		/// <summary>
		/// Base textures load first, then the shared atlases, then the unlocked and locked
		/// background tiles, the 13 map masks and the tile, each prefixed with the SydneyNew data
		/// folder.
		/// </summary>
		protected override void Preload()
		{
			base.Preload();
			PreloadTexture("Atlases/PlayCards.000");
			PreloadTexture("Atlases/KeyBuildings.000");
			PreloadTexture("Shell/Ui/Social/FBTMPAvatar");
			PreloadTexture("Atlases/KeyBuildings.001");
			PreloadTexture("Atlases/Chars.000");
			PreloadTexture("Atlases/ResourceBuildings.000");
			var filenames = new[] {
				"BG/1_1",
				"BG/1_2",
				"BG/1_3",
				"BG/1_4",
				"BG/1_5",
				"BG/1_6___2_6___3_6",
				"BG/2_1",
				"BG/2_2",
				"BG/2_3",
				"BG/2_4",
				"BG/2_5",
				"BG/3_1",
				"BG/3_2",
				"BG/3_3",
				"BG/3_4",
				"BG/3_5",
				"BG_locked/1_1",
				"BG_locked/1_2",
				"BG_locked/1_3",
				"BG_locked/1_4",
				"BG_locked/1_5",
				"BG_locked/1_6___2_6___3_6",
				"BG_locked/2_1",
				"BG_locked/2_2",
				"BG_locked/2_3",
				"BG_locked/2_4",
				"BG_locked/2_5",
				"BG_locked/3_1",
				"BG_locked/3_2",
				"BG_locked/3_3",
				"BG_locked/3_4",
				"BG_locked/3_5",
				"BG/MapMasks/1",
				"BG/MapMasks/2",
				"BG/MapMasks/3",
				"BG/MapMasks/4",
				"BG/MapMasks/5",
				"BG/MapMasks/6",
				"BG/MapMasks/7",
				"BG/MapMasks/8",
				"BG/MapMasks/9",
				"BG/MapMasks/10",
				"BG/MapMasks/11",
				"BG/MapMasks/12",
				"BG/MapMasks/13",
				"BG/Tile"
			}.Select(p => string.Format("Game/Levels/SydneyNew/Data/{0}", p));
			foreach (var filename in filenames) {
				PreloadTexture(filename);
			}
		}

		/// <summary>
		/// Performs the same steps as SetupControlsAsync; this version casts the looked-up nodes to
		/// Widget.
		/// </summary>
		protected override void SetupControls()
		{
			base.SetupControls();

			var sea = (Widget)map["Sea"];

			sea.RunAnimation("Start");
			// Ship widgets get an explicit culling rect and CircleBlured a 500 distance; every
			// other sea child uses the default culler.
			foreach (var child in sea.Nodes) {
				if (child.Id.Contains("ShipGo")) {
					AttachViewCuller(child.AsWidget, new Vector2(-0), new Vector2(2100, 1250));
				} else if (child.Id == "CircleBlured") {
					AttachViewCuller(child.AsWidget, distance: 500f);
				} else {
					AttachViewCuller(child.AsWidget);
				}
			}

			AttachViewCuller((Widget)map["Ground"]);
			AttachViewCuller((Widget)map["ArrivalAni"], new Vector2(-570, 470), new Vector2(2000, 1700));

			foreach (var node in map["SignText"].Nodes) {
				if (node is RichText) {
					node.Layer = 3;
				}
			}

			// Common children are named "1" to "13" and each gets a default culler.
			for (int i = 1; i <= 13; ++i) {
				var widget = map["Common"][i.ToString()];
				AttachViewCuller(widget);
			}

			Root["Gull05GroupGroup"].Layer = 5;
			// The global goals group is shown only when the passport is available.
			Root["GlobalGoalsGroup"].RunAnimation(Toolbox.IsPassportAvailable() ? "Shown" : "Hidden");
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();

			var sea = map["Sea"];

			sea.RunAnimation("Start");
			foreach (var child in sea.Nodes) {
				if (child.Id.Contains("ShipGo")) {
					AttachViewCuller(child.AsWidget, new Vector2(-0), new Vector2(2100, 1250));
				} else if (child.Id == "CircleBlured") {
					AttachViewCuller(child.AsWidget, distance: 500f);
				} else {
					AttachViewCuller(child.AsWidget);
				}
			}

			AttachViewCuller(map["Ground"]);
			AttachViewCuller(map["ArrivalAni"], new Vector2(-570, 470), new Vector2(2000, 1700));

			foreach (var node in map["SignText"].Nodes) {
				if (node is RichText) {
					node.Layer = 3;
				}
			}

			for (int i = 1; i <= 13; ++i) {
				var widget = map["Common"][i.ToString()];
				AttachViewCuller(widget);
			}

			Root["Gull05GroupGroup"].Layer = 5;
			Root["GlobalGoalsGroup"].RunAnimation(Toolbox.IsPassportAvailable() ? "Shown" : "Hidden");
		}

		protected override void CreateCollectibles()
		{
			new SydneyNewLenses(this);
			new SydneyNewCrocodileEggs(this);
			new SydneyNewLittleWombats(this);
			new SydneyNewSausages(this);
			new SydneyNewSurfboards(this);
			new SydneyNewRareButterflies(this);
		}

		/// <summary>
		/// The drag workaround flag stays set from the boat animation until the avatar has jumped
		/// ashore.
		/// </summary>
		protected override IEnumerator<object> AfterKeyBuildingConstructedTask(int buildingId, bool allKeyBuildingsBuilt)
		{
			doNotLockBulletsOnDragWorkaroundForSydneyArrival = true;

			// For building 0 the boat first docks: PirsOn plays until its Loop marker fires, and
			// the marker action is then cleared so later loops don't touch the finished local
			// flag.
			if (buildingId == 0) {
				var boatAnim = map["ArrivalAni"];
				bool busy = true;
				boatAnim.Markers["Loop"].CustomAction = () => busy = false;
				boatAnim.RunAnimation("PirsOn");
				while (busy) {
					yield return 0;
				}
				boatAnim.Markers["Loop"].CustomAction = null;
				bullets[0]["FbAvatar"].RunAnimation("StayFar");
			}

			yield return base.AfterKeyBuildingConstructedTask(buildingId, allKeyBuildingsBuilt);

			yield return 1.0f;

			// This jump animation runs after every key building, not only building 0.
			bullets[0]["FbAvatar"].RunAnimation("JumpFromBoatSydney");
			doNotLockBulletsOnDragWorkaroundForSydneyArrival = false;

			// Auto-play begins only after building 0 and only when the config asks for at least
			// one auto-played level.
			if (buildingId == 0 && The.Config.NewSydneyAutoPlayNumLevels > 0) {
				Root.Tasks.Add(AutoPlayLevel(0));
			}
		}

		/// <summary>
		/// Returns true when the arrival cutscene has been started and false when the boat is just
		/// put in its resting animation.
		/// </summary>
		protected override bool SetupArrival()
		{
			bool b;
			var id = The.Config.SydneyArrivalBehavior;
			// Any config value outside 0 to 2 falls back to 0; for example 5 is treated as 0.
			if (id < 0 || id > 2)
				id = 0;
			ArrivalType = (SydneyArrivalType) id;
			// In these two modes a built key building 0 counts as a seen arrival; in WithoutKB0
			// the boat always ends in Loop once the arrival has been shown.
			if (ArrivalType == SydneyArrivalType.Current || ArrivalType == SydneyArrivalType.ImprovedKB0) {
				b = cityData.KeyBuildings.Count > 0 && cityData.KeyBuildings[0];
				cityData.ArrivalShown = cityData.ArrivalShown || b;
			} else {
				b = true;
			}

			if (!cityData.ArrivalShown) {
				if (ArrivalType == SydneyArrivalType.ImprovedKB0) {
					// The first arrival grants tech resources (1500 or 500 depending on mode)
					// before the cutscene starts.
					cityData.TechResources += 1500;
					RefreshMoneyAndResources(true, RefreshFlags.All);
				}
				if (ArrivalType == SydneyArrivalType.WithoutKB0) {
					cityData.TechResources += 500;
					RefreshMoneyAndResources(true, RefreshFlags.All);
				}
				// Advance(0) runs the task's first step at once, so the cutscene starts in this
				// frame.
				Root.Tasks.Add(SydneyArrivalTask()).Advance(0);
				return true;
			} else {
				if (b) {
					map["ArrivalAni"].RunAnimation("Loop");
				} else {
					map["ArrivalAni"].RunAnimation("PirsOffEnd");
				}
				return false;
			}
		}

		public SydneyArrivalType	ArrivalType;
		public bool CrocodileEggsShown;
		public bool LittleWombatsShown;

		/// <summary>
		/// Every branch ends by running CutsceneShowUI on the root.
		/// </summary>
		private IEnumerator<object> SydneyArrivalTask()
		{
			int id = 0;
			bool busy = true;
			var arrival = map["ArrivalAni"];
			// Plays PirsOff, blocks taps on BtnResourse_0 one frame later until the sequence ends,
			// then waits for the player to release the highlight on key building 0.
			if (ArrivalType == SydneyArrivalType.Current || ArrivalType == SydneyArrivalType.ImprovedKB0) {
				StartAnimatedSequence(arrival, () => busy = false, "PirsOff");
				yield return null;
				Root["BtnResourse_0"].HitTestMethod = HitTestMethod.Skip;
				while (busy) {
					yield return null;
				}
				StopAnimatedSequence("CutsceneEndArrival");
				Root["BtnResourse_0"].HitTestMethod = HitTestMethod.Contents;
				busy = true;
				ShowKeyBuildingHelper(id, () => {
					busy = false;
				});
				while (busy) {
					yield return null;
				}
			} else if (ArrivalType == SydneyArrivalType.WithoutKB0) {
				// In this mode building 0 is built by the cutscene itself: the sequence plays,
				// building 0 is marked built (added when the list is empty), the arrival is marked
				// shown, and the tail of AfterKeyBuildingConstructedTask is repeated here.
				StartAnimatedSequence(arrival, () => busy = false, "PirsOfFfully");
				yield return null;
				while (busy) {
					yield return null;
				}
				if (cityData.KeyBuildings.Count > 0) {
					cityData.KeyBuildings[0] = true;
				} else {
					cityData.KeyBuildings.Add(true);
				}
				cityData.ArrivalShown = true;
				doNotLockBulletsOnDragWorkaroundForSydneyArrival = true;
				bullets[0]["FbAvatar"].RunAnimation("StayFar");
				yield return base.AfterKeyBuildingConstructedTask(0, false);
				yield return 1.0f;
				bullets[0]["FbAvatar"].RunAnimation("JumpFromBoatSydney");
				doNotLockBulletsOnDragWorkaroundForSydneyArrival = false;
				if (The.Config.NewSydneyAutoPlayNumLevels > 0) {
					Root.Tasks.Add(AutoPlayLevel(0));
				}
				arrival.RunAnimation("Loop");
				StopAnimatedSequence("CutsceneEndArrival");
			}
			Root.RunAnimation("CutsceneShowUI");
		}

		/// <summary>
		/// Only a click on building 0 before the arrival is marked shown starts a task; this
		/// override does nothing for other clicks.
		/// </summary>
		protected override void OnBuildBuildingClicked(int id)
		{
			if (id == 0 && !cityData.ArrivalShown) {
				Root.Tasks.Add(BuildKeyBuildingTask(id));
			}
		}

		IEnumerator<object> BuildKeyBuildingTask(int id)
		{
			// When Sydney holds exactly 1000 tech, the arrival is just marked shown and no gift
			// flow runs.
			if (The.Progress.GetResources(Match.City.Sydney).Tech == 1000) {
				OnArrivalShown();
				yield break;
			}
			// Continues only when the open child dialog is a BuildThisBuilding.
			var buildingDialog = childDialog as BuildThisBuilding;
			if (buildingDialog == null) {
				yield break;
			}
			var prevLayer = Root["FlyingResources"].Layer;
			// In Current mode the build dialog is frozen behind a tap-catching cover until a tap
			// or two seconds, then dimmed while a 1500-tech gift dialog is shown; the gift
			// callback restores the dialog, adds the tech, flies the bricks and marks the arrival
			// shown.
			if (ArrivalType == SydneyArrivalType.Current) {
				buildingDialog.DisableInteraction = true;
				var cover = CreateCover(buildingDialog.Root);
				(buildingDialog.Root["BtnExit"] as Button).Enabled = false;
				// Time is summed from Task.Current.Delta, so the two-second limit follows task
				// time.
				float t = 0;
				while (!cover.WasClicked() && t < 2.0f) {
					t += Task.Current.Delta;
					yield return null;
				}
				buildingDialog.Root.RunAnimation("Dim");
				childDialog = new GiftDialog(city, ChestBonusType.Tech, 1500,
					() => {
					(buildingDialog.Root["BtnExit"] as Button).Enabled = true;
					buildingDialog.DisableInteraction = false;
					cover.UnlinkAndDispose();
					buildingDialog.Root.RunAnimation("BringFront");
					cityData.TechResources += 1500;
					FlyBricks();
					OnArrivalShown();
				});
				yield return childDialog.WaitForDisappear();
			}
			if (buildingDialog != null) {
				buildingDialog.Refresh(id);
				yield return buildingDialog.WaitForDisappear();
				// FlyBricks raises this layer to 23, so it is put back once the build dialog
				// closes.
				Root["FlyingResources"].Layer = prevLayer;
			}
		}

		/// <summary>
		/// Called from the gift callback, where childDialog is the GiftDialog assigned just before;
		/// with no child dialog it only refreshes the counters.
		/// </summary>
		private void FlyBricks()
		{
			if (childDialog == null) {
				RefreshMoneyAndResources(false, RefreshFlags.All);
				return;
			}
			// Maps the gift widget's global position into the dialog root's local space and adds
			// half the gift size to aim at its centre.
			var pos = childDialog.Root.LocalToWorldTransform.CalcInversed() * childDialog.Root["Gift"].GlobalPosition + childDialog.Root["Gift"].Size / 2;
			Root["FlyingResources"].Layer = 23;
			// Ten brick flights start 0.1 s apart (0 to 0.9 s), using sounds Suck1 to Suck10; the
			// extra flight below refreshes the counters when it lands.
			for (int i = 0; i < 10; i++) {
				FlyBrick("ResourcesSuckIn/Suck" + (i + 1), 0.1f * i, pos);
			}
			FlyResource(pos, Vector2.One, FlyResourceType.Tech, () => RefreshMoneyAndResources(false, RefreshFlags.All));
		}

		IEnumerator<object> FlyBrickTask(string name, float timeout, Vector2 pos)
		{
			yield return timeout;
			The.SoundManager.PlaySound(name, null, 0, 50);
			FlyResource(pos, Vector2.One, FlyResourceType.Tech, null);
		}

		private void FlyBrick(string name, float timeout, Vector2 pos)
		{
			Root.Tasks.Add(FlyBrickTask(name, timeout, pos));
		}

		/// <summary>
		/// Builds an invisible full-size frame anchored to all four sides whose bounding-rect hit
		/// test catches taps anywhere on root; BuildKeyBuildingTask polls its WasClicked.
		/// </summary>
		Frame CreateCover(Widget root)
		{
			var cover = new Frame(Vector2.Zero) {
				Pivot = Vector2.Zero,
				Size = root.Size,
				Anchors = Anchors.LeftRightTopBottom,
				HitTestTarget = true,
				HitTestMethod = HitTestMethod.BoundingRect
			};
			root.PushNode(cover);
			return cover;
		}

		/// <summary>
		/// Saves the application data right away so the shown arrival is stored.
		/// </summary>
		private void OnArrivalShown()
		{
			cityData.ArrivalShown = true;
			The.ApplicationData.Save();
		}

		void ShowKeyBuildingHelper(int id, Action onSelected)
		{
			Root.Tasks.Add(ShowKeyBuildingHelperTask(id, onSelected));
		}

		/// <summary>
		/// Waits one frame, then until no coin fly effect runs and this map is the top dialog; if
		/// the map is closing, nothing is highlighted and onSelected is not called.
		/// </summary>
		IEnumerator<object> ShowKeyBuildingHelperTask(int id, Action onSelected)
		{
			yield return 0;
			while (coinFlyEffect != null || !IsTopDialog()) {
				yield return 0;
			}
			if (!closing) {
				bool tutShown = false;
				// Retries each frame, because HighlightKeyBuilding returns false while another
				// tutorial dialog is open.
				while (!tutShown) {
					tutShown = HighlightKeyBuilding(id, onSelected);
					yield return null;
				}
			}
		}

		/// <summary>
		/// Returns false without side effects while a tutorial dialog exists; otherwise flies to
		/// the building, locks the UI and shows the tutorial, and the release callback undoes every
		/// lock before calling onSelected.
		/// </summary>
		public bool HighlightKeyBuilding(int id, Action onSelected)
		{
			// Widget names are one-based: id 0 looks up "Building_1Ani".
			var kb = map["Building_{0}Ani", id + 1];
			if (TutorialDialog.Instance != null) {
				return false;
			}
			var message = city.BuildingHelperMessage(id);
			if (message == null) {
				throw new Exception("No message found for kb: " + id);
			}
			var inv = cityData.ShownKeyBuildingsInvitations;
			// Pads the invitation list with false up to id; for example with an empty list and id
			// 2, three entries are added and entry 2 is then set.
			while (id >= inv.Count) {
				inv.Add(false);
			}
			inv[id] = true;
			var tut = new TutorialInfo {
				Text = message,
				Highlight = TutorialHighlight.Arrow,
				Accent = TutorialAccent.Circle,
				ForcePlacement = TutorialPlacement.Bottom,
				UpdateHighlightEveryFrame = true,
				CalcTargetPoint = () => kb.CalcPositionInSpaceOf(The.World),
				ReleaseCallback = tutorial => {
					Root.Button("BtnStore").Enabled = true;
					Root.Button("BtnLives").Enabled = true;
					Root.Button("BtnMenu").Enabled = true;
					Root.Button("BtnExchange").Enabled = true;
					Root.Button("BtnPassport").Enabled = true;
					UnlockBullets(BulletLockKey.KeyBuildingTutorial);
					lockDragging = false;
					onSelected();
				}
			};
			ZoomAndFlyTo(kb, -1, false);
			Root.Button("BtnStore").Enabled = false;
			Root.Button("BtnLives").Enabled = false;
			Root.Button("BtnMenu").Enabled = false;
			Root.Button("BtnExchange").Enabled = false;
			Root.Button("BtnPassport").Enabled = false;
			LockBullets(BulletLockKey.KeyBuildingTutorial);
			lockDragging = true;
			ShowTutorialScene(tut, city);
			return true;
		}

		public override void LevelCompleted(int level, int subLevel, bool won, int loseCount, Rewards rewards)
		{
			// A loss with loseCount of zero doesn't count as a loss for auto-play.
			var lose = !won && loseCount > 0;
			ShowRewards(rewards,
				() => {
				if (won && cityData.GetTier(level, subLevel) == 1) {
					Toolbox.LogCustomPlacement($"sydney_level{level + 1}_won");
				}
				// Auto-play continues while lives remain and fewer levels are recorded than the
				// configured count.
				if (The.Progress.Lives > 0 && cityData.Levels.Count < The.Config.NewSydneyAutoPlayNumLevels) {
					// && binds before ||: with 3 recorded levels, winning level 2 queues level 3,
					// and losing level 3 queues level 3 again.
					if (won && level == cityData.Levels.Count - 1 || lose && level == cityData.Levels.Count) {
						Root.Tasks.Add(AutoPlayLevel(won ? level + 1 : level));
					}
				}
			}, () => {
				if (won) {
					Toolbox.LogCustomPlacement($"sydney_level{level + 1}_collecting_boosts");
				}
			});
			
			if (!won) {
				Toolbox.LogCustomPlacement("map_after_level_failed");
				placementForNextGlobeEnter = GlobalMap.PlacementAfterEnter.Failed;
			} else {
				placementForNextGlobeEnter = GlobalMap.PlacementAfterEnter.Won;
			}

			// The reward calendar check runs after any win, and after a loss only when loseCount
			// is above zero.
			if (won || loseCount > 0) {
				Root.Tasks.Add(ShowRewardCalendarPopupIfNeedTask());
			}
		}

		/// <summary>
		/// Each round waits AutoPlayDelay, plus one second when the travel jar is available, and
		/// clicks if the level is playable; otherwise it waits until it is playable and starts a
		/// new round.
		/// </summary>
		IEnumerator<object> AutoPlayLevel(int level)
		{
			while (!bulletClicked) {
				var time = The.Config.AutoPlayDelay;
				
				if (The.Config.IsTravelJarAvailable(null, true)) {
					time += 1.0f;
				}

				yield return time;

				if (CanPlayLevel(level)) {
					break;
				}
				while (!CanPlayLevel(level)) {
					yield return null;
				}
			}

			// Once bulletClicked is true, both the loop and this click are skipped.
			if (!bulletClicked) {
				BulletClicked(level, -1);
			}
		}

		protected override void BulletClicked(int level, int subLevel)
		{
			// Set before the base call, so any click, manual or automatic, stops pending
			// auto-play.
			bulletClicked = true;
			base.BulletClicked(level, subLevel);
		}

		bool CanPlayLevel(int level)
		{
			return CanShowPopups() &&
				   flyingToViewTarget == false && resDropping == false
				   && IsBulletClickable(level);
		}

		bool IsBulletClickable(int level)
		{
			// A level past the last bullet is never clickable.
			if (level >= bullets.Count) {
				return false;
			}
			var bullet = bullets[level];
			return bullet.Enabled && bullet.Input.IsAcceptingMouse() && bullet.GloballyVisible;
		}

		/// <summary>
		/// The next level's bullet is bullets[cityData.Levels.Count]; the tutorial is skipped if
		/// already shown, while that count is still below the auto-play limit, or when no bullet
		/// exists for it.
		/// </summary>
		IEnumerator<object> ShowTapBulletTutorialIfNeeddedTask()
		{
			if (TutorialType.TapBullet.IsShown()) {
				yield break;
			}
			if (cityData.Levels.Count < The.Config.NewSydneyAutoPlayNumLevels) {
				yield break;
			}
			if (cityData.Levels.Count >= bullets.Count) {
				yield break;
			}
			// After a one-second pause it waits until popups are allowed, the camera is still and
			// the next bullet is visible.
			do {
				yield return 1.0f;
				while (!(CanShowPopups() &&
						flyingToViewTarget == false &&
						bullets[cityData.Levels.Count].GloballyVisible)) {
					yield return null;
				}
			} while (
				!(CanShowPopups() &&
				flyingToViewTarget == false &&
				bullets[cityData.Levels.Count].GloballyVisible));
			ZoomAndFlyTo(bullets[cityData.Levels.Count]);
			while (flyingToViewTarget) {
				yield return null;
			}
			// The tutorial is marked shown before it is displayed.
			TutorialType.TapBullet.SetAsShown();
			AnimateBullets(0, true);
			AnimateBullets(10, true);
			yield return ShowMapTutorialTask("[430]Tap the bullet to play a level", bullets[cityData.Levels.Count]);
		}
	}
}
