using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.WhatsNew
{
    /// <summary>
    /// Monument statue model slot.
    /// </summary>
    public class MonumentStatueSlot : MapObjectSlot, ILoadableSlot
    {
        /// <summary>
        /// Gets the monument model.
        /// </summary>
        public MonumentStatue MonumentStatue { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MonumentStatueSlot"/> class.
        /// </summary>
        /// <param name="root">Root widget.</param>
        /// <param name="monumentStatue">The associated monument statue.</param>
        public MonumentStatueSlot(Widget root, MonumentStatue monumentStatue)
            : base(root, 0)
        {
            this.MonumentStatue = monumentStatue;
            // The statue's string form makes the widget id, so two slots for the same statue would
            // get the same id.
            this.Root.Id = $"{nameof(MonumentStatueSlot)}_{monumentStatue}";
        }

        /// <inheritdoc cref="ILoadableSlot.InitializeTask()"/>
        public IEnumerator<object> InitializeTask()
        {
            var loader = MonumentStatue.GetWhatsNewLoader();

            // The asset has to finish loading before the placeholder content can be swapped.
            yield return loader.LoadAsyncTask();

            Root["MonumentName"].Text = MonumentStatue.Data.Name;

            var slot = (Widget) Root["Placeholder"];
            slot.ReplaceContentSafe(loader.Asset);
            slot.RunAnimation("Def");
            // The asset is disposed after ReplaceContentSafe has taken its content, so the
            // loader's copy is not kept.
            loader.Asset.Dispose();
        }
    }
}
