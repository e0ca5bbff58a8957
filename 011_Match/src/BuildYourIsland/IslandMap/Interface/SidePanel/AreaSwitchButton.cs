/*
 * Wraps a widget whose "Btn" child raises the public Clicked action. The button starts hidden at
 * once, so callers must reveal it through ShowHideAni.
 */
using System;
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class AreaSwitchButton
	{
		public System.Action Clicked;

		public Widget Root { get; }

		public Button Button => (Button)Root["Btn"];

		public ShowHide ShowHideAni { get; }

		public AreaSwitchButton(Widget root)
		{
			Root = root;
			ShowHideAni = new ShowHide(root);
			Button.Clicked += Button_Clicked;
			ShowHideAni.Hide(instant: true);
		}

		private void Button_Clicked()
		{
			Clicked?.Invoke();
		}
	}
}
