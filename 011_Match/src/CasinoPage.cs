/*
 * Wraps a widget as a page of the casino book, and sets up a casino page's name, locked or
 * unlocked look and stats toggle. A casino counts as unlocked only when its build state in the Las
 * Vegas config equals 4. Locked pages show the ComingSoon tip and the Locked play group, while
 * unlocked ones wire the stats button. GetScreenShot renders the page root into a new texture of
 * the root's size.
 */
using System;
using Lime;
using Yuzu;

using System.Linq;

namespace Match
{
	public class CasinoBookPage
	{
		public readonly Widget Root;
		public bool DragLocked;
        public bool IsStatsOnScreen;

		public CasinoBookPage (Widget root) {
			Root = root;
			MarkAsDraggable ();
		}

		// The casino book's pages (016's CasinoBookDialogs.cs) tell which side of a spread they sit on.
		public CasinoBookPage (Widget root, bool isLeftPage) : this (root) {}

		void MarkAsDraggable() {
			foreach (var buttonWidget in Root.Descendants.OfType<Button>()) {
			}
		}


		public virtual void Activate () {}
		public virtual void Deactivate () {}
		public virtual void OnSpreaded () {}

		public RenderTexture GetScreenShot () {
			var texture = new RenderTexture ((int)Root.Width, (int)Root.Height);
			RendererWrapper.Current.RenderToTexture (Root, texture, new RenderChain (), true);
			return texture;
		}
	}

	public class CasinoBookPageCasino : CasinoBookPage
	{
		public CasinoBookPageCasino(Widget root, int kbIdx) : base(root) {
			IsStatsOnScreen = false;
            bool isLocked = CityConfigs.GetLVConfig ().KBBuildStates [kbIdx] != 4;
			// Two-digit name: kbIdx 3 gives "Casino03", or "Casino03Locked" for a locked casino.
			string animation = "Casino" + kbIdx.ToString ("00");
			Root["NameGroup/Name"].Text = ScreensAndDialogs.Map.LasVegas.CasinoNames [kbIdx].Localize ();

			if (isLocked) {
				animation += "Locked";
				Root ["Tip"].RunAnimation ("ComingSoon");
				Root ["BtnPlayGroup"].RunAnimation ("Locked");
			} else {
				Root ["BtnPlayGroup"].RunAnimation ("Unlocked");
				Root ["BtnPlay"].Clicked = () => {
				};
				Root ["Missions"].RunAnimation ("Unlocked");
                Root ["BtnCasinoStats"].Clicked = () => 
                {
                    // The flag flips only after the animation is chosen, so the first click plays
                    // ShowStats and the next one plays HideStats.
                    var animationName = IsStatsOnScreen ? "HideStats" : "ShowStats";
                    IsStatsOnScreen = !IsStatsOnScreen; 
                    Root ["Missions"].RunAnimation (animationName);
                };
			}

			root ["Casino"].RunAnimation (animation);
		}

		void PreProcessMapScene (string suffix, bool value) {
			foreach (var n in Root.Descendants) {
				if (n.Id.EndsWith (suffix)) {
					n.AsWidget.Visible = value;
					// Strips the suffix after applying visibility: with suffix "Off", a node
					// "LampOff" gets the value and becomes "Lamp".
					n.Id = n.Id.Substring (0, n.Id.Length - suffix.Length);
				}
			}
		}


		protected void SetupTimer (Func<double> seconds) {
			Root ["NameGroup"].RunAnimation ("EventTime");
			var textTimer = Root ["NameGroup/Timer"];
			textTimer.Updating += (dt) => {
				textTimer.Text = Toolbox.GetFormattedTime (TimeSpan.FromSeconds (seconds ()), true);
			};
			// Fills the timer text at once instead of waiting for the first frame; seconds is read
			// again on every update.
			textTimer.Update (0);
		}
	}
}
