/*
 * Builds one resource display slot per requested resource type under a root widget and keeps them
 * in a dictionary keyed by type. Each slot finds its child widget by the type's name. City-bound
 * types (tech, science, art) get the bar's city. Update refreshes every slot, UpdateComponent
 * refreshes one, and GetWidget exposes a slot's widget, with both quietly skipping types that were
 * not requested.
 */
using Lime;
using System.Collections.Generic;
using Yuzu;

namespace Match.Components
{
	public class ResourceBar
	{
		private readonly Widget root;
		private readonly City? city;
		/// <summary>
		/// Filled once by CreateComponents in the constructor. A type listed twice keeps only the
		/// last slot created for it.
		/// </summary>
		private Dictionary<ResourceType, ResourceBarComponent> components;
		public IReadOnlyDictionary<ResourceType, ResourceBarComponent> Components => components;

		public ResourceBar(Widget root, IEnumerable<ResourceType> resourceTypes, City? city)
		{
			this.root = root;
			this.city = city;
			CreateComponents(resourceTypes);
		}

		public void Update(bool immediate = false)
		{
			foreach (var component in components)
			{
				component.Value.Update(immediate);
			}
		}

		public void UpdateComponent(ResourceType type, bool immediate = false)
		{
			if (components.TryGetValue(type, out var component))
			{
				component.Update(immediate);
			}
		}

		public Widget GetWidget(ResourceType type)
		{
			// Returns null for a type that has no slot in this bar.
			return components.TryGetValue(type, out var component) ? component.GetWidget() : null;
		}

		private void CreateComponents(IEnumerable<ResourceType> resourceTypes)
		{
			components = new Dictionary<ResourceType, ResourceBarComponent>();
			foreach (var resourceType in resourceTypes)
			{
				components[resourceType] = CreateComponent(resourceType);
			}
		}

		private ResourceBarComponent CreateComponent(ResourceType type)
		{
			// Each resource type maps to its own slot class. Any type without a case here yields
			// null.
			return type switch
			{
				ResourceType.Coins => new CoinsResourceBarComponent(GetComponentWidget(type)),
				ResourceType.Vouchers => new VouchersResourceBarComponent(GetComponentWidget(type)),
				ResourceType.Gems => new GemsResourceBarComponent(GetComponentWidget(type)),
				ResourceType.Tech => new TechResourceBarComponent(city, GetComponentWidget(type)),
				ResourceType.Science => new ScienceResourceBarComponent(city, GetComponentWidget(type)),
				ResourceType.Art => new ArtResourceBarComponent(city, GetComponentWidget(type)),
				ResourceType.Tickets => new TicketsResourceBarComponent(GetComponentWidget(type)),
				ResourceType.Pearls => new PearlsResourceBarComponent(GetComponentWidget(type)),
				_ => null
			};
		}

		private Widget GetComponentWidget(ResourceType type)
		{
			// Relies on the root having a child whose id matches the enum name, for example "Gems"
			// for ResourceType.Gems.
			return root[$"{type}"];
		}
	}
}
