/*
 * Defines the Merida map: static tables of twelve SoConfig and twelve KeyBuildingConfig entries,
 * an arrival curve, and ten nested collectible types built by CreateCollectibles. The first
 * collectible, MeridaCaps, is an ExtendedCollectible bound to levelId 0. It queues its own
 * introduction coroutine and records success in a static flag. The other nine are
 * AfterBuildingCollectible subclasses that only supply a key building id, a widget name, a dialog
 * marker, an icon path and text keys. Unlike Barcelona's collectibles, these override
 * GetIconTexturePath and give no flying-item widget or reward override.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Merida : Map
	{
		/// <summary>
		/// Public const, so other code reads it as Merida.BuildingInfoTitle without needing a map
		/// instance. As a const, its value is compiled into those callers.
		/// </summary>
		public const string BuildingInfoTitle = "[16751]Merida Building Info Title";
		
		/// <summary>
		/// Twelve entries. Because the field is static readonly, the array reference is fixed, but
		/// its elements can still be replaced. Each GoalText holds a {0} placeholder for a caller
		/// to fill. Character names are not unique: MeridaArcheologist appears four times and
		/// MeridaMayanBallPlayer three.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new[] {
			new SoConfig {
				// CardImage values climb from 5 to 115 in entry order and differ from the SO
				// number in each Title.
				Title = "[16808]Merida SO1 Title",
				Description = "[16809]Merida SO1 Desc",
				Character = "MeridaProfessionalWoman",
				CardName = "[16810]Merida SO1 Card",
				CardImage = "5",
				GoalText = "[16874]Merida: {0} SO1",
			},
			new SoConfig {
				Title = "[16811]Merida SO2 Title",
				Description = "[16812]Merida SO2 Desc",
				Character = "MeridaTraditionalMayanWoman",
				CardName = "[16813]Merida SO2 Card",
				CardImage = "15",
				GoalText = "[16875]Merida: {0} SO2",
			},
			new SoConfig {
				Title = "[16814]Merida SO3 Title",
				Description = "[16815]Merida SO3 Desc",
				Character = "MeridaArcheologist",
				CardName = "[16816]Merida SO3 Card",
				CardImage = "25",
				GoalText = "[16876]Merida: {0} SO3",
			},
			new SoConfig {
				Title = "[16817]Merida SO4 Title",
				Description = "[16818]Merida SO4 Desc",
				Character = "MeridaChef",
				CardName = "[16819]Merida SO4 Card",
				CardImage = "36",
				GoalText = "[16877]Merida: {0} SO4",
			},
			new SoConfig {
				Title = "[16820]Merida SO5 Title",
				Description = "[16821]Merida SO5 Desc",
				Character = "MeridaMayanBallPlayer",
				CardName = "[16822]Merida SO5 Card",
				CardImage = "46",
				GoalText = "[16878]Merida: {0} SO5",
			},
			new SoConfig {
				Title = "[16823]Merida SO6 Title",
				Description = "[16824]Merida SO6 Desc",
				Character = "MeridaProfessionalWoman",
				CardName = "[16825]Merida SO6 Card",
				CardImage = "55",
				GoalText = "[16879]Merida: {0} SO6",
			},
			new SoConfig {
				Title = "[16826]Merida SO7 Title",
				Description = "[16827]Merida SO7 Desc",
				Character = "MeridaArcheologist",
				CardName = "[16828]Merida SO7 Card",
				CardImage = "64",
				GoalText = "[16880]Merida: {0} SO7",
			},
			new SoConfig {
				Title = "[16829]Merida SO8 Title",
				Description = "[16830]Merida SO8 Desc",
				Character = "MeridaMayanBallPlayer",
				CardName = "[16831]Merida SO8 Card",
				CardImage = "75",
				GoalText = "[16881]Merida: {0} SO8",
			},
			new SoConfig {
				Title = "[16832]Merida SO9 Title",
				Description = "[16833]Merida SO9 Desc",
				Character = "MeridaArcheologist",
				CardName = "[16834]Merida SO9 Card",
				CardImage = "83",
				GoalText = "[16882]Merida: {0} SO9",
			},
			new SoConfig {
				Title = "[16835]Merida SO10 Title",
				Description = "[16836]Merida SO10 Desc",
				Character = "MeridaChef",
				CardName = "[16837]Merida SO10 Card",
				CardImage = "92",
				GoalText = "[16883]Merida: {0} S1O",
			},
			new SoConfig {
				Title = "[16838]Merida SO11 Title",
				Description = "[16839]Merida SO11 Desc",
				Character = "MeridaArcheologist",
				CardName = "[16840]Merida SO11 Card",
				CardImage = "105",
				GoalText = "[16884]Merida: {0} S11",
			},
			new SoConfig {
				Title = "[16841]Merida SO12 Title",
				Description = "[16842]Merida SO12 Desc",
				Character = "MeridaMayanBallPlayer",
				CardName = "[16843]Merida SO12 Card",
				CardImage = "115",
				GoalText = "[16885]Merida: {0} S12",
			},
		};

		/// <summary>
		/// Twelve key building entries whose Image paths run KB_01 to KB_12 in array order, and
		/// each HelperMessage repeats the building given in Name. The collectibles below use only
		/// key building ids 0 to 10, excluding 3 and 7.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new[] {
			new KeyBuildingConfig {
				Name = "[16772]Merida: San Cristobal Church, Merida",
				Description = "[16773]Merida: San Cristobal Church, Merida Description",
				HelperMessage = "[16774]Merida: You can't unlock new levels until you've built the San Cristobal Church, Merida",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = "[16775]Merida: Ermita De Santa Isabel",
				Description = "[16776]Merida: Ermita De Santa Isabel Description",
				HelperMessage = "[16777]Merida: You can't unlock new levels until you've built the Ermita De Santa Isabel",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = "[16778]Merida: Church of Jesús",
				Description = "[16779]Merida: Church of Jesús Description",
				HelperMessage = "[16780]Merida: You can't unlock new levels until you've built the Church of Jesús",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = "[16781]Merida: municipal market Lucas de Gálvez",
				Description = "[16782]Merida: municipal market Lucas de Gálvez Description",
				HelperMessage = "[16783]Merida: You can't unlock new levels until you've built the municipal market Lucas de Gálvez",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig {
				Name = "[16784]Merida: El Palacio de Gobierno",
				Description = "[16785]Merida: El Palacio de Gobierno Description",
				HelperMessage = "[16786]Merida: You can't unlock new levels until you've built the El Palacio de Gobierno",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig {
				Name = "[16787]Merida: Casa de Montejo",
				Description = "[16788]Merida: Casa de Montejo Description",
				HelperMessage = "[16789]Merida: You can't unlock new levels until you've built the Casa de Montejo",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig {
				Name = "[16790]Merida: Ateneo Peninsular",
				Description = "[16791]Merida: Ateneo Peninsular Description",
				HelperMessage = "[16792]Merida: You can't unlock new levels until you've built the Ateneo Peninsular",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig {
				Name = "[16793]Merida: Parque de la Madre",
				Description = "[16794]Merida: Parque de la Madre Description",
				HelperMessage = "[16795]Merida: You can't unlock new levels until you've built the Parque de la Madre",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig {
				Name = "[16796]Merida: Palacio Cantón",
				Description = "[16797]Merida: Palacio Cantón Description",
				HelperMessage = "[16798]Merida: You can't unlock new levels until you've built the Palacio Cantón",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig {
				Name = "[16799]Merida: Palacio Municipal",
				Description = "[16800]Merida: Palacio Municipal Description",
				HelperMessage = "[16801]Merida: You can't unlock new levels until you've built the Palacio Municipal",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig {
				Name = "[16802]Merida: Parque de las Americas",
				Description = "[16803]Merida: Parque de las Americas Description",
				HelperMessage = "[16804]Merida: You can't unlock new levels until you've built the Parque de las Americas",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig {
				Name = "[16805]Merida: Gran Museo del Mundo Maya",
				Description = "[16806]Merida: Gran Museo del Mundo Maya Description",
				HelperMessage = "[16807]Merida: You can't unlock new levels until you've built the Gran Museo del Mundo Maya",
				Image = "Game/Levels/Merida/Data/KeyBuildings/KB_12",
			},
		};

		/// <summary>
		/// Places the start point at (4.2, 4.1) with tangent angle -40 and weight 3. Unlike
		/// Barcelona, it also sets the end point's tangent angle, to 0; the end point's position
		/// and weight keep their values from entry.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(4.2f, 4.1f);
			startPoint.TangentAngle = -40f;
			startPoint.TangentWeight = 3;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Level-0 collectible with its own introduction. Its static characterIntroduced is
		/// separate from the Barcelona ball's, since each nested class has its own static field.
		/// </summary>
		class MeridaCaps : ExtendedCollectible
		{
			/// <summary>
			/// Stays at its default false until IntroduceTask sets it. Being static, it survives
			/// across Merida instances, so a rebuilt map passes true to the base even with no
			/// entries in cityData.Levels.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "MeridaCollectible1";

			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO1";

			protected override string GetInitialString() => "[16752]Merida: Mayan Ball Player asks for Caps at level 1";

			protected override string GetGoalString() => "[16753]Merida: Collect all Caps";

			/// <summary>
			/// The base flag is cityData.Levels.Count &gt; 0 || characterIntroduced. For example,
			/// an empty Levels list before any introduction gives false, while either one entry or
			/// a set flag gives true. IntroduceTask is queued on m.tasks only when status then
			/// reads NotIntroduced.
			/// </summary>
			public MeridaCaps(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, levelId: 0)
			{
				if (status == CollectibleStatus.NotIntroduced)
					m.tasks.Add(IntroduceTask());
			}

			/// <summary>
			/// Polled coroutine: each yield of 1f hands control back to whatever steps m.tasks.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// The check comes after the yield, so one step passes even if the condition
				// already holds. The wait ends only when m.IsTopDialog() is true and m.camera is
				// null at the same time.
				do { yield return 1f; } while (!(m.IsTopDialog() && m.camera == null));
				// When m.closing is set, the flag stays false and IntroduceCharacter is not
				// called, so the introduction is not recorded for later instances.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Appears with key building 0, the lowest id in this file. Its text key names level 11,
		/// matching the Level11 prefix of its widget.
		/// </summary>
		class MeridaHeadlamps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			
			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "MeridaCollectible2";

			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO2";

			protected override string GetInitialString() => "[16754]Merida: Archeologist asks for Headlamps at level 11";

			protected override string GetGoalString() => "[16755]Merida: Collect all Headlamps";

			public MeridaHeadlamps(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Shares its shape with every class that follows: a constant key building id passed to the
		/// base, plus getters for widget, marker, icon and text keys. The marker and icon numbers
		/// (3 here) follow creation order, not the key building id.
		/// </summary>
		class MeridaBalls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			
			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "MeridaCollectible3";

			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO3";

			protected override string GetInitialString() => "[16756]Merida: Mayan Ball Player asks for Balls at level 21";

			protected override string GetGoalString() => "[16757]Merida: Collect all Balls";

			public MeridaBalls(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId) { }
		}

		class MeridaMugs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "MeridaCollectible4";

			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO4";

			protected override string GetInitialString() => "[16758]Merida: Chef asks for Mugs at level 31";

			protected override string GetGoalString() => "[16759]Merida: Collect all Mugs";

			public MeridaMugs(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId) { }
		}

		class MeridaHats : AfterBuildingCollectible
		{
			/// <summary>
			/// The id jumps from 2 to 4, so no collectible uses key building 3. Likewise,
			/// MeridaShawls follows id 6 with 8, skipping 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;
			
			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "MeridaCollectible5";

			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO5";

			protected override string GetInitialString() => "[16760]Merida: Archeologist asks for Hats at level 51";

			protected override string GetGoalString() => "[16761]Merida: Collect all Hats";

			public MeridaHats(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId) { }
		}

		class MeridaPapers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			
			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "MeridaCollectible6";

			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO6";

			protected override string GetInitialString() => "[16762]Merida: Professional Woman asks for Papers at level 61";

			protected override string GetGoalString() => "[16763]Merida: Collect all Papers";

			public MeridaPapers(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId) { }
		}

		class MeridaFlowers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			
			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "MeridaCollectible7";

			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO7";

			protected override string GetInitialString() => "[16764]Merida: Traditional Mayan Woman asks for Flowers at level 71";

			protected override string GetGoalString() => "[16765]Merida: Collect all Flowers";

			public MeridaFlowers(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId) { }
		}

		class MeridaShawls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			
			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "MeridaCollectible8";

			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO8";

			protected override string GetInitialString() => "[16766]Merida: Traditional Mayan Woman asks for Shawls at level 91";

			protected override string GetGoalString() => "[16767]Merida: Collect all Shawls";

			public MeridaShawls(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId) { }
		}

		class MeridaMicrophones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			
			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "MeridaCollectible9";

			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO9";

			protected override string GetInitialString() => "[16768]Merida: Professional Woman asks for Microphones at level 101";

			protected override string GetGoalString() => "[16769]Merida: Collect all Microphones";

			public MeridaMicrophones(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Uses 10, the highest key building id in this file, although KbConfigs has twelve
		/// entries.
		/// </summary>
		class MeridaTamales : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "MeridaCollectible10";

			public override string GetIconTexturePath() => "Game/Levels/Merida/Data/StoryAni/SO10";

			protected override string GetInitialString() => "[16770]Merida: Chef asks for Tamales at level 111";

			protected override string GetGoalString() => "[16771]Merida: Collect all Tamales";

			public MeridaTamales(Map owner) : base(owner, keyBuildingId: AppearsAfterKeyBuildingId) { }
		}
		
		/// <summary>
		/// The created objects are discarded, so all effect comes from their constructors. The
		/// order is MeridaCaps, then ascending key building ids, which matches the
		/// MeridaCollectible marker numbers 1 to 10.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new MeridaCaps(this);
			new MeridaHeadlamps(this);
			new MeridaBalls(this);
			new MeridaMugs(this);
			new MeridaHats(this);
			new MeridaPapers(this);
			new MeridaFlowers(this);
			new MeridaShawls(this);
			new MeridaMicrophones(this);
			new MeridaTamales(this);
		}

	}
}
