/*
 * Announces a newly unlocked bonus: it shows the helper character and its text, runs the bonus
 * animations and sets the girl's cheering voice line. When a source widget is given, the start
 * point of the fly effect's spline follows that widget every frame.
 */
using Lime;
using System;

namespace Match
{
	public class MapHelperNewBonus : Dialog
	{
		public Action Closed;
		
		public MapHelperNewBonus(string bonus, string helperText, string cheerSound, Widget bonusFlyEffectSource)
			: base("Shell/MapHelperNewBonus.Sam.scene", "Show", Layer.Dialog, true)
		{
			Sam.Clip(Root);
			Sam.ApplySkin(Root, Sam.Skin.Auto, Sam.Animation.Static);
			Root["HelperText"].Text = helperText;
			
			Root["Bonuses"].RunAnimation(bonus);
			Root["GetNewBonus"]["Bonus"].RunAnimation(bonus);
			Root["CloseBtn"].Clicked = Close;
			(Root["HelperText"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["Title"] as SimpleText).OverflowMode = TextOverflowMode.Minify;
			(Root["Description"] as SimpleText).OverflowMode = TextOverflowMode.Minify;
			// If the voice bundle cannot be attached, the "Nice" cheer is used instead of the
			// requested one.
			if (!DLCBundles.VO.Attach())
			{
				cheerSound = "Nice";
			}
			var audio = Root.FindNode("GirlVoice") as Audio;
			audio.Sample = new SerializableSample(SoundManager.GetVoiceLocation() + "GirlCheering/" + cheerSound);
			audio.Group = AudioChannelGroup.Voice;

			if (bonusFlyEffectSource != null) {
				var bonusFlyEffect = Root["GetNewBonus"];
				var spline = bonusFlyEffect["Spline"];
				var splinePoint = spline.Find<SplinePoint>("Start");
				Root.Updating += delegate(float delta) {
					// Converts the source's position into the fly effect's space and then divides
					// by the spline size, which gives the normalized coordinates the spline point
					// uses.
					var pt = bonusFlyEffectSource.ParentWidget.CalcTransitionToSpaceOf(bonusFlyEffect) * bonusFlyEffectSource.Position;
					splinePoint.Position = pt / spline.Size;
				};
			}
		}

		/// <summary>
		/// Unlike MapHelperMessage, this closes the dialog first and then raises Closed.
		/// </summary>
		public override void Close()
		{
			base.Close();
			Closed.SafeInvoke();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
