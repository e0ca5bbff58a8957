/*
 * Shows a city message with a city-specific character, and on close hides every top-level node
 * before closing for real.
 */
using System.Collections;
using System.Collections.Generic;
using TravelMatch.Types.Sam;
using Lime;

namespace Match
{
	public class SpecialCityMessage : Dialog
	{
		public SpecialCityMessage(City city, string msg): base("Shell/SpecialCityMessage.Sam")
		{
			foreach (var node in Root.Nodes)
			{
				node.RunAnimation("Show");
			}

			IText textWidget = (IText)Root["HelperText"];
			textWidget.OverflowMode = TextOverflowMode.Ellipsis;
			textWidget.Text = msg;

			if (Root.TryFind<SamWidget>("Sam", out var samWidget))
			{
				samWidget.Skin = city.GetSamSkin();
			}

			Widget allChars = Root["AllChars"];

			// Uses the city's own character only if AllChars has an animation named by the city id
			// and its picture is not a stub texture; otherwise Sam is shown.
			if (allChars.TryRunAnimation(city.Id()) && !allChars["Character"].Sprite.AtlasTexture.IsStubTexture)
			{
				Root["Sam"].Visible = false;
			}
			else
			{
				Root["AllChars"].Visible = false;
			}

			Root["CloseBtn"].Clicked = Close;
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		bool closing;

		/// <summary>
		/// The flag lets repeated Close calls start only one hide task.
		/// </summary>
		public override void Close()
		{
			if (!closing)
			{
				closing = true;
				Root.Tasks.Add(CloseTask());
			}
		}

		IEnumerator<object> CloseTask()
		{
			// Counts nodes still hiding; each node's AnimationStopped decrements it.
			int shown = 0;

			foreach (var node in Root.Nodes)
			{
				++shown;
				node.RunAnimation("Hide");
				node.AnimationStopped += () => { --shown; };
			}

			while (shown > 0) yield return null;

			base.Close();
		}
	}
}
