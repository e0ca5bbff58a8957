/*
 * Shows the network storage path, the id, percent and size of each bundle that is downloading, and
 * how many bundles the application has attached.
 */
using System;
using System.Linq;
using Lime;

namespace Match.Overlay.Modes
{
    public class Bundles : OverlayMode
    {
        public Bundles() : base("Bundles")
        {
        }

        public override void Update(float delta)
        {
            AddInfoString("Used server: " + DLCBundle.GetNetStoragePath());
            foreach (var bundle in DLCBundles.All)
            {
                // Bundles that are not downloading are left out.
                if (bundle.Downloading)
                {
                    AddInfoString($"{bundle.Id} - {bundle.Progress}% - {bundle.Size}");
                }
            }

            var bundles = Application.Bundle.GetBundles();
            AddInfoString($"Attached {bundles.Count} bundles");
        }
    }
}
