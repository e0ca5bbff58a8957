/*
 * Marks a widget as a camera target: the static field holds the target most recently activated,
 * and Minification is kept in a field and written to the owner as a uniform scale whenever it is
 * set or an owner is attached.
 */
using System;
using Lime;
using Yuzu;
using SerializableAttribute = Yuzu.YuzuCompactAttribute;

namespace TravelMatch.Types.Components
{
	[TangerineRegisterComponent]
	[TangerineAllowedParentTypes(typeof(Widget))]
	public class CameraTargetComponent : NodeComponent
	{
		public static CameraTargetComponent ActiveCameraTarget;
		bool active;
		float savedMinification;

		[YuzuMember]
		public float Minification
		{
			get
			{
				var w = (Widget)Owner;
				if (w != null)
				{ 
					return ((w.Scale.X + w.Scale.Y) / 2f);
				}
				else
				{
					return savedMinification;
				}
			}
			set
			{
				savedMinification = value;
				ApplyMinification();
			}
		}

		[YuzuMember]
		public bool Active
		{
			get
			{
				return active;
			}
			set
			{
				var activeChanged = active;
				active = value;
				if (activeChanged != active)
				{
					if (active)
					{ 
						// Activating replaces any previous target but leaves that target's own
						// flag set; deactivating clears the static field only if this component
						// still holds it.
						ActiveCameraTarget = this;
					}
					else if (ActiveCameraTarget == this)
					{
						ActiveCameraTarget = null;
					}
				}
			}
		}

		protected override void OnOwnerChanged(Node oldOwner)
		{
			base.OnOwnerChanged(oldOwner);
			ApplyMinification();
		}

		void ApplyMinification()
		{
			var w = (Widget)Owner;
			if (w != null)
			{
				w.Scale = new Vector2(savedMinification, savedMinification);
			}
		}

	}
}
