/*
 * What's-new slot for an effect; it passes fame 0, so its fame panel starts hidden.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.WhatsNew
{
	public class EffectSlot : MapObjectSlot, ILoadableSlot
	{
		public Effect Effect { get; }

		public EffectSlot(Widget root, Effect effect) : base(root, 0)
		{
			Effect = effect;
			Root.Id = $"{nameof(EffectSlot)}_{effect}";
		}

		/// <summary>
		/// Enumerator which loads effect asset for slot.
		/// </summary>
		public IEnumerator<object> InitializeTask()
		{
			// Loads the effect's what's-new asset asynchronously, puts it into Placeholder, plays
			// Def there, then disposes the loaded asset.
			var loader = Effect.GetWhatsNewLoader();
			yield return loader.LoadAsyncTask();
			var placeholder = (Node)Root["Placeholder"];
			placeholder.ReplaceContentSafe(loader.Asset);
			placeholder.RunAnimation("Def");

			loader.Asset.Dispose();
		}
	}
}
