/*
 * Rules dialog opened from the event dialog's help button. On load it wires OK to close, writes
 * the highest configured multiplier into the description and writes each configured multiplier
 * onto its card.
 */
using System.Collections.Generic;
using Lime;
using RainbowDash;

namespace Match
{
	public partial class MagicHat
	{
		public class InfoDialog : AsyncDialog
		{
			public InfoDialog() :
				base(The.EventManager.MagicHat.GetFolderPath() + "/MagicHatInfoDialog", "Show", Layer.Dialog)
			{
				StartLoading();
			}

			protected override IEnumerator<object> InitializeTask()
			{
				Root["BtnOk"].Clicked += Close;
				PutMaxMultiplierValueToDescriptionText();
				SetMultipliersToCards();
				yield break;
			}

			private void PutMaxMultiplierValueToDescriptionText()
			{
				var maxMultiplier = The.EventManager.MagicHat.Config.Multipliers[MaxMultiplierIndex];
				Root.Find<SimpleText>("Description").SetLocalizeArguments(maxMultiplier.ToString());
			}

			private void SetMultipliersToCards()
			{
				var cardGroup = Root.Find<Widget>("CardsGroup");
				var multipliers = The.EventManager.MagicHat.Config.Multipliers;
				// Indices 0 through MaxMultiplierIndex map to widgets Card1 to Card5. The
				// inclusive bound covers all five configured multipliers.
				for (int i = 0; i <= MaxMultiplierIndex; i++)
				{
					var card = cardGroup.TryFind<Widget>($"Card{i + 1}");
					(card["Multiplier"] as IText)?.SetLocalizeArguments(multipliers[i].ToString());
				}
			}
		}
	}
}
