/*
 * What's-new slot for an upgrade with its fame reward. InitializeTask loads the upgrade's
 * what's-new asset asynchronously, puts it into Placeholder, plays Def there, then disposes the
 * loaded asset.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.WhatsNew
{
	public class UpgradeSlot : MapObjectSlot, ILoadableSlot
	{
		public Upgrade Upgrade { get; }

		public UpgradeSlot(Widget root, Upgrade upgrade, int fame) : base(root, fame)
		{
			Upgrade = upgrade;
			Root.Id = $"{nameof(UpgradeSlot)}_{upgrade}";
		}

		public IEnumerator<object> InitializeTask()
		{
			var loader = Upgrade.GetWhatsNewLoader();
			yield return loader.LoadAsyncTask();
			var placeholder = (Node)Root["Placeholder"];
			placeholder.ReplaceContentSafe(loader.Asset);
			placeholder.RunAnimation("Def");

			loader.Asset.Dispose();
		}
	}
}
