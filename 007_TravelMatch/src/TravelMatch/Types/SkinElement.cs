/*
 * A widget component that forwards its owner's Awoke event to the static ApplySkins hook when one
 * is set. On an owner change, the handler moves from the old owner to the new one. Skin and
 * IsParticle are serialized settings that this class does not read itself.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types
{
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(Widget))]
	public class SkinElement : NodeComponent
	{
		public static System.Action<Node> ApplySkins;

		[YuzuMember] public bool IsParticle { get; set; } = true;
		[YuzuMember] public Skins Skin { get; set; }

		public SkinElement() { }

		protected override void OnOwnerChanged(Node oldOwner)
		{
			base.OnOwnerChanged(oldOwner);

			if (oldOwner != null) {
				oldOwner.Awoke -= OnAwoke;
			}

			if (Owner != null) {
				Owner.Awoke += OnAwoke;
			}
		}

		void OnAwoke(Node node)
		{
			ApplySkins?.Invoke(node);
		}
	}
}
