/*
 * Shows a number or text on a counter widget by first running the owner's animation marker for the
 * digit count and then writing the text to the referenced text node.
 */
using System;
using Lime;
using Yuzu;
using SerializableAttribute = Yuzu.YuzuCompactAttribute;

namespace TravelMatch.Types.Components
{
	[TangerineRegisterComponent]
	public class CounterComponent : NodeComponent
	{
		private static readonly string[] DigitMarkersMap = new[]
		{
			"OneDigit",
			"TwoDigits",
			"ThreeDigits",
			"FourDigits",
			"FiveDigits",
			"SixDigits",
			"SevenDigits",
			"EightDigits",
			"NineDigits"
		};

		[YuzuMember] 
		public string AnimationName { get; set; }

		[YuzuMember] 
		public NodeReference<Widget> CounterTextWidget { get; set; }

		public void SetCount(
			int count, 
			TextOverflowMode? overflowMode = null, 
			int? digitCount = null)
		{
			var animationName = string.IsNullOrEmpty(this.AnimationName)
				? null
				: this.AnimationName;

			// int.MaxValue is shown through the Limitless marker alone, and the text widget is
			// left unchanged.
			if (count == int.MaxValue)
			{
				Owner.TryRunAnimation("Limitless", animationName);
			}
			else
			{
				SetCustomText(count.Localize("N0"), overflowMode, digitCount);
			}
		}

		public void SetCustomText(
			string text, 
			TextOverflowMode? overflowMode = null, 
			int? digitCount  = null)
		{
			var animationName = string.IsNullOrEmpty(this.AnimationName)
				? null
				: this.AnimationName;

			// The digit count defaults to the text length, separators included, so the text
			// "12,345" tries SixDigits first and falls back to shorter markers until one runs;
			// empty text or a zero count tries only OneDigit.
			var markerIndex = (digitCount ?? text.Length).Max(1) - 1;
			for (var i = (DigitMarkersMap.Length - 1).Min(markerIndex); i >= 0; i--)
			{
				if (Owner.TryRunAnimation(DigitMarkersMap[i], animationName))
				{
					break;
				}
			}

			var textWidget = CounterTextWidget.GetNode(Owner) as IText;
			textWidget.Text = text;
			if (overflowMode.HasValue)
			{
				textWidget.OverflowMode = overflowMode.Value;
			}
		}
	}
}
