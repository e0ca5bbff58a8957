/*
 * Wraps the "UpgradeTrophy" animation and picks the marker to run for a cup change. It also
 * decides when the medal counter callback fires, and it returns a predicate that waits for the
 * animation to end.
 */
using Lime;
using Match.BuildYourIsland.Animations;
using System;

namespace Match.Events.GummyOlympics.Dialogs.TrophyUpgrade
{
	public class UpgradeTrophyAnimation : BasicAnimation
	{
		public UpgradeTrophyAnimation(Widget root) : base(root.Animations.Find("UpgradeTrophy"))
		{
		}
		
		public WaitPredicate ShowUpgradeTo(GummyOlympicsCup? currentCup, int currentExtension, GummyOlympicsCup? nextCup, int nextExtension, Action changeCounter)
		{
			// When the player is already at gold with an extension, it plays "ExtraToExtra" and
			// delays the counter change until the "CounterChange" marker is reached.
			if (currentCup == GummyOlympicsCup.Gold && currentExtension > 0)
			{
				var changeCounterMarker = animation.Markers.Find("CounterChange");
				Action customAction = null;
				// The handler removes itself after it fires, so repeated upgrades do not pile up
				// handlers on the marker.
				customAction = () => {
								   changeCounter?.Invoke();
								   changeCounterMarker.CustomAction -= customAction;
								};
				changeCounterMarker.CustomAction += customAction;
				
				animation.Run("ExtraToExtra");
				return Task.WaitForAnimation(animation);
			}
			
			// The marker name comes from the next cup. For example, Silver with extension 0 gives
			// "ShowToSilver", extension 2 gives "ShowToExtra", and a null cup gives "ShowToNone".
			animation.Run($"ShowTo{GetMarker(nextCup, nextExtension)}");
			if (currentCup == GummyOlympicsCup.Gold && currentExtension == 0)
			{
				// Going from plain gold to the first extension updates the counter at once, as
				// soon as the animation starts.
				changeCounter?.Invoke();
			}
			return Task.WaitForAnimation(animation);
		}
		
		private string GetMarker(GummyOlympicsCup? cup, int extension) => cup == null ? "None" : extension > 0 ? "Extra" : $"{cup}";
	}
}
