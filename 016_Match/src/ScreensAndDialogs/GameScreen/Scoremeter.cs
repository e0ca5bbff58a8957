/*
 * Drives a scrolling vertical score track. The player marker moves past target markers:
 * intermediate fake goals, the main goal, and friend scores. Targets are kept in ascending score
 * and position order. The constructor creates the fake goals and the main goal, and AddFriend
 * appends friends above the current top. Every frame UpdateScore stores the score and moves the
 * player and camera positions toward ideal values with a damped spring. It then maps track
 * positions to widget Y, scrolls the guide line and picks a sparkle animation by speed. Dispose
 * removes the cloned target widgets.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.SceneElements;
using Match.Testing;

namespace Match.ScreensAndDialogs.GameScreen
{
	public class Scoremeter : IDisposable
	{
		private Widget root;
		private Widget textScoreRoot;
		private Widget scoreGroup; // ScoremeterCommonScoreGroup
		private Widget sparklesGroup;
		private Widget scoreText; // CommonScore
		private Widget line;
		private Widget friendTemplate; // ScoremeterFBFriendGroup
		private Widget fakeGoalTemplate; // ScoremeterMidGvoalGroup

		private List<Target> targets = new List<Target>();
		private Target mainTarget;
		private Target headingTarget;

		/// <summary>
		/// score is the real score that drives movement. playerPosition and cameraPosition are
		/// track units that ease toward ideal values, each with its own speed.
		/// </summary>
		private int score; // actual score
		private float playerPosition; // animated score to display
		private float playerSpeed;
		private float cameraPosition;
		private float cameraSpeed;

		private Vector2 initialLinePosition;

		private bool mainGoalAchieved;
		/// <summary>
		/// The most recently added friend, the only one showing the king-of-the-hill badge.
		/// </summary>
		private Target topFriendTarget;

		private AvatarElement myAvatar;


		/// <summary>
		/// When set, every Y is mirrored as root.Height - Y.
		/// </summary>
		private bool reversed;
		/// <summary>
		/// A fraction of root height that limits the marker's Y. A value of 1 disables the limit.
		/// </summary>
		private float maxShift;
		public int MyBestScoreButNowReallyMy { get; set; }
		/// <summary>
		/// Raised only by friends added without a picture.
		/// </summary>
		public int MyBestScore { get; private set; }
		public bool KingOfTheHill { get; private set; }
		/// <summary>
		/// The ideal-position helpers need the main target to be in targets, so it is added before
		/// the initial positions are computed.
		/// </summary>
		public Scoremeter(Widget root, Widget textScoreRoot, int mainGoal, bool reversed = false, float relativeMaxAvatarShift = 1f)
		{
			this.root = root;
			this.textScoreRoot = textScoreRoot;
			this.reversed = reversed;
			this.maxShift = relativeMaxAvatarShift;

			(root["CullingGroup"] as Frame).ClipChildren = ClipMethod.ScissorTest;
			root["GoalScore"].Text = Lime.NumericExtensions.Localize(mainGoal);
			scoreGroup = root["CommonScoreGroup"];
			scoreText = scoreGroup["CommonScore"];
			(root["FBFriendGroup/FriendScore"] as IText).OverflowMode = TextOverflowMode.Minify;
			(root["GoalScoreGroup/GoalScore"] as IText).OverflowMode = TextOverflowMode.Minify;
			(root["MidScoreGroup/GoalScore"] as IText).OverflowMode = TextOverflowMode.Minify;
			(scoreText as IText).OverflowMode = TextOverflowMode.Minify;
			sparklesGroup = scoreGroup["FBAvatar"];
			line = root["Line01"];
			initialLinePosition = line.Position;

			textScoreRoot["ScoreText"].Text = Lime.NumericExtensions.Localize(mainGoal);
			textScoreRoot["ScoreText"].RescaleToFitWidth(0.5f);
			textScoreRoot["TextScoreGroup"].RunAnimation("Def");

			friendTemplate = root["FBFriendGroup"];
			friendTemplate.Visible = false;
			fakeGoalTemplate = root["MidScoreGroup"];
			fakeGoalTemplate.Visible = false;

			myAvatar = new AvatarElement(scoreGroup["Avatar"], The.Progress);
			myAvatar.SetCurrentUserAvatar();

			mainTarget = new Target();
			mainTarget.widget = root["GoalScoreGroup"];
			mainTarget.score = mainGoal;
			mainTarget.distanceBefore = 35;
			mainTarget.distanceAfter = 50;

			// The base spacing grows with the size of the goal.
			if (mainGoal >= 50000) { mainTarget.position = 120; }
			else if (mainGoal >= 10000) { mainTarget.position = 100; }
			else if (mainGoal >= 2000) { mainTarget.position = 80; }
			else { mainTarget.position = 65; }

			// Goals of 5000 or more get fake goals at one quarter, one half and three quarters,
			// rounded to 500 or 5000. Example: 20000 at position 100 gives fakes 5000, 10000 and
			// 15000 at 100, 200 and 300, and the main goal ends up at 400.
			if (mainGoal >= 5000)
			{
				int roundTo = mainGoal >= 50000 ? 5000 : 500;
				Target t1 = AddFakeGoal(Toolbox.RoundTo(mainGoal / 4, roundTo),
					mainTarget.position);
				Target t2 = AddFakeGoal(Toolbox.RoundTo(mainGoal / 2, roundTo),
					mainTarget.position * 2);
				Target t3 = AddFakeGoal(Toolbox.RoundTo(mainGoal * 3 / 4, roundTo),
					mainTarget.position * 3);
				// Distribute distances.
				float distance = ((t2.position - t1.position) + (t3.position - t2.position)) * 0.5f;
				t1.position = distance;
				t2.position = distance * 2;
				t3.position = distance * 3;
				mainTarget.position = distance * 4;
			}
			else if (mainGoal >= 1000)
			{
				// Goals from 1000 to 4999 get one fake goal at half, rounded to 50. Example: 3000
				// gives a fake 1500 at 80 and the main goal at 160.
				Target t1 = AddFakeGoal(Toolbox.RoundTo(mainGoal / 2, 50), mainTarget.position);
				mainTarget.position = t1.position * 2;
			}

			targets.Add(mainTarget);
			// Starts heading toward the lowest target, the first one in the list.
			headingTarget = targets[0];

			playerPosition = CalcIdealPlayerPosition();
			cameraPosition = CalcIdealCameraPosition();

		}


		/// <summary>
		/// The score must be at least the current top target's score, so friends must be added in
		/// ascending order after construction. Otherwise this throws.
		/// </summary>
		public void AddFriend(int score, ITexture picture, GameProgress progress)
		{
			if (score < GetTopTarget().score)
				throw new Lime.Exception("Friend score {0} is smaller than top score {1}",
					score, GetTopTarget().score);
			if (picture == null && MyBestScore < score)
			{
				MyBestScore = score;
			}

			Target target = new Target();
			target.widget = friendTemplate.DeepCloneFastInPlace().AsWidget;
			target.widget["FriendScore"].Text = Lime.NumericExtensions.Localize(score);
			target.widget.Visible = true;
			target.widget["IsKingOfTheHill"].Visible = true;
			target.score = score;
			target.distanceBefore = 50;
			target.distanceAfter = 60;

			AvatarElement avatar = new AvatarElement(target.widget["Avatar"], progress);
			if (picture != null)
			{
				avatar.Texture = picture;
			}

			target.avatar = avatar;

			// Position them at the end.
			float spaceBetween = (score - GetTopTarget().score) * (ScoreToPositionFactor());
			spaceBetween = Lime.Mathf.Max(spaceBetween, GetTopTarget().distanceAfter + target.distanceBefore);
			spaceBetween = Lime.Mathf.Min(150, spaceBetween);
			target.position = GetTopTarget().position + spaceBetween;

			targets.Add(target);

			// Moves the badge to the newest friend.
			if (topFriendTarget != null)
			{
				topFriendTarget.widget["IsKingOfTheHill"].Visible = false;
			}
			topFriendTarget = target;

			Lime.Logger.Write("Have a friend target with score {0}", target.score);
		}

		/// <summary>
		/// The first target keeps preferredPosition. Later ones are clamped against the top target
		/// just like friends are.
		/// </summary>
		Target AddFakeGoal(int score, float preferredPosition)
		{
			if (targets.Count > 0 && score < GetTopTarget().score)
				throw new Lime.Exception("Fake score {0} is smaller than top score {1}",
					score, GetTopTarget().score);

			Target target = new Target();
			target.widget = fakeGoalTemplate.DeepCloneFastInPlace() as Widget;
			target.widget["GoalScore"].Text = Lime.NumericExtensions.Localize(score);
			target.widget.Visible = true;
			target.score = score;
			target.distanceBefore = 20;
			target.distanceAfter = 25;

			if (targets.Count > 0)
			{
				float spaceBetween = preferredPosition - GetTopTarget().position;
				spaceBetween = Lime.Mathf.Max(spaceBetween, GetTopTarget().distanceAfter + target.distanceBefore);
				spaceBetween = Lime.Mathf.Min(150, spaceBetween);
				target.position = GetTopTarget().position + spaceBetween;
			}
			else
			{
				target.position = preferredPosition;
			}
			targets.Add(target);
			return target;
		}

		/// <summary>
		/// realScore drives movement and the goal state. displayScore only sets the text. delta is
		/// capped at 0.06 so the spring stays stable after a long frame.
		/// </summary>
		public void UpdateScore(int realScore, int displayScore, float delta)
		{
			float delta0 = Mathf.Min(delta, 0.06f);

			scoreText.Text = Lime.NumericExtensions.Localize(displayScore);

			score = realScore;

			if (!mainGoalAchieved && score >= mainTarget.score)
			{
				mainGoalAchieved = true;
				textScoreRoot["TextScoreGroup"].RunAnimation("Complete");
			}

			// Если включен бот, то нужно выйти из режима завершения уровня, к которому перевелся скорметр.
			// В том случае, если бот был включен при переходе к отображению скорметра и успешном завершении прохождения.
			if (Bot.Running && score < mainTarget.score)
			{
				mainGoalAchieved = false;
				textScoreRoot["TextScoreGroup"].RunAnimation("Def");
			}

			// The heading target changes when the player's position passes the current target's
			// position, not its score.
			Target newHeadingTarget = GetNextTargetByPosition();

			if (headingTarget != newHeadingTarget)
			{
				// Switched to another target
				if (!Bot.Running && headingTarget != null) // Если есть запущенный ранее таргет, чтобы установить флаг
					TargetOvercome(headingTarget);

				// Tests the target just passed. Passing the top friend makes the player king of
				// the hill.
				if (headingTarget == topFriendTarget)
				{
					KingOfTheHill = true;
					scoreGroup.RunAnimation("KingOfTheHill");
				}
				else
				{
					scoreGroup.RunAnimation("Achieve");
				}
				headingTarget = newHeadingTarget;
			}

			// Both positions use a spring with stiffness 20 and damping 20 toward their ideal
			// values.
			MoveAccelerated(ref playerPosition, ref playerSpeed,
				CalcIdealPlayerPosition(), 20, 20, delta0);

			MoveAccelerated(ref cameraPosition, ref cameraSpeed, CalcIdealCameraPosition(), 20, 20, delta0);

			// Do not let player fly too far - but make disappearing nice.
			float maxInterval = (The.Application.IsPortraitOrientation ? 3 : 30);
			float interval = Lime.Mathf.Min(playerPosition - cameraPosition, maxInterval);
			cameraPosition = playerPosition - interval;


			scoreGroup.Y = TransformPosition(playerPosition);
			if (reversed)
				scoreGroup.Y = root.Height - scoreGroup.Y;

			if (maxShift != 1)
			{
				// Portrait widens the limit by 1.25. Reversed mode caps Y from above, and normal
				// mode caps it from below.
				var s = maxShift * (The.Application.IsPortraitOrientation ? 1.25f : 1);
				if (reversed)
					scoreGroup.Y = Mathf.Min(scoreGroup.Y, root.Height * s);
				else
					scoreGroup.Y = Mathf.Max(scoreGroup.Y, root.Height * s);

			}

			foreach (var t in targets)
			{
				t.widget.Y = TransformPosition(t.position);
				if (reversed)
					t.widget.Y = root.Height - t.widget.Y;
				// The overtake jingle plays once per target, the first time the player's position
				// exceeds the target's position.
				if (!t.playedOvertakeFX && t.position < playerPosition)
				{
					t.playedOvertakeFX = true;
					The.SoundManager.PlaySound("JingleOvertake", null, 0f, 50, 1f, 0.6f, 0.5f, false);
				}
			}

			Vector2 linePos = initialLinePosition;
			// Line mod 15.
			float modResult = cameraPosition - (float)Math.Floor(cameraPosition / 15f) * 15f;
			linePos.Y += reversed ? -modResult : modResult;
			line.Position = linePos;


			// Thresholds are checked from the highest down, so the fastest matching tier wins.
			if (playerSpeed > The.Config.ScoremeterSparklesSpeed4)
				sparklesGroup.RunAnimation("MegaScore");
			else if (playerSpeed > The.Config.ScoremeterSparklesSpeed3)
				sparklesGroup.RunAnimation("MoreAndMoreScore");
			else if (playerSpeed > The.Config.ScoremeterSparklesSpeed2)
				sparklesGroup.RunAnimation("MoreScore");
			else if (playerSpeed > The.Config.ScoremeterSparklesSpeed1)
				sparklesGroup.RunAnimation("SpeedScore");
			else
				sparklesGroup.RunAnimation("Def");

		}

		/// <summary>
		/// Plays Achieve on the passed target. Targets containing an FBFriend node also spawn a
		/// cloned fly-out avatar that copies the texture and border and unlinks itself when its
		/// animation stops.
		/// </summary>
		private void TargetOvercome(Target target)
		{
			target.widget.RunAnimation("Achieve");
			if (target.widget.TryFindNode("FBFriend") != null)
			{
				// Show flying avatar.
				Widget avatarFlyOut = root["FBFriendFlyOutGroup"].DeepCloneFastInPlace() as Widget;
				avatarFlyOut.Visible = true;
				avatarFlyOut.Position = target.widget.Position;
				var avatarElement = new AvatarElement(avatarFlyOut["Avatar"], target.avatar.HasBorder);
				avatarElement.Texture = target.avatar.Texture;
				avatarFlyOut.RunAnimation("Achieve");
				avatarFlyOut.AnimationStopped += () => { avatarFlyOut.Unlink(); };
			}
		}
		/// <summary>
		/// Ensures the attention animation plays only once.
		/// </summary>
		bool mainGoalFlashed = false;
		public void AttentionToMainGoal()
		{
			if (!mainGoalFlashed)
			{
				mainGoalFlashed = true;
				mainTarget.widget.RunAnimation("Attention");
				textScoreRoot.RunAnimation("Start");
			}
		}

		/// <summary>
		/// Semi-implicit Euler spring: the acceleration pulls toward the target and the damping
		/// opposes speed, and the new speed moves the position. Example: position 0, speed 0,
		/// target 10, dt 0.05 gives speed 10 and position 0.5.
		/// </summary>
		void MoveAccelerated(ref float position, ref float speed, float target, float acceleration, float damping, float dt)
		{
			damping = speed * -damping;
			acceleration = (target - position) * acceleration;
			speed += (acceleration + damping) * dt;
			position += speed * dt;
		}

		/// <summary>
		/// Puts the camera at mid-height. A larger track position gives a smaller Y.
		/// </summary>
		private float TransformPosition(float value)
		{
			return root.Height / 2 + (cameraPosition - value);
		}


		/// <summary>
		/// Aims 40 units ahead of the player but never past the next target's position.
		/// </summary>
		private float CalcIdealCameraPosition()
		{
			Target target = GetNextTarget();
			if (target == null)
				return playerPosition + 40;
			return Lime.Mathf.Min(playerPosition + 40, target.position);
		}

		/// <summary>
		/// Maps the score's fraction between the previous and next target scores onto the gap
		/// between the previous target's after-margin and the next target's before-margin. Example:
		/// prev 5000 at 100 (after 25), next 10000 at 200 (before 20), score 7500 gives 125 + 0.5 ×
		/// 55 = 152.5. The denominator is positive because next.score &gt; score ≥ prev.score.
		/// </summary>
		private float CalcIdealPlayerPosition()
		{
			Target next = GetNextTarget();
			Target prev = GetPreviousTarget();
			if (next != null)
			{
				int prevScore = prev != null ? prev.score : 0;
				float factor = (score - prevScore) / (float)(next.score - prevScore);

				float next0 = next.position - next.distanceBefore;
				float prev0 = prev != null ? prev.position + prev.distanceAfter : 0;

				return prev0 + factor * (next0 - prev0);
			}
			else
			{
				// Past every target, the position keeps growing linearly above the top one. prev
				// is non-null here because the main target is always present.
				float pos = prev.position + prev.distanceAfter +
							(score - prev.score) * ScoreToPositionFactor();
				return pos;
			}
		}

		/// <summary>
		/// Returns first target which position is higher than the position of the scoremeter.
		/// </summary>
		private Target GetNextTargetByPosition()
		{
			for (int i = 0; i < targets.Count; i++)
			{
				if (targets[i].position > playerPosition)
					return targets[i];
			}
			return null;
		}

		/// <summary>
		/// Both score lookups depend on targets being in ascending score order.
		/// </summary>
		private Target GetNextTarget()
		{
			for (int i = 0; i < targets.Count; i++)
			{
				if (targets[i].score > score)
					return targets[i];
			}
			return null;
		}

		private Target GetPreviousTarget()
		{
			for (int i = targets.Count - 1; i >= 0; i--)
			{
				if (targets[i].score <= score)
					return targets[i];
			}
			return null;
		}

		private Target GetTopTarget()
		{
			return targets[targets.Count - 1];
		}

		/// <summary>
		/// 200 track units per main-goal score, with a floor of 4000: a goal of 2000 gives 200 /
		/// 4000 = 0.05.
		/// </summary>
		private float ScoreToPositionFactor()
		{
			return ScoreToPositionConstant / Math.Max(MinScore, mainTarget.score);
		}

		private const float ScoreToPositionConstant = 200f;
		private const int MinScore = 4000;

		class Target
		{
			public Widget widget;
			public int score;
			public float position;
			public float distanceBefore;
			public float distanceAfter;
			public bool playedOvertakeFX;
			public AvatarElement avatar;
		}


		/// <summary>
		/// The main target's widget is the layout's own GoalScoreGroup, so it is kept. The fake
		/// goals and friends are clones and are disposed.
		/// </summary>
		public void Dispose()
		{
			foreach (var target in targets)
			{
				if (target != mainTarget)
				{
					target.widget.UnlinkAndDispose();
				}
			}
			targets.Clear();
		}

		internal void UpdateAvatar()
		{
			myAvatar.SetCurrentUserAvatar();
		}
	}
}
