/*
 * Holds a wrapped candy's health and widget, syncs the widget with its item's position, scale and
 * clipping each frame, and drives hit and instant-death animations through animation marker
 * callbacks. WrappedCandyEncoder saves all of the board's candies as a Base64 bit stream and
 * recreates them through the board on load.
 */
using System;
using Lime;

namespace Match.BoardItems
{
	public class WrappedCandy
	{
		public static int ScoresForHit => The.Config.HitWrappedCandyScore;

		public const int MaxHealth = 3;
		public Widget Widget;
		public Item Item;
		public int Health = MaxHealth;
		private bool playingInstantDeathAnimation;

		/// <summary>
		/// Starting health is clamped to 1..MaxHealth, so 0 becomes 1 and 5 becomes 3.
		/// </summary>
		public WrappedCandy(Item item, int startingHealth)
		{
			Item = item;
			Health = Mathf.Clamp(startingHealth, 1, MaxHealth);
		}

		public void Update(float delta)
		{
			Widget.Position = Item.position + Item.cell.ConveyorOffset;
			Widget.Scale = Board.CalculateSwappingCellScale(Item.cell) * Item.cell.ConveyorScaleModifier *
				Item.zoomInFactor;
			Widget.Visible = !IsBeingClipped();
		}

		/// <summary>
		/// The animation name counts lost health: Health 1 gives Damage_2, or Damaged_2 when
		/// immediately is set.
		/// </summary>
		public void UpdateHealthVisuals(bool immediately = false)
		{
			var prefix = immediately ? "Damaged" : "Damage";
			Widget["TextureGroup"].RunAnimation($"{prefix}_{MaxHealth - Health}");
		}

		public void BecomeIdle()
		{
			Widget.RunAnimation("Idle");
		}

		/// <summary>
		/// Marker actions are attached after the animation starts; visuals update midway, and
		/// onFinished runs only at HitEnd, after the candy returns to Idle.
		/// </summary>
		public void PlayHitAnimations(Action onFinished)
		{
			Widget.RunAnimation("Hit");
			Widget.DefaultAnimation.Markers.Find("HitMiddle").CustomAction = () => UpdateHealthVisuals();
			Widget.DefaultAnimation.Markers.Find("HitEnd").CustomAction = () =>
			{
				BecomeIdle();
				onFinished?.Invoke();
			};
		}

		public void PlayInstantDeathAnimation(Action onFinished)
		{
			playingInstantDeathAnimation = true;
			Widget.Layer = 15;
			The.SoundManager.PlaySound("WrappedCandy2", "WrappedCandy", 0, 50, 1, .5f, 1);

			Widget.RunAnimation("GummyDropDeath");
			Widget.DefaultAnimation.Markers.Find("GummyDropDead").CustomAction = () => onFinished?.Invoke();
		}

		/// <summary>
		/// During instant death the widget stays visible even if the item is clipped.
		/// </summary>
		public bool IsBeingClipped()
		{
			if (playingInstantDeathAnimation)
				return false;
			return Item.clipping > 0;
		}

		public bool CanBeHit()
		{
			return Health > 0 && !playingInstantDeathAnimation;
		}
	}

	public static class WrappedCandyEncoder
	{
		/// <summary>
		/// The layout is the candy count, then X, Y and Health for each candy; Decode must read the
		/// values in this order.
		/// </summary>
		public static string Encode(Board board)
		{
			var serializer = new BitStream(0);
			serializer.WriteDimension(board.WrappedCandies.Count);
			foreach (var candy in board.WrappedCandies)
			{
				serializer.WriteDimension(candy.Item.cell.Position.X);
				serializer.WriteDimension(candy.Item.cell.Position.Y);
				serializer.WriteDimension(candy.Health);
			}

			return Toolbox.ToBase64Sensible(serializer.GetBytes());
		}

		public static void Decode(string data, Board board)
		{
			var serializer = new BitStream(Toolbox.FromBase64Sensible(data));
			var numCandies = serializer.ReadDimension();
			for (var i = 0; i < numCandies; ++i)
			{
				// C# evaluates arguments left to right, so the reads come out as X, Y, then
				// health.
				board.CreateWrappedCandy(new IntVector2(serializer.ReadDimension(), serializer.ReadDimension()), 
					serializer.ReadDimension());
			}
		}
	}
}
