/*
 * Stretches a kite widget from a start point to an end point, points it along that segment and may
 * mirror it horizontally. The widget's animation speed is set so that its Born-to-End marker span
 * plays out over the given lifetime. Update waits out the delay, then advances the widget and
 * raises Finished once the lifetime runs out. Died is raised from the Die marker, and IsDead turns
 * true once dying is set and the animation has stopped.
 */
using Lime;

namespace Match
{
	public partial class PlayBoard: Board
	{
		public partial class KiteProjectile : BoardProjectile
		{
			public KiteProjectile(Widget widget, Vector2 startPos, Vector2 endPos, float lifeTime, float delay, KiteSource kiteSource, string customBase = null, bool shouldBeMirrored = true)
			{
				this.kiteSource = kiteSource;
				Widget = widget;
				widget.Position = startPos;
				// The segment angle plus the 90 degrees added below turns the widget's height axis
				// along the segment, and Height is then set to the segment length.
				widget.Rotation = (endPos - startPos).Atan2Deg;
				Widget.RunAnimation("Born");
				widget.Rotation += 90;
				widget.Height = (endPos - startPos).Length;

				if (shouldBeMirrored)
				{
					var middleBoardPosition = 382.5f;
					// Each clause pairs one side of the 382.5 split with a direction of travel; a
					// match flips X scale to -1.
					if (startPos.X < middleBoardPosition && endPos.X <= middleBoardPosition && startPos.Y > endPos.Y || 
						startPos.Y < middleBoardPosition && endPos.Y <= middleBoardPosition && startPos.X < endPos.X ||
						startPos.Y > middleBoardPosition && endPos.Y >= middleBoardPosition && startPos.X > endPos.X ||
						startPos.X > middleBoardPosition && endPos.X >= middleBoardPosition && startPos.Y < endPos.Y)
					{
						Widget.Scale = new Vector2(-1.0f, 1.0f);
					}
				}

				int total = Widget.DefaultAnimation.Markers["End"].Frame - Widget.DefaultAnimation.Markers["Born"].Frame;
				int newLifeTime = AnimationUtils.SecondsToFrames(lifeTime);
				
				// If Born-to-End spans 60 frames and lifeTime converts to 30 frames, speed is 2,
				// so the span fits the lifetime.
				Widget.AnimationSpeed = (float)total / newLifeTime;
				this.lifeTime = lifeTime;
				this.delay = delay;

				if (customBase != null)
				{
					widget["KiteFly/Base"].RunAnimation(customBase);
				}

				var dieMarker = Widget.DefaultAnimation.Markers["Die"];
				// Died fires from the Die marker's action, separately from Finished, which Update
				// raises when lifetime expires.
				dieMarker.CustomAction += () => Died?.Invoke();
			}

			public void Colorize(Board board, ItemKind color)
			{
				board.Colorize(Widget, color);
			}

			public override void Update(float delta)
			{
				if (delay > 0)
				{
					delay -= delta;
					return;
				}

				// The elapsed time is multiplied by AnimationSpeed so playback follows the rate
				// computed in the constructor.
				Widget.Update(delta * Widget.AnimationSpeed);

				if (!dying)
				{
					lifeTime -= delta;
					if (lifeTime < 0)
					{
						dying = true;
						Finished?.Invoke();
					}
				}
			}

			public override void AddToRenderChain(RenderChain chain)
			{
				if (delay <= 0)
					Widget.AddToRenderChain(chain);
			}

			public override bool IsDead()
			{
				return dying && !Widget.DefaultAnimation.IsRunning;
			}
		}
	}
}
