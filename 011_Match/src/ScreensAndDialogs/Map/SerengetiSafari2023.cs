/*
 * Configures an event city map with a maximum scale of 2 and four collectibles, each taking its
 * metadata from the city's collectible configs under its own class name. The first is introduced
 * by a polling task when the base reports it not yet visible. Each collectible whose status is
 * Reward attaches an animation blender to its Char widget if that widget exists.
 */
using System;
using System.Collections.Generic;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class SerengetiSafari2023 : EventCityMap
	{
		public override float MapScaleMax => 2;

		protected override void CreateCollectibles()
		{
			new SerengetiSafari2023Microphones(this);
			new SerengetiSafari2023CorkHats(this);
			new SerengetiSafari2023Sausages(this);
			new SerengetiSafari2023BirthdayInvations(this);
		}

		private class SerengetiSafari2023Microphones : Map.ExtendedCollectible
		{
			/// <summary>
			/// Static flag set by IntroduceTask; later map instances then pass true to the base
			/// even with no levels recorded.
			/// </summary>
			static bool characterIntroduced;

			public SerengetiSafari2023Microphones(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SerengetiSafari2023Microphones"])
			{
				if (status == BasicCollectible.Status.NotVisibleNow)
				{
					// IntroduceTask is called here, so the enumerator is created now and handed to
					// the root task list.
					m.Root.Tasks.Add(IntroduceTask());
				}
				else if (status == BasicCollectible.Status.Reward)
				{
					// A missing Char child is skipped without error.
					if (Root.TryFind("Char", out Lime.Widget character))
					{
						character.AttachSimpleAnimationBlender(7);
					}
				}
			}

			System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				// Polls until the map is the top dialog and the camera has no target widget; if
				// the map starts closing meanwhile, the flag is left unset.
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class SerengetiSafari2023CorkHats : Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Appears after the billboard key building; the metadata key is the class name, as for
			/// the other collectibles.
			/// </summary>
			const int AppearsAfterKeyBuildingId = (int)BuildingIdtype.BilboardSerengetiSafari2023;

			public SerengetiSafari2023CorkHats(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SerengetiSafari2023CorkHats"])
			{
				if (status == BasicCollectible.Status.Reward)
				{
					if (Root.TryFind("Char", out Lime.Widget character))
					{
						character.AttachSimpleAnimationBlender(7);
					}
				}
			}
		}

		private class SerengetiSafari2023Sausages : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = (int)BuildingIdtype.BalloonTowerSerengetiSafari2023;

			public SerengetiSafari2023Sausages(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SerengetiSafari2023Sausages"])
			{
				if (status == BasicCollectible.Status.Reward)
				{
					if (Root.TryFind("Char", out Lime.Widget character))
					{
						character.AttachSimpleAnimationBlender(7);
					}
				}
			}
		}

		private class SerengetiSafari2023BirthdayInvations : Map.AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = (int)BuildingIdtype.FireplaceSerengetiSafari2023;

			public SerengetiSafari2023BirthdayInvations(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["SerengetiSafari2023BirthdayInvations"])
			{
				if (status == BasicCollectible.Status.Reward)
				{
					if (Root.TryFind("Char", out Lime.Widget character))
					{
						character.AttachSimpleAnimationBlender(7);
					}
				}
			}
		}
	}
}
