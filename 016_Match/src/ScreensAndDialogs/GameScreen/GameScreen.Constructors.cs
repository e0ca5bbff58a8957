/*
 * Builds and configures a match-three game screen, and provides helpers that estimate bonus
 * chains, react to window and back-button events, and pick marble letters around color blockers.
 * The single-level constructor expands its LevelInfo into all of its boards and delegates to the
 * multi-board constructor. That constructor stores the level parameters, skins the scene for the
 * city, tier, intro mode and bonus state, and arranges the bonus panels. It then calls
 * SetupControls, which must run before the cheat hook uses the board, and subscribes to
 * application, shop and social events. Finally it starts either the intro task or the "Start"
 * animation. Later helpers read the same board, goals and info state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Analytics;
using Match.Analytics.Types;
using Match.ScreensAndDialogs;
using Match.Testing;
using Match.Tournament;

namespace Match.ScreensAndDialogs.GameScreen
{
	public partial class GameScreen : Dialog
	{
		/// <summary>
		/// Goal widgets keyed by goal type. GoalTypes and Goals expose this dictionary directly,
		/// and AdjustDifficultyForColorBlockers checks its keys to decide which goal colors to
		/// prefer.
		/// </summary>
		private Dictionary<GoalType, Widget> goals = new Dictionary<GoalType, Widget>();

		private HashSet<GoalType> goalFlashed = new HashSet<GoalType>();
		public HashSet<GoalType> goalReached = new HashSet<GoalType>();
		private Widget[] extraGoalText = new Widget[2];

		float wintimeout = 7f;
		float timeout = 0.5f;
		float finalPowerUpHighlightDelay = 3f;
		float finalPowerUpHighlightDuration = 3f;
		int finalPowerUpHighlightTurnsTreshold = 3;
		int finalPowerUpHighlightForAllGoalsTurnsTreshold = 3;
		int introPmTimer = 7;

		public int[] matchedMarbles = new int[11];

		private bool multicomboHandled = true;
		private int transitionIdx = 1;

		private List<IntVector2> goalHelperCells = new List<IntVector2>();
		private List<Widget> goalHelperCellMasks = new List<Widget>();
		private List<IntVector2> powerUpHelperCells = new List<IntVector2>();
		private List<Widget> powerUpHelperCellMasks = new List<Widget>();
		private HashSet<GoalType> goalIncomplete = new HashSet<GoalType>();

		public static int DebugIntialScore { get; set; }

		List<Widget> extraAnimationWalls = new List<Widget>();
		State state = State.Idle;

		List<PowerUpType> availablePowerUps = new List<PowerUpType>();
		float convertTurnsPitch = 1f;
		int idleUpdatesBeforeTutorialCheck = -1;
		Dictionary<string, int> powerUpUsageStatistics = new Dictionary<string, int>();
		DateTime LastWinCheatUsed = DateTime.Now;
		object changeBoardOpacityTagObject = new object();

		public event Action BoardSwitched;

		public int OutbackChallengeKeys { get; private set; }
		/// <summary>
		/// The setter writes through to the static tournament score and refreshes every LikeCounter
		/// under BloggerTournament. The animation depends on the digit count: 7 picks OneDigit, 42
		/// picks TwoDigits, and 150 or anything above 99 picks ThreeDigits.
		/// </summary>
		public int TournamentScore
		{
			get => Tournament.Tournament.CurrentGameScreenScore;
			set
			{
				Tournament.Tournament.CurrentGameScreenScore = value;

				// Root is cast to Widget so the slash-separated path indexer can be used.
				var wgtToSetScore = ((Widget)((Widget)Root)["UILeftTopGroupRotation/BonusGroup"])["BloggerTournament"];

				foreach (var node in wgtToSetScore.Nodes)
				{
					var widget = node.TryFindNode("LikeCounter").AsWidget;

					widget.Text = value.ToString();
					widget.Parent.RunAnimation(value < 10 ? "OneDigit" : (value < 100 ? "TwoDigits" : "ThreeDigits"));
				}
			}
		}

		public bool Intro { get { return intro; } }
		private float BonusTime
		{
			get
			{
				return The.Config.BonusTime;
			}
		}

		public City City
		{
			get
			{
				return city;
			}

			private set
			{
				city = value;
			}
		}

		Dictionary<GoalType, int> goalScores = new Dictionary<GoalType, int>();
		/// <summary>
		/// Exposes the forceCheatWinFastWithResources flag as it is.
		/// </summary>
		public bool UseRandomResources { get { return forceCheatWinFastWithResources; } }

		/// <summary>
		/// Returns the board at curInfoIndex, so in a multi-board level it follows that index as
		/// the index advances.
		/// </summary>
		public LevelInfo info
		{
			get
			{
				return infos[curInfoIndex];
			}
		}
		private bool skipFinalCascadeButtonEnabled { get { return The.Config.SkipFinalCascadeButtonEnabled != 0; } }
		private float skipFinalCascadeSpeedMultiplier { get { return The.Config.SkipFinalCascadeSpeedMultiplier; } }
		private float skipFinalCascadeAutoshowSeconds { get { return The.Config.SkipFinalCascadeAutoshowSeconds; } }

		/// <summary>
		/// True while curInfoIndex is not the last index. With three infos, index 1 gives true and
		/// index 2 gives false.
		/// </summary>
		private bool HaveNextBoard()
		{
			return curInfoIndex < (infos.Length - 1);
		}

		public bool LevelTransitionInProcess { get; set; }

		public LevelPlaySummary LevelPlaySummary { get; set; }
		public IEnumerable<GoalType> GoalTypes { get { return goals.Keys; } }
		public Dictionary<GameScreen.GoalType, Lime.Widget> Goals { get { return goals; } }

		/// <summary>
		/// Delegates with every board of the level. intro is not forwarded, so it stays false on
		/// this path. showWinStats is assigned only after the chained constructor body has
		/// finished, so that body still sees the field's initial value.
		/// </summary>
		public GameScreen(City city, LevelInfo info, int soNum, int tier, int previousAttempts, bool hasntBeatenYet, string levelTitle, bool showGoals, bool takeLifeOnExit, LevelIdentity levelIdentity, KontagentHandler kontagentEvent = null, bool suppressCarnival = true, PlayBoard preloadedBoard = null, bool rewardVideoWatched = false, PowerUpType? bonusLevelFor = null, bool showWinStats = true, ITexture background = null, bool showManually = false, string customSOAnim = null, int buildingRushMultiplier = -1, int topScore = -1)
			: this(city, info.GetAllBoards(), soNum, tier, previousAttempts, hasntBeatenYet, levelTitle, showGoals, takeLifeOnExit, levelIdentity, kontagentEvent, suppressCarnival, preloadedBoard, rewardVideoWatched, bonusLevelFor: bonusLevelFor, background: background, showManually: showManually, customSOAnim: customSOAnim, buildingRushMultiplier: buildingRushMultiplier, topScore: topScore)
		{
			this.showWinStats = showWinStats;
		}

		/// <summary>
		/// Uniform board scales keyed by screen layout suffix.
		/// </summary>
		private Dictionary<string, Vector2> introBoardScales = new Dictionary<string, Vector2>
		{
			{"@iPadLandscape", new Vector2(0.87f)},
			{"@iPadPortrait", new Vector2(0.87f)},
			{"@NarrowLandscape", new Vector2(0.8f)},
			{"@NarrowPortrait", new Vector2(0.84f)},
			{"@Portrait", new Vector2(1.01f)},
			{"@Landscape", new Vector2(0.84f)}
		};

		/// <summary>
		/// The base dialog is given a scene path chosen from the city and the intro flag, and is
		/// placed on the GameScreen layer.
		/// </summary>
		public GameScreen(City city, LevelInfo[] infos, int soNum, int tier, int previousAttempts, bool hasntBeatenYet, string levelTitle, bool showGoals, bool takeLifeOnExit, LevelIdentity levelIdentity, KontagentHandler kontagentEvent = null, bool suppressCarnival = true, PlayBoard preloadedBoard = null, bool rewardVideoWatched = false, bool intro = false, PowerUpType? bonusLevelFor = null, ITexture background = null, bool showManually = false, string customSOAnim = null, int buildingRushMultiplier = -1, int topScore = -1)
			: base(GetScenePath(city, intro), null, Layer.GameScreen, suppressCarnival, city, showManually)
		{
			soIndex = soNum;
			this.customSOAnim = customSOAnim;
			this.infos = infos;
			this.intro = intro;
			freePowerUp = bonusLevelFor;
			previousTopScore = topScore;
			// Assigning through the property also resets the on-screen counters, not only the
			// static score.
			if (Tournament.Tournament.ShouldTakeScoresIntoAccount && !intro) TournamentScore = 0;
			LevelTitle = levelTitle;
			AdjustInterfaceSize();
			bonusLevel = freePowerUp != null;
			// Intro mode clips the root and applies the intro sub-skin. Update(0) then applies the
			// result immediately. The bonuses atlas is fetched up front and its reference is kept
			// in a field.
			if (intro)
			{
				Sam.Clip(Root);
				Sam.ApplySubSkin(Root, Sam.Skin.Intro, Sam.Skin.Default);
				Root.Update(0.0f);
				_bonusesAtlasCacheSoIntroWontLagWhenBonusesAppearForFirstTime = TexturePool.Instance.GetTexture("Atlases/Bonuses.000");
			}
			if (city.UsingNewGameScreenBackground())
			{
				Root["BGBlur/BG"].Texture = new SerializableTexture(Toolbox.PathCombine(city.GetDataPath(), "Match3Back", "BG_Blur").Replace(@"\", "/"));
				Root["BGBlur"].Visible = true;
				Root["BG"].Visible = false;
			}

			var hardEverestMode = city == City.HardEverest;
			foreach (var w in Root.DescendantsOf<Widget>("HardEverest"))
			{
				w.Visible = hardEverestMode;
			}

			// tier64 keeps the unclamped tier for the level label below. A tier of 4 stores Tier 2
			// but still selects the "Replay" animation.
			var tier64 = tier;
			tier = tier64 > 2 ? 2 : tier64;
			Tier = tier;

			Bot.UpdateGameScreenInstance(this);

			LevelPlaySummary.LoadSettings();
			UpdateLevelPlaySummaryIcon();


			// Las Vegas picks its background by time of day. It hides the level number whenever a
			// lasVegasKBIndex is set. Only LV00 fills the prize text; every other index hides
			// BetAndPrize.
			if (city == City.LasVegas)
			{
				Root["BG"].RunAnimation(The.ApplicationData.LasVegasData.Daytime == LasVegas.Daytime.Day ? "LasVegas" : "LasVegasNight"); 
				if (levelIdentity.lasVegasKBIndex >= 0)
				{
					Root["LevelGroupOnScreen"].Visible = false;
				}
				
				
				switch (levelIdentity.lasVegasKBIndex)
				{
					case (int)KBMap.LV00:

						int bet = LVKB00.Model.GetBet(LVKB00.Model.GetCurrentLevelIndex());

						Root["Prize"].Text = "Prize: <coins> </coins><value>{0}</value>".Format(LVKB00.Model.GetPrizeForBet(bet, LVKB00.Model.GetCurrentLevelIndex()));
						break;
					default:
						Root["BetAndPrize"].Visible = false;
						
						break;
				}

				((IText)Root["Prize"]).OverflowMode = TextOverflowMode.Minify;
			}
			
			// Searches only the direct children of Root for BG. TryRunAnimation tolerates a BG
			// that has no BonusLevel animation.
			if (bonusLevel)
			{
				var grayBackground = Root.Nodes.FirstOrDefault(n => n.Id != null && n.Id == "BG");
				if (grayBackground != null)
				{
					grayBackground.TryRunAnimation("BonusLevel");
				}
			}
			this.city = city;
			this.previousAttempts = previousAttempts;
			this.hasntBeatenYet = hasntBeatenYet;
			this.takeLifeOnExit = takeLifeOnExit;
			this.levelIdentity = levelIdentity;
			this.kontagentEvent = kontagentEvent;
			this.rewardVideoWatched = rewardVideoWatched;
			// Example: 3 previous attempts plus a helper bonus of 2 gives a difficulty of 5.
			difficulty = this.previousAttempts + The.Progress.GetLevelHelperBonus();

			// A player counts as a payer when NumTransactions is above zero. The percentage then
			// comes from the matching config value.
			var videoRewardPercent = (The.Progress.NumTransactions > 0) ? The.Config.PayersRewardedVideoStartLevelRewardPercent : The.Config.NonPayersRewardedVideoStartLevelRewardPercent;
			
			// Collects the bonus panels to show, in this order: building rush, reward video,
			// tournament. The video panel's labels are filled in every time, even when that panel
			// is left out.
			if (!intro)
			{
				var bonusGroup = ((Widget)Root)["UILeftTopGroupRotation/BonusGroup"];
				var bonusGroupNodesDescriptorsList = new List<Widget>();

				var videoPanel = bonusGroup["SawTheMovie"];
				foreach (var node in videoPanel.Nodes)
				{
					var rewardLabel = node.AsWidget["Add"] as IText;
					rewardLabel.OverflowMode = TextOverflowMode.Minify;
					rewardLabel.Text = "[]+ {0}%".Localize(videoRewardPercent);
					node.RunAnimation(rewardVideoWatched ? "Shown" : "Hidden");
				}

				if (buildingRushMultiplier > 0)
				{
					var buildingRushPanel = bonusGroup["BuildingRush"];
					foreach (var node in buildingRushPanel.Nodes)
					{
						var rewardLabel = node.AsWidget["Multiplier"] as IText;
						rewardLabel.OverflowMode = TextOverflowMode.Minify;
						rewardLabel.Text = $"x{buildingRushMultiplier}";
						node.AsWidget["HatGroupContainer"].RunAnimation("Start");
						RunDigitAnimation(node.AsWidget["MultiplierGroup"], buildingRushMultiplier);
						node.RunAnimation("Show");
					}
					bonusGroupNodesDescriptorsList.Add(buildingRushPanel);
				}

				if (rewardVideoWatched)
				{
					bonusGroupNodesDescriptorsList.Add(videoPanel);
				}
				if (Tournament.Tournament.ShouldTakeScoresIntoAccount && !intro)
				{
					TournamentScore = 0;
					var tournamentPanel = bonusGroup["BloggerTournament"];
					foreach (var node in tournamentPanel.Nodes)
					{
						node.RunAnimation("Shown");
					}

					bonusGroupNodesDescriptorsList.Add(tournamentPanel);
				}

				if (bonusGroupNodesDescriptorsList.Count > 0)
				{
					// Panels go into 1-based containers. With building rush and tournament active,
					// BuildingRush lands in Container1 and BloggerTournament in Container2, and
					// the group plays animation "2". Unlink detaches each panel from its original
					// parent before it is re-added.
					for (var i = 1; i < bonusGroupNodesDescriptorsList.Count + 1; i++)
					{
						var node = bonusGroupNodesDescriptorsList[i - 1];
						node.Unlink();
						node.Visible = true;
						bonusGroup["Container" + i.ToString()].Nodes.Add(bonusGroupNodesDescriptorsList[i - 1]);
					}
					bonusGroup.RunAnimation($"{bonusGroupNodesDescriptorsList.Count}");
				}
				else
				{
					// With no active panels, the shared Back is hidden instead of playing a count
					// animation.
					bonusGroup.TryFind<Widget>("Back").Visible = false;
				}
			}

			inGameMenuControl = new InGameMenuControl(((Widget)Root)["InGameMenu"], BtnExitClick, showSettings: false, exitButtonType: InGameMenuControl.ExitButtonType.Cross, currentCity: city);
			// The extra animation controller's speed is set to 0 while the in-game menu is shown
			// and back to 1 when the menu hides.
			inGameMenuControl.WillShow += () => GetExtraAnimationController().Maybe(c => c.AnimationSpeed = 0);
			inGameMenuControl.WillHide += () => GetExtraAnimationController().Maybe(c => c.AnimationSpeed = 1);
			Root["InGameMenu"].RunAnimation("Def");

			if (intro)
			{
				Root["Match3UIGroup/BtnOptions"].Clicked = () => { new Options(false, page: null, currentCity: city); };
			}
			// info here is the property, not a parameter. It reads infos at curInfoIndex, so it
			// uses the current board.
			if (info.IsHard)
			{
				Toolbox.ApplyHardLevelDecoration(Root);
			}
			if (!info.noMusic)
			{
				StartMusic();
			}
			else
			{
				The.SoundManager.StopMusic();
			}

			// The level label depends on the level kind. Reef cities show the title. Secondary
			// levels show soNum + 1, so soNum 0 displays "1". All other levels show a tier badge:
			// Everest first, then a locked tier, replay (raw tier above 2), then 1st, 2nd or 3rd.
			if (city != City.LasVegas)
			{
				var levelGroup = Root["LevelGroupOnScreen"];

				if (city.IsReef())
				{
					levelGroup.RunAnimation($"{city}");
					levelGroup["BigBarrierReefLevelNumber"].Text = levelTitle;
				}
				else if (info.isSecondary)
				{
					levelGroup.RunAnimation("SO");
					levelGroup["SONumber"].Text = (soNum + 1).Localize();
				}
				else
				{
					levelGroup.RunAnimation("Default");
					if (city.IsEverest())
					{
						levelGroup["Tiers"].RunAnimation("Everest");
					}
					else if (levelIdentity != null && NormalLevelTracker.TierLocked(city, levelIdentity.Index))
					{
						levelGroup["Tiers"].RunAnimation("NoTiers");
					}
					else if (tier64 > 2)
					{
						levelGroup["Tiers"].RunAnimation("Replay");
					}
					else if (tier == 0)
					{
						levelGroup["Tiers"].RunAnimation("1st");
					}
					else if (tier == 1)
					{
						levelGroup["Tiers"].RunAnimation("2nd");
					}
					else if (tier == 2)
					{
						levelGroup["Tiers"].RunAnimation("3rd");
					}
				}

				// Each city has a BG animation named after its Id. Cities without one fall back to
				// "Def".
				if (!Root["BG"].TryRunAnimation(city.Id()))
				{
					Root["BG"].RunAnimation("Def");
				}

				// A custom background first advances BG by 0.061. It then replaces the inner BG
				// texture, sizes it to the image and centers it.
				if (background != null)
				{
					Root["BG"].Update(0.061f);
					var backgroundSubstrate = Root["BG"]["BG"];
					backgroundSubstrate.Texture = background;
					backgroundSubstrate.Size = (Vector2)background.ImageSize;
					backgroundSubstrate.CenterOnParent();
				}
			}

			Root["TxtLevel"].Text = levelTitle;
			((IText)Root["LimitsMovesText"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["LimitsTimeText"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["PerfectMatch/MsgText"]).OverflowMode = TextOverflowMode.Minify;
			flyingAnimsContainer = ((Widget)Root)["FlyingAnimations"];
			flyingTechProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingTech");
			flyingSciProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingSci");
			flyingArtProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingArt");
			flyingMarbleProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingMarble");
			flyingTimeProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingTime");
			flyingCornerstoneProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingSouvenir");
			flyingHiddenObjectProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingUncover");
			flyingTournamentScore = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingBloggerTournament");

			// The booster button template and the cheats highlight are detached from the scene
			// tree and kept in fields.
			powerUpButtonTemplate = Root["BoosterButton"];
			powerUpButtonTemplate.Unlink();

			cheatsPanelHighlight = ((Widget)Root)["CheatsGroup/Highlight"];
			cheatsPanelHighlight.Unlink();

			powerUpActivationGfx = ((Widget)Root)["ShovelActivated"];
			// This must run before the cheat hook below, which assigns to board.OnCellSelected.
			SetupControls(showGoals, board: preloadedBoard);
			RemoteStorage.CanShowPopups = false;
			// Shop.OnPowerUpsPurchased and WheelOfFortuneFree.OnPowerUpGifted are accessed through
			// their types. Those subscriptions keep this screen reachable until they are removed.
			The.Application.OrientationChanged += OrientationChanged;
			The.Application.ShouldDisplayAdsHandler = ShouldDisplayAds;
			The.SocialManager.ProgressLoaded += ProgressUpdated;
			Shop.OnPowerUpsPurchased += ShopPowerUpsPurchasedHandler;
			WheelOfFortuneFree.OnPowerUpGifted += ShopPowerUpsPurchasedHandler;

			if (intro)
			{
				// The intro task is advanced once with zero delta, so its first step runs now
				// rather than on a later update.
				Root.Tasks.Add(IntroTask()).Advance(0);
			}
			else
			{
				Root.RunAnimation("Start");
			}
			Toolbox.LogCustomPlacement("level_started");

			tasks.Add(UpdateBonusTip());
			((IText)Root["WhatADrop/MsgText"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["PerfectMatch/MsgText"]).OverflowMode = TextOverflowMode.Minify;
			// 1366 is the reference size. A 1536-pixel longest side gives a factor of about 1.12
			// and enlarges the background. Smaller viewports leave it at its authored scale.
			var viewportResizeFactor = Mathf.Max(The.World.Width, The.World.Height) / 1366f;

			if (viewportResizeFactor >= 1f)
			{
				var substrateName = city.UsingNewGameScreenBackground() ? "BGBlur" : "BG";
				Root[substrateName].Scale *= viewportResizeFactor;
			}

			// Picks the digit-count layout for the level number. Index 8 gives 1 digit, 9 gives 2,
			// and 99 or more gives 3. A non-negative SubIndex selects the Branch variant.
			if (city != City.LasVegas && levelIdentity != null)
			{
				int digits;
				if (levelIdentity.Index >= 99)
				{
					digits = 3;
				}
				else if (levelIdentity.Index >= 9)
				{
					digits = 2;
				}
				else
				{
					digits = 1;
				}

				((Widget)Root)["TiersGroup"].RunAnimation(
					levelIdentity.SubIndex >= 0 ?
						"BranchDigits" + digits.ToString() :
						"Digits" + digits.ToString()
				);
			}

			// Clones nine keys from the prototype, spaced by the key width plus 20. With 3 keys
			// collected, keys 0–2 are Claimed, key 3 is Next and keys 4–8 are Unclaimed. Only key
			// 0 shows CurrentGroup.
			if (city == City.OutbackChallenge)
			{
				if (The.Progress.OutbackChallenge != null)
				{
					OutbackChallengeKeys = The.Progress.OutbackChallenge.KeysCollected;
				}

				Widget keysPanel = Root["OutbackChallengeKeys"];
				Widget keyProto = keysPanel["KeyProto"];
				keyProto.Unlink();
				float betweenKeysMargin = 20;
				float firstKeyX = keyProto.X - (keyProto.Width * 8 + betweenKeysMargin * 7) / 2;
				for (int i = 0; i < 9; i++)
				{
					Widget key = keyProto.DeepCloneFast().AsWidget;
					key.Id = "Key" + i;
					key.X = firstKeyX + (keyProto.Width + betweenKeysMargin) * i;
					if (i < OutbackChallengeKeys)
					{
						key.RunAnimation("Claimed");
					}
					else if (i > OutbackChallengeKeys)
					{
						key.RunAnimation("Unclaimed");
					}
					else
					{
						key.RunAnimation("Next");
					}

					if (i == 0)
					{
						key["CurrentGroup"].RunAnimation("Shown");
					}
					keysPanel.AddNode(key);
				}

				keysPanel.Visible = true;
			}

			SummarizeGoals();

			// With cheats on, every cell selection saves a turn checkpoint unless the bot is
			// running. The checkpoint is cleared when the level completes.
			if (Toolbox.CheatsEnabled())
			{
				board.OnCellSelected = () =>
				{
					if (Bot.Running)
					{
						return;
					}

					Bot.SavedCheckpoint = new Bot.TurnCheckpoint(board);
					Bot.SaveCheckpoint(Bot.SavedCheckpoint, board, this);
				};
				LevelComplete += (bool won, bool lose, bool abort, bool loseWithoutTakingAnyLives) =>
				{
					Bot.SavedCheckpoint = null;
				};
			}
		}

		/// <summary>
		/// Builds a tree that estimates the score of firing the bonus in a cell. It returns null
		/// for cells the shovel cannot target, cells with no bonus, blocked cells, and bonus types
		/// other than kite, line or area bomb. A kite gets a fixed score and no chain. For a bomb,
		/// the score is its base score plus BonusKillMarbleScore for each occupied affected cell
		/// not yet counted. Each such cell that holds a bonus recurses into a child link. A child's
		/// score is kept in NextLinks and is not added to the parent.
		/// </summary>
		private FireLink RoughlyPredictBonusFire(Cell initial, List<IntVector2> checkedSpots = null)
		{
			if (!board.CanApplyShovelTo(initial.Position) || initial.Item.bonus == BonusType.None || initial.blocked > 0)
			{
				return null;
			}
			if (initial.Item.bonus == BonusType.Kite)
			{
				return new FireLink { Type = BonusType.Kite, Position = initial.Position, Score = The.Config.FireKiteScore };
			}

			int score = 0;
			var nextLinks = new List<FireLink>();
			if (checkedSpots == null)
			{
				checkedSpots = new List<IntVector2>();
			}
			// checkedSpots is shared across the whole recursion. Each cell is counted at most
			// once, and two bombs that cover each other cannot recurse forever.
			checkedSpots.Add(initial.Position);

			switch (initial.Item.bonus)
			{
				case BonusType.HorizontalBomb:
				case BonusType.VerticalBomb:
					score += The.Config.FireLineBombScore;
					break;
				case BonusType.AreaBomb:
					score += The.Config.Fire3x3BombScore;
					break;
				default:
					return null;
			}

			IEnumerable<Cell> affectedCells = null;
			switch (initial.Item.bonus)
			{
				case BonusType.HorizontalBomb:
				case BonusType.VerticalBomb:
					var bounds = GetLineBonusBounds(initial.Position, initial.Item.bonus == BonusType.HorizontalBomb);
					affectedCells = EnumerateCells(bounds.Item1, bounds.Item2);
					break;
				case BonusType.AreaBomb:
					// The 3x3 area is clamped to coordinates 0..8. A bomb at (0,4) covers x 0..1
					// and y 3..5, which is six cells.
					int fromX = Math.Max(initial.Position.X - 1, 0);
					int fromY = Math.Max(initial.Position.Y - 1, 0);
					int toX = Math.Min(initial.Position.X + 1, 8);
					int toY = Math.Min(initial.Position.Y + 1, 8);
					affectedCells = EnumerateCells(new IntVector2(fromX, fromY), new IntVector2(toX, toY));
					break;
			}

			// Example: a horizontal bomb in a full row of nine plain marbles scores
			// FireLineBombScore plus 8 × BonusKillMarbleScore. Its own cell was already marked as
			// checked.
			foreach (var cell in affectedCells)
			{
				if (!checkedSpots.Contains(cell.Position) && cell.Item != null)
				{
					score += The.Config.BonusKillMarbleScore;
					checkedSpots.Add(cell.Position);
					if (cell.Item.bonus != BonusType.None)
					{
						var link = RoughlyPredictBonusFire(cell, checkedSpots);
						if (link != null)
						{
							nextLinks.Add(link);
						}
					}
				}
			}
			return new FireLink { Type = initial.Item.bonus, Position = initial.Position, Score = score, NextLinks = nextLinks };
		}

		/// <summary>
		/// Scans outward from the start cell in both directions until a null cell is found. Each
		/// bound stops one short of that gap, and it stays at 0 or 8 if no gap is found. For a
		/// horizontal line starting at x=5 with only x=2 missing, the span is x 3..8. The result is
		/// the start and end corners of the line.
		/// </summary>
		private Tuple<IntVector2, IntVector2> GetLineBonusBounds(IntVector2 initial, bool horizontal)
		{
			int min = 0;
			int max = 8;
			if (horizontal)
			{
				for (int x = initial.X; x >= 0; x--)
				{
					if (board.GetCell(x, initial.Y) == null)
					{
						min = x + 1;
						break;
					}
				}
				for (int x = initial.X; x <= 8; x++)
				{
					if (board.GetCell(x, initial.Y) == null)
					{
						max = x - 1;
						break;
					}
				}
			}
			else
			{
				for (int y = initial.Y; y >= 0; y--)
				{
					if (board.GetCell(initial.X, y) == null)
					{
						min = y + 1;
						break;
					}
				}
				for (int y = initial.Y; y <= 8; y++)
				{
					if (board.GetCell(initial.X, y) == null)
					{
						max = y - 1;
						break;
					}
				}
			}
			int startX = horizontal ? min : initial.X;
			int endX = horizontal ? max : initial.X;
			int startY = horizontal ? initial.Y : min;
			int endY = horizontal ? initial.Y : max;
			return new Tuple<IntVector2, IntVector2>(new IntVector2(startX, startY), new IntVector2(endX, endY));
		}

		/// <summary>
		/// On timed levels the board is hidden and its opacity set to zero. Outside the intro, the
		/// in-game menu opens unless a helper is showing or the menu is already open.
		/// </summary>
		public override void OnWindowDeactivated()
		{
			if (hasTimeLimit)
			{
				isBoardHidden = true;
				boardContainer.Opacity = 0.0f;
			}
			if (!intro)
			{
				if (!powerUpHelperShown && !goalHelperShown && !inGameMenuControl.Opened)
				{
					inGameMenuControl.Show(true);
				}
			}
		}

		public override void OnWindowActivated()
		{
		}

		/// <summary>
		/// Only the four extra goal types have counts in the level info. Any other type returns 0.
		/// </summary>
		public int GetExtraGoalCount(GoalType goalType)
		{
			// Assumes the goal type to be one of the extra goals
			switch (goalType)
			{
				case GoalType.AreaBomb: return info.areaBombGoal;
				case GoalType.Ice: return info.iceBreakGoal;
				case GoalType.Trash: return info.destroyTrashGoal;
				case GoalType.LineBomb: return info.lineBombGoal;
				default: return 0;
			}
		}

		/// <summary>
		/// No music plays during the intro. Las Vegas uses its own track. The other cities play the
		/// full tracks when the VO bundle attaches and the _CUT tracks when it does not.
		/// </summary>
		void StartMusic()
		{
			if (!intro)
			{
				if (city == City.LasVegas)
				{
					The.SoundManager.PlayMusic("LasVegas/LV_Match3", true, 1.0f);
				}
				else if (DLCBundles.VO.Attach())
				{
					The.SoundManager.PlayMusic(info.isSecondary ? "Secondary" : "Saga_Ingame1_", true, 1.0f);
				}
				else
				{
					The.SoundManager.PlayMusic(info.isSecondary ? "Secondary_CUT" : "Saga_Ingame1_CUT", true, 1.0f);
				}
			}
		}

		/// <summary>
		/// Closes the goal helper first, then the power-up helper, then the open menu; otherwise it
		/// asks to exit. During the intro, with no helper shown, nothing happens. It always returns
		/// true, so the press is consumed.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (goalHelperShown)
			{
				HideGoalHelper();
			}
			else if (powerUpHelperShown)
			{
				HidePowerUpHelper();
			}
			else if (!intro)
			{
				if (inGameMenuControl.Opened)
				{
					inGameMenuControl.ToggleMenu();
				}
				else
				{
					WantExit();
				}
			}
			return true;
		}

		public bool IsIdle()
		{
			return state == State.Idle;
		}

		/// <summary>
		/// Chooses up to three main marble letters and lists the remaining ones, but only when the
		/// board has blocker bombs; otherwise both outputs stay empty. It starts from the distinct
		/// letters of the kinds stored in blocker bombs. Then it adds "1", "2" and "3" for the
		/// Tech, Art and Sci goals when items contains them. Last, it fills from items in order.
		/// </summary>
		private void AdjustDifficultyForColorBlockers(string items, out string mainMarbles, out string otherMarbles)
		{
			mainMarbles = otherMarbles = "";
			var letterByKind = LevelCompileTime.itemNames;
			var marblesInBomb = "";
			if (board.NumBlockerBombs() > 0)
			{
				foreach (var color in board.EnumerateCells().Where(c => c.Item != null && c.Item.kind == -9))
				{
					if (color.Item != null && !marblesInBomb.Contains(letterByKind[color.Item.blockerBombBasisItemKind]))
					{
						marblesInBomb += letterByKind[color.Item.blockerBombBasisItemKind].ToString();
					}
				}

				// A new unseeded Random is created on every call. When more than three bomb
				// letters exist, which ones survive varies between calls.
				var rng = new System.Random();
				while (marblesInBomb.Length > 3)
				{
					var index = rng.Next(marblesInBomb.Length);
					marblesInBomb = marblesInBomb.Remove(index, 1);
				}
				mainMarbles = marblesInBomb;

				if (mainMarbles.Length < 3)
				{
					var goalTypes = new[] { GoalType.Tech, GoalType.Art, GoalType.Sci };
					for (int i = 0; i < goalTypes.Length; i++)
					{
						var number = (i + 1).ToString();
						if (goals.ContainsKey(goalTypes[i]) && mainMarbles.Length < 3 && items.Contains(number) && !mainMarbles.Contains(number))
						{
							mainMarbles += number;
						}
					}

					if (mainMarbles.Length < 3)
					{
						for (int i = 0; i < items.Length; i++)
						{
							if (!mainMarbles.Contains(items[i]))
							{
								mainMarbles += items[i].ToString();

								if (mainMarbles.Length >= 3)
								{
									break;
								}
							}
						}
					}
				}

				// Example: items "12345", a bomb letter "4", and Tech and Sci goals give main
				// "413". Except then yields the distinct remaining characters in order, "25".
				otherMarbles = new string(items.Except(mainMarbles).ToArray());
			}
		}
	}
}
