/*
 * A floating score label that sits over a board cell, gathers points while an effect runs, then
 * hides and adds its total to the board score. Start places and shows it, Add grows the shown
 * value, and Update counts down the effect time once per frame. A call to Start while the label is
 * still running is ignored, so points keep going to the current run.
 */
using Lime;

namespace Match
{
	internal class AccumulativeScore
	{
		readonly PlayBoard playBoard;
		readonly Widget root;
		int value;
		bool isAnimated;
		readonly ScoreUpdater scoreUpdater;
		float lifeTime;

		public bool IsRunning => isAnimated;

		public AccumulativeScore(Widget widget, PlayBoard board, Widget scoresContainer)
		{
			root = widget;
			root.Layer = 24;
			playBoard = board;

			scoresContainer.AddNode(root);

			var scoreText = root["Colorize_ScoreText"];
			var scoreTextFrame = root["FrameScoreText"];

			// The two-digit multiplier is used as a tag name, so multiplier 3 with value 150 gives
			// the frame text "<03>150</03>".
			var style = board.ScoreMultiplier.ToString("D2");
			scoreUpdater = new ScoreUpdater(root["ScoreTextGroup"], 0, (v) =>
			{
				scoreText.Text = $"{v}";
				scoreTextFrame.Text = string.Format("<{1}>{0}</{1}>", v, style);
			});
		}

		public void Start(IntVector2 position, float effectTime, Color4? color = null)
		{
			if (isAnimated) {
				return;
			}
			value = 0;
			scoreUpdater.Set(0, immediate: true);

			playBoard.CalcBoardMaxMins(out var max, out var min);
			isAnimated = true;
			root.RunAnimation("Start");
			float horizontalShift = 0;
			// Labels on the rightmost column shift 100 right and on the leftmost 100 left; other
			// columns stay centred.
			if (position.X == max.X) {
				horizontalShift = 100;
			} else if (position.X == min.X) {
				horizontalShift = -100;
			}
			root.Position = playBoard.CellCenter(position);
			root.Position += Vector2.Right * horizontalShift;
			root.RunAnimation(position.Y < (playBoard.Height / 2) ? "Down" : "Up", "Direction");

			if (color is not null) {
				playBoard.Colorize(root, color);
			}
			lifeTime = effectTime;
		}

		public void Add(int score, float duration = 0.5f)
		{
			value += score;
			scoreUpdater.Set(value, immediate: false, duration: duration);
		}

		public void Update(float delta)
		{
			// Points are committed on the first Update after lifeTime goes below zero, so
			// effectTime 0 still takes two Updates.
			if (lifeTime >= 0) {
				lifeTime -= delta;
			} else if (isAnimated) {
				root.RunAnimation("Hide");
				isAnimated = false;
				playBoard.Score += this.value;
				playBoard.ScoreAdded?.Invoke();
				value = 0;
			}
		}
	}
}
