/*
 * Defines the Nashville city map: it places the start of the arrival spline, builds ten nested
 * collectibles, and exposes a static table of twelve SoConfig entries. CreateCollectibles
 * constructs each collectible with this map as owner. The first collectible derives from
 * ExtendedCollectible and can schedule a one-time character introduction. The other nine derive
 * from AfterBuildingCollectible and are each tied to a key-building id. The characterIntroduced
 * flag is static, so once the introduction runs it stays set for later NashvilleCayennePeppers
 * constructions in the same process.
 */
using System.Collections.Generic;
using TravelMatch.Types.Configs;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Nashville : Map
	{
		/// <summary>
		/// Only the start point's position is set. endPoint keeps the position it was given.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-3.0f, 5.0f);
			startPoint.TangentAngle = 0f;
			// The start point has both its tangent angle and its weight reset to zero. endPoint
			// only has its angle zeroed, so its TangentWeight stays as passed in.
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Each collectible gets this map as owner, and the new instance is not stored here. After
		/// the level-1 collectible, construction order matches rising AppearsAfterKeyBuildingId: 0,
		/// 1, 2, 4, 5, 6, 8, 9, 10.
		/// </summary>
		protected override void CreateCollectibles()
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

		/// <summary>
		/// The array is static and shared by all Nashville instances. readonly fixes only the array
		/// reference, so its elements can still be replaced. CardImage values are strings that rise
		/// with the entry's position ("8" first, "118" last). A Character can recur, e.g.
		/// NashvilleHorseRidingGirl in entries 1, 6 and 10, and NashvilleWomanWithCowboyHat in
		/// entries 3, 9 and 12.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new [] {
			new SoConfig {
				Title = "[14486]Nashville SO1 Title",
				Description = "[14487]Nashville SO1 Desc",
				Character = "NashvilleHorseRidingGirl",
				CardName = "[14488]Nashville SO1 Card",
				CardImage = "8",
			},
			new SoConfig {
				Title = "[14489]Nashville SO2 Title",
				Description = "[14490]Nashville SO2 Desc",
				Character = "NashvilleStudent",
				CardName = "[14491]Nashville SO2 Card",
				CardImage = "14",
			},
			new SoConfig {
				Title = "[14492]Nashville SO3 Title",
				Description = "[14493]Nashville SO3 Desc",
				Character = "NashvilleWomanWithCowboyHat",
				CardName = "[14494]Nashville SO3 Card",
				CardImage = "27",
			},
			new SoConfig {
				Title = "[14495]Nashville SO4 Title",
				Description = "[14496]Nashville SO4 Desc",
				Character = "NashvilleOlderAfricanAmericanWoman",
				CardName = "[14497]Nashville SO4 Card",
				CardImage = "32",
			},
			new SoConfig {
				Title = "[14498]Nashville SO5 Title",
				Description = "[14499]Nashville SO5 Desc",
				Character = "NashvilleRecordProducer",
				CardName = "[14500]Nashville SO5 Card",
				CardImage = "45",
			},
			new SoConfig {
				Title = "[14501]Nashville SO6 Title",
				Description = "[14502]Nashville SO6 Desc",
				Character = "NashvilleHorseRidingGirl",
				CardName = "[14503]Nashville SO6 Card",
				CardImage = "52",
			},
			new SoConfig {
				Title = "[14504]Nashville SO7 Title",
				Description = "[14505]Nashville SO7 Desc",
				Character = "NashvilleRecordProducer",
				CardName = "[14506]Nashville SO7 Card",
				CardImage = "65",
			},
			new SoConfig {
				Title = "[14507]Nashville SO8 Title",
				Description = "[14508]Nashville SO8 Desc",
				Character = "NashvilleMusicianMan",
				CardName = "[14509]Nashville SO8 Card",
				CardImage = "78",
			},
			new SoConfig {
				Title = "[14510]Nashville SO9 Title",
				Description = "[14511]Nashville SO9 Desc",
				Character = "NashvilleWomanWithCowboyHat",
				CardName = "[14512]Nashville SO9 Card",
				CardImage = "82",
			},
			new SoConfig {
				Title = "[14513]Nashville SO10 Title",
				Description = "[14514]Nashville SO10 Desc",
				Character = "NashvilleHorseRidingGirl",
				CardName = "[14515]Nashville SO10 Card",
				CardImage = "93",
			},
			new SoConfig {
				Title = "[14516]Nashville SO11 Title",
				Description = "[14517]Nashville SO11 Desc",
				Character = "NashvilleStudent",
				CardName = "[14518]Nashville SO11 Card",
				CardImage = "107",
			},
			new SoConfig {
				Title = "[14519]Nashville SO12 Title",
				Description = "[14520]Nashville SO12 Desc",
				Character = "NashvilleWomanWithCowboyHat",
				CardName = "[14521]Nashville SO12 Card",
				CardImage = "118",
			},
		};

	/// <summary>
	/// Unlike the other nine collectibles, this one passes a bool and 0 to its base. It also
	/// schedules IntroduceTask from its constructor.
	/// </summary>
	class NashvilleCayennePeppers : ExtendedCollectible
		{
			/// <summary>
			/// The flag is static, so it is shared by every instance of this class and lasts for
			/// the whole process. It starts false and is only ever set to true, inside
			/// IntroduceTask.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "NashvilleCollectible1";

			protected override string GetInitialString() => "[14466]Nashville: Older African-American woman. asks for cayenne peppers at level 1";

			protected override string GetGoalString() => "[14467]Nashville: Collect all cayenne peppers";

			/// <summary>
			/// The bool argument is true once the city has at least one level entry or the
			/// introduction has already run. Example: a first visit with Levels.Count == 0 and no
			/// introduction yet gives false || false = false.
			/// </summary>
			public NashvilleCayennePeppers(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false, null)
			{
				// The introduction is scheduled only while status still equals default(Status).
				// Any other status skips it, whatever the bool passed to the base.
				if (status == default(Status)) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// The do-while yields once before its first check. It then keeps yielding 1f while
			/// m.IsTopDialog() is false or m.Camera.CameraTargetWidget is set, so the introduction
			/// waits until both conditions clear.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m.closing is true when the wait ends, the task finishes without setting the
				// flag. A later construction with an empty Levels list then still passes false,
				// and it schedules the task again if status is default.
				if (!m.closing) {
					// The flag is set before IntroduceCharacter is called, so it is already true
					// even if that call throws.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Collectibles from here on pass a key-building id instead of scheduling an introduction.
		/// The id equals (level − 11) / 10 for the level in the root widget name, e.g. Level11
		/// gives (11 − 11) / 10 = 0.
		/// </summary>
		class NashvilleGuitarPicks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0 ;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "NashvilleCollectible2";

			protected override string GetInitialString() => "[14468]Nashville: Musician man with cowboy hat and guitar. asks for guitar picks at level 11";

			protected override string GetGoalString() => "[14469]Nashville: Collect all guitar picks";

			/// <summary>
			/// Every AfterBuildingCollectible in this map passes the same trailing arguments (null,
			/// null, null, 10, false, null). Only the building id differs between them.
			/// </summary>
			public NashvilleGuitarPicks(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NashvilleHorseshoes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1 ;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "NashvilleCollectible3";

			protected override string GetInitialString() => "[14470]Nashville: Horse-riding girl asks for horseshoes at level 21";

			protected override string GetGoalString() => "[14471]Nashville: Collect all horseshoes";

			public NashvilleHorseshoes(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NashvilleHeadsets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2 ;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "NashvilleCollectible4";

			protected override string GetInitialString() => "[14472]Nashville: Record producer asks for headsets at level 31";

			protected override string GetGoalString() => "[14473]Nashville: Collect all headsets";

			public NashvilleHeadsets(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// Id 3 is not used by any Nashville collectible, and no Level41 widget appears, so
		/// Headsets (2) is followed directly by this one. Its id matches its widget: (51 − 11) / 10
		/// = 4.
		/// </summary>
		class NashvilleCowboyHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4 ;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "NashvilleCollectible5";

			protected override string GetInitialString() => "[14474]Nashville: Musician man with cowboy hat and guitar. asks for cowboy hats at level 51";

			protected override string GetGoalString() => "[14475]Nashville: Collect all cowboy hats";

			public NashvilleCowboyHats(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NashvilleMilkshakes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5 ;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "NashvilleCollectible6";

			protected override string GetInitialString() => "[14476]Nashville: Student asks for milkshakes at level 61";

			protected override string GetGoalString() => "[14477]Nashville: Collect all milkshakes";

			public NashvilleMilkshakes(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NashvilleFiddles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6 ;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "NashvilleCollectible7";

			protected override string GetInitialString() => "[14478]Nashville: Woman with a cowboy hat asks for fiddles at level 71";

			protected override string GetGoalString() => "[14479]Nashville: Collect all fiddles";

			public NashvilleFiddles(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// Id 7 is also unused: the ids jump from Fiddles at 6 (Level71) to 8 here (Level91).
		/// </summary>
		class Nashville10MessengerBags : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8 ;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "NashvilleCollectible8";

			protected override string GetInitialString() => "[14480]Nashville: Student asks for 10 messenger bags at level 91";

			protected override string GetGoalString() => "[14481]Nashville: Collect all 10 messenger bags";

			public Nashville10MessengerBags(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NashvillePlatesOfRibs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9 ;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "NashvilleCollectible9";

			protected override string GetInitialString() => "[14482]Nashville: Older African-American woman. asks for plates of ribs at level 101";

			protected override string GetGoalString() => "[14483]Nashville: Collect all plates of ribs";

			public NashvillePlatesOfRibs(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// This is the highest id in the map: Level111 gives (111 − 11) / 10 = 10.
		/// </summary>
		class NashvilleCollect10Saddles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10 ;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "NashvilleCollectible10";

			protected override string GetInitialString() => "[14484]Nashville: Horse-riding girl asks for Collect 10 saddles at level 111";

			protected override string GetGoalString() => "[14485]Nashville: Collect all Collect 10 saddles";

			public NashvilleCollect10Saddles(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

	}
}
