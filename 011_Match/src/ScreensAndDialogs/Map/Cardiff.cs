/*
 * Defines the Cardiff city map. It declares ten nested story collectibles, constructs them all in
 * CreateCollectibles, and exposes two static tables: twelve SoConfig entries and twelve
 * KeyBuildingConfig entries. Each collectible hands fixed widget names, a dialog marker, an icon
 * texture path and two localized texts to its base class. It then reads the status the base
 * constructor has already set. In the Reward status it attaches an animation blender to one named
 * character widget. The first collectible also has an Intro status, which starts a deferred
 * introduction coroutine. The other nine are keyed to a key building index through
 * AppearsAfterKeyBuildingId.
 */
using System.Collections.Generic;
using Lime;
using System.Collections;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Cardiff : Map
	{
		/// <summary>
		/// First collectible. Unlike the others, it derives from ExtendedCollectible and passes the
		/// base a flag instead of a key building index.
		/// </summary>
		class CardiffStandWithNotes : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one value is shared by every instance created in the same process. It
			/// stays false until an IntroduceTask finishes its wait while the map is not closing,
			/// and it never goes back to false.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// Fixed identifiers handed to the base class: the character root widget name, the
			/// dialog marker name and the icon texture path. The base class receives exactly these
			/// strings.
			/// </summary>
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "CardiffCollectible1";
			public override string GetIconTexturePath() => "Game/Levels/Cardiff/Data/StoryAni/SO1";

			/// <summary>
			/// The initial and goal texts are passed through unchanged, bracketed prefix included,
			/// the same form every text in this file uses.
			/// </summary>
			protected override string GetInitialString() => "[20886]Cardiff: Harpist asks for stand with notes at level 1";
			protected override string GetGoalString() => "[20887]Cardiff: Collect all stand with notes";

			/// <summary>
			/// The flag is true if the city already has any levels, or if a previous instance
			/// introduced the character. Example: with zero levels and no earlier intro it is
			/// false; with three levels it is true whatever the static says. The status checks
			/// below rely on the base constructor having already set status.
			/// </summary>
			public CardiffStandWithNotes(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// In Reward, the Harpist widget under Root gets a blender with the extra argument
				// 10. If TryFind finds no such widget, nothing is attached and no error is raised.
				if (status == Status.Reward) {
					if (Root.TryFind<Widget>("Harpist", out Widget reward))
						Toolbox.AttachSimpleAnimationBlender(reward, 10);
				} else if (status == Status.Intro) {
					// The intro is queued on the map root's task list instead of running inside
					// the constructor. It can then wait for conditions that are not yet true while
					// the map is being built.
					m.Root.Tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Coroutine run by the map root's task list. The do-while yields 1f before the first
			/// check, so at least one wait always happens, even if the map is already on top and
			/// the camera is idle.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				// wait until the map is the top dialog and the camera is not moving to a target
				do {
					// Each pass yields 1f, then rechecks two things: the map must be the top
					// dialog, and the camera must have no target widget. The loop ends only when
					// both hold.
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				// If the map began closing during the wait, the intro is skipped and
				// characterIntroduced stays false. A later instance with zero levels then passes
				// false to its base again.
				if (!m.closing) {
					// The flag is set before IntroduceCharacter runs, so it is already true even
					// if that call does not return normally.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Second collectible. It passes key building index 0 to AfterBuildingCollectible and has
		/// no intro path of its own.
		/// </summary>
		class CardiffCap : AfterBuildingCollectible
		{
			/// <summary>
			/// Zero-based key building index handed to the base. Across the nine
			/// AfterBuildingCollectible classes the values are 0, 1, 2, 4, 5, 6, 8, 9 and 10, so 3
			/// and 7 are not used by any of them.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "CardiffCollectible2";
			public override string GetIconTexturePath() => "Game/Levels/Cardiff/Data/StoryAni/SO2";

			protected override string GetInitialString() => "[20900]Cardiff: Train driver asks for cap at level 11";
			protected override string GetGoalString() => "[20901]Cardiff: Collect all cap";

			public CardiffCap(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// Both conditions sit in one expression, so TryFind runs only in the Reward
				// status. The blender is attached with default arguments, unlike the explicit 10
				// used by the first collectible.
				if (status == Status.Reward && Root.TryFind<Widget>("Shepherd", out Widget reward))
					Toolbox.AttachSimpleAnimationBlender(reward);
			}
		}

		/// <summary>
		/// Third collectible, keyed to key building index 1.
		/// </summary>
		class CardiffGlove : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "CardiffCollectible3";
			public override string GetIconTexturePath() => "Game/Levels/Cardiff/Data/StoryAni/SO3";

			protected override string GetInitialString() => "[20888]Cardiff: Football player asks for glove at level 21";
			protected override string GetGoalString() => "[20889]Cardiff: Collect all glove";

			public CardiffGlove(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// In Reward, the TrainDriver widget is animated. The widget name chosen here is
				// independent of the character named in the texts above.
				if (status == Status.Reward && Root.TryFind<Widget>("TrainDriver", out Widget reward))
					Toolbox.AttachSimpleAnimationBlender(reward);
			}
		}

		/// <summary>
		/// Fourth collectible, keyed to key building index 2.
		/// </summary>
		class CardiffDragon : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "CardiffCollectible4";
			public override string GetIconTexturePath() => "Game/Levels/Cardiff/Data/StoryAni/SO4";

			protected override string GetInitialString() => "[20892]Cardiff: Historian asks for dragon at level 31";
			protected override string GetGoalString() => "[20893]Cardiff: Collect all dragon";

			public CardiffDragon(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// Looks up the widget by the exact name "Historican". The name must match the
				// scene widget character for character, or TryFind returns false and nothing is
				// attached.
				if (status == Status.Reward && Root.TryFind<Widget>("Historican", out Widget reward))
					Toolbox.AttachSimpleAnimationBlender(reward);
			}
		}

		/// <summary>
		/// Fifth collectible, keyed to key building index 4, so index 3 is skipped between this
		/// class and the previous one.
		/// </summary>
		class CardiffSheep : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "CardiffCollectible5";
			public override string GetIconTexturePath() => "Game/Levels/Cardiff/Data/StoryAni/SO5";

			protected override string GetInitialString() => "[20898]Cardiff: Shepherd asks for sheep at level 51";
			protected override string GetGoalString() => "[20899]Cardiff: Collect all sheep";

			public CardiffSheep(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// Uses the same "Historican" widget as the dragon collectible, so both rewards
				// attach a blender to that widget.
				if (status == Status.Reward && Root.TryFind<Widget>("Historican", out Widget reward))
					Toolbox.AttachSimpleAnimationBlender(reward);
			}
		}

		/// <summary>
		/// Sixth collectible, keyed to key building index 5.
		/// </summary>
		class CardiffFlower : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			public override string GetDialogMarkerName() => "CardiffCollectible6";
			public override string GetIconTexturePath() => "Game/Levels/Cardiff/Data/StoryAni/SO6";

			protected override string GetInitialString() => "[20896]Cardiff: Harpist asks for flower at level 61";
			protected override string GetGoalString() => "[20897]Cardiff: Collect all flower";

			public CardiffFlower(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// Like the first collectible, it targets the Harpist widget, but it omits the
				// second blender argument.
				if (status == Status.Reward && Root.TryFind<Widget>("Harpist", out Widget reward))
					Toolbox.AttachSimpleAnimationBlender(reward);
			}
		}

		/// <summary>
		/// Seventh collectible, keyed to key building index 6.
		/// </summary>
		class CardiffBook : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			public override string GetDialogMarkerName() => "CardiffCollectible7";
			public override string GetIconTexturePath() => "Game/Levels/Cardiff/Data/StoryAni/SO7";

			protected override string GetInitialString() => "[20894]Cardiff: Historian asks for book at level 71";
			protected override string GetGoalString() => "[20895]Cardiff: Collect all book";

			public CardiffBook(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// The Shepherd widget is also targeted by the cap collectible, with the same
				// default blender arguments.
				if (status == Status.Reward && Root.TryFind<Widget>("Shepherd", out Widget reward))
					Toolbox.AttachSimpleAnimationBlender(reward);
			}
		}

		/// <summary>
		/// Eighth collectible, keyed to key building index 8, so index 7 is skipped.
		/// </summary>
		class CardiffShaver : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			public override string GetDialogMarkerName() => "CardiffCollectible8";
			public override string GetIconTexturePath() => "Game/Levels/Cardiff/Data/StoryAni/SO8";

			protected override string GetInitialString() => "[20890]Cardiff: Shepherd asks for shaver at level 91";
			protected override string GetGoalString() => "[20891]Cardiff: Collect all shaver";

			public CardiffShaver(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// In Reward, the SoccerPlayer widget is animated; the soccer ball collectible
				// targets the same widget.
				if (status == Status.Reward && Root.TryFind<Widget>("SoccerPlayer", out Widget reward))
					Toolbox.AttachSimpleAnimationBlender(reward);
			}
		}

		/// <summary>
		/// Ninth collectible, keyed to key building index 9.
		/// </summary>
		class CardiffFlags : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			public override string GetDialogMarkerName() => "CardiffCollectible9";
			public override string GetIconTexturePath() => "Game/Levels/Cardiff/Data/StoryAni/SO9";

			protected override string GetInitialString() => "[20902]Cardiff: Train driver asks for flags at level 101";
			protected override string GetGoalString() => "[20903]Cardiff: Collect all flags";

			public CardiffFlags(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// In Reward, the TrainDriver widget is animated, the same widget the glove
				// collectible targets.
				if (status == Status.Reward && Root.TryFind<Widget>("TrainDriver", out Widget reward))
					Toolbox.AttachSimpleAnimationBlender(reward);
			}
		}

		/// <summary>
		/// Tenth and last collectible, keyed to key building index 10, the highest index any of
		/// them uses.
		/// </summary>
		class CardiffSoccerBall : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			public override string GetDialogMarkerName() => "CardiffCollectible10";
			public override string GetIconTexturePath() => "Game/Levels/Cardiff/Data/StoryAni/SO10";

			protected override string GetInitialString() => "[20904]Cardiff: Football player asks for soccer ball at level 111";
			protected override string GetGoalString() => "[20905]Cardiff: Collect all soccer ball";

			public CardiffSoccerBall(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// In Reward, the SoccerPlayer widget is animated. If the scene lacks the widget,
				// the constructor finishes without attaching anything.
				if (status == Status.Reward && Root.TryFind<Widget>("SoccerPlayer", out Widget reward))
					Toolbox.AttachSimpleAnimationBlender(reward);
			}
		}

		/// <summary>
		/// Each collectible is constructed and its reference discarded, so any effect comes from
		/// the constructors and the base class constructors they call. The first collectible is
		/// created first, so its intro task is queued before any of the others are constructed.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CardiffStandWithNotes(this);
			new CardiffCap(this);
			new CardiffGlove(this);
			new CardiffDragon(this);
			new CardiffSheep(this);
			new CardiffFlower(this);
			new CardiffBook(this);
			new CardiffShaver(this);
			new CardiffFlags(this);
			new CardiffSoccerBall(this);
		}

		/// <summary>
		/// Twelve side-objective entries, read by position. The readonly modifier fixes only the
		/// array reference, so the elements can still be changed. Each GoalText holds a {0}
		/// placeholder that a formatting call fills, for example with a count.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = {
			new SoConfig
			{
				// Every text field carries a bracketed numeric prefix, while Character and
				// CardImage are plain strings. Here CardImage is "3" and the next entries use
				// "17", "27" and so on.
				Title = "[20942]Cardiff SO1 Title",
				Description = "[20943]Cardiff SO1 Desc",
				Character = "CardiffHistorican",
				CardName = "[20944]Cardiff SO1 Card",
				CardImage = "3",
				GoalText = "[20945]Cardiff: Drop {0} SO1",
			},
			new SoConfig
			{
				Title = "[20946]Cardiff SO2 Title",
				Description = "[20947]Cardiff SO2 Desc",
				Character = "CardiffSoccerPlayer",
				CardName = "[20948]Cardiff SO2 Card",
				CardImage = "17",
				GoalText = "[20949]Cardiff: Drop {0} SO2",
			},
			new SoConfig
			{
				Title = "[20950]Cardiff SO3 Title",
				Description = "[20951]Cardiff SO3 Desc",
				Character = "CardiffHarpist",
				CardName = "[20952]Cardiff SO3 Card",
				CardImage = "27",
				GoalText = "[20953]Cardiff: Drop {0} SO3",
			},
			new SoConfig
			{
				Title = "[20954]Cardiff SO4 Title",
				Description = "[20955]Cardiff SO4 Desc",
				Character = "CardiffShepherd",
				CardName = "[20956]Cardiff SO4 Card",
				CardImage = "34",
				GoalText = "[20957]Cardiff: Drop {0} SO4",
			},
			new SoConfig
			{
				Title = "[20958]Cardiff SO5 Title",
				Description = "[20959]Cardiff SO5 Desc",
				Character = "CardiffTrainDriver",
				CardName = "[20960]Cardiff SO5 Card",
				CardImage = "44",
				GoalText = "[20961]Cardiff: Drop {0} SO5",
			},
			new SoConfig
			{
				Title = "[20962]Cardiff SO6 Title",
				Description = "[20963]Cardiff SO6 Desc",
				Character = "CardiffHarpist",
				CardName = "[20964]Cardiff SO6 Card",
				CardImage = "54",
				GoalText = "[20965]Cardiff: Drop {0} SO6",
			},
			new SoConfig
			{
				Title = "[20966]Cardiff SO7 Title",
				Description = "[20967]Cardiff SO7 Desc",
				Character = "CardiffHistorican",
				CardName = "[20968]Cardiff SO7 Card",
				CardImage = "65",
				GoalText = "[20969]Cardiff: Drop {0} SO7",
			},
			new SoConfig
			{
				Title = "[20970]Cardiff SO8 Title",
				Description = "[20971]Cardiff SO8 Desc",
				Character = "CardiffSoccerPlayer",
				CardName = "[20972]Cardiff SO8 Card",
				CardImage = "74",
				GoalText = "[20973]Cardiff: Drop {0} SO8",
			},
			new SoConfig
			{
				Title = "[20974]Cardiff SO9 Title",
				Description = "[20975]Cardiff SO9 Desc",
				Character = "CardiffShepherd",
				CardName = "[20976]Cardiff SO9 Card",
				CardImage = "83",
				GoalText = "[20977]Cardiff: Drop {0} SO9",
			},
			new SoConfig
			{
				Title = "[20978]Cardiff SO10 Title",
				Description = "[20979]Cardiff SO10 Desc",
				Character = "CardiffTrainDriver",
				CardName = "[20980]Cardiff SO10 Card",
				CardImage = "94",
				GoalText = "[20981]Cardiff: Drop {0} SO10",
			},
			new SoConfig
			{
				Title = "[20982]Cardiff SO11 Title",
				Description = "[20983]Cardiff SO11 Desc",
				Character = "CardiffHarpist",
				CardName = "[20984]Cardiff SO11 Card",
				CardImage = "106",
				GoalText = "[20985]Cardiff: Drop {0} SO11",
			},
			new SoConfig
			{
				Title = "[20986]Cardiff SO12 Title",
				Description = "[20987]Cardiff SO12 Desc",
				Character = "CardiffHistorican",
				CardName = "[20988]Cardiff SO12 Card",
				CardImage = "116",
				GoalText = "[20989]Cardiff: Drop {0} SO12",
			},
		};

		/// <summary>
		/// Twelve key building entries in order, with Image paths running from KB_01 to KB_12. An
		/// entry's position in this array matches the number in its Image path.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = {
			new KeyBuildingConfig
			{
				// The HelperMessage states that new levels cannot be unlocked until this building
				// is built. The Name, Description and HelperMessage of one entry all name the same
				// building.
				Name = "[20906]Cardiff: Cardiff International Pool",
				Description = "[20907]Cardiff: Cardiff International Pool Description",
				HelperMessage = "[20908]Cardiff: You can't unlock new levels until you've built the Cardiff International Pool",
				Image = "Game/Levels/Cardiff/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig
			{
				Name = "[20909]Cardiff: Pierhead Building",
				Description = "[20910]Cardiff: Pierhead Building Description",
				HelperMessage = "[20911]Cardiff: You can't unlock new levels until you've built the Pierhead Building",
				Image = "Game/Levels/Cardiff/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig
			{
				Name = "[20912]Cardiff: Roath Lock",
				Description = "[20913]Cardiff: Roath Lock Description",
				HelperMessage = "[20914]Cardiff: You can't unlock new levels until you've built the Roath Lock",
				Image = "Game/Levels/Cardiff/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig
			{
				Name = "[20915]Cardiff: Wales Millennium Centre",
				Description = "[20916]Cardiff: Wales Millennium Centre Description",
				HelperMessage = "[20917]Cardiff: You can't unlock new levels until you've built the Wales Millennium Centre",
				Image = "Game/Levels/Cardiff/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig
			{
				Name = "[20918]Cardiff: Senedd",
				Description = "[20919]Cardiff: Senedd Description",
				HelperMessage = "[20920]Cardiff: You can't unlock new levels until you've built the Senedd",
				Image = "Game/Levels/Cardiff/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig
			{
				Name = "[20921]Cardiff: Millennium Stadium",
				Description = "[20922]Cardiff: Millennium Stadium Description",
				HelperMessage = "[20923]Cardiff: You can't unlock new levels until you've built the Millennium Stadium",
				Image = "Game/Levels/Cardiff/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig
			{
				Name = "[20924]Cardiff: Motorpoint Arena Cardiff",
				Description = "[20925]Cardiff: Motorpoint Arena Cardiff Description",
				HelperMessage = "[20926]Cardiff: You can't unlock new levels until you've built the Motorpoint Arena Cardiff",
				Image = "Game/Levels/Cardiff/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig
			{
				Name = "[20927]Cardiff: Cardiff Metropolitan Cathedral",
				Description = "[20928]Cardiff: Cardiff Metropolitan Cathedral Description",
				HelperMessage = "[20929]Cardiff: You can't unlock new levels until you've built the Cardiff Metropolitan Cathedral",
				Image = "Game/Levels/Cardiff/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig
			{
				Name = "[20930]Cardiff: City Hall",
				Description = "[20931]Cardiff: City Hall Description",
				HelperMessage = "[20932]Cardiff: You can't unlock new levels until you've built the City Hall",
				Image = "Game/Levels/Cardiff/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig
			{
				Name = "[20933]Cardiff: National Museum Cardiff",
				Description = "[20934]Cardiff: National Museum Cardiff Description",
				HelperMessage = "[20935]Cardiff: You can't unlock new levels until you've built the National Museum Cardiff",
				Image = "Game/Levels/Cardiff/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig
			{
				Name = "[20936]Cardiff: Royal Welsh College of Music & Drama",
				Description = "[20937]Cardiff: Royal Welsh College of Music & Drama Description",
				HelperMessage = "[20938]Cardiff: You can't unlock new levels until you've built the Royal Welsh College of Music & Drama",
				Image = "Game/Levels/Cardiff/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig
			{
				Name = "[20939]Cardiff: Cardiff Castle",
				Description = "[20940]Cardiff: Cardiff Castle Description",
				HelperMessage = "[20941]Cardiff: You can't unlock new levels until you've built the Cardiff Castle",
				Image = "Game/Levels/Cardiff/Data/KeyBuildings/KB_12",
			},
		};
	}
}
