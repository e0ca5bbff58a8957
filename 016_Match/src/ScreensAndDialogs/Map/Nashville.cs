/*
 * Sets up one city map in three parts: a table of twelve SoConfig entries, the start of the
 * arrival spline, and ten collectibles built by CreateCollectibles. NashvilleCayennePeppers is the
 * only ExtendedCollectible. When its status comes back as Appeared, it queues a task that polls
 * until the map is the top dialog and m.camera is null, then introduces its character unless the
 * map is closing. The other nine are AfterBuildingCollectible subclasses that supply widget and
 * marker names, two localized strings and a key building id. The only shared state is a static
 * flag on the first collectible.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Nashville : Map
	{
		/// <summary>
		/// Entries map in order to SO1 through SO12, and several characters appear more than once.
		/// The CardImage strings rise from "8" to "118" down the list. The readonly modifier fixes
		/// only the array reference, so any code that reaches this public field can still change
		/// the entries.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = {
			new SoConfig { Title = "[14486]Nashville SO1 Title", Description = "[14487]Nashville SO1 Desc", Character = "NashvilleHorseRidingGirl", CardName = "[14488]Nashville SO1 Card", CardImage = "8" },
			new SoConfig { Title = "[14489]Nashville SO2 Title", Description = "[14490]Nashville SO2 Desc", Character = "NashvilleStudent", CardName = "[14491]Nashville SO2 Card", CardImage = "14" },
			new SoConfig { Title = "[14492]Nashville SO3 Title", Description = "[14493]Nashville SO3 Desc", Character = "NashvilleWomanWithCowboyHat", CardName = "[14494]Nashville SO3 Card", CardImage = "27" },
			new SoConfig { Title = "[14495]Nashville SO4 Title", Description = "[14496]Nashville SO4 Desc", Character = "NashvilleOlderAfricanAmericanWoman", CardName = "[14497]Nashville SO4 Card", CardImage = "32" },
			new SoConfig { Title = "[14498]Nashville SO5 Title", Description = "[14499]Nashville SO5 Desc", Character = "NashvilleRecordProducer", CardName = "[14500]Nashville SO5 Card", CardImage = "45" },
			new SoConfig { Title = "[14501]Nashville SO6 Title", Description = "[14502]Nashville SO6 Desc", Character = "NashvilleHorseRidingGirl", CardName = "[14503]Nashville SO6 Card", CardImage = "52" },
			new SoConfig { Title = "[14504]Nashville SO7 Title", Description = "[14505]Nashville SO7 Desc", Character = "NashvilleRecordProducer", CardName = "[14506]Nashville SO7 Card", CardImage = "65" },
			new SoConfig { Title = "[14507]Nashville SO8 Title", Description = "[14508]Nashville SO8 Desc", Character = "NashvilleMusicianMan", CardName = "[14509]Nashville SO8 Card", CardImage = "78" },
			new SoConfig { Title = "[14510]Nashville SO9 Title", Description = "[14511]Nashville SO9 Desc", Character = "NashvilleWomanWithCowboyHat", CardName = "[14512]Nashville SO9 Card", CardImage = "82" },
			new SoConfig { Title = "[14513]Nashville SO10 Title", Description = "[14514]Nashville SO10 Desc", Character = "NashvilleHorseRidingGirl", CardName = "[14515]Nashville SO10 Card", CardImage = "93" },
			new SoConfig { Title = "[14516]Nashville SO11 Title", Description = "[14517]Nashville SO11 Desc", Character = "NashvilleStudent", CardName = "[14518]Nashville SO11 Card", CardImage = "107" },
			new SoConfig { Title = "[14519]Nashville SO12 Title", Description = "[14520]Nashville SO12 Desc", Character = "NashvilleWomanWithCowboyHat", CardName = "[14521]Nashville SO12 Card", CardImage = "118" },
		};

		/// <summary>
		/// Places the start point at (-3.0, 5.0) and zeroes its tangent angle and weight. The end
		/// point's position is left untouched; only its tangent angle is set to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-3.0f, 5.0f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		private class NashvilleCayennePeppers : ExtendedCollectible
		{
			/// <summary>
			/// There is one flag for the whole class, not one per map. After the first completed
			/// introduction, every later NashvilleCayennePeppers passes true to the base even if
			/// cityData.Levels has no entries. Nothing here clears it.
			/// </summary>
			static bool characterIntroduced = false;
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "NashvilleCollectible1";
			protected override string GetInitialString() => "[14466]Nashville: Older African-American woman. asks for cayenne peppers at level 1";
			protected override string GetGoalString() => "[14467]Nashville: Collect all cayenne peppers";

			/// <summary>
			/// For example, a new city with Levels.Count == 0 and no earlier intro passes false.
			/// The same city passes true once a level is recorded or once the intro has run.
			/// </summary>
			public NashvilleCayennePeppers(Map owner) : base(owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// This check runs after the base constructor, so status already holds the base's
				// result. Any status other than Appeared adds no task.
				if (status == CollectibleStatus.Appeared) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Each pass yields 1f and then tests the map. The loop ends only when IsTopDialog()
			/// returns true and camera is null at the same check. The flag is set just before
			/// IntroduceCharacter is called, and only if the map is not closing. If the map is
			/// closing, the task ends with the flag still false, so a later construction can
			/// schedule the intro again.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// AppearsAfterKeyBuildingId is passed to AfterBuildingCollectible. In this file the ids
		/// run 0, 1, 2, 4, 5, 6, 8, 9 and 10 against the widgets Level11 through Level111, so ids 3
		/// and 7 have no collectible in this city.
		/// </summary>
		private class NashvilleGuitarPicks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "NashvilleCollectible2";
			protected override string GetInitialString() => "[14468]Nashville: Musician man with cowboy hat and guitar. asks for guitar picks at level 11";
			protected override string GetGoalString() => "[14469]Nashville: Collect all guitar picks";

			public NashvilleGuitarPicks(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class NashvilleHorseshoes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "NashvilleCollectible3";
			protected override string GetInitialString() => "[14470]Nashville: Horse-riding girl asks for horseshoes at level 21";
			protected override string GetGoalString() => "[14471]Nashville: Collect all horseshoes";

			public NashvilleHorseshoes(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class NashvilleHeadsets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "NashvilleCollectible4";
			protected override string GetInitialString() => "[14472]Nashville: Record producer asks for headsets at level 31";
			protected override string GetGoalString() => "[14473]Nashville: Collect all headsets";

			public NashvilleHeadsets(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class NashvilleCowboyHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "NashvilleCollectible5";
			protected override string GetInitialString() => "[14474]Nashville: Musician man with cowboy hat and guitar. asks for cowboy hats at level 51";
			protected override string GetGoalString() => "[14475]Nashville: Collect all cowboy hats";

			public NashvilleCowboyHats(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class NashvilleMilkshakes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			public override string GetDialogMarkerName() => "NashvilleCollectible6";
			protected override string GetInitialString() => "[14476]Nashville: Student asks for milkshakes at level 61";
			protected override string GetGoalString() => "[14477]Nashville: Collect all milkshakes";

			public NashvilleMilkshakes(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class NashvilleFiddles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			public override string GetDialogMarkerName() => "NashvilleCollectible7";
			protected override string GetInitialString() => "[14478]Nashville: Woman with a cowboy hat asks for fiddles at level 71";
			protected override string GetGoalString() => "[14479]Nashville: Collect all fiddles";

			public NashvilleFiddles(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class Nashville10MessengerBags : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			public override string GetDialogMarkerName() => "NashvilleCollectible8";
			protected override string GetInitialString() => "[14480]Nashville: Student asks for 10 messenger bags at level 91";
			protected override string GetGoalString() => "[14481]Nashville: Collect all 10 messenger bags";

			public Nashville10MessengerBags(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class NashvillePlatesOfRibs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			public override string GetDialogMarkerName() => "NashvilleCollectible9";
			protected override string GetInitialString() => "[14482]Nashville: Older African-American woman. asks for plates of ribs at level 101";
			protected override string GetGoalString() => "[14483]Nashville: Collect all plates of ribs";

			public NashvillePlatesOfRibs(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class NashvilleCollect10Saddles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			public override string GetDialogMarkerName() => "NashvilleCollectible10";
			protected override string GetInitialString() => "[14484]Nashville: Horse-riding girl asks for Collect 10 saddles at level 111";
			protected override string GetGoalString() => "[14485]Nashville: Collect all Collect 10 saddles";

			public NashvilleCollect10Saddles(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Builds the cayenne peppers collectible first, then the nine building-gated ones from
		/// Level11 to Level111. The new objects are dropped after construction, so each exists here
		/// only for the effects of its constructor. Only the first one can add to m.tasks.
		/// </summary>
		override protected void CreateCollectibles()
		{
			new NashvilleCayennePeppers(this);
			new NashvilleGuitarPicks(this);
			new NashvilleHorseshoes(this);
			new NashvilleHeadsets(this);
			new NashvilleCowboyHats(this);
			new NashvilleMilkshakes(this);
			new NashvilleFiddles(this);
			new Nashville10MessengerBags(this);
			new NashvillePlatesOfRibs(this);
			new NashvilleCollect10Saddles(this);
		}
	}
}
