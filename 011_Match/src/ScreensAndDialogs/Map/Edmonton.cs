/*
 * Sets up the Edmonton map with ten collectibles and two static tables: twelve SoConfig entries
 * and twelve KeyBuildingConfig entries. Each collectible supplies its own character widget name,
 * dialog marker, icon texture path and text keys through overrides, and passes itemsCount 10 to
 * its base. EdmontonNanoparticle is the ExtendedCollectible, and its character introduction is
 * gated by a static flag and a coroutine that waits for the map to be idle. The other nine are
 * AfterBuildingCollectibles bound to a key building id. Any collectible in Reward status attaches
 * an animation blender to its Char widget.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Edmonton : Map
	{
		/// <summary>
		/// Construction order follows the sequence in the override strings, from the level 1
		/// request up to the level 111 one. The created objects are not stored here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new EdmontonNanoparticle(this);
			new EdmontonBriefcase(this);
			new EdmontonMicroscope(this);
			new EdmontonNotepad(this);
			new EdmontonHelmet(this);
			new EdmontonVRHeadset(this);
			new EdmontonChisel(this);
			new EdmontonBisonFigurine(this);
			new EdmontonNecklace(this);
			new EdmontonSandwich(this);
		}
		
		/// <summary>
		/// Twelve entries, numbered SO1 to SO12 in their Titles. Character names repeat:
		/// EdmontonSculptor and EdmontonShareholder appear three times each, and the other three
		/// characters twice each.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		[
		    new SoConfig
		    {
		        // GoalText holds a {0} placeholder for a value supplied by whatever formats it.
		        // CardImage is stored as a string, not a number.
		        Title = "[21691]Edmonton SO1 Title",
		        Description = "[21692]Edmonton SO1 Desc",
		        GoalText = "[21694]Edmonton: Drop {0} SO1",
		        Character = "EdmontonVideoGameWriter",
		        CardName = "[21693]Edmonton SO1 Card",
		        CardImage = "3"
		    },
		    new SoConfig
		    {
		        Title = "[21695]Edmonton SO2 Title",
		        Description = "[21696]Edmonton SO2 Desc",
		        GoalText = "[21698]Edmonton: Drop {0} SO2",
		        Character = "EdmontonSculptor",
		        CardName = "[21697]Edmonton SO2 Card",
		        CardImage = "16"
		    },
		    new SoConfig
		    {
		        Title = "[21699]Edmonton SO3 Title",
		        Description = "[21700]Edmonton SO3 Desc",
		        GoalText = "[21702]Edmonton: Drop {0} SO3",
		        Character = "EdmontonHockeyPlayer",
		        CardName = "[21701]Edmonton SO3 Card",
		        CardImage = "25"
		    },
		    new SoConfig
		    {
		        Title = "[21703]Edmonton SO4 Title",
		        Description = "[21704]Edmonton SO4 Desc",
		        GoalText = "[21706]Edmonton: Drop {0} SO4",
		        Character = "EdmontonSculptor",
		        CardName = "[21705]Edmonton SO4 Card",
		        CardImage = "38"
		    },
		    new SoConfig
		    {
		        Title = "[21707]Edmonton SO5 Title",
		        Description = "[21708]Edmonton SO5 Desc",
		        GoalText = "[21710]Edmonton: Drop {0} SO5",
		        Character = "EdmontonNanotechnologist",
		        CardName = "[21709]Edmonton SO5 Card",
		        CardImage = "45"
		    },
		    new SoConfig
		    {
		        Title = "[21711]Edmonton SO6 Title",
		        Description = "[21712]Edmonton SO6 Desc",
		        GoalText = "[21714]Edmonton: Drop {0} SO6",
		        Character = "EdmontonShareholder",
		        CardName = "[21713]Edmonton SO6 Card",
		        CardImage = "58"
		    },
		    new SoConfig
		    {
		        Title = "[21715]Edmonton SO7 Title",
		        Description = "[21716]Edmonton SO7 Desc",
		        GoalText = "[21718]Edmonton: Drop {0} SO7",
		        Character = "EdmontonNanotechnologist",
		        CardName = "[21717]Edmonton SO7 Card",
		        CardImage = "68"
		    },
		    new SoConfig
		    {
		        Title = "[21719]Edmonton SO8 Title",
		        Description = "[21720]Edmonton SO8 Desc",
		        GoalText = "[21722]Edmonton: Drop {0} SO8",
		        Character = "EdmontonShareholder",
		        CardName = "[21721]Edmonton SO8 Card",
		        CardImage = "77"
		    },
		    new SoConfig
		    {
		        Title = "[21723]Edmonton SO9 Title",
		        Description = "[21724]Edmonton SO9 Desc",
		        GoalText = "[21726]Edmonton: Drop {0} SO9",
		        Character = "EdmontonHockeyPlayer",
		        CardName = "[21725]Edmonton SO9 Card",
		        CardImage = "85"
		    },
		    new SoConfig
		    {
		        Title = "[21727]Edmonton SO10 Title",
		        Description = "[21728]Edmonton SO10 Desc",
		        GoalText = "[21730]Edmonton: Drop {0} SO10",
		        Character = "EdmontonShareholder",
		        CardName = "[21729]Edmonton SO10 Card",
		        CardImage = "94"
		    },
		    new SoConfig
		    {
		        Title = "[21731]Edmonton SO11 Title",
		        Description = "[21732]Edmonton SO11 Desc",
		        GoalText = "[21734]Edmonton: Drop {0} SO11",
		        Character = "EdmontonVideoGameWriter",
		        CardName = "[21733]Edmonton SO11 Card",
		        CardImage = "109"
		    },
		    new SoConfig
		    {
		        Title = "[21735]Edmonton SO12 Title",
		        Description = "[21736]Edmonton SO12 Desc",
		        GoalText = "[21738]Edmonton: Drop {0} SO12",
		        Character = "EdmontonSculptor",
		        CardName = "[21737]Edmonton SO12 Card",
		        CardImage = "118"
		    }
		];

	    /// <summary>
	    /// Twelve key buildings whose images run from KB_01 to KB_12 in the Edmonton KeyBuildings
	    /// folder. The collectibles below use AppearsAfterKeyBuildingId values between 0 and 10,
	    /// none of them 3 or 7.
	    /// </summary>
	    public static readonly KeyBuildingConfig[] KbConfigs =
		[
		    new KeyBuildingConfig
		    {
		        // HelperMessage repeats the building named in Name, so renaming a building means
		        // editing both strings.
		        Name = "[21655]Edmonton: Alberta Government House",
		        Description = "[21656]Edmonton: Alberta Government House Description",
		        HelperMessage = "[21657]Edmonton: You can't unlock new levels until you've built the Alberta Government House",
		        Image = "Game/Levels/Edmonton/Data/KeyBuildings/KB_01"
		    },
		    new KeyBuildingConfig
		    {
		        Name = "[21658]Edmonton: St. Joseph's Basilica",
		        Description = "[21659]Edmonton: St. Joseph's Basilica Description",
		        HelperMessage = "[21660]Edmonton: You can't unlock new levels until you've built the St. Joseph's Basilica",
		        Image = "Game/Levels/Edmonton/Data/KeyBuildings/KB_02"
		    },
		    new KeyBuildingConfig
		    {
		        Name = "[21661]Edmonton: Provincial Archives of Alberta",
		        Description = "[21662]Edmonton: Provincial Archives of Alberta Description",
		        HelperMessage = "[21663]Edmonton: You can't unlock new levels until you've built the Provincial Archives of Alberta",
		        Image = "Game/Levels/Edmonton/Data/KeyBuildings/KB_03"
		    },
		    new KeyBuildingConfig
		    {
		        Name = "[21664]Edmonton: Muttart Conservatory",
		        Description = "[21665]Edmonton: Muttart Conservatory Description",
		        HelperMessage = "[21666]Edmonton: You can't unlock new levels until you've built the Muttart Conservatory",
		        Image = "Game/Levels/Edmonton/Data/KeyBuildings/KB_04"
		    },
		    new KeyBuildingConfig
		    {
		        Name = "[21667]Edmonton: Alberta Legislature Building",
		        Description = "[21668]Edmonton: Alberta Legislature Building Description",
		        HelperMessage = "[21669]Edmonton: You can't unlock new levels until you've built the Alberta Legislature Building",
		        Image = "Game/Levels/Edmonton/Data/KeyBuildings/KB_05"
		    },
		    new KeyBuildingConfig
		    {
		        Name = "[21670]Edmonton: Citadel Theatre",
		        Description = "[21671]Edmonton: Citadel Theatre Description",
		        HelperMessage = "[21672]Edmonton: You can't unlock new levels until you've built the Citadel Theatre",
		        Image = "Game/Levels/Edmonton/Data/KeyBuildings/KB_06"
		    },
		    new KeyBuildingConfig
		    {
		        Name = "[21673]Edmonton: Francis Winspear Centre for Music",
		        Description = "[21674]Edmonton: Francis Winspear Centre for Music Description",
		        HelperMessage = "[21675]Edmonton: You can't unlock new levels until you've built the Francis Winspear Centre for Music",
		        Image = "Game/Levels/Edmonton/Data/KeyBuildings/KB_07"
		    },
		    new KeyBuildingConfig
		    {
		        Name = "[21676]Edmonton: Art Gallery of Alberta",
		        Description = "[21677]Edmonton: Art Gallery of Alberta Description",
		        HelperMessage = "[21678]Edmonton: You can't unlock new levels until you've built the Art Gallery of Alberta",
		        Image = "Game/Levels/Edmonton/Data/KeyBuildings/KB_08"
		    },
		    new KeyBuildingConfig
		    {
		        Name = "[21679]Edmonton: Edmonton City Hall",
		        Description = "[21680]Edmonton: Edmonton City Hall Description",
		        HelperMessage = "[21681]Edmonton: You can't unlock new levels until you've built the Edmonton City Hall",
		        Image = "Game/Levels/Edmonton/Data/KeyBuildings/KB_09"
		    },
		    new KeyBuildingConfig
		    {
		        Name = "[21682]Edmonton: Royal Alberta Museum",
		        Description = "[21683]Edmonton: Royal Alberta Museum Description",
		        HelperMessage = "[21684]Edmonton: You can't unlock new levels until you've built the Royal Alberta Museum",
		        Image = "Game/Levels/Edmonton/Data/KeyBuildings/KB_10"
		    },
		    new KeyBuildingConfig
		    {
		        Name = "[21685]Edmonton: Prince of Wales Armouries",
		        Description = "[21686]Edmonton: Prince of Wales Armouries Description",
		        HelperMessage = "[21687]Edmonton: You can't unlock new levels until you've built the Prince of Wales Armouries",
		        Image = "Game/Levels/Edmonton/Data/KeyBuildings/KB_11"
		    },
		    new KeyBuildingConfig
		    {
		        Name = "[21688]Edmonton: Telus World of Science",
		        Description = "[21689]Edmonton: Telus World of Science Description",
		        HelperMessage = "[21690]Edmonton: You can't unlock new levels until you've built the Telus World of Science",
		        Image = "Game/Levels/Edmonton/Data/KeyBuildings/KB_12"
		    },
		];

		/// <summary>
		/// The only ExtendedCollectible here and the first in the chain. It is tied to no key
		/// building and instead waits to introduce its character.
		/// </summary>
		class EdmontonNanoparticle : ExtendedCollectible
		{			
			/// <summary>
			/// Names follow one pattern across the ten collectibles: Level1, Level11 and so on up
			/// to Level111 for the widget, EdmontonCollectible1 to 10 for the marker, and SO1 to
			/// SO10 for the icon.
			/// </summary>
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "EdmontonCollectible1";

			public override string GetIconTexturePath() => "Game/Levels/Edmonton/Data/StoryAni/SO1";

			protected override string GetInitialString() => "[21635]Edmonton: Nanotechnologist asks for nanoparticle at level 1";
			
			protected override string GetGoalString() => "[21636]Edmonton: Collect all nanoparticle";
			
			/// <summary>
			/// Static, so every EdmontonNanoparticle shares it for the process lifetime. Once it is
			/// true, later Edmonton maps pass true to the base even when there is no level data.
			/// </summary>
			static bool characterIntroduced;
			
			/// <summary>
			/// The bool argument is true if cityData already has a level or the character was
			/// introduced before. Every collectible in this map passes the same itemsCount of 10.
			/// </summary>
			public EdmontonNanoparticle(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, itemsCount: 10)
			{
				// An Inactive status queues IntroduceTask on the map root, so the introduction
				// runs later rather than during construction.
				if (status == Status.Inactive)
					m.Root.Tasks.Add(IntroduceTask());
				else if (status == Status.Reward)
				{
					// Looks up Char through the indexer. Every collectible in this map passes 8 to
					// AttachSimpleAnimationBlender.
					var character = Root["Char"];
					Toolbox.AttachSimpleAnimationBlender(character, 8);
				}
			}
			
			/// <summary>
			/// Rechecks after each 1.0f yield until the map is the top dialog and no camera target
			/// widget is set. The do-while means at least one yield happens first.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
					yield return 1.0f;
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// A closing map skips the introduction and leaves the static flag false, so the
				// next Edmonton map queues the task again. Otherwise the flag is set before
				// IntroduceCharacter runs.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
			
		}
		
		/// <summary>
		/// Appears after key building 0. Its override strings place its request at level 11, ten
		/// levels after the nanoparticle.
		/// </summary>
		class EdmontonBriefcase : AfterBuildingCollectible
		{
			/// <summary>
			/// The building-tied classes here use ids 0, 1, 2, 4, 5, 6, 8, 9 and 10, in
			/// construction order.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			
			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "EdmontonCollectible2";

			public override string GetIconTexturePath() => "Game/Levels/Edmonton/Data/StoryAni/SO2";

			protected override string GetInitialString() => "[21637]Edmonton: Shareholder asks for briefcase at level 11";
			
			protected override string GetGoalString() => "[21638]Edmonton: Collect all briefcase";
			
			/// <summary>
			/// All nine AfterBuildingCollectibles pass initialTextWithIcon false; the nanoparticle
			/// does not pass it at all.
			/// </summary>
			public EdmontonBriefcase(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10, initialTextWithIcon:false)
			{
				if (status == Status.Reward)
				{
					var character = Root["Char"];
					Toolbox.AttachSimpleAnimationBlender(character, 8);
				}
			}
		}
		
		/// <summary>
		/// Each later class repeats this shape. Only the building id, the level number, the marker
		/// and icon index, and the two text keys change.
		/// </summary>
		class EdmontonMicroscope : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			
			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "EdmontonCollectible3";

			public override string GetIconTexturePath() => "Game/Levels/Edmonton/Data/StoryAni/SO3";

			protected override string GetInitialString() => "[21639]Edmonton: Nanotechnologist asks for microscope at level 21";
			
			protected override string GetGoalString() => "[21640]Edmonton: Collect all microscope";
			
			public EdmontonMicroscope(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10, initialTextWithIcon:false)
			{
				if (status == Status.Reward)
				{
					var character = Root["Char"];
					Toolbox.AttachSimpleAnimationBlender(character, 8);
				}
			}
		}
		
		class EdmontonNotepad : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "EdmontonCollectible4";

			public override string GetIconTexturePath() => "Game/Levels/Edmonton/Data/StoryAni/SO4";

			protected override string GetInitialString() => "[21641]Edmonton: VideoGameWriter asks for notepad at level 31";
			
			protected override string GetGoalString() => "[21642]Edmonton: Collect all notepad";
			
			public EdmontonNotepad(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10, initialTextWithIcon:false)
			{
				if (status == Status.Reward)
				{
					var character = Root["Char"];
					Toolbox.AttachSimpleAnimationBlender(character, 8);
				}
			}
		}
		
		/// <summary>
		/// Id 3 is skipped, and the level jumps from 31 to 51. Across the nine building-tied
		/// classes, the level in the names equals 10 times the id plus 11; for this helmet, 10
		/// times 4 plus 11 gives 51.
		/// </summary>
		class EdmontonHelmet : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			
			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "EdmontonCollectible5";

			public override string GetIconTexturePath() => "Game/Levels/Edmonton/Data/StoryAni/SO5";

			protected override string GetInitialString() => "[21643]Edmonton: HockeyPlayer asks for helmet at level 51";
			
			protected override string GetGoalString() => "[21644]Edmonton: Collect all helmet";
			
			public EdmontonHelmet(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10, initialTextWithIcon:false)
			{
				if (status == Status.Reward)
				{
					var character = Root["Char"];
					Toolbox.AttachSimpleAnimationBlender(character, 8);
				}
			}
		}

		/// <summary>
		/// The request comes from VideoGameWriter, the same character who asks for the notepad;
		/// several characters here make more than one request.
		/// </summary>
		class EdmontonVRHeadset : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			
			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "EdmontonCollectible6";

			public override string GetIconTexturePath() => "Game/Levels/Edmonton/Data/StoryAni/SO6";

			protected override string GetInitialString() => "[21645]Edmonton: VideoGameWriter asks for VR headset at level 61";
			
			protected override string GetGoalString() => "[21646]Edmonton: Collect all VR headset";
			
			public EdmontonVRHeadset(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10, initialTextWithIcon:false)
			{
				if (status == Status.Reward)
				{
					var character = Root["Char"];
					Toolbox.AttachSimpleAnimationBlender(character, 8);
				}
			}
		}
		
		class EdmontonChisel : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			
			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "EdmontonCollectible7";

			public override string GetIconTexturePath() => "Game/Levels/Edmonton/Data/StoryAni/SO7";

			protected override string GetInitialString() => "[21647]Edmonton: Sculptor asks for chisel at level 71";
			
			protected override string GetGoalString() => "[21648]Edmonton: Collect all chisel";
			
			public EdmontonChisel(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10, initialTextWithIcon:false)
			{
				if (status == Status.Reward)
				{
					var character = Root["Char"];
					Toolbox.AttachSimpleAnimationBlender(character, 8);
				}
			}
		}
		
		/// <summary>
		/// Id 7 is skipped the same way: the chisel uses 6 at level 71, and this figurine uses 8 at
		/// level 91.
		/// </summary>
		class EdmontonBisonFigurine : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			
			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "EdmontonCollectible8";

			public override string GetIconTexturePath() => "Game/Levels/Edmonton/Data/StoryAni/SO8";

			protected override string GetInitialString() => "[21649]Edmonton: Sculptor asks for bison figurine at level 91";
			
			protected override string GetGoalString() => "[21650]Edmonton: Collect all bison figurine";
			
			public EdmontonBisonFigurine(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10, initialTextWithIcon:false)
			{
				if (status == Status.Reward)
				{
					var character = Root["Char"];
					Toolbox.AttachSimpleAnimationBlender(character, 8);
				}
			}
		}
		
		class EdmontonNecklace : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			
			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "EdmontonCollectible9";

			public override string GetIconTexturePath() => "Game/Levels/Edmonton/Data/StoryAni/SO9";

			protected override string GetInitialString() => "[21651]Edmonton: Shareholder asks for necklace at level 101";
			
			protected override string GetGoalString() => "[21652]Edmonton: Collect all necklace";
			
			public EdmontonNecklace(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10, initialTextWithIcon:false)
			{
				if (status == Status.Reward)
				{
					var character = Root["Char"];
					Toolbox.AttachSimpleAnimationBlender(character, 8);
				}
			}
		}
		
		/// <summary>
		/// Last in the chain, with the highest id, 10. That gives 10 times 10 plus 11, which is
		/// 111, in its widget name and strings.
		/// </summary>
		class EdmontonSandwich : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			
			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "EdmontonCollectible10";

			public override string GetIconTexturePath() => "Game/Levels/Edmonton/Data/StoryAni/SO10";

			protected override string GetInitialString() => "[21653]Edmonton: HockeyPlayer asks for sandwich at level 111";
			
			protected override string GetGoalString() => "[21654]Edmonton: Collect all sandwich";
			
			public EdmontonSandwich(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10, initialTextWithIcon:false)
			{
				if (status == Status.Reward)
				{
					var character = Root["Char"];
					Toolbox.AttachSimpleAnimationBlender(character, 8);
				}
			}
		}
	}
}
