/*
 * Runs a balloon-race event map: the player's balloon rises with score inside a band between two
 * reward thresholds, and slides sideways to the bullet of the current level. InitBalloonMap grabs
 * the scene widgets, builds the player's Balloon, hooks UpdateTournament into the map's per-frame
 * update and queues SetupSceneTask. That task places the bullet, threshold line, background and
 * rival balloons, then plays the pending score drop, tier change and dialogs. The field scope, set
 * by SetThresholdTask, is the score band that every vertical position is computed in, so it must
 * be set before balloons are placed. Coroutines run on Root.Tasks through Run, and the
 * balloonRaceAnimationSequence flag holds the city-finish flow back while the setup sequence runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class BalloonRace : EventCityMap
	{
		/// <summary>
		/// A score band for one reward tier. Equality compares Tier, From and To by value, so
		/// separately built scopes for the same tier match in GetScope(...).Equals checks.
		/// </summary>
		public class Scope
		{
			public int Tier;
			public long From;
			public long To;

			public override bool Equals(object obj)
			{
				var other = obj as Scope;
				if (other == null)
				{
					return false;
				}
				return Equals(other);
			}

			public bool Equals(Scope scope)
			{
				if (scope == null)
				{
					return false;
				}
				return Tier == scope.Tier &&
					   From == scope.From &&
					   To == scope.To;
			}
		}

		private class Competitor
		{
			public string UserId;
			public long Score;
			public bool Local;
			public ISprite Avatar; // can be null
			public int BallVariant;
			/// <summary>
			/// When set, the Balloon constructor plays the "Far" animation on the balloon and
			/// avatar groups.
			/// </summary>
			public bool IsFar;
		}

		/// <summary>
		/// Wraps one balloon widget: it eases the widget toward X and Y targets, fades it in and
		/// out through tagged tasks, and mirrors the competitor's score in a roller.
		/// </summary>
		private class Balloon
		{
			/// <summary>
			/// Tags let Hide and Show stop each other's running fade, so only one fade drives
			/// Opacity at a time.
			/// </summary>
			private const string HideTag = "hide";
			private const string ShowTag = "show";
			private float XStart, YStart;
			private float XTarget, YTarget;
			/// <summary>
			/// Progress runs from 0 to 1 per axis. A value of exactly 1 means that axis is at rest.
			/// Both start at 0, so a new balloon reports moving during its first second of updates
			/// while it interpolates between equal start and target.
			/// </summary>
			private float XProgress, YProgress;

			public long Score
			{
				get => Player.Score;
				// Raising the score plays "AddPoints"; lowering it or setting the same value does
				// not. The score group is shown only for values above zero.
				set
				{
					Widget.TryFind<Widget>("CurrentScoreGroup").Visible = value > 0;
					if (value > Player.Score)
					{
						Widget["Balloon"].RunAnimation("AddPoints");
					}
					Player.Score = value;
					ScoreRoller.Set((int)value, 1f);
				}
			}

			public bool IsMovingHorizontally => XProgress != 1f;

			public bool IsMovingVertically => YProgress != 1f;

			public bool IsMoving => IsMovingHorizontally || IsMovingVertically;

			public Competitor Player { get; private set; }

			public Roller ScoreRoller { get; private set; }

			public Widget Widget { get; private set; }

			public ScreensAndDialogs.SceneElements.IAvatarElement Avatar { get; set; }

			/// <summary>
			/// Only full opacity counts as visible, so a balloon that is still fading in reports
			/// false.
			/// </summary>
			public bool Visible => Widget.Opacity == 1f;

			public Balloon(Competitor player, Widget widget)
			{
				if (widget == null)
				{
					throw new ArgumentNullException("widget");
				}

				Player = player;
				Widget = widget;

				XStart = Widget.Position.X;
				XTarget = Widget.Position.X;
				YStart = Widget.Position.Y;
				YTarget = Widget.Position.Y;

				var currentScoreWidget = widget.TryFind<Widget>("CurrentScore");

				if (currentScoreWidget != null)
				{
					// The roller is only made when the widget has a "CurrentScore" child.
					ScoreRoller = new Roller(currentScoreWidget, (int)player.Score, i => i.Localize(), true);
				}

				if (player.Local)
				{
					Avatar = ScreensAndDialogs.SceneElements.AvatarElement.Create(widget["Avatar"],
						The.Progress);
				}
				else
				{
					// Today's avatar element takes the picture when it is made.
					Avatar = ScreensAndDialogs.SceneElements.AvatarElement.Create(widget["Avatar"], null,
						player.Avatar);
				}

				if (player.IsFar)
				{
					Widget["BalloonGroup"].RunAnimation("Far");
					Widget["AvatarGroup"].RunAnimation("Far");
				}

				// Variant 0 keeps the default look; any other variant n plays "Ball{n+1}", e.g.
				// variant 2 plays "Ball3".
				if (player.BallVariant != 0)
				{
					Widget["BalloonGroup/BalloonGroup"].RunAnimation($"Ball{player.BallVariant+1}");
				}
			}

			/// <summary>
			/// Called once per frame by UpdateTournament. Progress advances by delta, so a move
			/// lasts one unit of delta time. X eases with smootherstep. Y uses the square root of
			/// smootherstep, which runs ahead early: at progress 0.5 smootherstep gives 0.5 and the
			/// root gives about 0.71, so Y is already 71% of the way.
			/// </summary>
			public void Update(float delta)
			{
				var x = Widget.Position.X;
				var y = Widget.Position.Y;

				if (XProgress != 1f)
				{
					XProgress = Mathf.Clamp(XProgress + delta, 0f, 1f);
					x = Mathf.Lerp(Mathf.Smootherstep(XProgress), XStart, XTarget);
				}

				if (YProgress != 1f)
				{
					YProgress = Mathf.Clamp(YProgress + delta, 0f, 1f);
					y = Mathf.Lerp(Mathf.Sqrt(Mathf.Smootherstep(YProgress)), YStart, YTarget);
				}

				Widget.Position = new Vector2(x, y);
			}

			/// <summary>
			/// Converts the widget's position into the balloon's parent space before delegating to
			/// the float overload.
			/// </summary>
			public void MoveToX(Widget widget, bool immediate)
			{
				var x = widget.CalcPositionInSpaceOf(Widget.ParentWidget).X;
				MoveToX(x, immediate);
			}

			public void MoveToY(Widget widget, bool immediate)
			{
				var y = widget.CalcPositionInSpaceOf(Widget.ParentWidget).Y;
				MoveToY(y, immediate);
			}

			/// <summary>
			/// Restarts the X animation from the current position. With immediate, progress is set
			/// to 1, so Update leaves X alone and the widget jumps now.
			/// </summary>
			public void MoveToX(float x, bool immediate)
			{
				XProgress = immediate ? 1 : 0;
				XStart = Widget.Position.X;
				XTarget = x;
				if (immediate)
				{
					Widget.Position = new Vector2(x, Widget.Position.Y);
				}
			}

			public void MoveToY(float y, bool immediate)
			{
				YProgress = immediate ? 1 : 0;
				YStart = Widget.Position.Y;
				YTarget = y;

				if (immediate)
				{
					Widget.Position = new Vector2(Widget.Position.X, y);
				}
			}

			public void SetAvatar(ISprite texture)
			{
				Avatar = ScreensAndDialogs.SceneElements.AvatarElement.Create(Widget["Avatar"], null, texture);
			}

			public void HideAndUnlink()
			{
				Widget.Tasks.Add(HideAndUnlinkTask);
			}

			/// <summary>
			/// Immediate hides set opacity at once. Otherwise a fade runs at speed 10, so it takes
			/// 0.1 time units from full opacity.
			/// </summary>
			public void Hide(bool immediately)
			{
				Widget.Tasks.StopByTag(HideTag);
				Widget.Tasks.StopByTag(ShowTag);
				if (immediately)
				{
					Widget.Opacity = 0f;
				}
				else
				{
					Widget.Tasks.Add(HideTask(10f), HideTag);
				}
			}

			/// <summary>
			/// Same scheme as Hide. The fade-in runs at speed 5, so it takes 0.2 time units from
			/// zero.
			/// </summary>
			public void Show(bool immediately)
			{
				Widget.Tasks.StopByTag(HideTag);
				Widget.Tasks.StopByTag(ShowTag);
				if (immediately)
				{
					Widget.Opacity = 1f;
				}
				else
				{
					Widget.Tasks.Add(ShowTask(5f), ShowTag);
				}
			}

			private IEnumerator<object> HideTask(float speed)
			{
				var alpha = Widget.Opacity;
				while (alpha > 0f)
				{
					alpha = Mathf.Clamp(alpha - Task.Current.Delta * speed, 0f, 1f);
					Widget.Opacity = alpha;
					yield return null;
				}
			}

			private IEnumerator<object> ShowTask(float speed)
			{
				var alpha = Widget.Opacity;
				while (alpha < 1f)
				{
					alpha = Mathf.Clamp(alpha + Task.Current.Delta * speed, 0f, 1f);
					Widget.Opacity = alpha;
					yield return null;
				}
			}

			/// <summary>
			/// Always starts from full opacity and fades at speed 1 over one time unit, then
			/// disposes the widget. It carries no tag, so Hide and Show cannot stop it.
			/// </summary>
			private IEnumerator<object> HideAndUnlinkTask()
			{
				var alpha = 1f;
				while (alpha > 0f)
				{
					alpha = Mathf.Clamp(alpha - Task.Current.Delta, 0f, 1f);
					Widget.Opacity = alpha;
					yield return null;
				}
				Widget.UnlinkAndDispose();
			}
		}

		/// <summary>
		/// The horizontal line that marks the score needed for a tier. Its Score comes from the
		/// tournament config for that tier.
		/// </summary>
		private class Threshold
		{
			public long Score { get; private set; }

			public Widget Widget { get; private set; }
			public Roller ScoreRoller { get; private set; }

			public int Tier { get; private set; }

			public Threshold(Widget widget, int tier)
			{
				if (widget == null)
				{
					throw new ArgumentNullException("widget");
				}

				Widget = widget;
				Score = The.Config.GetTournamentThresholdScore(tier);
				Tier = tier;
				var goalScoreWidget = widget.TryFind<Widget>("GoalScore");

				if (goalScoreWidget != null)
				{
					ScoreRoller = new Roller(goalScoreWidget, (int)Score, i => i.Localize(), true);
				}
			}

			/// <summary>
			/// Each call adds another AnimationStopped handler, so the callback is tied to the
			/// widget's next animation stop.
			/// </summary>
			public void AnimateAchieve(Action finished = null)
			{
				Widget.RunAnimation("Achieve");
				Widget.AnimationStopped += () => finished.SafeInvoke();
			}

			/// <summary>
			/// Tier 0 only plays "Show"; other tiers play "Drop" and report when it stops.
			/// </summary>
			public void AnimateAppear(Action finished = null)
			{
				if (Tier == 0)
				{
					Widget.RunAnimation("Show");
					return;
				}
				Widget.RunAnimation("Drop");
				Widget.AnimationStopped += () => finished.SafeInvoke();
			}
		}

		/// <summary>
		/// Map-space margins for the vertical band: a score at the top of a scope sits 150 from the
		/// map's top, and a score at the bottom sits 800 above the map's bottom edge.
		/// </summary>
		private const float BalloonTopOffsetInMapSpace = 150f;
		private const float BalloonBottomOffsetInMapSpace = 800f;
		/// <summary>
		/// The balloon must be this far past a screen edge before the return button appears.
		/// </summary>
		private const float ReturnButtonVisibilityThreshold = 50f;
		private const float ReturnButtonOffset = 100f;
		public const int LevelsCount = 20;

		private static Dictionary<string, int> CachedScores = new Dictionary<string, int>();
		private Widget tournamentUi;
		private Widget tournamentBackground;
		private Widget tournamentScoremeter;
		private Widget tournamentReturnButton;
		private Widget tournamentThresholdLineProto;
		private Widget tournamentFriendBalloonProto;
		private Widget flyingScoreProto;
		private Balloon playersBalloon;
		private Threshold threshold;
		private Scope scope;
		private List<Balloon> enemies;
		private static List<string> AvatarsList;
		private RewardDialogs.New.CityRewardInfo rewardInfo;
		private bool arrival;
		private bool balloonRaceAnimationSequence;

		/// <summary>
		/// Must run before any task that reads playersBalloon or the prototypes. The return
		/// button's click flies the camera back to the player's balloon.
		/// </summary>
		public void InitBalloonMap(int initialScore)
		{
			tournamentUi = Root["Common/UI"];
			tournamentBackground = Root["Pic"];
			tournamentScoremeter = tournamentUi["Scoremeter"];
			tournamentReturnButton = Root["ToBalloonGroup"];
			if (The.SocialDatabase.Me.AvatarTextureLoaded)
			{
				SceneElements.AvatarElement.Create(tournamentReturnButton["Avatar"], The.Progress);
			}
			tournamentReturnButton["BtnToBalloon"].Clicked += () =>
			{
				ZoomAndFlyTo(playersBalloon.Widget, -1);
			};
			tournamentThresholdLineProto = tournamentScoremeter["ScoreThreshold"];
			tournamentThresholdLineProto.Visible = false;
			tournamentFriendBalloonProto = Root["FBFriendsGroup"];
			tournamentFriendBalloonProto.Visible = false;
			flyingScoreProto = Root["BalloonGroup/FlyingScore"];
			// The flying-score prototype is unlinked so it never shows itself; FlyScore only
			// clones it.
			flyingScoreProto.Unlink();

			playersBalloon = new Balloon(
				new Competitor
				{
					UserId = "",
					Local = true,
					Score = initialScore
				},
				Root["BalloonGroup"]
			);
			// Rival balloons start empty and are filled by PlaceEnemies during SetupSceneTask.
			enemies = new List<Balloon>();
			
			// Hide the exchange group while the tournament map is opened
			map.Parent.AsWidget["ControlPanel"]["ExchangeGroup"].Visible = false;

			map.Updating += UpdateTournament;

			// The pending score from finished levels is added here, so SetupSceneTask gets both
			// the score before the drop and the score after it.
			var bonusScore = initialScore + Map.pendingBallonMapScore;

			Root.Tasks.Add(SetupSceneTask(initialScore, (int)bonusScore));
		}

		/// <summary>
		/// Per-frame hook: advances all balloon motion, and pins the scoremeter to the world centre
		/// at the world's size, converted into the scoremeter's own space. With cheats on, "]" and
		/// "[" change the score by 100000: with Control they go through Toolbox.AddTournamentScore,
		/// without it only the balloon display is animated to the new value.
		/// </summary>
		private void UpdateTournament(float delta)
		{
			playersBalloon.Update(delta);
			foreach (var enemy in enemies)
			{
				enemy.Update(delta);
			}

			var parentWidgetSize = The.World.Size;
			var position = parentWidgetSize / 2;
			tournamentScoremeter.Position = The.World.CalcTransitionToSpaceOf(tournamentScoremeter.ParentWidget) * position;
			tournamentScoremeter.Size = The.World.CalcTransformInSpaceOf(tournamentScoremeter).Scale * parentWidgetSize;

			UpdateToReturnButton();

			if (Toolbox.CheatsEnabled())
			{
				if (The.World.Input.WasKeyPressed(Key.BracketRight))
				{
					if (The.World.Input.IsKeyPressed(Key.Control))
					{
						Toolbox.AddTournamentScore(100000);
					}
					else
					{
						Run(SetPlayersBalloonScoreTask(playersBalloon.Score + 100000));
					}
				}
				else if (The.World.Input.WasKeyPressed(Key.BracketLeft))
				{
					if (The.World.Input.IsKeyPressed(Key.Control))
					{
						Toolbox.AddTournamentScore(-100000);
					}
					else
					{
						Run(SetPlayersBalloonScoreTask(playersBalloon.Score - 100000));
					}
				}
			}
		}

		/// <summary>
		/// Shows an edge arrow when the balloon's centre leaves the screen by more than
		/// ReturnButtonVisibilityThreshold, placed ReturnButtonOffset in from that edge at the
		/// avatar's height. The animations restart only when the button was hidden or pointed the
		/// other way, so each frame does not replay them.
		/// </summary>
		public void UpdateToReturnButton()
		{
			var isToTheLeft = playersBalloon.Widget.CalcCenterInSpaceOf(The.World).X + ReturnButtonVisibilityThreshold < 0;
			var isToTheRight = The.World.Size.X < playersBalloon.Widget.CalcCenterInSpaceOf(The.World).X - ReturnButtonVisibilityThreshold;
			var xPosition = 0f;
			var hidden = tournamentReturnButton.CurrentAnimation == "Hide";
			if (isToTheRight)
			{
				xPosition = The.World.Size.X - ReturnButtonOffset;
				if (hidden || tournamentReturnButton["ToBalloon"].CurrentAnimation != "ToRight")
				{
					tournamentReturnButton["ToBalloon"].RunAnimation("ToRight");
					tournamentReturnButton.RunAnimation("Show");
				}
			}
			else if (isToTheLeft)
			{
				xPosition = ReturnButtonOffset;
				if (hidden || tournamentReturnButton["ToBalloon"].CurrentAnimation != "ToLeft")
				{
					tournamentReturnButton["ToBalloon"].RunAnimation("ToLeft");
					tournamentReturnButton.RunAnimation("Show");
				}
			}
			else
			{
				if (tournamentReturnButton.CurrentAnimation != "Hide")
				{
					tournamentReturnButton.RunAnimation("Hide");
				}
			}

			var positionInWorld = playersBalloon.Widget["Avatar"].CalcCenterInSpaceOf(The.World);
			var positionInOrange = The.World.CalcTransitionToSpaceOf(tournamentReturnButton.ParentWidget) * new Vector2(xPosition, positionInWorld.Y);

			// On the left side the button's Y is clamped below the last visible control-panel
			// entry that has a visible first child, plus one and a half button heights, so it
			// stays clear of that panel.
			if (isToTheLeft)
			{
				var thresholdTop = ReturnButtonVisibilityThreshold;
				var extraNodes = (((map.Parent.AsWidget["ControlPanel"]).Nodes.Where(n => n.AsWidget.Visible && (n.Nodes[0] as Widget) != null && n.Nodes[0].AsWidget.Visible)));
				if (extraNodes != null && extraNodes.Count() > 0)
				{
					var node = extraNodes.Last().AsWidget;
					thresholdTop = node.CalcPositionInSpaceOf(tournamentReturnButton.ParentWidget).Y + node.Size.Y * node.Scale.Y + tournamentReturnButton.Size.Y * 1.5f;
				}
				var y = Mathf.Clamp(positionInOrange.Y, thresholdTop, The.World.Size.Y);
				positionInOrange = new Vector2(positionInOrange.X, y);
			}

			if (isToTheLeft || isToTheRight)
			{
				tournamentReturnButton.Position = positionInOrange;
			}
		}

		/// <summary>
		/// Merges a list of competitors into the rival balloons. A known UserId only updates score
		/// and avatar. A new one gets a free slot in its own score band, and is skipped when none
		/// is left.
		/// </summary>
		private void PlaceEnemies(IEnumerable<Competitor> newEnemies)
		{
			foreach (var player in newEnemies)
			{
				var found = false;
				foreach (var enemy in enemies)
				{
					if (enemy.Player.UserId == player.UserId)
					{
						enemy.Score = player.Score;
						if (player.Avatar != null)
						{
							enemy.SetAvatar(player.Avatar);
						}
						found = true;
						break;
					}
				}
				if (!found)
				{
					var scope = GetScope(player.Score);
					var slot = GetEmptyBalloonSlot(scope);
					if (slot.HasValue)
					{
						var widget = tournamentFriendBalloonProto.DeepCloneFast<Widget>();
						tournamentFriendBalloonProto.Parent.AddNode(widget);
						var y = GetBalloonVerticalPosition(widget, scope, player.Score);
						widget.Position = new Vector2(slot.Value, y);
						widget.Visible = true;
						// Forcing Local to false makes the Balloon constructor use the
						// competitor's own avatar sprite instead of the player's progress.
						player.Local = false;
						var enemy = new Balloon(player, widget);
						// Tiers 0 and 1 share the same upper bound (see GetScopeByTier), so while
						// the player is in tier 0, tier 1 rivals are shown too. Before any scope
						// has been set, every new rival starts hidden.
						if (this.scope != null)
						{
							if (this.scope.Tier == 0 && (scope.Tier == 1 || scope.Tier == 0) || this.scope.Equals(scope))
							{
								enemy.Show(true);
							}
							else
							{
								enemy.Hide(true);
							}
						}
						else
						{
							enemy.Hide(true);
						}
						enemies.Add(enemy);
					}
				}
			}
		}

		/// <summary>
		/// Slots are the children of Root["Common"] whose Id starts with "Slot_". A slot is marked
		/// with isEmpty = true when a rival in the same scope is within 100 units of it on X, or
		/// when the player's balloon covers it. The first slot still marked false is returned,
		/// shifted at random by up to ±50. The result is null when every slot is marked.
		/// </summary>
		private float? GetEmptyBalloonSlot(Scope scope)
		{
			const int maxDistance = 100;
			var slotWidgets = Root["Common"].Nodes.Where(n => n.Id != null && n.Id.StartsWith("Slot_")).Select(n => n.AsWidget);
			var enemiesInScope = enemies.Where(e => GetScope(e.Score).Equals(scope)).ToList();
			foreach (var widget in slotWidgets)
			{
				var widgetX = widget.CalcPositionInSpaceOf(tournamentUi).X;
				var isEmpty = false;
				foreach (var enemy in enemiesInScope)
				{
					if (Mathf.Abs(enemy.Widget.Position.X - widgetX) < maxDistance)
					{
						isEmpty = true;
						break;
					}
				}
				if (Mathf.Abs(playersBalloon.Widget.Position.X - widgetX) < playersBalloon.Widget.Size.X / 2f)
				{
					isEmpty = true;
				}
				if (!isEmpty)
				{
					var shiftX = Mathf.RandomFloat(-maxDistance / 2f, maxDistance / 2f);
					return widgetX + shiftX;
				}
			}
			return null;
		}

		/// <summary>
		/// Fills a static list once per process: Girl01–Girl04 and Man01–Man11 default avatars,
		/// then city avatars in enum order, stopping at the first city that has no avatar path.
		/// </summary>
		private void LoadAvatars()
		{
			if (AvatarsList != null)
			{
				return;
			}

			AvatarsList = new List<string>();

			for(var i = 0; i < 4; i++)
				AvatarsList.Add($"Shell/Ui/Social/Avatars/Default/Girl{(i + 1):00}");

			for (var i = 0; i < 11; i++)
				AvatarsList.Add($"Shell/Ui/Social/Avatars/Default/Man{(i + 1):00}");

			foreach (var cityEnum in Toolbox.GetEnumValues<City>())
			{
				var avatarRes = cityEnum.GetAvatarPath();
				if (avatarRes == null)
				{
					break;
				}

				AvatarsList.Add(avatarRes);
			}
		}

		/// <summary>
		/// Builds four segments and maps the current reward tier t to a base tier: t of 2 or more
		/// becomes clamp(t−2, 0, 3), else 0. For t = 3 the base is 1 and the segment tiers are [1,
		/// 2, 3, 0]; for t = 5 the base is 3, giving [3, 4, 2, 1]. Weights grow by 1.5 per index:
		/// [1, 2.5, 4, 5.5]. The result is all segments' entries joined in order.
		/// </summary>
		private List<Competitor> CalcCompetitors()
		{
			LoadAvatars();
			
			const int segmentsCount = 4;
			var segments = new List<List<Competitor>>(segmentsCount);

			for (var i = 0; i < segmentsCount; i++)
			{
				segments.Add(new List<Competitor>());
			}

			var currentTier = Match.BalloonRace.Instance.GetCurrentRewardTier();
			currentTier = currentTier >= 2 ? Mathf.Clamp(currentTier - 2, 0, 3) : 0;

			var segmentsTier = new int[segments.Count];

			segmentsTier[0] = currentTier;
			segmentsTier[1] = currentTier + 1;

			var index = 2;

			for (var i = currentTier + 2; i < segments.Count; i++)
			{
				segmentsTier[index++] = i;
			}

			for (var i = currentTier - 1; i > 0; --i)
			{
				segmentsTier[index++] = i;
			}

			var weights = new float[segmentsTier.Length];

			for (var i = weights.Length - 1; i >= 0; i--)
			{
				var weight = 1f + i * 1.5f;
				weights[i] = weight;
			}

			return segments.SelectMany(c => c).ToList();
		}

		/// <summary>
		/// Returns an index with probability proportional to its weight. Example: weights [1, 2.5,
		/// 4, 5.5] total 13; a roll of 4 passes running sums 1 and 3.5 and stops at 7.5, so the
		/// result is index 2. values only sets how many entries take part.
		/// </summary>
		private int WeighedRandom<T>(T[] values, float[] weights)
		{
			var totalWeight = weights.Sum();
			var rolledValue = Mathf.RandomFloat(0f, totalWeight);
			var accumulated = 0f;
			var result =
				values
				.Select((r, i) => new { Weight = weights[i], Index = i })
				.SkipWhile(r => (accumulated += r.Weight) < rolledValue)
				.First();

			return result.Index;
		}

		/// <summary>
		/// The main entry sequence. The buttons stay locked and the sequence flag stays set from
		/// start to end, which keeps FinishTask waiting.
		/// </summary>
		IEnumerator<object> SetupSceneTask(int initialScore, int nextScore)
		{
			balloonRaceAnimationSequence = true;
			int lockKey = LockButtons();
			
			var levelIndexAtTheBeginning = Match.BalloonRace.Instance.GetRewardTier(initialScore);
			var levelIndexAtTheEnd = Match.BalloonRace.Instance.GetRewardTier(nextScore);
			bool needToDropScore = Map.pendingBallonMapScore != 0;
			// A branch value of −1 means the player's bullet still has to move one step to the
			// right, so the start position is one level behind and AnimateBulletTransitionTask
			// moves it later.
			bool needToAdvanceHorizontally = progressAdvancedBranch == -1;
			bool thresholdChanged = levelIndexAtTheBeginning != levelIndexAtTheEnd;
			// A background change only counts when the new tier is above 1; a lower tier change
			// just swaps the threshold line.
			bool backgroundChanged = thresholdChanged && levelIndexAtTheEnd > 1;
			bool needToShowFirstTutorial = initialScore == 0 && nextScore > 0;
			bool needToShowSecondTutorial = levelIndexAtTheEnd >= 2 && levelIndexAtTheBeginning < 2;
			bool needToShowSomeTutorials = needToShowFirstTutorial;
			var levelsPassed = cityData.Levels.Count;
			if (progressAdvancedBranch == -1)
			{
				levelsPassed--;
			}

			var tournamentState = Match.BalloonRace.Instance.GetTournamentState();
			// Once the completion reward is given, the last completed level is used instead of the
			// count of levels played.
			var initialProgress = tournamentState.CityCompletionRewardGiven ? tournamentState.LastCompletedLevel : levelsPassed;

			// Bullets are numbered from 1 and clamped to 1..LevelsCount; e.g. 7 levels passed puts
			// the balloon at Bullet_8. The threshold task runs with update so scope is set in this
			// frame, before the position task reads it.
			Run(SetPlayersBulletTask(index: Mathf.Clamp(initialProgress + 1, 1, LevelsCount), immediate: true, fly: true), update: true);
			Run(SetThresholdTask(initialScore, true), update: true);
			Run(SetPlayersPositionInCurrentScopeTask(initialScore, immediate: true));
			Run(SetBackgroundTask(initialScore, immediate: true));
			PlaceEnemies(CalcCompetitors());

			if (nextScore == 0)
			{
				playersBalloon.Widget["Balloon"].RunAnimation("IdleStart");
			}
			else
			{
				// With the first tutorial pending, the balloon idles for 2 and then plays "Start"
				// for 1 before the score drop; otherwise it just waits 2.
				if (needToShowSomeTutorials)
				{
					Toolbox.AttachSimpleAnimationBlender(playersBalloon.Widget["Balloon"], 5);
					playersBalloon.Widget["Balloon"].RunAnimation("IdleStart");

					yield return 2f;
					playersBalloon.Widget["Balloon"].RunAnimation("Start");

					yield return 1f;
				}
				else
				{
					yield return 2f;
				}
			}
			
			if (needToDropScore)
			{
				var scoreDelta = Map.pendingBallonMapScore;
				// Cleared before the drop so the same pending score cannot be played twice.
				Map.pendingBallonMapScore = 0;

				var score = Match.BalloonRace.Instance.MyScore;
				var bullet = Root[$"Bullet_{Match.BalloonRace.Instance.GetTournamentState().LastCompletedLevel + 1}"];

				// One icon per 4000 points, clamped to 5..50. For example 60000 gives 15, 10000
				// gives 5 and 400000 gives 50. The balloon only starts moving when the first icon
				// lands.
				yield return AnimateScoreDropTask(bullet, Mathf.Clamp((int)scoreDelta / 4000, 5, 50), () =>
				{
					if (needToAdvanceHorizontally)
					{
						Run(AnimateBulletTransitionTask());
					}

					Run(SetPlayersPositionInCurrentScopeTask(score, false));
				});

				if (thresholdChanged)
				{
					if (backgroundChanged)
					{
						yield return AnimateCurrentThresholdAchieveTask();
					}
					else
					{
						yield return SetThresholdTask(nextScore, false);
					}

					// The dialog waits for CanAdvanceTournamentAnimationSequence. After it closes,
					// a background change also moves in the new threshold, the rivals and the
					// balloon's height in the new scope.
					yield return ShowDialog(needToShowFirstTutorial, needToShowSecondTutorial, scoreDelta);

					if (backgroundChanged)
					{
						Run(SetBackgroundTask(nextScore, false));
						Run(SetThresholdTask(nextScore, false));
						Run(SetPlayersPositionInCurrentScopeTask(nextScore, false));
					}
				}
			}
			else
			{
				if (needToAdvanceHorizontally)
				{
					Run(AnimateBulletTransitionTask());
				}
			}

			UnlockButtons(lockKey);
			balloonRaceAnimationSequence = false;
		}

		/// <summary>
		/// Waits until no dialog, tutorial or camera move is active. It then shows the first-flight
		/// tutorials and the new-record tutorial as requested, followed by the race dialog. dialog
		/// is declared first so its own close callback can reference it.
		/// </summary>
		IEnumerator<object> ShowDialog(bool showFirstTutorial, bool showSecondTutorial, long pendingScore)
		{
			while (!CanAdvanceTournamentAnimationSequence())
			{
				yield return null;
			}

			var tier = Match.BalloonRace.Instance.GetCurrentRewardTier();

			if (showFirstTutorial)
			{
				var tutorialInfo = new TutorialInfo
				{
					Text = "[15935]We took off! Earn more points from levels to set a new hight record!".Localize(),
					Accent = TutorialAccent.Circle,
					Highlight = TutorialHighlight.None,
					CalcTargetPoint = () => threshold.Widget["IcoOkDepthGroupGroup"].CalcPositionInSpaceOf(The.World),
					CloseMode = TutorialCloseMode.TapAnywhere
				};
				yield return ShowTutorialScene(tutorialInfo).Dialog.WaitForDisappear();

				var tutorial3Info = new TutorialInfo
				{
					Text = "[15936]The higher you fly, the better your reward at the end of the festival! Tap the icon to see the records!".Localize(),
					Accent = TutorialAccent.Circle,
					Highlight = TutorialHighlight.Arrow,
					ForcePlacement = TutorialPlacement.Bottom,
					CalcTargetPoint = () => Root["TournamentReward"]["BtnTournament"].CalcPositionInSpaceOf(The.World),
					CloseMode = TutorialCloseMode.TapAnywhere,
					CalcHighlightOffset = () => new Vector2(ReturnButtonOffset, 0f),
					CalcHighlightRotationAngle = () => 90f,
					UpdateHighlightEveryFrame = true
				};
				yield return ShowTutorialScene(tutorial3Info).Dialog.WaitForDisappear();
			}

			if (showSecondTutorial)
			{
				var tutorial2Info = new TutorialInfo
				{
					Text = "[16054]It’s a new record! More boosters are added to your final reward!".Localize()
				};
				yield return ShowTutorialScene(tutorial2Info).Dialog.WaitForDisappear();
			}

			BalloonRaceDialog dialog = null;

			dialog = new BalloonRaceDialog(City.BalloonRace, BalloonRaceDialogOrigin.ThresholdLeap, tier, pendingScore, () =>
			{
				dialog.Close();
				OnBtnExitToMenuClick();
			});

			ChildDialog = dialog;

			yield return dialog.WaitForDisappear();
		}

		/// <summary>
		/// Does nothing when the bullet is not found. Immediate mode snaps the balloon and the
		/// camera. Otherwise the camera flies with a duration that grows with distance (16 per 400
		/// units, so 800 units gives 32), and the task ends once the balloon's X motion stops.
		/// </summary>
		public IEnumerator<object> SetPlayersBulletTask(int index, bool immediate, bool fly)
		{
			var bullet = Root.TryFind<Widget>($"Bullet_{index}");
			if (bullet != null)
			{
				var positionX = bullet.CalcCenterInSpaceOf(playersBalloon.Widget.ParentWidget).X;
				playersBalloon.MoveToX(positionX, immediate);
				if (immediate)
				{
					// Fly with no animation
					if (fly)
					{
						ZoomAndFlyTo(bullet, -1, true);
					}
				}
				else if (fly)
				{
					var moveTo = bullet.CalcTransitionToSpaceOf(map["Map"]) * (bullet.Size / 2);
					var distance = (moveTo - Camera.ViewPos).Length;
					FlyTo(moveTo, 16f * (distance / 400));
					while (playersBalloon.IsMovingHorizontally)
					{
						yield return null;
					}
				}
			}
		}

		/// <summary>
		/// Reads the field scope, so it must run after SetThresholdTask has set it. The roller and
		/// the move are started together.
		/// </summary>
		public IEnumerator<object> SetPlayersPositionInCurrentScopeTask(long score, bool immediate)
		{
			var y = GetBalloonVerticalPosition(playersBalloon.Widget, scope, score);
			playersBalloon.MoveToY(y, immediate);
			playersBalloon.Score = score;
			if (!immediate)
			{
				while (playersBalloon.IsMovingVertically)
				{
					yield return null;
				}
			}
		}

		public IEnumerator<object> AnimateCurrentThresholdAchieveTask()
		{
			if (this.threshold == null)
			{
				yield break;
			}

			var finished = false;
			// Copied to a local so the callback disposes this very line even if the field has
			// since been replaced.
			var threshold = this.threshold;
			threshold.AnimateAchieve(() =>
			{
				threshold.Widget.UnlinkAndDispose();
				finished = true;
			});
            while (!finished)
            {
				yield return null;
            }
		}

		/// <summary>
		/// Tiers are clamped to 0..5. Immediate mode or tier 0 sets a still state such as "3".
		/// Otherwise a transition such as "2to3" runs, and yielding the widget lets the task wait
		/// for it.
		/// </summary>
		public IEnumerator<object> SetBackgroundTask(long score, bool immediate)
		{
			var level = Match.BalloonRace.Instance.GetRewardTier(score);
			level = Mathf.Clamp(level, 0, 5);
			if (immediate || level == 0)
			{
				tournamentBackground.RunAnimation(level.ToString());
			}
			else
			{
				tournamentBackground.RunAnimation($"{(level - 1)}to{level}");
				yield return tournamentBackground;
			}
		}

		/// <summary>
		/// Replaces the threshold line and resets scope. Above the last configured threshold no
		/// line is made and scope stays on the top threshold's band. In immediate mode the rival
		/// update runs at once and the line snaps to "Def" if the arrival has already been shown.
		/// </summary>
		public IEnumerator<object> SetThresholdTask(long score, bool immediate)
		{
			if (threshold != null)
			{
				threshold.Widget.UnlinkAndDispose();
				threshold = null;
			}
			var theLastOne = Toolbox.Last(The.Config.BalloonRaceThresholds);
			if (score > theLastOne)
			{
				scope = GetScope(theLastOne);
				Run(SetEnemiesScopeTask(scope, true, immediate), immediate);
				yield break;
			}

			var finished = false;
			threshold = CreateThreshold(score);
			scope = GetScope(score);
			Run(SetEnemiesScopeTask(scope, true, immediate), immediate);

			if (!immediate)
			{
				threshold.AnimateAppear(() =>
				{
					finished = true;
				});

				while (!finished)
				{
					yield return null;
				}
			}
			else
			{
				if (cityData.ArrivalShown)
				{
					threshold.Widget.RunAnimation("Def");
				}
			}
		}

		/// <summary>
		/// Rivals in the given scope that are not fully visible fade in. When animated, they jump
		/// to the top of the band (score 1 of a 0..1 scope) and ease back down to their Y. Visible
		/// rivals outside it fade out, and when animated they sink to the band's bottom (score 0).
		/// </summary>
		public IEnumerator<object> SetEnemiesScopeTask(Scope scope, bool animateMoving, bool immediate)
		{
			foreach (var enemy in enemies)
			{
				if (GetScope(enemy.Score).Equals(scope))
				{
					if (!enemy.Visible)
					{
						enemy.Show(immediate);

						if (animateMoving && !immediate)
						{
							var outOfMapY = GetBalloonVerticalPosition(enemy.Widget, new Scope { From = 0L, To = 1L }, 1L);
							var initialY = enemy.Widget.Position.Y;
							enemy.MoveToY(outOfMapY, true);

							enemy.MoveToY(initialY, false);
						}
					}
				}
				else
				{
					if (enemy.Visible)
					{
						enemy.Hide(immediate);

						if (animateMoving && !immediate)
						{
							var newY = GetBalloonVerticalPosition(enemy.Widget, new Scope { From = 0L, To = 1L }, 0L);
							enemy.MoveToY(newY, false);
						}
					}
				}
			}
			yield break;
		}

		/// <summary>
		/// Targets the bullet after the last completed level, plus one when the branch value is −1.
		/// For example, last completed level 6 gives Bullet_8 with branch −1, or Bullet_7
		/// otherwise.
		/// </summary>
		IEnumerator<object> AnimateBulletTransitionTask()
		{
			var index = Match.BalloonRace.Instance.GetTournamentState().LastCompletedLevel + 2;
			if (progressAdvancedBranch != -1)
			{
				index--;
			}
			yield return SetPlayersBulletTask(index, false, true);
		}

		IEnumerator<object> AnimateScoreDropTask(Widget bullet, int amount, Action onFirstHit)
		{
			yield return DropScore(bullet, new SerializableTexture("Shell/Ui/Tournament/ScoreIcon"), amount, onFirstHit);
		}

		public IEnumerator<object> RefreshRealScoreTask()
		{
			yield return SetPlayersBalloonScoreTask(Match.BalloonRace.Instance.MyScore);
		}

		/// <summary>
		/// Used by the cheat keys and RefreshRealScoreTask. It refreshes every bullet's best-score
		/// roller from the city data, moves the balloon to the new score, and on a tier change
		/// plays the same achieve, dialog and new-scope steps as SetupSceneTask.
		/// </summary>
		IEnumerator<object> SetPlayersBalloonScoreTask(long nextScore)
		{
			var score = playersBalloon.Score;
			var levelIndexAtTheBeginning = Match.BalloonRace.Instance.GetRewardTier(score);
			var levelIndexAtTheEnd = Match.BalloonRace.Instance.GetRewardTier(nextScore);
			var thresholdChanged = levelIndexAtTheBeginning != levelIndexAtTheEnd;
			var backgroundChanged = thresholdChanged && levelIndexAtTheEnd > 1;
			for (var i = 0; i < levels.Count; i++)
			{
				var bullet = bullets[i];
				var maxScoreWidget = bullet.TryFind<Widget>("MaxScore");
				if (maxScoreWidget != null)
				{
					var bestScore = (cityData.Levels.Count > i) ? cityData.Levels[i].topScore : 0;
					if (bestScore > 0)
					{
						new Roller(maxScoreWidget, bestScore, k => k.Localize(), true);
					}
					else
					{
						bullet["MaxScoreGroup"].Visible = false;
					}
				}
			}

			Run(SetPlayersPositionInCurrentScopeTask(nextScore, false));

			var scoreDelta = nextScore - score;
			if (thresholdChanged)
			{
				if (backgroundChanged)
				{
					yield return AnimateCurrentThresholdAchieveTask();
				}

				yield return ShowDialog(false, false, scoreDelta);

				if (backgroundChanged)
				{
					Run(SetBackgroundTask(nextScore, false));
					Run(SetThresholdTask(nextScore, false));
					Run(SetPlayersPositionInCurrentScopeTask(nextScore, false));
				}
			}
			
		}

		/// <summary>
		/// Clones the prototype line under the same parent. Tier 0 lines stay hidden.
		/// </summary>
		Threshold CreateThreshold(long score)
		{
			var tier = Match.BalloonRace.Instance.GetRewardTier(score);
			var widget = tournamentThresholdLineProto.DeepCloneFast<Widget>();
			tournamentThresholdLineProto.Parent.AddNode(widget);
			widget.Visible = tier != 0;
			return new Threshold(widget, tier);
		}

		/// <summary>
		/// Builds a tier's band from the configured thresholds: From is the previous tier's score
		/// and To is this tier's. Tier 0 takes its upper bound from tier 1, so tiers 0 and 1 share
		/// the same To.
		/// </summary>
		Scope GetScopeByTier(int tier)
		{
			var prevScore = The.Config.GetTournamentThresholdScore(tier - 1);
			var score = The.Config.GetTournamentThresholdScore(tier == 0 ? tier + 1 : tier);
			return new Scope
			{
				Tier = tier,
				From = prevScore,
				To = score
			};
		}

		Scope GetScope(long score)
		{
			var tier = Match.BalloonRace.Instance.GetRewardTier(score);
			return GetScopeByTier(tier);
		}

		int GetThresholdIndex(long score)
		{
			var levelForCurrentScore = Match.BalloonRace.Instance.GetRewardTier(score);

			if (levelForCurrentScore > 0)
			{
				levelForCurrentScore--;
			}

			return levelForCurrentScore;
		}

		/// <summary>
		/// Maps a score to a Y in the balloon's parent space. The score is clamped into the scope
		/// and turned into 0..1 progress. Example with map height 2000: progress 0 gives map Y
		/// 1200, progress 1 gives 150, and progress 0.5 gives 675.
		/// </summary>
		float GetBalloonVerticalPosition(Widget balloon, Scope scope, long score)
		{
			score = Mathf.Clamp((int)score, (int)scope.From, (int)scope.To);

			var progress = Mathf.InverseLerp(score, scope.From, scope.To);
			var mapToBalloonParent = map.CalcTransitionToSpaceOf(balloon.ParentWidget);
			var vertexInMapParentSpace = new Vector2(Mathf.Lerp(1 - progress, BalloonTopOffsetInMapSpace, map.Size.Y - BalloonBottomOffsetInMapSpace));
			var vertexInBalloonParentSpace = mapToBalloonParent * vertexInMapParentSpace;
			return vertexInBalloonParentSpace.Y;
		}

		bool CanAdvanceTournamentAnimationSequence()
		{
			return IsLoaded && !closing && IsTopDialog() && TutorialDialog.Instance == null && ChildDialog == null && Camera.CameraTargetWidget == null && !Camera.IsDraggingLocked;
		}

		/// <summary>
		/// With update, the task's first step runs now instead of on the next task pass, so its
		/// effects land in the current frame.
		/// </summary>
		void Run(IEnumerator<object> task, bool update = false)
		{
			var t = Root.Tasks.Add(task);
			if (update)
			{
				t.Advance(0);
			}
		}

		/// <summary>
		/// Polls the predicate once per frame and fires the callback once it turns true.
		/// </summary>
		IEnumerator<object> Watcher(Func<bool> predicate, Action callback)
		{
			while (!predicate())
			{
				yield return null;
			}
			callback.SafeInvoke();
		}

		#region Finish tournament
		protected Button GetLastBullet()
		{
			// Before the completion reward is given, the bullet at index Levels.Count is the one
			// for the next unplayed level.
			var result = Match.BalloonRace.Instance.GetTournamentState().CityCompletionRewardGiven ? bullets.Last() : bullets[cityData.Levels.Count];
			return result;
		}

		/// <summary>
		/// Icons are staggered by 0.02 per index plus the camera damp time. unfinished is counted
		/// up right away, so the final loop waits for every icon to land, and resDropping stays
		/// true while any are in flight. The first landing fires onFirstFinished once; it is then
		/// cleared.
		/// </summary>
		IEnumerator<object> DropScore(Widget emitter, ITexture tex, int count, Action onFirstFinished = null)
		{
			int unfinished = 0;
			resDropping = count > 0;
			for (var i = 0; i < count; ++i)
			{
				var localI = i;
				var pos = emitter.Size * new Vector2(0.4f, 0.4f) + new Vector2(Mathf.RandomFloat(-30f, 30f), Mathf.RandomFloat(-20f, 20f));
				var transform = emitter.CalcTransitionToSpaceOf(flyingResourcesContainer);
				pos = transform * pos;
				// With translation cleared, transform applied to Vector2.One gives only the
				// emitter's scale, which FlyScore applies to the icon.
				transform.T = Vector2.Zero;

				// The camera follows only the first icon, and only when the branch value is not
				// −1.
				var cameraFollowEnabledForThisOne = i == 0 && progressAdvancedBranch != -1;

				Root.Tasks.Add(Toolbox.RunWithDelayTask(0.02f * i + Camera.FlyingSpeedDampTimeConst, () =>
				{
					Root.Tasks.Add(FlyScore(emitter, Root["BalloonGroup/Balloon"], transform * Vector2.One, cameraFollowEnabledForThisOne, () =>
					{
						onFirstFinished?.Invoke();
						onFirstFinished = null;

						The.SoundManager.PlaySound($"ResourcesSuckIn/Suck{Mathf.Clamp(localI + 1, 1, 15)}");
						--unfinished;
						resDropping = unfinished > 0;
					}));
				}));
				++unfinished;
			}
			while (unfinished != 0)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Clones the flying-score animation into the target and bends its spline upward. Each
		/// tangent angle is around −90° with a spread of 45 divided by the normalized X distance,
		/// kept between 20 and 180. A distance of 0.5 gives ±90°, and 3 gives ±20°. Both end points
		/// are recomputed every frame, so the icons follow a moving balloon.
		/// </summary>
		IEnumerator<object> FlyScore(Widget source, Widget target, Vector2 scale, bool cameraFollowEnabled, Action onFinish = null)
		{
			var anim = flyingScoreProto.DeepCloneFast<Widget>();
			var spline = anim["Spline"];
			bool finished = false;
			const float amplitude = 45f;
			const float maxTangentAngle = 180f;

			var rnd = new System.Random();
			var startPos = source.CalcPositionInSpaceOf(spline) / spline.Size;
			var endPos = target.CalcPositionInSpaceOf(spline) / spline.Size;
			var amplitudeAngle = Mathf.Max(Mathf.Min(maxTangentAngle, amplitude / Mathf.Abs(endPos.X - startPos.X)), 20);
			spline.Find<SplinePoint>("Start").Position = startPos;
			spline.Find<SplinePoint>("Start").TangentAngle = Mathf.RandomFloat(rnd, -90f - amplitudeAngle, -90f + amplitudeAngle);
			spline.Find<SplinePoint>("End").Position = endPos;
			spline.Find<SplinePoint>("End").TangentAngle = Mathf.RandomFloat(rnd, -90f - amplitudeAngle, -90f + amplitudeAngle);

			target.AddNode(anim);
			anim.Update(0f);
			anim["IconGroup"].Scale *= scale;
			anim.RunAnimation("Start");
			
			anim.AnimationStopped += () =>
			{
				finished = true;
				anim.Unlink();
				onFinish.SafeInvoke();
			};
			
			anim.AnimationSpeed = Mathf.RandomFloat(Camera.FlyingSpeedDampTimeConst, 0.5f);
			
			while (!finished)
			{
				if (cameraFollowEnabled && (anim != null))
				{
					ZoomAndFlyTo(anim["IconGroup"]);
				}
				spline.Find<SplinePoint>("Start").Position = source.CalcPositionInSpaceOf(spline) / spline.Size;
				spline.Find<SplinePoint>("End").Position = target.CalcPositionInSpaceOf(spline) / spline.Size;
				yield return null;
			}
		}
		#endregion

		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.Horizontal;

		protected override bool SetupArrival()
		{
			// Stored so CreateBullets can lock the bullets while the arrival plays.
			arrival = base.SetupArrival();
			return arrival;
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0, 6.5f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Bullets stay locked under the tutorial key until StartTutorialTask has shown its message
		/// and flown back to the balloon.
		/// </summary>
		protected override void ArrivalAnimationFinished()
		{
			Root["Scoremeter"].Nodes[1].TryRunAnimation("Drop");
			LockBullets(BulletLockKey.BalloonRaceTutorial);
			Root.Tasks.Add(StartTutorialTask());
		}

		IEnumerator<object> StartTutorialTask()
		{
			yield return 0.5f;
			The.ApplicationData.Save();
			var tutorial = "[15878]Balloon Race Tutorial Message";
			ZoomAndFlyTo(Root["RewardGroup"]);
			if (tutorial != null)
			{
				var tutorialInfo = new TutorialInfo
				{
					Text = tutorial,
					ForceSize = TutorialSize.Small,
					ForcePlacement = TutorialPlacement.Bottom,
					CloseMode = TutorialCloseMode.TapAnywhere,
					CompulsoryShowTime = 2f
				};
				yield return ShowTutorialScene(tutorialInfo, city).Dialog.WaitForDisappear();
			}
			ZoomAndFlyTo(playersBalloon.Widget);
			UnlockBullets(BulletLockKey.BalloonRaceTutorial);
		}

		public static bool IsCompleted()
		{
			return The.Progress.GetCityData(City.BalloonRace).Levels.Count >= LevelsCount;
		}

		/// <summary>
		/// The finish only starts for level 19, once the city has at least LevelsCount levels.
		/// Advance(0) runs its first check at once.
		/// </summary>
		public override void OnLevelCompleted(LevelTrackerPayload payload)
		{
			var level = payload.Level;
			// Today's map queues the reward calendar after a level itself (its flow's
			// DailyRewardOnLevelCompletedEvent), so only the finish runs here.
			if (IsCompleted() && level == 19)
			{
				var task = FinishTask();

				Root.Tasks.Add(task).Advance(0);
			}
		}

		/// <summary>
		/// Waits until this map is the top dialog, the camera is free and the setup sequence has
		/// ended. It then saves and locks dragging; CityCompletionTask unlocks it.
		/// </summary>
		IEnumerator<object> FinishTask()
		{
			while (!IsTopDialog() || Camera.IsDraggingLocked || Camera.CameraTargetWidget != null || balloonRaceAnimationSequence)
			{
				yield return null;
			}
            The.ApplicationData.Save();
            Camera.LockDragging();
			yield return CityCompletionTask();
		}

		void ShowRewardInfo()
		{
			rewardInfo = new RewardDialogs.New.CityRewardInfo(city);
		}

		protected override IEnumerator<object> CityCompletionTask()
		{

			// The reward is only given once: the flag is set and saved before the opening
			// animation, and RewardCompletionTask gets applyReward false, since Toolbox.Apply has
			// already applied the rewards.
			var doGiveReward = !Match.BalloonRace.Instance.GetTournamentState().CityCompletionRewardGiven;

			var rewardGroup = Root["RewardGroup"];
			if (doGiveReward)
			{
				ZoomAndFlyTo(rewardGroup, -1, true);
			}
			yield return 1.0f;
			rewardInfo?.Close();

			if (doGiveReward)
			{
			var rewards = CalcCityCompletionReward();

				Toolbox.Apply(rewards);
				Match.BalloonRace.Instance.GetTournamentState().CityCompletionRewardGiven = true;
			The.ApplicationData.Save();

			var spline = rewardGroup.Find<Spline>("RewardSpline");
			var point = spline.Find<SplinePoint>("End");
			
			// The spline's end point is moved to the world centre, normalized by the spline size,
			// so the reward flies to the middle of the screen.
			var centerLocalPosition = The.World.CalcTransitionToSpaceOf(spline) * The.World.Center;
			point.Position = centerLocalPosition / spline.Size;

			rewardGroup.RunAnimation("Open");
			yield return rewardGroup;
			Root["RewardGroup"].Visible = false;
			var reward = Root.TryFind<Button>("Reward");
			if (reward != null)
			{
				reward.AsWidget.DraggableClicked(null);
			}
			yield return RewardCompletionTask("[15879]Balloon Race Reward Message", customReward: rewards, applyReward: false);
			}

			Camera.UnlockDragging();
			// While the top threshold is still above the player's score, a hint shows the
			// remaining festival time. The text is rebuilt on each read through GetText.
			if (The.Config.BalloonRaceThresholds[The.Config.BalloonRaceThresholds.Length - 1] > Match.BalloonRace.Instance.MyScore)
			{
				var baseText = "[16018]Want to fly even higher? Replay completed levels for the better score! You still have {0} to improve your reward!".Localize();
				var tutorialInfo = new TutorialInfo
				{
					GetText = () =>
					{
						var timeRemaining = Match.BalloonRace.Instance.GetCityUnlockRange().TimeRemaining(TimeServer.GetTime());
						var formattedTime = Toolbox.GetFormattedTime(timeRemaining, useDays: false);
						return string.Format(baseText, formattedTime);
					}
				};
				ShowTutorialScene(tutorialInfo, city);
			}
		}

		#region Controls

		/// <summary>
		/// Builds the bullets and wires the reward chest. Once the completion reward is given, the
		/// chest group is hidden; otherwise tapping it plays "Open" and then "Idle", and shows the
		/// reward info.
		/// </summary>
		void SetupControlsCommon()
		{
			CreateBullets();
			var rewardPic = Root.TryFind<Widget>("Reward/Pic");
			if (rewardPic != null)
			{
				Toolbox.AttachSimpleAnimationBlender(rewardPic, 5);
				rewardPic.TryRunAnimation("Idle");
			}
			var reward = Root.TryFind<Button>("RewardGroup/Reward");
			if (reward != null)
			{
				if (Match.BalloonRace.Instance.GetTournamentState().CityCompletionRewardGiven)
				{
					Root["RewardGroup"].Visible = false;
				}
				else
				{
					reward["Pic"].TryRunAnimation("Idle");
					reward.DraggableClicked(() =>
					{
						if (rewardPic != null)
						{
							rewardPic.TryRunAnimation("Open");
							rewardPic.AnimationStopped += () => rewardPic.TryRunAnimation("Idle");
						}
						ShowRewardInfo();
					});
					Toolbox.AttachSimpleAnimationBlender(reward["Pic"], 10);
				}
			}
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			SetupControlsCommon();
		}

		/// <summary>
		/// Uses the city's own bullet template scene when it exists, else the universal bullet. The
		/// loop stops at the first missing "Bullet_n" placeholder, so later levels get no bullet.
		/// </summary>
		void CreateBullets()
		{
			UnlockBullets(BulletLockKey.AnimationSequence);
			var protoPath = $"Game/Levels/{city.ToString()}/BulletTemplate";
			Button proto = null;
			if (AssetBundle.Current.FileExists(protoPath + ".scene"))
			{
				var frame = new Frame(protoPath);
				proto = frame.Find<Button>("BulletButton");
			}
			else
			{
				proto = cityStuff["BtnUniversalBullet"] as Button;
			}

			for (int i = 0; i < levels.Count; ++i)
			{
				var bulletWidget = map.TryFind<Widget>("Bullet_" + (i + 1));

				if (bulletWidget == null)
				{
					Logger.Write("(Balloon Race) Bullet for level {0} not found.", i + 1);
					break;
				}

				SetupBullet(bulletWidget, i, proto);
			}
			if (arrival)
			{
				LockBullets(BulletLockKey.AnimationSequence);
			}
		}

		/// <summary>
		/// Replaces the placeholder with a clone that has a bottom-centre pivot. The position is
		/// shifted by the pivot difference times the size so it keeps its place. For example, a
		/// 100×120 placeholder with pivot (0.5, 0.5) moves down by 60. Completed and current levels
		/// are clickable; later ones show "Locked".
		/// </summary>
		void SetupBullet(Widget w, int level, Button proto)
		{
			var bullet = proto.DeepCloneFast<Button>();
			bullet.Id = "Bullet_" + (level + 1);
			bullet.Pivot = new Vector2(0.5f, 1f);
			bullet.Scale = w.Scale;
			bullet.Position = w.Position + (bullet.Pivot - w.Pivot) * w.Size;
			bullet.InsertBefore(w);
			bullet.Draggable = true;
			w.UnlinkAndDispose();
			if (level == cityData.Levels.Count)
			{
				bullet["BulletGroup"].RunAnimation("Current");
				bullet.Clicked = () => BulletClicked(level, -1);
			} else if (level < cityData.Levels.Count)
			{
				bullet["BulletGroup"].RunAnimation("Major");
				bullet.Clicked = () => BulletClicked(level, -1);
			}
			else
			{
				bullet["BulletGroup"].RunAnimation("Locked");
			}
			bullet["FbAvatar"].Visible = false;
			var maxScoreWidget = bullet.TryFind<Widget>("MaxScore");

			if (maxScoreWidget != null)
			{
				var bestScore = (cityData.Levels.Count > level) ? cityData.Levels[level].topScore : 0;
				if (bestScore > 0)
				{
					new Roller(maxScoreWidget, bestScore, i => i.Localize(), true);
				}
				else
				{
					bullet["MaxScoreGroup"].Visible = false;
				}
			}

			var floatingWidgets = new[]
			{
				"NumberGroup",
				"BulletBalloonMajor",
				"BulletBalloonNormal",
				"BulletAdd",
			};

			// The start delay waves three times across the 20 levels. Level 0 waits 1, level 2
			// waits about 1.95, and level 5 waits 0.
			var delay = 1f + Mathf.Sin(2.0f * Mathf.Pi * 3.0f * level / (float)LevelsCount);

			bullet.Tasks.Add(Toolbox.RunWithDelayTask(delay, () => 
			{
				foreach (var widgetName in floatingWidgets)
				{
					bullet[widgetName].TryRunAnimation("Start");
					bullet[widgetName].Visible = true;
				}
			}));

			var number = bullet["Number"] as RichText;
			number.Text = (level + 1).ToString();
			number.RescaleToFitWidth();
			bullets.Add(bullet);
		}

		/// <summary>
		/// Each lock key takes one bit from the queue the first time it is used, and later calls
		/// reuse it. That bit disables every bullet and the second-goal buttons of extra levels.
		/// </summary>
		protected override void LockBullets(BulletLockKey lockKey, Button exclusiveButton = null, bool lockingKB = false)
		{
			int lockBit;
			if (!bulletLockBits.TryGetValue(lockKey, out lockBit))
			{
				lockBit = buttonsLockKeyQueue.Dequeue();
				bulletLockBits[lockKey] = lockBit;
				foreach (var btn in bullets)
				{
					btn.EnableMask[lockBit] = false;
				}
				for (var i = 0; i < cityConfig.ExtraLevels.Count; ++i)
				{
					var secondGoalWidget = map.TryFind<Widget>("SecondGoal_" + cityConfig.ExtraLevels[i].Level);
					if (secondGoalWidget != null)
					{
						secondGoalWidget.SafeEnabled("ScientistBtn", false, lockBit);
						secondGoalWidget.SafeEnabled("Cardbtn", false, lockBit);
					}
				}
			}
			if (exclusiveButton != null)
			{
				LockButtons(lockBit, map, new[] { exclusiveButton });
			}
		}

		/// <summary>
		/// Only acts on a key that holds a bit. It forgets the key and re-enables the buttons
		/// through UnlockButtons with that bit.
		/// </summary>
		protected override void UnlockBullets(BulletLockKey lockKey)
		{
			int lockBit;
			if (bulletLockBits.TryGetValue(lockKey, out lockBit))
			{
				bulletLockBits.Remove(lockKey);
				UnlockButtons(lockBit);
			}
		}

		#endregion

	}
}
