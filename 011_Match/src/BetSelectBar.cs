/*
 * Shows a row of bet buttons with one kept selected, labelling each button with its bet and moving
 * the Select and Unselect animations as the choice changes. Clicking a button selects it and then
 * runs the optional callback. RefreshButtons disables buttons the given gold cannot cover, which
 * can leave nothing selected (index -1).
 */
using System;
using Lime;

namespace Match
{
	public class BetSelectBar
	{
		private Button[] selectButtons;
		public int selectionIndex;

		public BetSelectBar(Button[] buttons, int[] bets, Action onSelect = null)
		{
			selectButtons = buttons;

			foreach (Button button in selectButtons) 
			{
				var i = Toolbox.IndexOf (selectButtons, button);
				button ["Selection/BetAmount"].Text = bets [i].ToString ();
				button.Clicked += () => {
					Select (i);
				};
				button.Clicked += onSelect;
			}
			// Starting at -1 keeps Select(0) from unselecting a button that was never selected; an
			// empty button array makes Select(0) throw.
			selectionIndex = -1;
			Select (0);
		}

		public void Select(int index) 
		{
			if (selectionIndex >= 0) {
				selectButtons [selectionIndex] ["Selection"].RunAnimation ("Unselect");
			}
			selectionIndex = index;
			selectButtons [index] ["Selection"].RunAnimation ("Select");
		}

		public void RefreshButtons (int goldAmount)
		{
			for (var i = 0; i < selectButtons.Length; i++) {
				int bet;
				if (int.TryParse (selectButtons [i] ["Selection/BetAmount"].Text, out bet)) {
					if (goldAmount < bet) {
						if (i == selectionIndex) {
							selectionIndex = -1;
							selectButtons [i] ["Selection"].RunAnimation ("Unselect");	
						}
						selectButtons [i].Enabled = false;
						// Clears the selection only when the selected button becomes unaffordable;
						// buttons whose text does not parse as an integer
						// are left as they are.
					} else {
						selectButtons [i].Enabled = true;
					}
				}
			}
		}
	}
}
