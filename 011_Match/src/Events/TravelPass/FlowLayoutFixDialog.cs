/*
 * Keeps a slot scroll view's position and bounce across orientation changes. A late task records
 * the scroll fraction every frame. After a new orientation is applied, the world layout is rebuilt
 * and that fraction is restored. On the next update, the content is re-measured and bouncing is
 * set to 0 when the content fits, or 100 otherwise. GetScrollView must return a view before this
 * InitializeTask runs.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using TravelMatch.Types.Components;

namespace Match.Events.TravelPass;

public abstract class FlowLayoutFixDialog : AsyncDialog
{
    private float savedScrollFraction;

    protected abstract ISlotScrollView GetScrollView();

    protected FlowLayoutFixDialog(string path, string animation = "Show", Layer layer = Layer.Dialog, bool showManually = false, DataTracking.PurchaseLocation purchaseLocation = DataTracking.PurchaseLocation.None, bool lockInput = true, bool shouldShade = false) : base(path, animation, layer, showManually, purchaseLocation, lockInput, shouldShade) { }

    protected override IEnumerator<object> InitializeTask()
    {
        // Returning true keeps the repeat running for the dialog's lifetime.
        Root.LateTasks.Add(Task.Repeat(() =>
        {
            savedScrollFraction = GetScrollView().ScrollFraction;
            return true;
        }));
        // Uses Get rather than GetOrAdd, so Root must already carry an OrientationComponent.
        Root.Components.Get<OrientationComponent>().OrientationApplied += AfterOrientationChanged;

        yield break;
    }

    protected override void OnOrientationChanged()
    {
        base.OnOrientationChanged();
        Application.InvokeOnNextUpdate(() =>
        {
            var slotScrollView = GetScrollView();
            slotScrollView.Content.Layout.MeasureSizeConstraints();
            slotScrollView.Content.Layout.ArrangeChildren();

            if (slotScrollView.ContentFits)
            {
                slotScrollView.BounceZoneThickness = 0f;
            }
            else
            {
                slotScrollView.BounceZoneThickness = 100f;
            }
        });
    }

    private void AfterOrientationChanged()
    {
        The.World.RefreshLayout();
        The.World.LayoutManager.Layout();
        GetScrollView().ScrollFraction = savedScrollFraction;
    }
}
