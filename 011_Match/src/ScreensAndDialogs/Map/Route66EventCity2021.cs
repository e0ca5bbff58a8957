/*
 * Sets up the Route66EventCity2021 event-city map by creating six collectibles whose metadata
 * comes from Map.GetCollectibleMetadataConfigs(owner.City), keyed by each class name. The first is
 * an ExtendedCollectible that schedules a character introduction while Locked; the other five are
 * AfterBuildingCollectible on key building indices 0 to 4. Once its status is Reward, every class
 * looks for a widget named Char under its Root and attaches an animation blender to it when one is
 * found.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Route66EventCity2021 : EventCityMap
	{
		/// <summary>
		/// This class overrides only CreateCollectibles; it leaves the arrival spline and skin to
		/// the base map.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new Route66EventCity2021Trays(this);
			new Route66EventCity2021GasPumps(this);
			new Route66EventCity2021MonkeyToy(this);
			new Route66EventCity2021Keys(this);
			new Route66EventCity2021Guitars(this);
			new Route66EventCity2021GasolineCans(this);
		}

        class Route66EventCity2021Trays : ExtendedCollectible
		{
			/// <summary>
			/// True when the city has level data or the static flag was already set in this
			/// process; zero levels with no prior introduction gives false.
			/// </summary>
			public Route66EventCity2021Trays(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["Route66EventCity2021Trays"])
			{
				// A Locked collectible returns right after scheduling the task; only Reward gets
				// the blender, and any other status does nothing more here.
				if (status == BasicCollectible.Status.Locked)
				{
					// Here the enumerator is created by calling IntroduceTask(), whereas the other
					// maps pass the method itself.
					m.Root.Tasks.Add(IntroduceTask());
					return;
				}
				if (status == BasicCollectible.Status.Reward)
				{
					Widget ch;
					// If Root has no Char widget, TryFind fails and no blender is attached, with
					// no further action.
					if (this.Root.TryFind<Widget>("Char", out ch))
					{
						Toolbox.AttachSimpleAnimationBlender(ch, 7);
					}
				}
			}

			/// <summary>
			/// Yields 1f at least once and stops only when m.IsTopDialog() is true and
			/// m.Camera.CameraTargetWidget is null at the same check.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m.closing is set, the introduction is skipped and the flag stays false.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}

			/// <summary>
			/// Static, so all instances of this class share it for the process lifetime.
			/// </summary>
			static bool characterIntroduced = false;
		}

		class Route66EventCity2021GasPumps : AfterBuildingCollectible
		{
			/// <summary>
			/// Same Reward handling as the first collectible, but with no Locked branch, since
			/// these classes have no introduction task.
			/// </summary>
			public Route66EventCity2021GasPumps(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["Route66EventCity2021GasPumps"])
			{
				if (status == BasicCollectible.Status.Reward)
				{
					Widget ch;
					if (this.Root.TryFind<Widget>("Char", out ch))
					{
						Toolbox.AttachSimpleAnimationBlender(ch, 7);
					}
				}
			}

			const int AppearsAfterKeyBuildingId = 0;
		}

		class Route66EventCity2021MonkeyToy : AfterBuildingCollectible
		{
			public Route66EventCity2021MonkeyToy(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["Route66EventCity2021MonkeyToy"])
			{
				if (status == BasicCollectible.Status.Reward)
				{
					Widget ch;
					if (this.Root.TryFind<Widget>("Char", out ch))
					{
						Toolbox.AttachSimpleAnimationBlender(ch, 7);
					}
				}
			}

			const int AppearsAfterKeyBuildingId = 1;
		}

		class Route66EventCity2021Keys : AfterBuildingCollectible
		{
			public Route66EventCity2021Keys(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["Route66EventCity2021Keys"])
			{
				if (status == BasicCollectible.Status.Reward)
				{
					Widget ch;
					if (this.Root.TryFind<Widget>("Char", out ch))
					{
						Toolbox.AttachSimpleAnimationBlender(ch, 7);
					}
				}
			}

			const int AppearsAfterKeyBuildingId = 2;
		}

		class Route66EventCity2021Guitars : AfterBuildingCollectible
		{
			public Route66EventCity2021Guitars(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["Route66EventCity2021Guitars"])
			{
				if (status == BasicCollectible.Status.Reward)
				{
					Widget ch;
					if (this.Root.TryFind<Widget>("Char", out ch))
					{
						Toolbox.AttachSimpleAnimationBlender(ch, 7);
					}
				}
			}

			const int AppearsAfterKeyBuildingId = 3;
		}

		class Route66EventCity2021GasolineCans : AfterBuildingCollectible
		{
			public Route66EventCity2021GasolineCans(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["Route66EventCity2021GasolineCans"])
			{
				if (status == BasicCollectible.Status.Reward)
				{
					Widget ch;
					if (this.Root.TryFind<Widget>("Char", out ch))
					{
						Toolbox.AttachSimpleAnimationBlender(ch, 7);
					}
				}
			}

			/// <summary>
			/// The last of indices 0 to 4, used by the final collectible created.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;
		}
	}
}
