/*
 * Shows the cargo from boats that have arrived at a city, using up to eight slots, each with a
 * resource icon, an amount and the source city. A per-frame Updating handler rebuilds the slots
 * when more boats have arrived than are shown. OK passes the listed source cities to the unload
 * callback and then closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.Shop
{
	public class ResCargoGet : Dialog
	{
		City city;
		List<City> sourceCities = new List<City>();

		public ResCargoGet(City city, Action<City[]> onUnload) : base("Shell/ResCargoGet")
		{
			this.city = city;
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["ButtonCaption"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			UpdateSlots();

			Root["BtnOk"].Clicked = () =>
			{
				onUnload.SafeInvoke(sourceCities.ToArray());
				Close();
			};

			Root.Updating += (delta) =>
			{
				// Capped at 8 to match the slot limit, so the rebuild stops once eight are shown.
				// For example, 10 arrived boats give 8, which equals the list count.
				if (Math.Min(The.Progress.ArrivedBoats(city).Count(), 8) > sourceCities.Count)
				{
					UpdateSlots();
				}
			};
		}

		void UpdateSlots()
		{
			sourceCities.Clear();
			foreach (var sourceCity in The.Progress.ArrivedBoats(city))
			{
				sourceCities.Add(sourceCity);
				var sourceData = The.Progress.GetCityData(sourceCity);
				// Slots are named Resources01 to Resources08, numbered by the list count just
				// after each add.
				SetupSlot(Root["Resources0" + sourceCities.Count.ToString()], sourceData.BoatSentResourceType, sourceCity, sourceData.BoatSentResourceAmount);
				if (sourceCities.Count == 8)
				{
					break;
				}
			}
			if (sourceCities.Count > 0)
			{
				// The matching animation, for example Get3, shows that many slots.
				Root["Dialog"].RunAnimation("Get" + sourceCities.Count.ToString());
			}
			else
			{
				// FIX for old bug when loads opened but boat was not transported
				Root["Dialog"].RunAnimation("Get1");
				SetupSlot(Root["Resources01"], ResourceBuildingType.Industrial, City.Sydney, 0);
			}
		}

		void SetupSlot(Widget slotRoot, ResourceBuildingType resource, City from, int value)
		{
			// Industrial maps to Tech, Science to Sci, and any other type to Art.
			if (resource == ResourceBuildingType.Industrial)
			{
				slotRoot.RunAnimation("Tech");
			}
			else if (resource == ResourceBuildingType.Science)
			{
				slotRoot.RunAnimation("Sci");
			}
			else
			{
				slotRoot.RunAnimation("Art");
			}
			slotRoot["Value"].Text = value.Localize("N0");
			slotRoot["From"].Text = "[909]<s>From:</s> {0}".Localize(from.GetLocalizationName(true));
		}
	}
}
