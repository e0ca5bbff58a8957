/*
 * Purchase celebration dialog that loads the event's PurchaseFireworks scene and needs no setup
 * after loading.
 */
using System.Collections.Generic;
using Lime;

namespace Match.CityResourceOfferPack;

public class FireworksDialog : AsyncDialog
{
    public FireworksDialog(CityResourceOfferPack @event) : base(
        $"{@event.GetFolderPath()}/PurchaseFireworks", "Show", Layer.Dialog, true)
    {
        StartLoading();
    }

    protected override IEnumerator<object> InitializeTask()
    {
        yield break;
    }
}
