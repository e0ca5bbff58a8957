using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using Lime;
using System.Runtime.CompilerServices;
using Match.Tutorial;
using Match.ScreensAndDialogs.Map;
using Match.Advertisement;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.Analytics.Types;
using TravelMatch.Types;
using UIKit;
#if IOS
using CoreGraphics;
using Match.iOS;
#endif

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		private float finalPowerUpHighlightDelay = 3f;
		private float finalPowerUpHighlightDuration = 3f;
		private int finalPowerUpHighlightTurnsTreshold = 3;
		private int finalPowerUpHighlightForAllGoalsTurnsTreshold = 3;
		
		private PowerUpHighlightConfig powerUpHighlightConfig = new PowerUpHighlightConfig();
		private NewPowerUpHighlightConfig newPowerUpHighlightConfig = new NewPowerUpHighlightConfig();
		private SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig = new SimplifyingPowerUpHighlightConfig();
		
		private int introPmTimer = 7;
		public int BuildingRushMultiplier = -1;
		public int[] matchedMarbles = new int[11];

		private List<Widget> extraAnimationWalls = new List<Widget>();

		protected List<PowerUpType> availablePowerUps = new List<PowerUpType>();
		protected readonly PowerUpAdState powerUpAdState = new PowerUpAdState();

		protected int soIndex = -1;
		private bool shouldUpdateScoremeter = true;
		protected State state = State.Idle;
		private float convertTurnsPitch = 1f;
		private int idleUpdatesBeforeTutorialCheck = -1;
		public bool ShowWinStats = true;

		private DataTracking.PowerUpUsageStatistics powerUpUsageStatistics = new DataTracking.PowerUpUsageStatistics();

		protected Dictionary<GoalType, Widget> goals = new Dictionary<GoalType, Widget>();
		private HashSet<GoalType> goalFlashed = new HashSet<GoalType>();
		public HashSet<GoalType> goalReached = new HashSet<GoalType>();
		private Widget[] extraGoalText = new Widget[2];
		private bool multicomboHandled = true;

		private readonly List<Action> flyingStarActions = new List<Action>();
		
		private readonly Dictionary<PowerUpType, int> PowerupCountCache = new Dictionary<PowerUpType, int>();
		
		private List<IntVector2> goalHelperCells = new List<IntVector2>();
		private List<Widget> goalHelperCellMasks = new List<Widget>();

		private List<IntVector2> powerUpHelperCells = new List<IntVector2>();
		private List<Widget> powerUpHelperCellMasks = new List<Widget>();
		private List<Widget> powerUpHelperCellHighlights = new List<Widget>();

		private List<Widget> directionCellHighlights = new List<Widget>();

		protected HashSet<GoalType> goalIncomplete = new HashSet<GoalType>();
		private Dictionary<GoalType, int> goalScores = new Dictionary<GoalType, int>();
		
		private bool updateFirst = true;
		private readonly float[] frozenTimeTiers = { 0f, 0.5f, 0.25f };

		private DateTime LastWinCheatUsed = DateTime.Now;

		private object changeBoardOpacityTagObject = new object();

		[RequireNamedArgs]
		protected GameScreen(
			City city,
			LevelInfo[ ] info,
			int soIndex,
			int tier,
			int previousAttempts,
			bool hasntBeatenYet,
			string levelTitle,
			bool showGoals,
			bool takeLifeOnExit,
			LevelIdentity levelIdentity,
			bool showManually = false,
			string path = "Shell/GameScreenNew",
			bool extraMovesVideoWatched = false,
			BoosterType ? rewardedVideoBooster = null,
			bool willBeReinitialized = false
		) : base(rootLoader != null ? RequestInitializeForPreloaded(rootLoader) : RequestInitializeForPath(path), "Show", Layer.GameScreen, showManually, DataTracking.PurchaseLocation.GameScreen, true, false)
		{
			rootLoader = null;
			this.infos = info;
			this.Tier = tier;
			this.LevelTitle = levelTitle;
			this.LevelIdentity = levelIdentity;
			this.city = city;
			this.soIndex = soIndex;
			this.previousAttempts = previousAttempts;
			this.hasntBeatenYet = hasntBeatenYet;
			this.showGoals = showGoals;
			this.takeLifeOnExit = takeLifeOnExit;
			this.extraMovesVideoWatched = extraMovesVideoWatched;
			this.rewardedVideoBooster = rewardedVideoBooster;
			this.willBeReinitialized = willBeReinitialized;

			WheelOfFortuneAdvertisement wofAdvertisement = (WheelOfFortuneAdvertisement)The.AdvertisementManager.GetAdvertisement(AdvertisementLocation.WheelOfFortune);
			wofAdvertisement.ResetLevelAttempt();
		}

		/// <summary>
		/// Returns a <see cref="Widget"/> where the current progress of goals
		/// is displayed.
		/// Does not have to be one of the <see cref="Root"/>'s children.
		/// </summary>
		protected virtual Widget GetLeftTopGroup()
		{
			return Root["UILeftTopGroupRotation"];
		}

		protected virtual Widget GetGameScreenRoot()
		{
			return Root;
		}
		
		private void TryApplyNewGameScreenUI()
		{
			void TryApplyNewUIForWidget(Widget parent, string name)
			{
				if (The.Config.UseNewGameScreenUI)
				{
					Widget oldUI = parent.TryFind<Widget>(name);
					Widget newUI = parent.TryFind<Widget>($"{name}_New");
					if (oldUI != null && newUI != null)
					{
						oldUI.UnlinkAndDispose();
						newUI.Id = name;
					}
				}
				else
				{
					Widget newUI = parent.TryFind<Widget>($"{name}_New");
					newUI?.UnlinkAndDispose();
				}
			}

			Widget gameScreenRoot = GetGameScreenRoot();
			Widget leftTopGroup = GetLeftTopGroup();
			Widget overlay = Root["GoalHelper"];

			if (The.Config.UseNewGameScreenUI)
			{
				gameScreenRoot.RunAnimation("NewUI", "UIupdate");
			}
			else
			{
				gameScreenRoot.RunAnimation("OldUI", "UIupdate");
			}
			
			Widget counterGroup = Root["BoosterButton"];
			
			TryApplyNewUIForWidget(leftTopGroup, "LevelGroupOnScreen");
			TryApplyNewUIForWidget(leftTopGroup, "BonusGroup");
			TryApplyNewUIForWidget(leftTopGroup, "OkeyGroupTime");
			TryApplyNewUIForWidget(leftTopGroup, "OkeyGroup");
			TryApplyNewUIForWidget(leftTopGroup, "LimitsGroup");
			TryApplyNewUIForWidget(leftTopGroup, "GoalsGroup");
			TryApplyNewUIForWidget(leftTopGroup, "SOGoalsGroup");
			TryApplyNewUIForWidget(leftTopGroup, "Scoremeter");
			TryApplyNewUIForWidget(leftTopGroup, "ScoremeterEverest");
			TryApplyNewUIForWidget(leftTopGroup, "ScoremeterBigBarrierReef");
			TryApplyNewUIForWidget(leftTopGroup, "ScoremeterYucatan");
			TryApplyNewUIForWidget(counterGroup, "CounterGroup");
			
			TryApplyNewUIForWidget(overlay, "Ani");

			Widget goalRoot = gameScreenRoot["Goals"];
			
			for (int i = 1; i <= 4; ++i)
			{
				TryApplyNewUIForWidget(goalRoot[$"Goal0{i}"], "IcoGoalGroup");
			}

			Widget soGoalRoot = gameScreenRoot["SOGoals"];
			TryApplyNewUIForWidget(soGoalRoot["Goal01"], "IcoGoalGroup");
		}

		private void InitBackground(ISprite background)
		{
			if (BonusLevel)
			{
				Node bonusBackground = Root.Nodes.FirstOrDefault(n => n.Id != null && n.Id == "BG");
				bonusBackground?.TryRunAnimation("BonusLevel", null, 0d);
			}

			if (!Root["BG"].TryRunAnimation(city.Id(), null, 0d))
			{
				Root["BG"].RunAnimation("Def", null);
			}

			if (background != null)
			{
				Root["BGBlur/BG"].Sprite = background;
				Root["BGBlur"].Visible = true;
				Root["BG"].Visible = false;
			}

			float backgroundScale = Mathf.Max(The.World.Width, The.World.Height) / 1366f;
			if (backgroundScale >= 1f)
			{
				string backgroundId = city.UsingNewGameScreenBackground() ? "BGBlur" : "BG";
				Root[backgroundId].Scale *= backgroundScale;
			}
		}

		protected LevelIdentity LevelIdentityWithActualCity
		{
			get { return new LevelIdentity(city, LevelIdentity.Index, LevelIdentity.SubIndex); }
		}

		private Widget PrepareDecorativeEventFlyingAnimationTemplate()
		{
			Widget template = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingDecorativeItem", true);
			if (!The.EventManager.DecorativeEvent.IsActiveAndNotCompleted() || The.Progress.DecorativeEventData.CurrentProgress == null)
			{
				return template;
			}

			Node itemGroup = template["ItemGroup"];
			Widget icon = Node.Load<Widget>(Match.DecorativeEvents.DecorativeEvent.GetFolderPath(The.Progress.DecorativeEventData.CurrentProgress) + "/BoardDecorativeItem", null, false);
			itemGroup.Nodes.Clear();
			itemGroup.AddNode(icon);
			icon.Id = "Ico";
			icon.Pivot = Vector2.Zero;

			Node secondItemGroup = template["ItemGroupM"];
			Node iconCopy = icon.Clone();
			iconCopy.Unlink();
			secondItemGroup.Nodes.Clear();
			secondItemGroup.AddNode(iconCopy);
			return template;
		}

		private Widget PrepareDecorativeEventLiteFlyingAnimationTemplate()
		{
			Widget template = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingDecorativeLiteItem", true);
			if (!The.EventManager.DecorativeEventLite.CanSpawnBoardItems() || The.Progress.DecorativeEventLiteData.CurrentProgress == null)
			{
				return template;
			}

			Node itemGroup = template["ItemGroup"];
			Widget icon = Node.Load<Widget>(Match.DecorativeEventsLite.DecorativeEventLite.GetFolderPath(The.Progress.DecorativeEventLiteData.CurrentProgress) + "/BoardDecorativeItem", null, false);
			itemGroup.Nodes.Clear();
			itemGroup.AddNode(icon);
			icon.Id = "Ico";
			icon.Pivot = Vector2.Zero;

			Node secondItemGroup = template["ItemGroupM"];
			Node iconCopy = icon.Clone();
			iconCopy.Unlink();
			secondItemGroup.Nodes.Clear();
			secondItemGroup.AddNode(iconCopy);
			return template;
		}

		private Widget PrepareTicketManiaFlyingAnimationTemplate()
		{
			Widget template = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingTicketManiaItem", true);
			Match.BuildYourIsland.TicketMania.TicketMania ticketMania = The.EventManager.TicketMania;
			if (!ticketMania.CanSpawnBoardItems())
			{
				return template;
			}

			Node itemGroup = template["ItemGroup"];
			Widget icon = Node.Load<Widget>(ticketMania.GetBoardItemPath(), null, false);
			itemGroup.Nodes.Clear();
			itemGroup.AddNode(icon);
			icon.Id = "Ico";
			icon.Pivot = Vector2.Zero;

			Node secondItemGroup = template["ItemGroupM"];
			Node iconCopy = icon.Clone();
			iconCopy.Unlink();
			secondItemGroup.Nodes.Clear();
			secondItemGroup.AddNode(iconCopy);
			return template;
		}

		protected virtual void OnAfterInitialized()
		{
			uiTasks.Add(UpdateBonusTip);
			Update(0);
			Initialized = true;
			Match.Testing.Bot.UpdateGameScreenInstance(this);
		}

		/// <param name="reinitialization">True if game screen should init to continue the game.
		/// This is a move for reviving (via rewards).
		/// This is not a move for resetting, in this case, the game screen is closed and reopened.
		/// </param>
		protected IEnumerator<object> Init(bool showGoals, PlayBoard prevBoard = null, bool reinitialization = false)
		{
			LegacyBoardUpdates = The.Config.LegacyBoardUpdates;

			if (prevBoard != null || reinitialization)
			{
				collectedHiddenObjects = 0;
				collectedGeneratorItems = 0;
				droppedStones = 0;
				displayTechScore = 0;
				displaySciScore = 0;
				displayArtScore = 0;
				matchedMarbles = new int[11];
				displayScore = 0;
				elapsedTime = 0;
				finishTurns = 0;
				displayFinishTurns = false;
				finishTurnsInitial = 0;
				convertTurnsPeriod = 0;
				convertTurnsPitch = 1f;

				if (reinitialization)
				{
					lastBoardExtraAnimationStage = 0;
					extraAnimation = null;
					clearWallsGoal = 0;
				}
				else
				{
					lastBoardExtraAnimationStage += currentExtraAnimationStage;
				}
				currentExtraAnimationStage = 0;
			}

			if (LevelHelperEnabled)
			{
				difficulty = Mathf.Clamp(previousAttempts + (LaunchedFromEditor ? 0 : The.Progress.GetLevelHelperBonus()) + info.DefaultLevelHelper, 0, info.MaxLevelHelper);
			}
			else
			{
				difficulty = 0;
			}

			if (boardLoader == null && savedBoardLoader == null)
			{
				boardLoader = new NodeAssetLoader<Lime.Frame>(
					"Shell/Board",
					null
				);
				boardLoader.LoadAsync();
			}

			yield return boardLoader?.LoadAsync();

			Lime.Frame boardAsset = null;
			if (willBeReinitialized)
			{
				if (savedBoardLoader == null)
				{
					savedBoardLoader = boardLoader;
				}

				yield return AssetLoader.ThreadPool.EnqueueAssetsSafeWorkAndWait(
					() => { boardAsset = savedBoardLoader.Asset.Clone<Lime.Frame>(); }
				);
			}
			else
			{
				boardAsset = boardLoader.Asset;
			}

			Board = new PlayBoard(EoCTournamentLevel ? 2 : Match.Board.VersionFromCity(city), true, boardAsset);
			boardLoader = null;
			Board.UpdateAnimatableMarbleOnMatch();

			bool prepareForReplay = Tier > 2;

			Board.TierReplay = prepareForReplay;
			Board.SoIndex = soIndex;

			if (BoardRandomProvider.Debug && !PreventLoggerInjection)
			{
				Match.BoardLogger.Log log = new Match.BoardLogger.Log(LevelIdentity);
				Board.InjectLogger(log);
			}

			// -1 indicated the seed is to be determined
			int _seed = info.randomSeed > 0 ? info.randomSeed : IsMatch3TestingRunning ? -1 : Toolbox.LogicRng.Next();
			if (_seed > -1)
			{
				Logger.Debug($"GameScreenSeed: {_seed}");
				Board.TrashingRng = BoardRandomProvider.New("gs_trashingrng", _seed);
				Toolbox.LogicRng = BoardRandomProvider.New("gs_logicrng", _seed);
				Lime.Mathf.RandomGenerator = BoardRandomProvider.New("gs_randomgenerator", _seed);
			}

			if (Toolbox.CheatsEnabled())
			{
				Board.Score += DebugIntialScore;
				DebugIntialScore = 0;
				Board.OnCellSelected = () =>
				{
					if (!Match.Testing.Bot.Running)
					{
						Match.Testing.Bot.SavedCheckpoint = new Match.Testing.Bot.TurnCheckpoint(Board);
						Match.Testing.Bot.SaveCheckpoint(Match.Testing.Bot.SavedCheckpoint, Board, this);
					}
				};
			}

			Board.AfterBlockerBombBlast += () =>
			{
				targetShakeAmplitude = 10;
			};

			foreach (ILevelAllowedItemsRangeOverrider overrider in The.EventManager.GetBoardOverriderEvents())
			{
				if (!overrider.ShouldReplaceItemsSprite(info, Tier)) continue;
				if (!overrider.TryGetTargetItem(out ItemKind itemKind)) continue;
				if (info.IsMarbleReplacement(itemKind))
				   Board.SetMarbleSprite((int)itemKind, overrider.GetItemSpriteReplacement());
			}

			if (Toolbox.IsSkinEnabled(Skins.Halloween))
			{
				Board.SetMarbleSprite(4, new SerializableSprite("Shell/Board/Items/Pumpkin11"));
			}

			if (Toolbox.SnowflakeReplacementEnabled())
			{
				Board.SetMarbleSprite(10, new SerializableSprite("Shell/Board/Items/Snowflake17"));
			}

			if (Toolbox.PinkFlowerReplacementEnabled())
			{
				Board.SetMarbleSprite(8, new SerializableSprite("Shell/Board/Items/Flower15"));
			}

			string boardJson = info.ActualBoard;
			string items = info.ActualItems;

			inGameTutorial = new InGameTutorial(Root, Board, this);

			bool pregenBoard = true;
			if (preloadedBoard == null)
			{
				pregenBoard = false;
				using (var stream = new StringReader(boardJson))
				{
					Board.Load(stream, false);
				}
			}

			Board.SpawnMoreBlockerBomb = info.blockerBombs;
			Board.BlockerBombSpawnInterval = info.blockerBombInterval;
			Board.BlockerBombCapacity = info.blockerBombCapacity;

			haveBlockerBombs = Board.SpawnMoreBlockerBomb > 0 || Board.HaveBlockerBombs(false);


			bool unlockedByVouchers = TimeServer.GetTime(false) < The.Progress.GetCityData(city).UnlockedUntil && !city.IsUnlockedInFlow(The.Progress);

			mainMarblesWeight = otherMarblesWeight = -1;
			bool levelHelperEnabled = IsLevelHelperEnabled();
			items = !levelHelperEnabled ? items : AdjustDifficulty(items, unlockedByVouchers, haveBlockerBombs, out mainMarblesWeight, out otherMarblesWeight);

			Board.SetAllowedItems(items);

			hasAdjustedDifficulty = !haveBlockerBombs;

			if (!pregenBoard)
			{
				Board.Create();
			}

			yield return null;

			losingBecauseOfTimeBombs = false;
            Board.CustomSpawnWeights = info.CustomSpawnWeights;

			LevelPlaySummary = new LevelPlaySummary(info);
			LevelPlaySummary.TilesGoal = Board.NumArmoredTiles(false, true);
			LevelPlaySummary.StartingTime = DateTime.Now;
			LevelPlaySummary.IsLevelHelperEnabled = levelHelperEnabled;
			LevelPlaySummary.CurrentLevelHelper = GetCurrentLevelHelper();

			trashPeriodFactor = -1;
			Board.TrashPeriod = !levelHelperEnabled ? info.trashPeriod : AdjustTrashPeriod(info.trashPeriod, unlockedByVouchers, out trashPeriodFactor);

			Board.SpawnMoreStones = info.stones;
            Board.StoneSpawnInterval = info.stoneInterval;
            Board.SpawnMoreExtraMovesBombs = info.extraMovesBombs;
            Board.ExtraMovesBombSpawnInterval = info.extraMovesBombInterval;
            Board.ExtraMovesBombMoves = info.extraMovesBombMoves;
            Board.ShufflePredefindedMarblesDisabled = info.ShufflePredefindedMarblesDisabled;
            Board.ScoreMultiplier = info.scoreMultiplier;

			int homeLevel = LevelIdentity == null ? -1 : LevelIdentity.Index;
			int homeSubLevel = LevelIdentity == null ? -1 : LevelIdentity.SubIndex;

			if (info.randomSeed > 0)
            {
                Board.StabilizeSpawns();
            }

			// Special early level behavior for Sydney.
			if (city == City.Sydney)
            {
				int blockerBombTipLevel = The.Config.ShowSpawnBombTipLevel;
				int lightningTipLevel = The.Config.ShowSpawnLightningTipLevel;

				Board.ShowBombSpawnTips = The.Progress.GetCityData(City.Sydney).IsLevelCompleted(blockerBombTipLevel) || !(homeLevel < blockerBombTipLevel);
				Board.ShowLightningSpawnTips = The.Progress.GetCityData(City.Sydney).IsLevelCompleted(lightningTipLevel) || !(homeLevel < lightningTipLevel);
            }

			if (NewSO())
			{
				boardContainer = ((Widget)Root)["BoardContainerNEWSO"] as Lime.Frame;
			}
			else
			{
				boardContainer = ((Widget)Root)["BoardContainer"] as Frame;
			}

			Board.Attach(boardContainer, LegacyBoardUpdates);

			if (!LegacyBoardUpdates)
			{
				UpdateBehaviourChain.Add(Board.UpdateBehaviourNode);
			}

			if (IsMatch3TestingRunning)
			{
				Board.SwitchToMouseSimulatorInputSource();
			}
			else
			{
				Board.SwitchToFrameInputSource();
			}

			boardContainer.HitTestTarget = true;

			Board.Preload();

			hiddenObjectGoal = Board.NumHiddenObjects(false);
			clearTilesGoal = hiddenObjectGoal > 0 ? 0 : Board.NumArmoredTiles(false, true);
			deliverStoneGoal = Board.NumCornerstones(false, false, true);
			matchAroundGoal = Board.NumMatchArounds(false);
			turnLimit = AdjustTurnLimit(city, info, Tier, homeLevel, homeSubLevel);
			spreadCarpetGoal = Board.NumCellsWithCarpet(false, true) == 0 ? 0 : Board.NumCellsWithoutCarpet(false, true);

			timeLimit = AdjustTimeLimit(city, info, Tier, homeLevel, homeSubLevel);

			if (timeLimit > 0)
			{
				visibleTimeLimit = timeLimit;
				hasTimeLimit = true;
			}
			else
			{
				hasTimeLimit = false;
			}

			if (Testing)
			{
				Board.StabilizeSpawns();
			}

			yield return InitInternal(showGoals, prevBoard, reinitialization);
		}

		protected virtual void SubscribeUpdates(PlayBoard prevBoard)
		{
			if (prevBoard == null)
			{
				if (LegacyBoardUpdates)
				{
					Root.Updating += Update;
				}
				else
				{
					Root.Updating += UpdatePingPong;
					Root.Updated += Updated;
				}
			}
		}

		protected virtual void OnTicketManiaItemCollected(Item item)
		{
			if (soIndex == -1 && !TryAnimateTicketManiaFlyingItem(item))
			{
				The.EventManager.TicketMania.OnItemCollected();
			}
		}

		protected virtual bool OnMarbleCollected(ItemKind type, Vector2 pos)
		{
			LevelPlaySummary.MarblesMatched++;
			
			GoalType goalType = type.GetGoalTypeFromMarbleKind();
			bool isValidatorItem = goals.ContainsKey(goalType);
			bool isGoalAlreadyReached = goalReached.Contains(goalType);

			if (isValidatorItem && !isGoalAlreadyReached)
			{
				Root
					.Tasks
					.Add(FlyMarbleTask(pos, type), itemFlyingToGoalTag)
					.Advance(0.0f);
				return true;
			}
			else
			if (!Match.Testing.Bot.Running && Board.ShouldAnimateMarbleOnMatch(type))
			{
				if (soIndex == -1 && TryAnimateMarbleEventFlyingItem(pos, type))
					return true;
			}

			if (The.EventManager.ActualCascadeEvent.ShouldAnimateMarbles(type))
			{
				if (soIndex == -1 && Tier <= 2 && TryAnimateCascadeEventFlyingItem(pos, type))
					return true;
			}

			matchedMarbles[(int)type]++;

			if (!LaunchedFromEditor)
			{
				if (The.EventManager.MarbleEvent.ShouldReplaceItems(info, Tier) && info.IsMarbleReplacement(type))
				{
					The.EventManager.MarbleEvent.TrySetCollected(type);
				}

				if (The.EventManager.ActualCascadeEvent.ShouldReplaceItems(info, Tier) && info.IsMarbleReplacement(type))
				{
					The.EventManager.ActualCascadeEvent.TrySetCollected(type);
				}
			}

			return false;
		}

		protected virtual void OnDecorativeLiteItemCollected(Item item)
		{
			if (soIndex == -1 && !TryAnimateDecorativeEventLiteFlyingItem(item))
			{
				The.EventManager.DecorativeEventLite.TrySetCollected();
			}
		}

		protected virtual void OnDecorativeItemCollected(Item item)
		{
			if (soIndex == -1 && !TryAnimateDecorativeEventFlyingItem(item))
			{
				The.EventManager.DecorativeEvent.TrySetCollected();
			}
		}

		private void LoseBingoBall()
		{
			Bingo bingo = The.EventManager.ActualBingo;
			if (bingo.IsActive())
			{
				Match.ScreensAndDialogs.Map.ReefCityMap.ReefBranch branch = bingo.Gift.CurrentReefBranch;
				ExtendedLevelIdentity reinitializedLevel = LevelIdentityWithActualCity
					.ToExtendedLevelIdentity(branch, Tier);
				if (bingo.Gift.ShouldContainBingoBallsOnLevel(LevelIdentityWithActualCity, Tier))
				{
					bingo.Gift.InitializeWithLevel(reinitializedLevel);
					bingo.Progress.CompletedRewardLevels.Add(reinitializedLevel);
					The.ApplicationData.Save();
				}
				else
				{
					bingo.Gift.InitializeWithLevel(null);
				}
			}
		}

		public override void OnWindowDeactivated()
		{
			if (hasTimeLimit)
			{
				UIKit.UIView view = ((Lime.Window)The.Application.Window).UIView;
				UIVisualEffectView blurView = new UIVisualEffectView(UIBlurEffect.FromStyle(UIBlurEffectStyle.ExtraDark));
				coverView = blurView;
				coverView.Frame = view.Bounds;
				view.AddSubview(coverView);
				isBoardHidden = true;
				boardContainer.Opacity = 0f;
			}

			inGameMenuControl.OnWindowDeactivated();
		}

		public override void OnWindowActivated()
		{
			if (hasTimeLimit && coverView != null)
			{
				coverView.Hidden = true;
				coverView.RemoveFromSuperview();
				coverView = null;
			}

			if (!IsTopDialog() && inGameMenuControl.IsOpened)
			{
				inGameMenuControl.Hide();
			}
		}

		#region Cheats

		public int GetExtraGoalCount(GoalType goalType)
		{
			switch (goalType)
			{
				case GoalType.AreaBomb:
					return info.areaBombGoal;

				case GoalType.Ice:
					return info.iceBreakGoal;

				case GoalType.Trash:
					return info.destroyTrashGoal;

				case GoalType.LineBomb:
					return info.lineBombGoal;

				default:
					return 0;
			}
		}

		#endregion

		protected override void AfterShow()
		{
			if (!info.noMusic)
			{
				StartMusic();
			}
			else
			{
				The.SoundManager.StopMusic(1f);
			}

			base.AfterShow();
		}

		private void StartMusic()
		{
			if (DLCBundles.VO.Attach())
			{
				The.SoundManager.PlayMusic((info.isSecondary) ? "Secondary" : "Saga_Ingame1_", true, 1f, 0.5f);
			}
			else
			{
				The.SoundManager.PlayMusic((info.isSecondary) ? "Secondary_CUT" : "Saga_Ingame1_CUT", true, 1f, 0.5f);
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			BackButtonPressed.SafeInvoke();
			SoundManager.StopAllSounds("PaperKiteLoop");

			if (IsMatch3TestingRunning)
			{
				// Disable back button in test mode
				return true;
			}

			if (CiapPopup != null)
			{
				CloseCiapPopup(false, null);

				return true;
			}

			if (goalHelperShown)
			{
				HideGoalHelper(false, null);
				return true;
			}

			if (powerUpHelperShown && !powerUpAdState.IsPowerUpInUsing)
			{
				HidePowerUpHelper(false, true);
				return true;
			}

			return false;
		}

		#region State-related stuff

		public bool IsIdle()
		{
			return state == State.Idle;
		}

		public bool IsWon { get { return state == State.Won; } }

		#endregion
		
		

		public int GetCurrentLevelHelper()
		{
			if(IsLevelHelperEnabled())
				return difficulty;
			else
				return 0;
		}

		private bool IsLevelHelperEnabled()
		{
			// Do not show level helpers for streak event
			if (!LevelHelperEnabled || city.IsStreakEventCity() || (The.Progress.InfiniteLives() && !The.Config.LevelHelperEnabledWhenInfiniteLives) || (haveBlockerBombs && !colorBlockerBombHelperEnabled))
			{
				return false;
			}

			if (city == City.Sydney && Tier == 0 && LevelIdentity != null && LevelIdentity.Index < 10)
			{
				return false;
			}

			// In most cases master tier levels shouldn't have LH.
			// However, some master tier levels in some cities make use of LH to improve the overall difficulty of the level.
			// There should be a config setting to check if its use is disabled in a given city.

			bool masterTierLevelHelperEnabled = false;
			if (The.Config.LevelHelperConfigPerCity.TryGetValue(city, out var levelHelperConfig))
			{
				masterTierLevelHelperEnabled = levelHelperConfig.MasterTierLevelHelperEnabled;
			}

			if (Tier == 3 && !masterTierLevelHelperEnabled)
			{
				return false;
			}

			return true;
		}
	}
}
