/*
 * Announces a newly gained bonus: the bonus name selects the animation on both the bonus display
 * and its fly effect, and a cheer voice plays. When a source widget is given, the fly effect's
 * spline start follows that widget every frame. Closed fires after the dialog closes.
 */
using Lime;
using System;

namespace Match
{
	public class MapHelperNewBonus : Dialog
	{
		public Action Closed;

		public MapHelperNewBonus(string bonus, string helperText, string cheerSound, Widget bonusFlyEffectSource)
			: base("Shell/MapHelperNewBonus.Sam", "Show")
		{
			Root.Clip();
			Root.ApplySkin(Sam.Skin.Auto, Sam.Animation.Static);
			Root["HelperText"].Text = helperText as String;
			(Root["Bonuses"] as Node).RunAnimation(bonus);
			(Root["GetNewBonus"]["Bonus"] as Node).RunAnimation(bonus);
			Root["CloseBtn"].Clicked = Close;
			(Root["HelperText"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Title"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Description"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;

			// If the voice bundle cannot attach, the requested cheer is replaced with "Nice".
			if (!DLCBundles.VO.Attach()) {
				cheerSound = "Nice";
			}

			var sound = Root.FindNode("GirlVoice") as Audio;
			sound.Sample = new SerializableSample(SoundManager.GetVoiceLocation() + "GirlCheering/" + cheerSound);
			sound.Group = AudioChannelGroup.Voice;

			if (bonusFlyEffectSource != null) { // user inventory show effect
				Widget bonusFlyEffect = Root["GetNewBonus"];
				Widget spline = bonusFlyEffect["Spline"];
				SplinePoint splinePoint = spline.Find<SplinePoint>("Start");
				// Each frame maps the source widget's position into the fly effect's space and
				// divides it by the spline size. Example: (200,100) with a 400×400 spline gives
				// (0.5,0.25).
				Root.Updating += (delta) => {
					Vector2 v = bonusFlyEffectSource.Parent.AsWidget.CalcTransitionToSpaceOf(bonusFlyEffect)
						* bonusFlyEffectSource.Position;
					splinePoint.Position = v / spline.Size;
				};
			}
		}

		public override void Close()
		{
			base.Close();
			// Runs after the base close, so listeners see the dialog already closed.
			Closed.SafeInvoke();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
