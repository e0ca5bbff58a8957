/*
 * Runs the dialog shown when a level reaches its limit, offering three exits: Ok continues by
 * using an owned power-up or buying one pack with coins, the wheel button opens a wheel-of-fortune
 * dialog, and Cancel leads to losing the level. The constructor reads goals, scores and power-up
 * stock from the GameScreen and from The.Progress, lays out the widgets and attaches the button
 * handlers. A private DialogState field decides which clicks are accepted and is advanced by the
 * coroutines for confirmation and exit. Coins spent on the wheel add up in spentOnWheel and are
 * handed to whichever caller callback ends the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using TravelMatch.Types.Sam;
using Match.ScreensAndDialogs.GameScreen;
using TravelMatch.Types.Components;
using Match.Tutorial;

namespace Match
{
	public class EndOfLimits : Dialog
	{
		/// <summary>
		/// Chooses both the power-up row and the wheel's lose reward; Unknown matches no power-up
		/// row, so no purchase is offered, and the wheel falls back to ExtraMoves.
		/// </summary>
		public enum Type
		{
			Unknown,
			Moves,
			Time,
			Bomb
		}

		/// <summary>
		/// Receives the total spent on the wheel when the player continues through Ok or a
		/// completed purchase.
		/// </summary>
		private Action<int> onOk;
		/// <summary>
		/// Set only while the wheel tutorial is open, where it closes the tutorial scene on the
		/// next wheel click; the tutorial's release callback clears it again.
		/// </summary>
		private Action BtnWoFClicked;
		/// <summary>
		/// Non-null only when the player owns none of the matching power-up; Ok then buys a pack
		/// instead of just continuing.
		/// </summary>
		private PowerUpType? buyPowerUp;
		private City city;
		private int buyPowerUpPrice;
		private int buyPowerUpQuantity;
		private ScoreUpdater goldCounter;
		private readonly GameScreen gameScreen;
		private int level, subLevel;
		private int boardScore, artScore, techScore, scienceScore;
		private bool isHard, eocTournamentLevel;
		/// <summary>
		/// Sums the spending reported by every wheel callback during this dialog's life, so several
		/// spins add together.
		/// </summary>
		private int spentOnWheel;
		private string levelTitle;
		private int tier;
		/// <summary>
		/// Ok and the wheel button act only in Initial or Confirmation, and Cancel only in Initial
		/// or Confirmation; the Pending states block all three while animations run.
		/// </summary>
		private enum DialogState
		{
			Initial,
			Wheel,
			ConfirmationPending,
			Confirmation,
			ExitPending,
			Exit
		}
		private DialogState state;
		private bool rewardVideoWatched;

		protected override bool DisableBackgroundRendering => true;
		protected override bool DisableBackgroundUpdating => true;

		/// <summary>
		/// Filled by LostResourcesBubble through RegisterLoseAnimation; Exit starts them all at
		/// once and waits for every one.
		/// </summary>
		private List<Func<IEnumerator<object>>> registeredLoseAnimations = new List<Func<IEnumerator<object>>>();
		/// <summary>
		/// Filled through RegisterAfterShowingAnimation and run one after another once the exit
		/// confirmation has appeared.
		/// </summary>
		private List<Func<IEnumerator<object>>> registeredAfterShowingAnimations = new List<Func<IEnumerator<object>>>();

		public EndOfLimits(City city, Type dialogType, GameScreen gameScreen, Action<int> onOk, Action<int> onWheelExtraLife, Action<int, int> onWheelExtraMoves, Action<int, int> onWheelExtraTime, Action<int, int> onWheelColdFusion, Action<int> onLose, int level = -1, int subLevel = -1, bool rewardVideoWatched = false) : 
			base("Shell/EndOfLimits.Sam", "Show", Layer.Dialog)
		{
			this.gameScreen = gameScreen;
			this.rewardVideoWatched = rewardVideoWatched;
			this.isHard = gameScreen.info.IsHard;
			SamSkin skin = city.GetSamSkin();
			goldCounter = new ScoreUpdater(Root["CoinsBalance"]["OurCoins"], 0);
			if (gameScreen.info.IsHard) {
				Root["Hard"].Visible = true;
				Toolbox.ApplyHardLevelDecoration(Root);
			} else {
				// A child id may list several city names separated by '|'; the first child whose
				// list holds this city is shown and CoolShade is hidden, and with no match both
				// stay as loaded.
				Node cityNode = ((Node)Root).Nodes.FirstOrDefault(n => n.Id.Split('|').Contains(city.ToString()));
				if (cityNode != null) {
					cityNode.AsWidget.Visible = true;
					Root["CoolShade"].Visible = false;
				}
			}
			eocTournamentLevel = gameScreen.EoCTournamentLevel;
			if (eocTournamentLevel) {
				Toolbox.ApplyEoCTournamentDecoration(Root);
			}
			levelTitle = gameScreen.LevelTitle;
			tier = gameScreen.Tier;
			boardScore = gameScreen.Board.Score;
			Root.Find<SamWidget>("Sam").Skin = city.GetSamSkin();
			this.onOk = onOk;
			this.city = city;
			this.level = level;
			this.subLevel = subLevel;
			artScore = gameScreen.GetArtScore();
			techScore = gameScreen.GetTechScore();
			scienceScore = gameScreen.GetSciScore();
			SetupGoals();
			// Maps each dialog type to its current stock and power-up; FirstOrDefault gives null
			// for Unknown, so neither a bonus animation nor a purchase is set up.
			var powerUpDetail = new[] {
				new { Type = Type.Moves, quantity = The.Progress.PowerUpExtraMovesCount, PowerUp = PowerUpType.ExtraMoves },
				new { Type = Type.Time, quantity = The.Progress.PowerUpExtraTimeCount, PowerUp = PowerUpType.ExtraTime },
				new { Type = Type.Bomb, quantity = The.Progress.PowerUpFreezerCount, PowerUp = PowerUpType.BombFreeze },
			}.FirstOrDefault(c => c.Type == dialogType);
			if (powerUpDetail != null) {
				// For example Type.Time with zero ExtraTime stock runs "TimeNoBonus" and sets
				// buyPowerUp to ExtraTime.
				if (powerUpDetail.quantity > 0) {
					Root["Dialog"].RunAnimation($"{powerUpDetail.Type}HaveBonus", "BonusType");
				} else {
					Root["Dialog"].RunAnimation($"{powerUpDetail.Type}NoBonus", "BonusType");
					buyPowerUp = powerUpDetail.PowerUp;
				}
			}
			if (buyPowerUp != null) {
				// Only the first pack, index 0, is ever offered here.
				buyPowerUpPrice = PowerUps.GetPackPrices(buyPowerUp.Value)[0];
				buyPowerUpQuantity = PowerUps.GetPackQuantities(buyPowerUp.Value)[0];
			}
			// The coin balance appears only when a purchase is possible, and the price text stays
			// empty when the price is 0.
			Root["CoinsBalance"].Visible = buyPowerUp.HasValue;
			Root["Price"].Text = buyPowerUpPrice > 0 ? $"<coins> </coins>{(buyPowerUpPrice).Localize()}" : "";
			string bonusText = string.Empty;
			int powerUpQuantity = 0;
			// The counter shows the owned count, or the pack quantity prefixed with "x" when
			// buying, e.g. a pack of 3 reads "x3"; with neither it shows "0".
			if (dialogType == Type.Moves && The.Progress.PowerUpExtraMovesCount > 0) {
				powerUpQuantity = The.Progress.PowerUpExtraMovesCount;
			} else	if (dialogType == Type.Time && The.Progress.PowerUpExtraTimeCount > 0) {
				powerUpQuantity = The.Progress.PowerUpExtraTimeCount;
			}else	if (dialogType == Type.Bomb && The.Progress.PowerUpFreezerCount > 0) {
				powerUpQuantity = The.Progress.PowerUpFreezerCount;
			} else if (buyPowerUp != null) {
				powerUpQuantity = buyPowerUpQuantity;
				bonusText += "x";
			}
			var powerUpGroup = Root["BtnOk/PowerUp"];
			powerUpGroup["CounterGroup"].Components.Get<CounterComponent>().SetCustomText(bonusText + powerUpQuantity);
			// The bonus icon takes no clicks, so presses reach BtnOk's handler.
			powerUpGroup["BtnBonus"].HitTestTarget = false;

			string tutorialMsg = null;
			// This type is only used when tutorialMsg is set, and every branch that sets the
			// message also sets the type.
			var tutorialType = TutorialType.MakeMatches;

			if (dialogType == Type.Moves) {
				tutorialMsg = "[32]Try your luck, you might get +5 turns for free!";
				tutorialType = TutorialType.WheelOfFortuneExtraMoves;
			} else if(dialogType == Type.Time) {
				tutorialMsg = "[11914]Wheel of fortune: Extra time tutorial message";
				tutorialType = TutorialType.WheelOfFortuneExtraTime;
			} else if(dialogType == Type.Bomb) {
				tutorialMsg = "[11915]Wheel of fortune: Cold fusion tutorial message";
				tutorialType = TutorialType.WheelOfFortuneColdFusion;
			}

			// Marked as shown and saved before it is displayed, so it appears once even if the
			// dialog is closed early.
			if (tutorialMsg != null && !tutorialType.IsShown()) {
				tutorialType.SetAsShown(save: true);
				ShowWoFTutorial(city, tutorialMsg);
			}
			Root["BtnOk"].Clicked = () => {
				if (state == DialogState.Initial || state == DialogState.Confirmation) {
					if (buyPowerUp != null) {
						// With enough gold the pack is bought and the dialog closes; otherwise the
						// coin shop opens when allowed, or an alert is shown, and the dialog stays
						// open either way.
						if (The.Progress.Gold >= buyPowerUpPrice) {
							PerformPurchaseAndClose(buyPowerUpPrice);
							return;
						}
						if (Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins)) {
							Root.Tasks.Add(OpenLackShopTask).Advance(0);
							return;
						}
						Toolbox.LogCustomPlacement("Purchase_inability");
						new AlertDialog("[6492]Not enough coins.", Layer.Alert);
						return;
					}
					// With stock already owned, nothing is charged here; the caller gets the wheel
					// spending and the dialog closes.
					state = DialogState.Exit;
					onOk?.Invoke(spentOnWheel);
					Close();
				}
			};
			// The lambda reads spentOnWheel when Cancel finally completes, not at construction, so
			// later spins are included.
			Root["BtnCancel"].Clicked = () => CancelButtonHandler(() => onLose(spentOnWheel));
			WheelOfFortuneReward wheelLoseSpecificReward;
			// Bomb maps to ColdFusion, Time to ExtraTime, and Moves or Unknown to ExtraMoves.
			if (dialogType == Type.Bomb) {
				wheelLoseSpecificReward = WheelOfFortuneReward.ColdFusion;
			} else if (dialogType == Type.Time) {
				wheelLoseSpecificReward = WheelOfFortuneReward.ExtraTime;
			} else {
				wheelLoseSpecificReward = WheelOfFortuneReward.ExtraMoves;
			}

			var rewardConfig = wheelLoseSpecificReward.GetConfig();
			// A reward config that exists and is enabled selects the six-sector random wheel;
			// otherwise the ten-sector wheel is used with items 1, 3 and 5 showing the lose
			// reward.
			bool useRandomWheel = rewardConfig != null && rewardConfig.Enabled;

			Widget itemWidgets = Root["WheelRotated"][useRandomWheel ? "Items6" : "Items10"];
			if (useRandomWheel) {
				Root["WheelRotated"].RunAnimation("6Sectors");
				RandomWheelOfFortuneDialog.SetupRewardWidgets(itemWidgets, rewardConfig);
			} else {
				Root["WheelRotated"].RunAnimation("10Sectors");
				// Stripping "Extra" gives the animation name, e.g. ExtraMoves becomes "Moves" and
				// ColdFusion stays unchanged.
				var loseAnimationType = wheelLoseSpecificReward.ToString().Replace("Extra", "");
				itemWidgets["Item1Group"].RunAnimation(loseAnimationType);
				itemWidgets["Item3Group"].RunAnimation(loseAnimationType);
				itemWidgets["Item5Group"].RunAnimation(loseAnimationType);
			}

			Root["BtnWoF"].Clicked = () => {
				// Runs before the state check, so a wheel click closes an open tutorial.
				BtnWoFClicked?.Invoke();
				if (state == DialogState.Initial || state == DialogState.Confirmation) {
					StopAllLoopingSounds();
					var cityData = The.Progress.GetCityData(city);
					int starScore = (level > -1) && (cityData.Levels.Count > level) ? cityData.Levels[level].topScore : 0;
					// Sub-levels always use a multiplier of 1, so building rush counts as active
					// only on main levels whose multiplier is above 1.
					float multiplier = subLevel != -1 ? 1 : The.Progress.BuildingRushState.GetMultiplier(level);
					var buildingRushActive = The.EventManager.BuildingRush.IsActive(The.Progress, city) && (multiplier > 1);
					// Kept so that a spin giving Nothing or Vouchers, or closing the wheel,
					// returns the dialog to Initial or Confirmation.
					var previousState = state;
					state = DialogState.Wheel;

					if (useRandomWheel) {						
						// The result callback gets the reward, the coins spent in that dialog and
						// the reward amount, and adds the spending to the running total before
						// anything else.
						new RandomWheelOfFortuneDialog(city, rewardConfig, wheelLoseSpecificReward, (result, spentOnWheel, amount) => {
							this.spentOnWheel += spentOnWheel;
							// A real reward hides this dialog and passes the accumulated spending,
							// plus the amount where it applies, to the matching caller callback.
							if (IsNotResOrNothing(result)) {
								Hide();
								if (result == WheelOfFortuneReward.Life) {
									onWheelExtraLife?.Invoke(this.spentOnWheel);
								} else if (result == WheelOfFortuneReward.ExtraMoves) {
									onWheelExtraMoves?.Invoke(this.spentOnWheel, amount);
								} else if (result == WheelOfFortuneReward.ExtraTime) {
									onWheelExtraTime?.Invoke(this.spentOnWheel, amount);
								} else if (result == WheelOfFortuneReward.ColdFusion) {
									onWheelColdFusion?.Invoke(this.spentOnWheel, amount);
								}
							} else {
								state = previousState;
								ResumeAllLoopingSounds();
								Root["AttentionArrow"].Visible = false;
							}
							RefreshCoins();
						}, (spentOnWheel) => {
							this.spentOnWheel += spentOnWheel;
							state = previousState;
							ResumeAllLoopingSounds();
							RefreshCoins();
						}, buildingRushActive, boardScore, level, subLevel, isHard, eocTournamentLevel, artScore, techScore, scienceScore, rewardVideoWatched);
					} else {
						// Same flow as the random wheel, with an extra label text passed to the
						// fixed wheel.
						new WheelOfFortune(city, wheelLoseSpecificReward, (result, spentOnWheel, amount) => {
							this.spentOnWheel += spentOnWheel;
							if (IsNotResOrNothing(result)) {
								Hide();
								if (result == WheelOfFortuneReward.Life) {
									onWheelExtraLife?.Invoke(this.spentOnWheel);
								} else if (result == WheelOfFortuneReward.ExtraMoves) {
									onWheelExtraMoves?.Invoke(this.spentOnWheel, amount);
								} else if (result == WheelOfFortuneReward.ExtraTime) {
									onWheelExtraTime?.Invoke(this.spentOnWheel, amount);
								} else if (result == WheelOfFortuneReward.ColdFusion) {
									onWheelColdFusion?.Invoke(this.spentOnWheel, amount);
								}
							} else {
								state = previousState;
								ResumeAllLoopingSounds();
								Root["AttentionArrow"].Visible = false;
							}
							RefreshCoins();
						}, (spentOnWheel) => {
							this.spentOnWheel += spentOnWheel;
							state = previousState;
							ResumeAllLoopingSounds();
							RefreshCoins();
						}, buildingRushActive, boardScore, level, subLevel, isHard, eocTournamentLevel, artScore, techScore, scienceScore, rewardVideoWatched, "[24482] Claim and quit");
					}
				}
			};
			RefreshCoins();
		}

		/// <summary>
		/// Disables Ok and Cancel and lifts the wheel group above the tutorial scene, so only the
		/// wheel can be pressed; the release callback undoes all three changes.
		/// </summary>
		private void ShowWoFTutorial(City city, string tutorialMsg) {
			var btnOk = Root["DialogPlacement/Dialog/BtnOk"];
			var btnCancel = Root["DialogPlacement/Dialog/BtnCancel"];
			var wofGroup = Root["WoFGroup"];
			var savedLayer = wofGroup.Layer;
			btnOk.HitTestTarget = false;
			btnCancel.HitTestTarget = false;
			var info = new TutorialInfo {
				Text = tutorialMsg,
				Accent = TutorialAccent.CircleLarge,
				CalcTargetPoint = () => Root["TutorialTarget"].CalcPositionInSpaceOf(The.World),
				ForcePlacement = TutorialPlacement.Top,
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				CircleAccentRadius = 170,
				UpdateHighlightEveryFrame = true,
				SamAnimation = SamAnimation.ThinkingAndMove,
				ReleaseCallback = scene => {
					BtnWoFClicked = null;
					btnOk.HitTestTarget = true;
					btnCancel.HitTestTarget = true;
					wofGroup.Layer = savedLayer;
				},
			};
			TutorialScene tutorialScene = ShowTutorialScene(info, city);
			// One layer above the tutorial dialog keeps the wheel drawn over the tutorial dim.
			wofGroup.Layer = tutorialScene.Dialog.RootLayer + 1;
			BtnWoFClicked = () => {
				tutorialScene.Close();
			};
		}

		/// <summary>
		/// Fills widgets Goal01, Goal02 and so on, in goal order, and averages score progress with
		/// each goal's progress, each capped at 1, to choose the title animation.
		/// </summary>
		private void SetupGoals()
		{
			var goals = gameScreen.GoalTypes;
			var allCount = 0;
			// Score progress starts the sum, which is why the divisor later is allCount + 1.
			float progressPercentage = Mathf.Min((float)gameScreen.GetScore() / (float)gameScreen.info.scoreGoal, 1.0f);
			foreach (var goal in goals) {
				allCount++;
				var goalW = Root["Goal0" + allCount];
				int value = 0, target = 0;

				switch (goal) {
					case GameScreen.GoalType.Score: {
						value = gameScreen.GetScore();
						target = gameScreen.info.scoreGoal;
						goalW.RunAnimation("Score");
						}
						break;
					case GameScreen.GoalType.LineBomb: {
						value = gameScreen.Board.ExplodedLineBombs;
						target = gameScreen.info.lineBombGoal;
						goalW.RunAnimation("LineBomb");
						}
						break;
					case GameScreen.GoalType.AreaBomb: {
						value = gameScreen.Board.ExplodedAreaBombs;
						target = gameScreen.info.areaBombGoal;
						goalW.RunAnimation("AreaBomb");
						}
						break;
					case GameScreen.GoalType.Ice: {
						value = gameScreen.Board.IceCubesBroken;
						target = gameScreen.info.iceBreakGoal;
						goalW.RunAnimation("Ice");
						}
						break;
					case GameScreen.GoalType.Trash: {
						value = gameScreen.Board.TrashDestroyed;
						target = gameScreen.info.destroyTrashGoal;
						goalW.RunAnimation("Trash");
						}
						break;
					case GameScreen.GoalType.MatchAround: {
						// Subtracting what remains on the board from the goal gives the completed
						// count; MatchAround, HiddenObject, BakingMold, Carpet, Obstacle and
						// Sticker work the same way.
						value = gameScreen.GetMatchAroundGoal() - gameScreen.Board.NumMatchArounds();
						target = gameScreen.GetMatchAroundGoal();
						goalW.RunAnimation("MatchAround");
						}
						break;
					case GameScreen.GoalType.HiddenObject: {
						value = gameScreen.GetHiddenObjectGoal() - gameScreen.Board.NumHiddenObjects();
						target = gameScreen.GetHiddenObjectGoal();
						goalW.RunAnimation("HiddenObject");
						}
						break;
					case GameScreen.GoalType.Cornerstone:
						value = gameScreen.GetDeliveredStones();
						target = gameScreen.GetDeliverStoneGoal();
						goalW["DropImg"].Sprite = gameScreen.Board.GetCornerstoneSprite();
						goalW.RunAnimation("Drop");
						break;
					case GameScreen.GoalType.Walls: {
						value = gameScreen.GetCleanedWalls();
						target = gameScreen.GetClearWallsGoal();
						goalW["DropImg"].Sprite = gameScreen.Board.GetCornerstoneSprite();
						goalW.RunAnimation("Drop");
						}
						break;
					case GameScreen.GoalType.Tile: {
						value = gameScreen.GetCleanedTiles();
						target = gameScreen.GetClearTilesGoal();
						goalW.RunAnimation("Tile");
						}
						break;
					case GameScreen.GoalType.Tech: {
						value = gameScreen.GetTechScore();
						target = gameScreen.info.engineeringGoal;
						goalW.RunAnimation("Tech");
						}
						break;
					case GameScreen.GoalType.Sci: {
						value = gameScreen.GetSciScore();
						target = gameScreen.info.scienceGoal;
						goalW.RunAnimation("Science");
						}
						break;
					case GameScreen.GoalType.Art: {
						value = gameScreen.GetArtScore();
						target = gameScreen.info.aestheticsGoal;
						goalW.RunAnimation("Art");
						}
						break;
					case GameScreen.GoalType.BlockerBomb:
						value = gameScreen.Board.BlockerBombsDestroyed;
						target = gameScreen.info.blockerBombGoal;
						goalW.RunAnimation("BlockerBomb");
						break;

					case GameScreen.GoalType.Desert:
						value = gameScreen.Board.NumDesertPieces();
						// The target is twice the pieces still present, so the display shows the
						// current piece count as remaining, e.g. 4 pieces gives value 4, target 8,
						// and "4".
						target = value * 2;
						goalW.RunAnimation("Desert");
						break;

					case GameScreen.GoalType.Lightning:
						value = gameScreen.Board.FlashItemsDestroyed;
						target = gameScreen.info.lightningGoal;
						goalW.RunAnimation("Lightning");
						break;

					case GameScreen.GoalType.Walker:
						// Completed paths are the initial path count minus those still on the
						// board.
						value = gameScreen.Board.InitialPathsCount - gameScreen.Board.Paths.Count;
						target = gameScreen.Board.InitialPathsCount;
						goalW.RunAnimation("Walker");
						break;

					case GameScreen.GoalType.BakingMold:
						value = gameScreen.info.BakingMoldGoal - gameScreen.Board.GetAllBakingMolds().Length;
						target = gameScreen.info.BakingMoldGoal;
						goalW.RunAnimation("BakingMold" + gameScreen.Board.BakingMoldGlobalColor);
						break;

					case GameScreen.GoalType.Carpet: {
							value = gameScreen.GetSpreadCarpetGoal() - gameScreen.Board.NumCellsWithoutCarpet();
							target = gameScreen.GetSpreadCarpetGoal();
							goalW.RunAnimation("Carpet");
						}
						break;
					case GameScreen.GoalType.Generator: {
							value = gameScreen.Board.HittedGenerators;
							target = gameScreen.info.GeneratorGoal;
							goalW.RunAnimation("Generator");
						}
						break;
					case GameScreen.GoalType.Obstacle: {
						value = (gameScreen.info.ObstacleGoal - gameScreen.Board.ObstaclesAmount());
						target = gameScreen.info.ObstacleGoal;
						goalW.RunAnimation("Obstacle");
					}
					break;
				case GameScreen.GoalType.WrappedCandy: {
						value = gameScreen.Board.CollectedWrappedCandies;
						target = gameScreen.Board.InitialWrappedCandiesCount;
						goalW.RunAnimation("WrappedCandy");
					}
					break;
				case GameScreen.GoalType.Sticker: {
						value = (gameScreen.info.StickerGoal - gameScreen.Board.StickersAmount());
						target = gameScreen.info.StickerGoal;
						goalW.RunAnimation("Sticker");
					}
					break;
				}

				// Marble goals are handled after the switch and overwrite value and target.
				if (goal.IsMarbleGoal()) {
					ItemKind kind = goal.GetMarbleGoalKind();
					value = gameScreen.Board.ItemsOfKindDestoryed.TryGetValue(kind, out var val) ? val : 0;
					target = gameScreen.info.marbleGoals.Goals[goal.GetMarbleGoalIndex()];

					// The index is offset by 10 and padded to two digits, e.g. index 2 runs
					// "Marble12".
					goalW.RunAnimation("Marble{0:00}".Format(10 + goal.GetMarbleGoalIndex()));
				}

				// Example: score 900 of 1000 gives 0.9 and one goal at 3 of 5 gives 0.6, so the
				// average is (0.9 + 0.6) / 2 = 0.75 and the title reads "NotSoClose".
				progressPercentage += Mathf.Min((float)value / (float)target, 1.0f);

				goalW["State"].Visible = true;
				// An unmet goal shows how many remain, e.g. 7 of 10 shows 3; a met goal hides the
				// number and plays "Done".
				if (value < target) {
					goalW["Goal"].Text = (target - value).Localize();
					goalW["State"].RunAnimation("Def");
				} else {
					goalW["Goal"].Visible = false;
					goalW["State"].RunAnimation("Done");
				}
			}

			progressPercentage /= allCount + 1;
			// The NEWSO layout takes priority over the per-count layout, and zero goals fall back
			// to the score-only layout.
			if (gameScreen.NewSO()) {
				Root["Goals"].RunAnimation("NEWSO");
			} else if(allCount > 0) {
				Root["Goals"].RunAnimation("Goals" + allCount);
			} else {
				Root["Goals"].RunAnimation("JustScoreGoal");
			}
			Root["Goals/TitleGroup"].RunAnimation(progressPercentage > 0.8f ? "SoClose" : "NotSoClose");
		}

		/// <summary>
		/// The first Cancel in Initial shows the lost-resources confirmation, and a second Cancel
		/// once it is in Confirmation plays the exit; other states ignore the press.
		/// </summary>
		private void CancelButtonHandler(Action onLose)
		{
			if (state == DialogState.Confirmation) {
				state = DialogState.ExitPending;
				Root.Tasks.Add(Exit(onLose));
				return;
			}
			if (state == DialogState.Initial) {
				// Cleared before the bubble registers again, so animations from an earlier setup
				// are not run twice.
				registeredLoseAnimations = new List<Func<IEnumerator<object>>>();
				var setupSettings = new LostResourcesBubble.SetupSettings {
					Level = level,
					SubLevel = subLevel,
					IsEoCTournament = eocTournamentLevel,
					City = city,
					Art = artScore,
					Tech = techScore,
					Science = scienceScore,
					RewardVideoWatched = rewardVideoWatched,
					RegisterLoseAnimation = RegisterLoseAnimation,
					RegisterAfterShowingAnimation = RegisterAfterShowingAnimation,
					BingoBalls = gameScreen.GetBingoGift()
				};
				// Setup returns whether the bubble is shown; when it is not, the level is lost at
				// once with no confirmation.
				var showResourceBubble = LostResourcesBubble.Setup(Root["BubbleResources"], setupSettings);
				if (showResourceBubble) {
					// Saves only when taking the tournament star reports true.
					if (gameScreen.TakeEoCTournamentStar()) {
						The.ApplicationData.Save();
					}
					state = DialogState.ConfirmationPending;
					// Advance(0) starts the task in this frame, so the confirmation animation
					// begins immediately.
					Root.Tasks.Add(ExitConfirmationTask).Advance(0);
				}
				else {
					state = DialogState.Exit;
					onLose?.Invoke();
					Close();
				}
			}
		}

		private void RegisterLoseAnimation(Func<IEnumerator<object>> loseAnimation) {
			registeredLoseAnimations.Add(loseAnimation);
		}

		private void RegisterAfterShowingAnimation(Func<IEnumerator<object>> afterShowingAnimation) {
			registeredAfterShowingAnimations.Add(afterShowingAnimation);
		}
		
		/// <summary>
		/// The state becomes Confirmation only after both animations and every after-showing
		/// animation finish, so clicks during them are ignored.
		/// </summary>
		private IEnumerator<object> ExitConfirmationTask() {
			yield return Root["Dialog"].RunAnimation("ExitConfirmation");
            yield return Root["Dialog"].RunAnimation("ExitConfirmationClickable");

			yield return OnAfterExitConfirmationShowed();

			state = DialogState.Confirmation;
		}

		private IEnumerator<object> OnAfterExitConfirmationShowed() {
			foreach (var item in registeredAfterShowingAnimations) {
				yield return item?.Invoke();
			}
		}

		/// <summary>
		/// Every registered lose animation is started as its own task, and the coroutine waits
		/// until all have completed before the BeforeExit animation, onLose and Close.
		/// </summary>
		private IEnumerator<object> Exit(Action onLose) {
			if (registeredLoseAnimations.Count > 0) {
				var tasks = new List<Lime.Task>();
				foreach (var item in registeredLoseAnimations) {
					var task = Root.Tasks.Add(item());
					tasks.Add(task);
				}
				yield return Task.WaitWhile(() => {
					return tasks.Any(t => !t.Completed);
				});
			}
			
			yield return Root["Dialog"].RunAnimation("BeforeExit");

			state = DialogState.Exit;
			onLose?.Invoke();
			Close();
		}
		
		/// <summary>
		/// Nothing and Vouchers leave the dialog open; any other result is treated as a reward that
		/// ends it.
		/// </summary>
		private bool IsNotResOrNothing(WheelOfFortuneReward result) {
			switch (result) {
				case WheelOfFortuneReward.Nothing:
				case WheelOfFortuneReward.Vouchers:
					return false;
			}

			return true;
		}

		private void RefreshCoins()
		{
			goldCounter.Set(The.Progress.Gold, true);
		}

		/// <summary>
		/// Only direct children of Root are checked; each looping sound fades out over 0.5 seconds,
		/// and ResumeAllLoopingSounds plays the same set again.
		/// </summary>
		private void StopAllLoopingSounds()
		{
			foreach (var audio in ((Node)Root).Nodes.OfType<Audio>()) {
				if (audio.Looping) {
					audio.FadeTime = 0.5f;
					audio.Stop();
				}
			}
		}

		private void ResumeAllLoopingSounds()
		{
			foreach (var audio in ((Node)Root).Nodes.OfType<Audio>()) {
				if (audio.Looping) {
					audio.FadeTime = 0.5f;
					audio.Play();
				}
			}
		}

		/// <summary>
		/// Holds a LockingFrame on the world while the not-enough animation plays, then opens the
		/// compact coin shop once the shop is ready.
		/// </summary>
		private IEnumerator<object> OpenLackShopTask()
		{
			using (new LockingFrame(The.World, nameof(OpenLackShopTask))) {
				yield return Root.RunAnimation("NotEnoughAni", "NotEnoughAni");
			}
			ShopBuilder.CheckIfReadyAndContinue(() => {
				var price = buyPowerUp != null ? buyPowerUpPrice : 0;
				var ctaName = buyPowerUp != null ? PowerUps.GetDataTrackingName(buyPowerUp.Value) : null;
				// When the shop reports an automatic return and gold now covers the price, the
				// purchase finishes and the dialog closes; otherwise only the coin display
				// updates.
				CompactShopBuilder.ShowCoinsOrDefault(city, price, (sender, auto) => {
					RefreshCoins();
					if (auto && The.Progress.Gold >= price) {
						PerformPurchaseAndClose(price);
					}
				}, ctaName, true, true);
			});
		}

		/// <summary>
		/// Needs buyPowerUp set, since its Value is read; gold is deducted and the pack added and
		/// saved before the caller is told and the dialog closes.
		/// </summary>
		private void PerformPurchaseAndClose(int price)
		{
			The.Progress.Gold -= price;
			PowerUps.SetCount(buyPowerUp.Value, PowerUps.GetCount(buyPowerUp.Value) + buyPowerUpQuantity);
			The.ApplicationData.Save();
			state = DialogState.Exit;
			onOk?.Invoke(spentOnWheel);
			// The tier is reported 1-based, e.g. tier 2 is sent as 3, and a negative tier as 0.
			DataTracking.FireEventBuyPowerup(price, PowerUps.GetDataTrackingName(buyPowerUp.Value), buyPowerUpQuantity, "end_of_limit", city, levelTitle: levelTitle, tier: (tier >= 0) ? (tier + 1) : 0);
			EconomyTracker.NewEvent("end_of_limit", EconomyTracker.EconomyEventType.CustomEvent, new Resources { Gold = -price }, city: city, progress: The.Progress);
			Close();
		}

		/// <summary>
		/// Lets gold delivery effects target this dialog's coin icon and counter; "Collected"
		/// starts only if the icon's default animation is not already running.
		/// </summary>
		public override GoldBar GetGoldBar()
		{
			var goldGroup = Root["CoinsBalance"]["Coins"];
			return new GoldBar {
				Icon = goldGroup,
				AmountUpdater = amount => { goldCounter.Set(amount); },
				ItemDeliveryHandler = () => {
					if (!goldGroup.DefaultAnimation.IsRunning) {
						goldGroup.RunAnimation("Collected");
					}
				}
			};
		}
	}
}
