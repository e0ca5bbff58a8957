/*
 * Provides a test dialog for a Sam widget. It builds one scrollable button per animation value and
 * one per skin value. Clicking a button applies that value and reports how long the assignment
 * took. A checkbox toggles the widget's camera use.
 */
using System.Diagnostics;
using Lime;
using TravelMatch.Types.Sam;

namespace Match.Testing
{
	public class SamTester : Dialog
	{
		private SamWidget sam;

		public SamTester() : base(@"Testing/SamTester", "Show")
		{
			// The widget starts with the Halloween skin before any button is pressed.
			sam = Root.Find<SamWidget>("Sam");
			sam.Skin = SamSkin.Halloween;
			FillAnimations();
			FillSkins();
			SetUpCheckBox();
			Root["BtnClose"].Clicked = Close;
		}

		private void FillAnimations()
		{
			var scroll = (Frame)(Root["AnimationScroll"]["Scroll"]);
			var template = scroll.Find<Button>("ButtonTemplate");
			// The template is detached so it does not appear in the list itself; it only serves as
			// the source for clones.
			template.Unlink();
			var scrollView = new ScrollView(scroll, ScrollDirection.Vertical) { BounceZoneThickness = 0 };
			scrollView.Content.Layout = new VBoxLayout();
			SamAnimation[] animations = Toolbox.GetEnumValues<SamAnimation>();
			for (int i = 0; i < animations.Length; i++) {
				SamAnimation animation = animations[i];
				var button = template.Clone<Button>();
				// Each click handler captures its own local copy of the animation, so each button
				// applies its own value.
				button.Clicked = delegate () { ChangeAnimation(animation); };
				(button["Text"] as IText).Text = animation.ToString();
				scrollView.Content.AddNode(button);
			}
		}
		
		private void FillSkins()
		{
			var scroll = (Frame)(Root["SkinScroll"]["Scroll"]);
			var template = scroll.Find<Button>("ButtonTemplate");
			template.Unlink();
			var scrollView = new ScrollView(scroll, ScrollDirection.Vertical) { BounceZoneThickness = 0 };
			scrollView.Content.Layout = new VBoxLayout();
			SamSkin[] skins = Toolbox.GetEnumValues<SamSkin>();
			for (int i = 0; i < skins.Length; i++) {
				SamSkin skin = skins[i];
				// BabySundrop gets no button, so it cannot be chosen from this dialog.
				if (skin is SamSkin.BabySundrop) {
					continue;
				}
				var button = template.Clone<Button>();
				((IText)button["Text"]).Text = skin.ToString();
				button.Clicked = () => { ChangeSkin(skin); };
				scrollView.Content.AddNode(button);
			}
		}

		private void SetUpCheckBox()
		{
			var root = Root["ShowCamera"];
			var check = root["Check"];
			var button = (Button)root["BtnCheck"];
			// The checkbox animation follows the new state, so the "Check" and "Uncheck" visuals
			// stay in step with UseCamera.
			button.Clicked += delegate () {
				sam.UseCamera = !sam.UseCamera;
				check.RunAnimation(sam.UseCamera ? "Check" : "Uncheck");
			};
		}

		private void ChangeAnimation(SamAnimation animation)
		{
			// Only the property assignment is timed; Reload and Update run after the stopwatch
			// stops.
			var stopwatch = new Stopwatch();
			stopwatch.Start();
			sam.Animation = animation;
			stopwatch.Stop();
			sam.Reload();
			// A small update step applies the change to the widget immediately.
			sam.Update(0.01f);
			((IText)Root["Logs/Animation"]).Text = $"Animation loaded in {stopwatch.ElapsedMilliseconds}ms";
		}
		
		private void ChangeSkin(SamSkin skin)
		{
			var stopwatch = new Stopwatch();
			stopwatch.Start();
			sam.Skin = skin;
			stopwatch.Stop();
			sam.Update(0.01f);
			((IText)Root["Logs/Skin"]).Text = $"Skin loaded in {stopwatch.ElapsedMilliseconds}ms";
		}

		/// <summary>
		/// Closes the dialog and then defers to the base handling for the return value.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			Close();
			return base.HandleAndroidBackButton();
		}

	}
}
