/*
 * Wraps an icon widget that shows an xN multiplier and plays its idle, checkmark and apply
 * animations. SetMultiplier remembers the last value so an animated change can choose Lose for a
 * drop and Plus otherwise. RunApply plays Apply and attaches one-shot handlers for the Roll marker
 * and for the animation stop, and each handler removes itself when it fires.
 */
using System;
using Lime;

namespace Match
{
	public partial class MagicHat
	{
		public class Icon
		{
			private readonly Widget root;
			private readonly Widget multiplierWidget;
			private int displayingMultiplier;

			public Icon(Widget icon)
			{
				root = icon;
				root.Visible = true;
				multiplierWidget = root["MultiplierGroup/Multiplier"];
			}

			public void SetMultiplier(int multiplier, bool animate = false)
			{
				// Equal values also play Plus. The first animated call compares against 0.
				if (animate) { root.RunAnimation(multiplier < displayingMultiplier ? "Lose" : "Plus"); }
				multiplierWidget.Text = $"x{multiplier}";
				displayingMultiplier = multiplier;
			}

			public void RunIdleAnimation()
			{
				root.DefaultAnimation.Run("Def");
			}

			public void RunCheckmarkAnimation()
			{
				root.DefaultAnimation.Run("ShowCheckmark");
			}

			public void RunApply(Action onCheckmarkShown, Action onAnimationStopped)
			{
				root.DefaultAnimation.Run("Apply");
				// The stop handler removes itself after firing once.
				root.AnimationStopped += ApplyStopped;
				Marker checkmarkEndMarker = null;
				if (onCheckmarkShown != null)
				{
					checkmarkEndMarker = root.DefaultAnimation.Markers["Roll"];
					checkmarkEndMarker.CustomAction += CheckmarkShown;
				}

				void CheckmarkShown()
				{
					onCheckmarkShown.Invoke();
					if (checkmarkEndMarker != null) { checkmarkEndMarker.CustomAction -= CheckmarkShown; }
				}

				void ApplyStopped()
				{
					root.AnimationStopped -= ApplyStopped;
					onAnimationStopped?.Invoke();
				}
			}
		}
	}
}
