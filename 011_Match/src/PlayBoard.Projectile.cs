/*
 * Moves a cloned, colorized animation widget in a straight line at constant velocity after an
 * optional delay. When its lifetime expires it plays Die, stops, and passes its final position to
 * OnFinish. While flying it tracks which board cell lies just ahead, and on entering a water cell
 * it borrows a splash widget from the board. The splash follows the projectile and is handed back
 * on leaving water or on expiry.
 */
using System;
using Lime;

namespace Match
{
	using Testing;

	public partial class PlayBoard : Board
	{
		public class Projectile : BoardProjectile
		{
			bool dying;
			public Widget widget;
			Vector2 velocity;
			float delay;
			bool underMarbles;
			PlayBoard board;

			public Action<Vector2> OnFinish;

			public override bool UnderMarbles => underMarbles;
			Widget waterSplashWidget;
			IntVector2 lastCellPosition;

			public Projectile(Frame boardAnims, string source, PlayBoard board, Vector2 startPos, float angle,
				float lifeTime, float delay, Vector2 vel, ItemKind color, bool underMarbles)
				: this(boardAnims, source, board, startPos, angle, lifeTime, delay, vel, board.ColorFromPalette(color),
					  underMarbles)
			{
			}

			public Projectile(Frame boardAnims, string source, PlayBoard board, Vector2 startPos, float angle,
				float lifeTime, float delay, Vector2 vel, Color4? color, bool underMarbles = false)
			{
				this.underMarbles = underMarbles;
				widget = boardAnims.FindNode(source).DeepCloneFast() as Widget;
				widget.Position = startPos;
				widget.Rotation = angle;

				// In bot frame-skip mode the Born and Die animations are not started.
				if (!Bot.FrameSkipMode)
				{
					widget.RunAnimation("Born");
				}
				board.Colorize(widget, color);
				velocity = vel;
				this.lifeTime = lifeTime;
				this.delay = delay;
				this.board = board;
			}

			public override void Update(float delta)
			{
				if (delay > 0)
				{
					delay -= delta;
					return;
				}

				widget.Position += velocity * delta;
				widget.Update(delta);

				if (!dying)
				{
					lifeTime -= delta;
					if (lifeTime < 0)
					{
						if (!Bot.FrameSkipMode)
						{
							widget.RunAnimation("Die");
						}

						if (waterSplashWidget != null)
						{
							board.DisableSplashWidget(waterSplashWidget);
							waterSplashWidget = null;
						}
						dying = true;
						velocity = Vector2.Zero;
						// Velocity is zeroed before the call below, so the splash logic sees no
						// direction on this final tick.
						OnFinish.SafeInvoke(widget.Position);
					}
					UpdateWaterSplash(delta);
				}
			}

			private void UpdateWaterSplash(float delta)
			{
				if (Bot.Running)
				{
					return;
				}
				var direction = velocity.ToDirection();
				var previousWidgetPosition = widget.Position - velocity * delta;
				// The probe point is 42.5 units ahead of the previous position, in the direction
				// of travel.
				var cellCoords = board.GetCellCoords(previousWidgetPosition + (direction.ToVector() * 85f / 2));
				// Cell checks happen only when the probe enters a new cell; otherwise the current
				// splash state is kept.
				if (lastCellPosition != cellCoords)
				{
					var cell = board.GetCellSafe(cellCoords);
					if (direction != Direction.None && cell != null && cell.IsWater && waterSplashWidget == null)
					{
						waterSplashWidget = board.GetWaterSplashWidget();
						waterSplashWidget.Unlink();
						waterSplashWidget.Position = widget.Position;
						waterSplashWidget.RunAnimation(direction.ToString());
						// The new splash widget is stored on the board as a sound request.
						board.waterSplashSoundRequest = waterSplashWidget;
					}
					else if (cell == null || !cell.IsWater || dying)
					{
						if (waterSplashWidget != null)
						{
							board.DisableSplashWidget(waterSplashWidget);
							waterSplashWidget = null;
						}
					}
					lastCellPosition = cellCoords;
				}
				
				if (waterSplashWidget != null)
				{
					// The splash trails one step behind, at the position before this tick's move.
					waterSplashWidget.Position = previousWidgetPosition;
					waterSplashWidget.Update(delta);
				}
			}


			public override void AddToRenderChain(RenderChain chain)
			{
				if (delay <= 0)
				{
					// The splash is added to the chain before the projectile widget.
					waterSplashWidget?.RenderChainBuilder.AddToRenderChain(chain);
					widget.RenderChainBuilder.AddToRenderChain(chain);
				}
			}

			public override bool IsDead()
			{
				return dying && !widget.DefaultAnimation.IsRunning;
			}
		}
	}
}
