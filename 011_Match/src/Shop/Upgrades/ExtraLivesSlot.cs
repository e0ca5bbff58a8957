/*
 * Slot selling extra lives for an ExtraLives event at its store pack's cost. The lives amount
 * drives the slot Id and its LivesCount animation, and UpdateVisuals writes the localized cost as
 * coin text.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;

namespace Match.Shop.Upgrades
{
	public class ExtraLivesSlot : BasicSlot, IUpdatableSlot
	{
		public readonly ExtraLives.ExtraLives Event;

		public readonly ExtraLives.StorePack StorePack;

		/// <summary>
		/// Three lives gives ExtraLives_3.
		/// </summary>
		public string SlotId => $"ExtraLives_{Event.LivesAmount}";

		private readonly EventQueue eventQueue;

		protected override string ScenePath => "Shell/UiScenes/Shop/UpgradesFrame/SlotExtraLives";

		public string Price => StorePack.Cost.Localize();

		public ExtraLivesSlot(ExtraLives.ExtraLives @event, ExtraLives.StorePack storePack, EventQueue eventQueue)
		{
			Event = @event;
			StorePack = storePack;

			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Root.Id = SlotId;
			Root.RunAnimation($"{Event.LivesAmount}", "LivesCount");
			Root["Ico"].RunAnimation("Def");
			Root["BtnVisual"].RunAnimation("Def");
			Root["Btn"].Clicked += () => eventQueue.Enqueue(new SlotClicked<ExtraLivesSlot> { Value = this });
			yield break;
		}

		public void UpdateVisuals()
		{
			// Same layout rule as the other coin slots: portrait puts the cost on a new line.
			Root["Price"].Text = The.Application.IsPortraitOrientation ? "<coins> </coins>\n" + Price : "<coins> </coins>" + Price;
		}
	}
}
