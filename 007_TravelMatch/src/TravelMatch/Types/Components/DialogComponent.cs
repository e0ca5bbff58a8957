/*
 * Lets two separate reasons each hide or freeze a dialog node: the node stays hidden while either
 * hide flag is set and frozen while either skip flag is set.
 */
using System;
using Lime;
using Yuzu;
using SerializableAttribute = Yuzu.YuzuCompactAttribute;

namespace TravelMatch.Types.Components
{
	public class DialogComponent : NodeComponent
	{
		bool hidden;
		bool hiddenOnBackground;
		IRenderChainBuilder savedRenderChainBuilder;
		bool isSkipUpdate;
		bool isSkipUpdateOnBackground;

		public bool Hidden
		{
			get => hidden;
			set
			{
				hidden = value;
				UpdateVisibility();
			}
		}

		public bool HiddenOnBackground
		{
			get => hiddenOnBackground;
			set
			{
				hiddenOnBackground = value;
				UpdateVisibility();
			}
		}

		public bool IsSkipUpdate
		{
			get => isSkipUpdate;
			set
			{
				if (isSkipUpdate != value)
				{
					isSkipUpdate = value;
					UpdateFrozenFlag();
				}
			}
		}

		public bool IsSkipUpdateOnBackground
		{
			get => isSkipUpdateOnBackground;
			set
			{
				if (isSkipUpdateOnBackground != value)
				{
					isSkipUpdateOnBackground = value;
					UpdateFrozenFlag();
				}
			}
		}

		void UpdateFrozenFlag()
		{
			Owner.Frozen = IsSkipUpdate || IsSkipUpdateOnBackground;
		}

		void UpdateVisibility()
		{
			// Hiding detaches the render chain builder and keeps it in a field. The null checks
			// make repeated calls do nothing, so setting a second flag cannot overwrite the saved
			// builder.
			if (Owner.RenderChainBuilder != null && savedRenderChainBuilder == null &&
			    (Hidden || HiddenOnBackground))
			{
				savedRenderChainBuilder = Owner.RenderChainBuilder;
				Owner.RenderChainBuilder = null;
			}
			else if (Owner.RenderChainBuilder == null && savedRenderChainBuilder != null && !Hidden && !HiddenOnBackground)
			{
				Owner.RenderChainBuilder = savedRenderChainBuilder;
				savedRenderChainBuilder = null;
			}
		}
	}
}
