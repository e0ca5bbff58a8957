/*
 * Prepares the pre-level bonuses and plays their fly-in animations. It also animates collected
 * walkers into the walker goal and resets the screen for a new level. ApplyBonuses picks random
 * board cells for each configured bonus and marks the item in each chosen cell as reserved. It
 * returns a map from animation name to (cell, callback) placements. Backpack and pre-level bonuses
 * each pass through ApplyBonuses and then a fly animation. TrySetupBonuses does backpack first,
 * then pre-level, and only then calls Board.StartTransition. ReInitialize detaches and clears the
 * board and containers, then pumps Init to completion before refreshing the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;
using Match.Tournament;
using Match.AnimationAcceleration;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		public static int DebugIntialScore { get; set; }

		public City City
		{
			get => city;
			private set => city = value;
		}

		public LevelInfo info => infos[curInfoIndex];

		public bool LegacyBoardUpdates { get; private set; }

		protected bool MustAbort
		{
			get => mustAbort;
			// The setter never writes mustAbort itself. It queues
			// HandleMustAbortLevelValueChange(value) on Root.Tasks, so the change takes effect
			// through that task rather than at the moment of assignment.
			set => Root.Tasks.Add(HandleMustAbortLevelValueChange(value));
		}

		private float BonusTime => The.Config.BonusTime;

		public bool UseRandomResources => forceCheatWinFastWithResources;

		protected virtual int WonConvertTurnsOrTimeFinishTurns => 0;

		public bool LevelTransitionInProcess { get; set; }

		public Match.Analytics.Types.LevelPlaySummary LevelPlaySummary { get; set; }

		public IEnumerable<GameScreen.GoalType> GoalTypes => goals.Keys;

		public Dictionary<GameScreen.GoalType, Widget> Goals => goals;

		public event Action BoardSwitched;

		public event Action BackButtonPressed;

		/// <summary>
		/// Evaluates to 1 when the community goal was active at level start and 0 otherwise.
		/// </summary>
		public int CommunityGoalContribution => communityGoalIsActiveAtStart ? 1 : 0;

		public int TournamentScore
		{
			get => The.EventManager.ActualTournament.CurrentGameScreenScore;
			// Writes the score into the active tournament and then refreshes the tournament event
			// icon with the same value.
			set
			{
				The.EventManager.ActualTournament.CurrentGameScreenScore = value;
				this.UpdateEventIconScore<Match.Tournament.Tournament>(value);
			}
		}

		public int TeamTournamentScore
		{
			get => The.EventManager.TeamTournament.CurrentGameScreenScore;
			set
			{
				The.EventManager.TeamTournament.CurrentGameScreenScore = value;
				this.UpdateEventIconScore<Match.Tournament.TeamTournament>(value);
			}
		}

		/// <summary>
		/// A constant false, so the !IsMatch3TestingRunning checks in ReInitialize and Updated
		/// always pass.
		/// </summary>
		private bool IsMatch3TestingRunning => false;

		private bool skipFinalCascadeButtonEnabled => The.Config.SkipFinalCascadeButtonEnabled != 0;

		private float skipFinalCascadeSpeedMultiplier => The.Config.SkipFinalCascadeSpeedMultiplier;

		private float skipFinalCascadeAutoshowSeconds => The.Config.SkipFinalCascadeAutoshowSeconds;

		public UpdateBehaviourChain UpdateBehaviourChain { get; private set; }

		public bool HasTimeLimit => hasTimeLimit;

		public bool Initialized { get; private set; }

		/// <summary>
		/// Loads the backpack scene and gives slot N the (N-1)th map entry's icon. For example, a
		/// map of 3 entries plays "Boosts03", and its entries fill "Boost01".."Boost03". Each entry
		/// gets one hidden flying widget per target cell. The moves entry instead gets a single
		/// flight to IconMoves, which adds additionalMoves to turnLimit on arrival. The flights
		/// start only after the backpack's stage animation and a 0.5 s pause.
		/// </summary>
		private IEnumerator<object> AnimateFlyingBonusesForBackpack(Dictionary<string, List<(IntVector2, Action<IntVector2>)>> map, int additionalMoves)
		{
			List<Task> flyTasks = new List<Task>();
			List<Widget> bonuses = new List<Widget>();
			Widget backpack = Node.Load<Widget>(Backpack.GetSuitableBackpack(city).GetPathForBackpackBoardScene());
			Widget original = Node.Load<Widget>("Shell/UiScenes/BonusTemplate");
			Root.PushNode(backpack);
			backpack.Position = Root.Center;
			backpack["StageGroup"].RunAnimation("Boosts0" + map.Count);
			foreach (var animation in map.Select((KeyValuePair<string, List<(IntVector2, Action<IntVector2>)>> value, int index) => new
			{
				value,
				index
			}))
			{
				Widget widget = backpack["Boost0" + (animation.index + 1)];
				if (original != null)
				{
					Widget template = (Widget)(WidgetExtensions.DeepCloneFast(original));
					widget["BonusTemplate"].AddNode(template);
				}
				widget["IcoGroup"].RunAnimation(animation.value.Key);
				widget["BtnBonus"].HitTestMethod = HitTestMethod.Skip;
				widget["CounterGroup"].Visible = false;
				widget["PlusGroup"].Visible = false;
				widget.Visible = true;
				// ApplyBonuses stores the moves entry with a null placement list, so this branch
				// must not iterate the list. It flies one icon to the moves counter instead.
				if (animation.value.Key == "MovesNoNumber")
				{
					Widget flyingBonus = GetFlyingBonus(widget, animation.value.Key);
					bonuses.Add(flyingBonus);
					// The task is only constructed here. It joins Root.Tasks after the backpack
					// opening animation has played.
					flyTasks.Add(new Task(FlyToWidget(flyingBonus, widget, Root["IconMoves"], delegate
					{
						turnLimit += additionalMoves;
						LimitsGroup["AddFX"].RunAnimation("Start");
					})));
				}
				else
				{
					foreach (var cell in animation.value.Value)
					{
						Widget flyingBonus = GetFlyingBonus(widget, animation.value.Key);
						bonuses.Add(flyingBonus);
						// FlyToTarget advances progress by delta × speed, so a flight lasts
						// 1/speed seconds: about 0.33 s at 3 and 0.5 s at 2.
						float speed = The.Config.IsBackpackSpeedUpAnimationEnabled ? 3f : 2f;
						flyTasks.Add(new Task(FlyToCell(flyingBonus, widget, cell.Item1, cell.Item2, speed)));
					}
				}
			}
			// This plain object serves only as a tag, so the tap monitor can be stopped with
			// StopByTag once all flights end.
			object tapToSpeedUpBackpackAnimationMonitoringTask = null;
			if (The.Config.IsBackpackSpeedUpAnimationEnabled)
			{
				tapToSpeedUpBackpackAnimationMonitoringTask = new object();
				AnimationAccelerator animationAccelerator = new AnimationAccelerator(5f, 1f);
				Root.Tasks.Add(TapToSpeedUpBackpackAnimationMonitoringTask(animationAccelerator), tapToSpeedUpBackpackAnimationMonitoringTask);
				// Passes the scene's "SpeedUp" animation to the accelerator if the backpack scene
				// defines one, and null otherwise.
				if (backpack.Animations.Any((Animation animation) => animation.Id == "SpeedUp"))
				{
					animationAccelerator.RunAnimation(backpack, "Start", "SpeedUp");
				}
				else
				{
					animationAccelerator.RunAnimation(backpack, "Start", null);
				}
			}
			else
			{
				backpack.RunAnimation("Start");
			}
			yield return backpack["StageGroup"];
			yield return 0.5f;
			foreach (Task flyTask in flyTasks)
			{
				Root.Tasks.Add(flyTask);
				// Advance(0f) runs each flight's first step at once. FlyToTarget's first step
				// moves the widget onto its source slot, so the widgets are in place before they
				// are made visible below.
				flyTask.Advance(0f);
			}
			bonuses.ForEach(delegate(Widget b)
			{
				b.Visible = true;
			});
			// Polls every frame until all flights finish. Then it disposes the clones, stops the
			// tap monitor and disposes the backpack scene.
			while (flyTasks.Any((Task t) => !t.Completed))
			{
				yield return null;
			}
			bonuses.ForEach(delegate(Widget b)
			{
				b.UnlinkAndDispose();
			});
			bonuses.Clear();
			if (tapToSpeedUpBackpackAnimationMonitoringTask != null)
			{
				Root.Tasks.StopByTag(tapToSpeedUpBackpackAnimationMonitoringTask);
			}
			backpack.UnlinkAndDispose();
		}

		/// <summary>
		/// Runs until stopped by its tag. The first tap while the accelerator is not enabled speeds
		/// it up, and later taps do nothing while it stays enabled.
		/// </summary>
		private IEnumerator<object> TapToSpeedUpBackpackAnimationMonitoringTask(AnimationAccelerator accelerator)
		{
			while (true)
			{
				if (Dialog.Input.WasMousePressed() && !accelerator.Enabled)
				{
					accelerator.Accelerate();
				}
				yield return null;
			}
		}

		/// <summary>
		/// For each config, places up to Amount bonuses. Amount drops by one per placement, so the
		/// caller's configs are changed in place. Configs fully placed are removed from the list at
		/// the end, and configs whose cells ran out stay with their leftover Amount.
		/// additionalMoves is assigned, not summed.
		/// </summary>
		private Dictionary<string, List<(IntVector2, Action<IntVector2>)>> ApplyBonuses(List<SpawnableBonus> bonusConfigs, bool isBackpackBonuses, out int additionalMoves)
		{
			Dictionary<string, List<(IntVector2, Action<IntVector2>)>> dictionary = new Dictionary<string, List<(IntVector2, Action<IntVector2>)>>();
			additionalMoves = 0;
			List<IntVector2> availablePositions = (from c in Board.EnumerateCellsWithItems()
				select (c.Position)).ToList();
			foreach (SpawnableBonus bonusConfig in bonusConfigs)
			{
				switch (bonusConfig.Type)
				{
				case SpawnableBonusType.Moves:
					if (!HasTimeLimit)
					{
						// The moves entry gets a null list because it targets the moves counter,
						// not cells. With a time limit no entry is made, but Amount is still
						// zeroed, so the config is dropped.
						dictionary.Add(isBackpackBonuses ? bonusConfig.Type.GetAnimationName() : "MovesNoNumber", null);
						additionalMoves = bonusConfig.Amount;
					}
					bonusConfig.Amount = 0;
					break;
				case SpawnableBonusType.Lightning:
					// The loop keeps placing while Amount remains and ForRandomIn reports a
					// placement. It uses the strict cell set, with the loose set as its fallback.
					// Once ForRandomIn returns false, the rest of Amount stays unplaced.
					while (bonusConfig.Amount > 0 && Toolbox.ForRandomIn(Board.EnumerateCellPositions(CanPlaceInitialBonusHereStrict_NotMarbleBased), Board.EnumerateCellPositions(CanPlaceInitialBonusHereLoose_NotMarbleBased), delegate(IntVector2 pos)
					{
						string key = (isBackpackBonuses ? bonusConfig.Type.GetAnimationName() : SpawnableBonusExtensions.GetAnimationName(SpawnableBonusType.Lightning));
						bonusConfig.Amount--;
						if (!dictionary.TryGetValue(key, out var placements))
						{
							placements = new List<(IntVector2, Action<IntVector2>)>();
							dictionary.Add(key, placements);
						}
						// Flags the cell's item as reserved for the incoming bonus.
						Board.GetCell(pos).Item.reservedBySpawnableBonus = true;
						availablePositions.Remove(pos);
						// ResetPreLevelPowerUp is called with this cell when its flight lands,
						// through FlyToCell's onFinished.
						placements.Add((pos, ResetPreLevelPowerUp));
					}))
					{
					}
					break;
				case SpawnableBonusType.AreaBomb:
					// Area bombs, line bombs and kites use the marble-based predicates. Their
					// loose set comes from SpecificCellPositions instead of
					// EnumerateCellPositions.
					while (bonusConfig.Amount > 0 && Toolbox.ForRandomIn(Board.EnumerateCellPositions(CanPlaceInitialBonusHereStrict_MarbleBased), Board.SpecificCellPositions(CanPlaceInitialBonusHereLoose_MarbleBased), delegate(IntVector2 pos)
					{
						string key = (isBackpackBonuses ? bonusConfig.Type.GetAnimationName() : SpawnableBonusExtensions.GetAnimationName(SpawnableBonusType.AreaBomb));
						bonusConfig.Amount--;
						if (!dictionary.TryGetValue(key, out var placements))
						{
							placements = new List<(IntVector2, Action<IntVector2>)>();
							dictionary.Add(key, placements);
						}
						Board.GetCell(pos).Item.reservedBySpawnableBonus = true;
						availablePositions.Remove(pos);
						placements.Add((pos, ResetPreLevelPowerUp));
					}))
					{
					}
					break;
				case SpawnableBonusType.LineBomb:
					while (bonusConfig.Amount > 0 && Toolbox.ForRandomIn(Board.EnumerateCellPositions(CanPlaceInitialBonusHereStrict_MarbleBased), Board.SpecificCellPositions(CanPlaceInitialBonusHereLoose_MarbleBased), delegate(IntVector2 pos)
					{
						string key = (isBackpackBonuses ? bonusConfig.Type.GetAnimationName() : SpawnableBonusExtensions.GetAnimationName(SpawnableBonusType.LineBomb));
						bonusConfig.Amount--;
						if (!dictionary.TryGetValue(key, out var placements))
						{
							placements = new List<(IntVector2, Action<IntVector2>)>();
							dictionary.Add(key, placements);
						}
						Board.GetCell(pos).Item.reservedBySpawnableBonus = true;
						availablePositions.Remove(pos);
						placements.Add((pos, ResetPreLevelPowerUp));
					}))
					{
					}
					break;
				case SpawnableBonusType.Plasmaball:
					// Each plasmaball first tries strict non-marble cells, which have no loose
					// fallback, and then marble cells strict then loose. If neither call sets
					// spawnPoint, it stays InvalidCell and the loop stops with Amount left over.
					while (bonusConfig.Amount > 0)
					{
						IntVector2 spawnPoint = Match.Board.InvalidCell;
						if (!Toolbox.ForRandomIn(Board.EnumerateCellPositions(CanPlaceInitialPlasmaballHereStrict), null, delegate(IntVector2 pos)
						{
							spawnPoint = pos;
						}))
						{
							Toolbox.ForRandomIn(Board.EnumerateCellPositions(CanPlaceInitialPlasmaballOnMarbleStrict), Board.EnumerateCellPositions(CanPlaceInitialPlasmaballOnMarbleLoose), delegate(IntVector2 pos)
							{
								spawnPoint = pos;
							});
						}
						if (!Board.IsValidCell(spawnPoint))
						{
							break;
						}
						string key = (isBackpackBonuses ? bonusConfig.Type.GetAnimationName() : "PlasmaBall");
						bonusConfig.Amount--;
						if (!dictionary.TryGetValue(key, out var placements))
						{
							placements = new List<(IntVector2, Action<IntVector2>)>();
							dictionary.Add(key, placements);
						}
						Board.GetCell(spawnPoint).Item.reservedBySpawnableBonus = true;
						availablePositions.Remove(spawnPoint);
						placements.Add((spawnPoint, ResetPreLevelPowerUp));
					}
					break;
				case SpawnableBonusType.Kite:
					while (bonusConfig.Amount > 0 && Toolbox.ForRandomIn(Board.EnumerateCellPositions(CanPlaceInitialBonusHereStrict_MarbleBased), Board.SpecificCellPositions(CanPlaceInitialBonusHereLoose_MarbleBased), delegate(IntVector2 pos)
					{
						string key = (isBackpackBonuses ? bonusConfig.Type.GetAnimationName() : SpawnableBonusExtensions.GetAnimationName(SpawnableBonusType.Kite));
						bonusConfig.Amount--;
						if (!dictionary.TryGetValue(key, out var placements))
						{
							placements = new List<(IntVector2, Action<IntVector2>)>();
							dictionary.Add(key, placements);
						}
						Board.GetCell(pos).Item.reservedBySpawnableBonus = true;
						availablePositions.Remove(pos);
						placements.Add((pos, ResetPreLevelPowerUp));
					}))
					{
					}
					break;
				default:
					// Any bonus type without a case here throws before later configs are
					// processed.
					throw new NotImplementedException();
				}
			}
			// Only configs with bonuses still unplaced remain in the caller's list.
			bonusConfigs.RemoveAll((SpawnableBonus b) => b.Amount <= 0);
			return dictionary;
		}

		/// <summary>
		/// Each yield waits for the nested spawn routine to finish, so the backpack bonuses fully
		/// land before the pre-level ones start. The board transition begins only after both.
		/// </summary>
		private IEnumerator<object> TrySetupBonuses()
		{
			if (!Toolbox.IsNullOrEmpty(spawnableBackpackBonuses))
			{
				yield return SpawnBackpackBonuses();
			}
			if (!Toolbox.IsNullOrEmpty(spawnablePreLevelBonuses))
			{
				yield return SpawnPreLevelBonuses();
			}
			Board.StartTransition();
		}

		private IEnumerator<object> SpawnBackpackBonuses()
		{
			if (Toolbox.IsNullOrEmpty(spawnableBackpackBonuses))
			{
				yield break;
			}
			int additionalMoves;
			// Passes true, so map keys come from each bonus type's animation name.
			Dictionary<string, List<(IntVector2, Action<IntVector2>)>> map = ApplyBonuses(spawnableBackpackBonuses, true, out additionalMoves);
			yield return AnimateFlyingBonuses(map, additionalMoves, true);
		}

		private IEnumerator<object> SpawnPreLevelBonuses()
		{
			if (Toolbox.IsNullOrEmpty(spawnablePreLevelBonuses))
			{
				yield break;
			}
			int additionalMoves;
			// Passes false, so keys use fixed names such as "MovesNoNumber" and "PlasmaBall".
			Dictionary<string, List<(IntVector2, Action<IntVector2>)>> map = ApplyBonuses(spawnablePreLevelBonuses, false, out additionalMoves);
			yield return AnimateFlyingBonuses(map, additionalMoves, false);
		}

		/// <summary>
		/// Builds a fresh bonus template over the source slot, in the same parent with the same
		/// pivot, position and size. It shows the given icon animation and starts hidden, so the
		/// caller decides when it appears.
		/// </summary>
		private Widget GetFlyingBonus(Widget source, string bonusAnimation)
		{
			Widget widget = (Widget)(Node.Load("Shell/UiScenes/BonusTemplate"));
			widget.Pivot = source.Pivot;
			widget.Position = source.Position;
			widget.Size = source.Size;
			widget.AddToNode(source.Parent);
			widget["BtnBonus"].HitTestMethod = HitTestMethod.Skip;
			widget["IcoGroup"].RunAnimation(bonusAnimation);
			widget["CounterGroup"].Visible = false;
			widget["PlusGroup"].Visible = false;
			widget.Visible = false;
			return widget;
		}

		private IEnumerator<object> FlyToCell(Widget widget, Widget source, IntVector2 cell, Action<IntVector2> onFinished, float speed)
		{
			// Converts the cell centre from board space into the space of the flying widget's
			// parent, so it can be used as a position there.
			Vector2 target = boardContainer.CalcTransitionToSpaceOf(widget.Parent as Widget) * Board.CellCenter(cell);
			yield return FlyToTarget(widget, source, target, delegate
			{
				onFinished?.Invoke(cell);
			}, speed);
		}

		private IEnumerator<object> FlyToWidget(Widget widget, Widget source, Widget targetWidget, Action onFinished)
		{
			// The target widget's position is read once at start. A target that moves later is not
			// followed.
			Vector2 target = targetWidget.CalcPositionInSpaceOf(widget.Parent as Widget);
			yield return FlyToTarget(widget, source, target, delegate
			{
				onFinished.SafeInvoke();
			});
		}

		/// <summary>
		/// Progress value runs from 0 to 1. Position follows eased = sin(π/2·value), scale shrinks
		/// by eased/1.5, and alpha is 255·(1 − value⁴). For example, value 0.5 gives eased ≈ 0.707,
		/// scale initialScale − 0.47 and alpha ≈ 239. At the end the scale is initialScale − 0.667
		/// and the widget is fully transparent.
		/// </summary>
		private IEnumerator<object> FlyToTarget(Widget widget, Widget source, Vector2 target, Action onFinished, float speed = 2f)
		{
			widget.Position = source.Position;
			Vector2 initial = widget.Position;
			Vector2 distance = target - initial;
			float value = 0f;
			float initialScale = source.Scale.X * source["BonusTemplate"].Scale.X;
			yield return null;
			// The source slot is hidden only after one frame, once the flying copy is in its
			// place.
			source.Visible = false;
			// Mathf.Min clamps progress to exactly 1f, so this equality test ends the loop.
			while (value != 1f)
			{
				value = Mathf.Min(1f, value + Task.Current.Delta * speed);
				float eased = Mathf.Sin(MathF.PI / 2f * value);
				float fade = Mathf.Pow(value, 4f);
				widget.Position = initial + distance * eased;
				widget.Scale = new Vector2(initialScale - eased / 1.5f);
				widget.Color = new Color4(byte.MaxValue, byte.MaxValue, byte.MaxValue, (byte)(255f - 255f * fade));
				yield return null;
			}
			onFinished?.Invoke();
		}

		/// <summary>
		/// The walker's graphic is cloned to fly, and the original is hidden. The task carries
		/// itemFlyingToGoalTag, and Advance(0f) runs its setup this frame.
		/// </summary>
		private void OnWalkerCollected(Walker walker)
		{
			walker.ChargeGfxRunAnimation("Charge_Stage_1To2");
			Widget graphic = (Widget)(walker.Graphic.DeepCloneFast());
			graphic.RunAnimation("Idle");
			walker.Graphic.Visible = false;
			Root.Tasks.Add(FlyWalkerTask(walker, graphic), itemFlyingToGoalTag).Advance(0f);
		}

		private IEnumerator<object> FlyWalkerTask(Walker walker, Widget w)
		{
			Widget newAnimationRoot = flyingWalkerProto.DeepCloneFast() as Widget;
			newAnimationRoot["WalkerGroup"].PushNode(w);
			flyingAnimsContainer.AddNode(newAnimationRoot);
			Widget target = goals[GameScreen.GoalType.Walker]["Ico"];
			Widget container = newAnimationRoot["Spline"];
			SplinePoint startPt = container.Find<SplinePoint>("Start");
			SplinePoint endPt = container.Find<SplinePoint>("End");
			Vector2 savedPos = w.Position;
			// Applies the board-to-group transform to the cloned graphic, so it keeps its on-board
			// size and rotation after reparenting.
			Transform2 t = boardContainer.CalcTransformInSpaceOf(newAnimationRoot["WalkerGroup"]);
			w.Scale *= t.Scale;
			w.Rotation += t.Rotation;
			w.CenterOnParent();
			// Spline points are in container-normalized units, hence the division by
			// container.Size.
			startPt.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * savedPos / container.Size;
			newAnimationRoot.Update(0f);
			newAnimationRoot.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
			// In bot frame-skip mode the flight animation is skipped, and the counter updates at
			// once.
			if (!Match.Testing.Bot.FrameSkipMode)
			{
				newAnimationRoot.RunAnimation("Start");
				while (newAnimationRoot.DefaultAnimation.IsRunning)
				{
					// The end point is recomputed every frame, so the walker follows the goal icon
					// even if it moves during the flight.
					endPt.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / container.Size;
					yield return null;
				}
			}
			// Counts walkers as paths gone since the start. For example, 5 initial paths with 3
			// left gives 2.
			walkersCollected = Board.InitialPathsCount - Board.Paths.Count;
			Widget widget = goals[GameScreen.GoalType.Walker]["IcoGroup"];
			// Avoids restarting the goal icon's "Update" animation while it is already playing.
			if (!widget.DefaultAnimation.IsRunning)
			{
				widget.RunAnimation("Update");
			}
			newAnimationRoot.Unlink();
		}

		/// <summary>
		/// True while the current board is not the last. With 3 boards, indices 0 and 1 return true
		/// and index 2 returns false.
		/// </summary>
		private bool HaveNextBoard()
		{
			return curInfoIndex < infos.Length - 1;
		}

		public void ClearContainers()
		{
			flyingAnimsContainer.Nodes.Clear();
		}

		/// <summary>
		/// Resets the screen to play a new level in place. Handlers are removed by the same
		/// LegacyBoardUpdates branch that selects them, and counters and summary flags are cleared.
		/// Tasks are stopped before the board is detached and containers are emptied. Init is then
		/// pumped to completion before the UI is refreshed.
		/// </summary>
		public void ReInitialize(LevelInfo info, int tier, int attempt, string title = "", bool testing = false)
		{
			Initialized = false;
			isStuck = false;
			numShuffles = 0;
			if (!IsMatch3TestingRunning && LegacyBoardUpdates)
			{
				Root.Updating -= Update;
			}
			if (!LegacyBoardUpdates)
			{
				Root.Updating -= UpdatePingPong;
				Root.Updated -= Updated;
			}
			infos = info.GetAllBoards();
			Tier = tier;
			LevelTitle = title;
			previousAttempts = attempt;
			totalTimeOnBoard = 0f;
			levelPlaySummaryCollected = false;
			levelPlaySummarySaved = false;
			MigrationExtension.StopTasks(Root.Tasks);
			displayFinishTurns = false;
			Board.Detach();
			boardContainer.Nodes.Clear();
			boardContainer.HitTestTarget = true;
			goalScores.Clear();
			Board.marbleAnims.Nodes.Clear();
			ClearContainers();
			ResetFinalPowerUp();
			// The Init task is advanced with zero delta in a loop, so ReInitialize returns only
			// after Init has completed.
			Task initTask = The.World.Tasks.Add(Init(false, null, true));
			while (!initTask.Completed)
			{
				initTask.Advance(0f);
			}
			Root["OkeyGroupTime"].DefaultAnimation.Frame = 0;
			Root["OkeyGroup"].DefaultAnimation.Frame = 0;
			Root["TxtLevel"].Text = LevelTitle;
			OrientationChanged();
			OnAfterInitialized();
			uiTasks.Clear();
			// Walkers are recounted from the new board's paths, as in FlyWalkerTask.
			walkersCollected = Board.InitialPathsCount - Board.Paths.Count;
		}

		/// <summary>
		/// Forwards the frame delta to the behaviour chain, but only while a board exists.
		/// </summary>
		protected void Updated(float delta)
		{
			if (Board != null && !IsMatch3TestingRunning)
			{
				UpdateBehaviourChain.Updated(delta);
			}
		}
	}
}
