/*
 * Wires a row of bet buttons to a list of bet amounts and keeps at most one of them highlighted as
 * selected. The constructor labels each button with its amount and selects the first one.
 * RefreshButtons later disables any bet above the gold on hand and drops the selection when it
 * becomes unaffordable, which leaves selectionIndex at -1.
 */
using Lime;
using System;

namespace Match
{
	public class BetSelectBar
	{
		private Button[] selectButtons;

		public int selectionIndex;

		public BetSelectBar(Button[] buttons, int[] bets, Action onSelect = null)
		{
			this.selectButtons = buttons;
			foreach (Button button in this.selectButtons)
			{
				// Captured per button so each click handler selects its own slot; bets must have
				// at least as many entries as there are buttons.
				int index = Toolbox.IndexOf<Button>(this.selectButtons, button);
				button["Selection/BetAmount"].Text = bets[index].ToString();
				button.Clicked += delegate()
				{
					this.Select(index);
				};
				button.Clicked += onSelect;
			}
			// Starting at -1 keeps Select(0) from running Unselect on a button that was never
			// selected.
			this.selectionIndex = -1;
			this.Select(0);
		}

		public void Select(int index)
		{
			if (this.selectionIndex >= 0)
			{
				this.selectButtons[this.selectionIndex]["Selection"].RunAnimation("Unselect");
			}
			this.selectionIndex = index;
			this.selectButtons[index]["Selection"].RunAnimation("Select");
		}

		public void RefreshButtons(int goldAmount)
		{
			for (int i = 0; i < this.selectButtons.Length; i++)
			{
				int num;
				// Buttons whose BetAmount text does not parse as an integer keep their enabled
				// state.
				if (int.TryParse(this.selectButtons[i]["Selection/BetAmount"].Text, out num))
				{
					if (goldAmount < num)
					{
						if (i == this.selectionIndex)
						{
							// Cleared only when the selected bet is unaffordable.
							this.selectionIndex = -1;
							this.selectButtons[i]["Selection"].RunAnimation("Unselect");
						}
						this.selectButtons[i].Enabled = false;
					}
					else
					{
						this.selectButtons[i].Enabled = true;
					}
				}
			}
		}
	}
}
