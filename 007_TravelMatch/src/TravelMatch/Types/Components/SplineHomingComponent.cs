using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	/// <summary>
	/// Homes the control points of a Spline toward specified target widgets.
	/// It's assumed that the target widgets are positioned in a different rendered space than the Spline,
	/// otherwise the component is needless.
	/// </summary>
	[AllowedComponentOwnerTypes(typeof(Spline))]
	public class SplineHomingComponent : NodeBehavior
	{
		[YuzuMember, YuzuCopyable]
		public Widget StartingPosition;
		[YuzuMember, YuzuCopyable]
		public Widget Target;
		[YuzuCopyable]
		public string StartPointName = "Start";
		[YuzuCopyable]
		public string EndPointName = "End";
		
		private Widget spline;
		private SplinePoint startPoint;
		private SplinePoint endPoint;
		private bool initialized = false;

		/// <summary>
		/// Lookup happens lazily on the first update, so the named points must exist by then and
		/// are never searched again.
		/// </summary>
		public override void Update(float delta)
		{
			if (!initialized) {
				Initialize();
			}
			
			base.Update(delta);
			
			if (StartingPosition != null && StartingPosition.Manager != null) {
				// Spline point positions are in the spline's normalized space, hence the division
				// by its size.
				startPoint.Position = StartingPosition.CalcPositionInSpaceOf(spline) / spline.Size;
			}

			// A target without a Manager is skipped, leaving the point where it was.
			if (Target != null && Target.Manager != null) {
				endPoint.Position = Target.CalcPositionInSpaceOf(spline) / spline.Size;
			}
		}

		private void Initialize()
		{
			initialized = true;
			spline = Owner.AsWidget;
			startPoint = spline.Find<SplinePoint>(StartPointName);
			endPoint = spline.Find<SplinePoint>(EndPointName);
		}
	}
}
