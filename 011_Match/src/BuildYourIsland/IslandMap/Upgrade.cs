/*
 * Represents one upgrade of an area as a set of scene widgets. Its economic state is read from the
 * area's model by Id. InitializeTask must finish before Name, Description,
 * FlyResourcesStartWidget, StateAni or GlowAni are used. It loads UpgradeData.json from the
 * upgrade's asset folder, builds both animation helpers, snaps the state to match the model and
 * turns the glow off. The nested helpers run a named animation on every part together, skip repeat
 * requests for the current state, and return a predicate to wait on.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;

namespace Match.BuildYourIsland.IslandMap
{
	public class Upgrade : ICameraZoomable, IEquitableById
	{
		// Parts that define this housebuilding
		Widget[] upgradeParts;
		public Area Area { get; private set; }
		public EconomyManager.UpgradeModel Model { get { return Area.Model.Upgrades[Id]; } }
		public string Id { get; private set; }
		public string Name
		{
			get
			{
				return upgradeData.Name;
			}
		}
		public string Description
		{
			get
			{
				return upgradeData.Description;
			}
		}
		public string UniqueId { get { return Area.UniqueId + "/" + Id; } }
		public Widget FlyResourcesStartWidget
		{
			get
			{
				// First throws if no part has the Id named in the loaded data.
				return upgradeParts.First(p => p.Id == upgradeData.ResourceFlyStartWidgetId);
			}
		}
		public Widget FocusTargetWidget
		{
			get
			{
				// Returns the FocusTarget of the first part that contains one, and throws if none
				// does.
				return upgradeParts.Select(u => u.TryFind<Widget>("FocusTarget")).Where(w => w != null).First();
			}
		}
		public StateAnimation StateAni { get; private set; }
		public GlowAnimation GlowAni { get; private set; }

		UpgradeData upgradeData;
		
		public struct UpgradeData
		{
			[YuzuMember]
			public string Name;

			[YuzuMember]
			public string Description;

			/// <summary>
			/// The loader rejects data that lacks this field; Name and Description are optional.
			/// </summary>
			[YuzuRequired]
			public string ResourceFlyStartWidgetId;
		}

		public Upgrade(IEnumerable<Widget> parts, string id, Area area)
		{
			Id = id;
			// The parts are copied once, so later lookups do not re-enumerate the caller's
			// sequence.
			upgradeParts = parts.ToArray();
			Area = area;
		}

		internal IEnumerator<object> InitializeTask()
		{
			var loader = GetUpgradeDataLoader();
			yield return loader.LoadAsync();
			upgradeData = loader.Asset;

			StateAni = new StateAnimation(this);
			GlowAni = new GlowAnimation(this);

			// Instant variants jump straight to the end pose, so the map opens without
			// transitions.
			if (Model.IsActive)
			{
				StateAni.Activate(instant: true);
			}
			else
			{
				StateAni.Deactivate(instant: true);
			}

			GlowAni.Disable(instant: true);
		}

		public IEnumerable<Upgrade> GetSharedUpgrades()
		{
			foreach (var model in Model.GetSharedUpgrades())
			{
				// Maps each shared model back to the Upgrade object with the same Id in this area.
				yield return Area.Upgrades[model.Id];
			}
		}

		public override string ToString()
		{
			return "Upgrade : " + UniqueId;
		}

		#region AssetPaths

		public string GetAssetsDirectory()
		{
			// For example, Id "Hut" gives the area's directory followed by "/Upgrades/Hut"; the
			// icon, data and scene paths below all build on this.
			return Area.GetAssetsDirectory() + "/Upgrades/" + Id;
		}

		public ISprite LoadBackgroundIcon()
		{
			return new SerializableSprite(GetAssetsDirectory() + "/Icon");
		}

		AssetLoader<UpgradeData> GetUpgradeDataLoader()
		{
			return new AssetLoader<UpgradeData>(GetAssetsDirectory() + "/UpgradeData.json");
		}

		public NodeAssetLoader<Widget> GetWhatsNewLoader()
		{
			return new NodeAssetLoader<Widget>(GetAssetsDirectory() + "/WhatsNewScene");
		}

		#endregion

		public class StateAnimation
		{
			public enum UpgradeState
			{
				Inactive,
				Active,
			}

			public UpgradeState State
			{
				get
				{
					// Throws until Activate or Deactivate has been called once, which
					// InitializeTask does.
					return state.Value;
				}
			}

			/// <summary>
			/// Null until the first call, so that call always runs an animation.
			/// </summary>
			UpgradeState? state;
			Animation[] animations;

			public StateAnimation(Upgrade upgrade)
			{
				// One State animation per part, in part order.
				animations = upgrade.upgradeParts.Select(p => p.Animations.Find("State")).ToArray();
			}

			public WaitPredicate Activate(bool instant = false)
			{
				// Repeat calls start nothing, but still return a wait on the current animations,
				// so a caller can join a transition that is already running.
				if (state != UpgradeState.Active)
				{
					state = UpgradeState.Active;
					foreach (var animation in animations)
					{
						animation.Run(instant ? "Active" : "Activate");
					}
				}
				return animations.Select(a => a.WaitForAnimation()).ToArray().WaitAll();
			}

			public WaitPredicate Deactivate(bool instant = false, bool blend = false)
			{
				if (state != UpgradeState.Inactive)
				{
					state = UpgradeState.Inactive;
					foreach (var animation in animations)
					{
						if (instant || !blend)
						{
							// Instant jumps to the "Inactive" pose; otherwise "Deactivate" plays,
							// unless blending is asked for.
							animation.Run(instant ? "Inactive" : "Deactivate");
						}
						else
						{
							// Blending (non-instant only) eases the owner node into "Inactive"
							// over 0.25 instead of playing the transition.
							animation.OwnerNode.RunBlendedAnimation("Inactive", 0.25f, animation.Id);
						}
					}
				}
				return animations.Select(a => a.WaitForAnimation()).ToArray().WaitAll();
			}
		}

		public class GlowAnimation
		{
			public bool IsEnabled
			{
				get
				{
					return isEnabled.Value;
				}
			}

			bool? isEnabled;
			Animation[] animations;
			public GlowAnimation(Upgrade upgrade)
			{
				// Glow is optional: parts without it are dropped, so the array may be empty.
				animations = upgrade.upgradeParts
					.Select(p => {p.Animations.TryFind("Glow", out Animation a); return a; })
					.Where(a => a != null).ToArray();
			}

			public WaitPredicate Enable(bool instant = false)
			{
				if (isEnabled != true)
				{
					isEnabled = true;
					foreach (var animation in animations)
					{
						animation.Run(instant ? "Enabled" : "Enable");
					}
				}
				// Unlike StateAnimation, instant calls return a completed predicate without
				// waiting for the animations.
				return instant ? TaskExtensions.CompletedPredicate : animations.Select(a => a.WaitForAnimation()).ToList().WaitAll();
			}

			public WaitPredicate Disable(bool instant = false)
			{
				if (isEnabled != false)
				{
					isEnabled = false;
					foreach (var animation in animations)
					{
						animation.Run(instant ? "Disabled" : "Disable");
					}
				}
				return  instant ? TaskExtensions.CompletedPredicate : animations.Select(a => a.WaitForAnimation()).ToList().WaitAll();
			}
		}
	}
}
