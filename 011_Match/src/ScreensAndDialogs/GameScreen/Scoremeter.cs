/*
 * Drives a vertical score track in which the player's avatar climbs past goal markers as the score
 * grows. The constructor reads widgets from the scene, builds an ascending list of targets
 * (intermediate goals, then the main goal) and places player and camera at their ideal positions.
 * Friends can be appended above the top target through AddFriend. Each frame, Update recomputes
 * track positions from the score, eases the player and camera toward them with a damped spring,
 * and moves widgets, the scrolling line and speed sparkles. Dispose removes every cloned target
 * widget except the main goal, which belongs to the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.SceneElements;
using Match.Testing;
using TravelMatch.Types.Sam;

namespace Match.ScreensAndDialogs.GameScreen
{
	public class Scoremeter : IDisposable
	{
		readonly Widget root;
		readonly Widget textScoreRoot;
		readonly Widget scoreGroup;
		readonly Widget sparklesGroup;
		readonly Widget scoreText;
		readonly Widget line;
		readonly Widget friendTemplate;
		readonly Widget fakeGoalTemplate;
		/// <summary>
		/// Kept in ascending score order, because CreateIntermediateGoal and AddFriend refuse
		/// scores below the last entry; GetNextTarget, GetPreviousTarget and GetTopTarget depend on
		/// that order.
		/// </summary>
		readonly List<Target> targets = new List<Target>();

		/// <summary>
		/// Track coordinates: larger values sit higher up the meter; TransformPosition converts
		/// them to widget Y relative to the camera.
		/// </summary>
		Target mainTarget;
		Target headingTarget;
		int score;
		float playerPosition;
		float playerSpeed;
		float cameraPosition;
		float cameraSpeed;
		readonly Vector2 initialLinePosition;
		bool mainGoalAchieved;
		Target topFriendTarget;
		readonly IAvatarElement myAvatar;
		readonly bool reversed;
		readonly float maxShift;

		public int MyBestScore { get; private set; }

		public bool KingOfTheHill { get; private set; }

		/// <summary>
		/// When relativeMaxAvatarShift differs from 1, it clamps the avatar to a fraction of root
		/// height; reversed mirrors every Y around the root height.
		/// </summary>
		public Scoremeter(Widget root, Widget textScoreRoot, int mainGoal, bool reversed = false, float relativeMaxAvatarShift = 1)
		{
			this.root = root;
			this.textScoreRoot = textScoreRoot;
			this.reversed = reversed;
			maxShift = relativeMaxAvatarShift;
			var cullingGroup = root.Find<Frame>("CullingGroup");
			cullingGroup.ClipChildren = ClipMethod.StencilTest;
			root["GoalScore"].Text = mainGoal.Localize();
			scoreGroup = root["CommonScoreGroup"];
			scoreText = scoreGroup["CommonScore"];
			var friendScore = (IText)root["FBFriendGroup/FriendScoreGroup/FriendScore"];
			friendScore.OverflowMode = TextOverflowMode.Minify;
			var mainGoalScore = (IText)root["GoalScoreGroup/GoalScore"];
			mainGoalScore.OverflowMode = TextOverflowMode.Minify;
			var middleGoalScore = (IText)root["MidScoreGroup/GoalScore"];
			middleGoalScore.OverflowMode = TextOverflowMode.Minify;
			var playerScore = (IText)scoreText;
			playerScore.OverflowMode = TextOverflowMode.Minify;
			sparklesGroup = scoreGroup["FBAvatar"];
			line = root["Line01"];
			initialLinePosition = line.Position;
			textScoreRoot["ScoreText"].Text = mainGoal.Localize();
			textScoreRoot["ScoreText"].RescaleToFitWidth(0.5f);
			textScoreRoot["TextScoreGroup"].RunAnimation("Def");
			friendTemplate = root["FBFriendGroup"];
			friendTemplate.Visible = false;
			fakeGoalTemplate = root["MidScoreGroup"];
			fakeGoalTemplate.Visible = false;
			myAvatar = AvatarElement.Create(scoreGroup["Avatar"]);
			// Targets must exist before the ideal positions are computed, since both calculations
			// read the target list.
			CreateTargets(mainGoal);
			playerPosition = CalcIdealPlayerPosition();
			cameraPosition = CalcIdealCameraPosition();
			// With a zero goal the player is already at or past the main target, so the first
			// marker is passed immediately, without the normal animation.
			if (mainGoal == 0)
			{
				UpdateNextTarget(immediate: true);
			}
		}

		void CreateTargets(int mainGoal)
		{
			mainTarget = new Target {
				widget = root["GoalScoreGroup"],
				score = mainGoal,
				distanceBefore = 35,
				distanceAfter = 50,
				gameProgress = The.Progress,
			};
			// Base spacing grows with the goal size; for example 20000 falls in the 10000 band and
			// gets 100.
			if (mainGoal >= 50000) {
				mainTarget.position = 120;
			}
			else if (mainGoal >= 10000) {
				mainTarget.position = 100;
			}
			else if (mainGoal >= 2000) {
				mainTarget.position = 80;
			}
			else {
				mainTarget.position = 65;
			}
			// Worked example for 20000: step is 500 and quarters 5000, 10000 and 15000 are
			// requested at 100, 200 and 300. The first goal takes 100 because the list is empty,
			// and the others stay at 200 and 300 (gap 100, between 45 and 150). step2 = (300 -
			// 100) / 2 = 100, so the markers end at 100, 200, 300 and the main goal at 400.
			if (mainGoal >= 5000) {
				var step = mainGoal >= 50000 ? 5000 : 500;
				var target2500 = CreateIntermediateGoal(Toolbox.RoundTo(mainGoal / 4, step), mainTarget.position);
				var target5000 = CreateIntermediateGoal(Toolbox.RoundTo(mainGoal / 4 * 2, step), mainTarget.position * 2);
				var target7500 = CreateIntermediateGoal(Toolbox.RoundTo(mainGoal / 4 * 3, step), mainTarget.position * 3);
				var step2 = (target7500.position - target2500.position) / 2;
				target2500.position = step2;
				target5000.position = step2 * 2;
				target7500.position = step2 * 3;
				mainTarget.position = step2 * 4;
			}
			else if (mainGoal >= 1000) {
				var target500 = CreateIntermediateGoal(Toolbox.RoundTo(mainGoal / 2, 50), mainTarget.position);
				mainTarget.position = target500.position * 2;
			}
			targets.Add(mainTarget);
			// Starts heading at the lowest target so the first pass in UpdateNextTarget has
			// something to compare against.
			headingTarget = targets[0];
		}

		public void SetMyBestScore(int myBestScore)
		{
			MyBestScore = myBestScore;
		}

		public void AddFriend(bool isMyScore, int friendScore, Lime.ISprite picture, GameProgress progress)
		{
			// A friend below the current top would break the ascending order, so it is reported
			// and skipped.
			if (friendScore < GetTopTarget().score) {
				Crashlytics.RecordException(new FriendScoreIsSmallerThanCurrentTopScoreException(
					$"Friend score {friendScore} is smaller than top score {GetTopTarget().score}"));
				return;
			}
			var target = new Target {
				widget = friendTemplate.DeepCloneFastInPlace().AsWidget,
				score = friendScore,
				distanceBefore = 50,
				distanceAfter = 60,
				gameProgress = isMyScore ? The.Progress : progress,
			};
			target.widget["FriendScore"].Text = friendScore.Localize();
			// A friend already beaten by the current score starts hidden.
			target.widget.Visible = target.score > score;
			target.widget["IsKingOfTheHill"].Visible = true;
			target.socialAvatar = picture;
			AvatarElement.Create(target.widget["Avatar"], target.gameProgress ?? new GameProgress(), picture);
			target.isMyScore = isMyScore;
			// Gap from the top target: the score difference converted to track units, at least the
			// two targets' combined spacing and at most 150. Example with the 20000 goal at 400:
			// friend 30000 gives 10000 * 0.01 = 100, the minimum is 50 + 50 = 100, so the friend
			// sits at 500.
			var friendDistance = (friendScore - GetTopTarget().score) * ScoreToPositionFactor();
			friendDistance = Mathf.Max(friendDistance, GetTopTarget().distanceAfter + target.distanceBefore);
			friendDistance = Mathf.Min(150, friendDistance);
			target.position = GetTopTarget().position + friendDistance;
			targets.Add(target);
			UpdateTargetPosition(target);
			// Only the newest, highest friend shows the king-of-the-hill marker.
			if (topFriendTarget != null)
				topFriendTarget.widget["IsKingOfTheHill"].Visible = false;
			topFriendTarget = target;
			Logger.Write("Have a friend target with score {0}", target.score);
		}

		Target CreateIntermediateGoal(int intermediateScore, float preferredPosition)
		{
			// Only checked once the list is non-empty, so the first intermediate goal takes its
			// preferred position as is.
			if (targets.Count > 0 && intermediateScore < GetTopTarget().score) {
				throw new Exception($"Fake score {intermediateScore} is smaller than top score {GetTopTarget().score}");
			}
			var target = new Target {
				widget = fakeGoalTemplate.DeepCloneFastInPlace().AsWidget,
				score = intermediateScore,
				distanceBefore = 20,
				distanceAfter = 25,
			};
			target.widget["GoalScore"].Text = intermediateScore.Localize();
			target.widget.Visible = true;
			if (targets.Count > 0) {
				var goalDistance = preferredPosition - GetTopTarget().position;
				goalDistance = Mathf.Max(goalDistance, GetTopTarget().distanceAfter + target.distanceBefore);
				goalDistance = Mathf.Min(150, goalDistance);
				target.position = GetTopTarget().position + goalDistance;
			}
			else {
				target.position = preferredPosition;
			}
			targets.Add(target);
			return target;
		}

		/// <summary>
		/// Step order matters: the score is stored before targets are chosen, and positions are
		/// eased before widgets, line and effects read them. Delta is capped at 0.06 so a long
		/// frame cannot make the spring overshoot wildly.
		/// </summary>
		public void Update(int realScore, int displayScore, float delta)
		{
			UpdateMainGoalStatus();
			UpdateScore(realScore, displayScore);
			UpdateNextTarget();
			UpdatePlayerAndCameraPositions(Mathf.Min(delta, 0.06f));
			UpdateTargets();
			UpdateLine();
			UpdateFx();
		}

		private void UpdateMainGoalStatus()
		{
			if (!mainGoalAchieved && score >= mainTarget.score) {
				mainGoalAchieved = true;
				textScoreRoot["TextScoreGroup"].RunAnimation("Complete");
			}
			// While the bot is running the score can drop, so the completed state is undone.
			if (Bot.Running && score < mainTarget.score) {
				mainGoalAchieved = false;
				textScoreRoot["TextScoreGroup"].RunAnimation("Def");
			}
		}

		private void UpdateScore(int realScore, int displayScore)
		{
			scoreText.Text = displayScore.Localize();
			score = realScore;
			scoreGroup.Y = TransformPosition(playerPosition);
			if (reversed) {
				scoreGroup.Y = root.Height - scoreGroup.Y;
			}


			if (Math.Abs(maxShift - 1) > 0.001) {
				scoreGroup.Y = reversed ? Mathf.Min(scoreGroup.Y, root.Height * maxShift) : Mathf.Max(scoreGroup.Y, root.Height * maxShift);
			}
		}

		/// <summary>
		/// The heading target is the first one above the player on the track; when it changes, the
		/// player has passed the old one. Passing the top friend sets KingOfTheHill, and passing
		/// any other target plays the achieve animation. This also fires once the player is above
		/// every target and the next target becomes null.
		/// </summary>
		void UpdateNextTarget(bool immediate = false)
		{
			var nextTargetByPosition = GetNextTargetByPosition();
			if (headingTarget != nextTargetByPosition) {
				if (!Bot.Running && headingTarget != null) {
					TargetOvercome(headingTarget, immediate);
				}
				if (headingTarget == topFriendTarget) {
					KingOfTheHill = true;
					scoreGroup.RunAnimation("KingOfTheHill");
				}
				else {
					scoreGroup.RunAnimation(immediate ? "Achieved" : "Achieve");
				}
				headingTarget = nextTargetByPosition;
			}
		}

		void UpdatePlayerAndCameraPositions(float delta)
		{
			MoveAccelerated(ref playerPosition, ref playerSpeed, CalcIdealPlayerPosition(), 20, 20, delta);
			MoveAccelerated(ref cameraPosition, ref cameraSpeed, CalcIdealCameraPosition(), 20, 20, delta);
			// Lets the camera trail the player by at most 3 units in portrait and 30 in landscape.
			// If the camera is ahead of the player, the difference is negative and the camera
			// stays where it is.
			var cameraOutpace = Mathf.Min(playerPosition - cameraPosition, The.Application.IsPortraitOrientation ? 3 : 30);
			cameraPosition = playerPosition - cameraOutpace;
		}

		void UpdateTargetPosition(Target target)
		{
			target.widget.Y = TransformPosition(target.position);
			if (reversed) {
				target.widget.Y = root.Height - target.widget.Y;
			}
		}

		void UpdateTargets()
		{
			foreach (var target in targets) {
				UpdateTargetPosition(target);
				// The overtake jingle plays once per target with a positive score, the first frame
				// the player is above it.
				if (!target.playedOvertakeFX && target.position < playerPosition && target.score > 0) {
					target.playedOvertakeFX = true;
					The.SoundManager.PlaySound("JingleOvertake", null, 0f, 50, 1f, 0.6f, 0.5f);
				}
			}
		}

		void UpdateLine()
		{
			var position = initialLinePosition;

			var cycle = The.Config.UseNewGameScreenUI ? 22 : 15;
			// Floor-based modulo keeps the offset in [0, cycle) even for a negative camera
			// position; for example camera 37 with cycle 15 gives 7, so the line pattern repeats
			// seamlessly.
			var cut = cameraPosition - (float)Math.Floor(cameraPosition / cycle) * cycle;
			position.Y += reversed ? -cut : cut;
			line.Position = position;
		}

		void UpdateFx()
		{
			// The highest threshold is checked first, so the strongest exceeded level picks the
			// animation.
			if (playerSpeed > The.Config.ScoremeterSparklesSpeed4) {
				sparklesGroup.RunAnimation("MegaScore");
			}
			else if (playerSpeed > The.Config.ScoremeterSparklesSpeed3) {
				sparklesGroup.RunAnimation("MoreAndMoreScore");
			}
			else if (playerSpeed > The.Config.ScoremeterSparklesSpeed2) {
				sparklesGroup.RunAnimation("MoreScore");
			}
			else if (playerSpeed > The.Config.ScoremeterSparklesSpeed1) {
				sparklesGroup.RunAnimation("SpeedScore");
			}
			else {
				sparklesGroup.RunAnimation("Def");
			}
		}

		private void TargetOvercome(Target target, bool immediate = false)
		{
			target.widget.RunAnimation(immediate ? "Achieved" : "Achieve");
			// Only targets whose widget contains a friend node spawn a fly-out clone, which
			// unlinks itself when its animation stops.
			if (target.widget.TryFindNode("FBFriend") != null) {
				var flyOut = root["FBFriendFlyOutGroup"].DeepCloneFastInPlace().AsWidget;
				flyOut.Visible = true;
				flyOut.Position = target.widget.Position;
				AvatarElement.Create(flyOut["Avatar"], target.gameProgress ?? new GameProgress(), target.socialAvatar);
				flyOut.RunAnimation("Achieve");
				flyOut.AnimationStopped += flyOut.Unlink;
			}
		}

		bool mainGoalFlashed = false;
		public void DrawAttentionToMainGoal()
		{
			// Plays at most once per Scoremeter instance.
			if (!mainGoalFlashed) {
				mainGoalFlashed = true;
				mainTarget.widget.RunAnimation("Attention");
				textScoreRoot.RunAnimation("Start");
			}
		}

		/// <summary>
		/// Damped spring step: the force is stiffness times the distance to the target minus
		/// damping times speed. Speed is updated first and then position with the new speed.
		/// </summary>
		void MoveAccelerated(ref float position, ref float speed, float target, float acceleration, float damping, float dt)
		{
			damping = speed * -damping;
			acceleration = (target - position) * acceleration;
			speed += (acceleration + damping) * dt;
			position += speed * dt;
		}

		float TransformPosition(float value)
		{
			// A point equal to the camera position lands at mid-height; higher track values get a
			// smaller Y.
			return (float)root.Height / 2 + (cameraPosition - value);
		}

		float CalcIdealCameraPosition()
		{
			var nextTarget = GetNextTarget();
			if (nextTarget == null) {
				return playerPosition + 40;
			}
			// The camera looks 40 units above the player, but never beyond the next unreached
			// target.
			return Mathf.Min(playerPosition + 40, nextTarget.position);
		}

		float CalcIdealPlayerPosition()
		{
			var nextTarget = GetNextTarget();
			var prevTarget = GetPreviousTarget();
			if (nextTarget != null) {
				var preScore = prevTarget?.score ?? 0;
				// Interpolates between the end of the previous target's spacing and the start of
				// the next target's. The divisor is positive because the next target's score
				// exceeds the current score, which is at least the previous score. Example:
				// previous 0 with no target, next score 1000 at position 65 with distanceBefore
				// 20, score 500: 0 + 0.5 * 45 = 22.5.
				var scoreFactor = (float)(score - preScore) / (nextTarget.score - preScore);
				var nextTargetPosition = nextTarget.position - nextTarget.distanceBefore;
				var preScoreTargetPosition = prevTarget != null ? prevTarget.position + prevTarget.distanceAfter : 0;
				return preScoreTargetPosition + scoreFactor * (nextTargetPosition - preScoreTargetPosition);
			}
			// Past every target the player keeps rising linearly above the top target; prevTarget
			// cannot be null here because the last target has a score at or below the current
			// score.
			return prevTarget.position + prevTarget.distanceAfter + (score - prevTarget.score) * ScoreToPositionFactor();
		}

		Target GetNextTargetByPosition()
		{
			return targets.FirstOrDefault(t => t.position > playerPosition);
		}

		Target GetNextTarget()
		{
			return targets.FirstOrDefault(t => t.score > score);
		}

		Target GetPreviousTarget()
		{
			for (var i = targets.Count - 1; i >= 0; i--) {
				if (targets[i].score <= score) {
					return targets[i];
				}
			}
			return null;
		}

		Target GetTopTarget()
		{
			return targets[targets.Count - 1];
		}

		float ScoreToPositionFactor()
		{
			// Track units per point, with the denominator never below 4000: 200 / 20000 = 0.01,
			// and 200 / 4000 = 0.05 for any smaller goal.
			return 200f / Math.Max(4000, mainTarget.score);
		}

		public void Dispose()
		{
			foreach (var target in targets) {
				if (target != mainTarget) {
					target.widget.UnlinkAndDispose();
				}
			}
			targets.Clear();
		}

		internal void UpdateAvatar()
		{
			myAvatar.UpdateWithProgress(The.Progress);
		}

		public class FriendScoreIsSmallerThanCurrentTopScoreException : Exception
		{
			public FriendScoreIsSmallerThanCurrentTopScoreException(string message) : base(message)
			{
			}
		}

		class Target
		{
			public Widget widget;
			public int score;
			public float position;
			public float distanceBefore;
			public float distanceAfter;
			public bool playedOvertakeFX;
			public ISprite socialAvatar;
			public bool isMyScore;
			public GameProgress gameProgress;
		}
	}
}
