/*
 * Runs the reskin menu for one effect as a coroutine, polling the UI event queue once per frame.
 * It returns its outcome by setting confirmationResult: Declined on exit and Confirmed when the
 * effect is affordable. When the player still cannot pay after the compact shop, the effect is
 * switched back to Inactive and the result is ForceExit. Opening the pearl shop from the counter
 * keeps the loop going.
 */
using System.Collections.Generic;
using Lime;
using Task = Lime.Task;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.BuildYourIsland.IslandMap.Interface.PearlCounter;
using Match.BuildYourIsland.IslandMap.Interface.ReskinMenu;

namespace Match.BuildYourIsland.IslandMap
{
	public class EffectReskinController
	{
		protected IslandMapDialog map;
		protected Effect effect;
		protected TaskResult<UpgradePurchaseResult> confirmationResult;

		protected UserInterface ui => map.UI;
		
		protected ReskinMenuGroup reskinMenu => ui.ReskinMenu;
		
		public EffectReskinController(IslandMapDialog map, Effect effect, TaskResult<UpgradePurchaseResult> result)
		{
			this.map = map;
			this.effect = effect;
			confirmationResult = result;
		}

		public IEnumerator<object> Run()
		{
			while (true)
			{
				if (ui.EventQueue.TryDequeue(out var basicEvent))
				{
					switch (basicEvent)
					{
						case PearlCounterClicked _:
							// After the shop closes, the loop resumes and waits for further menu
							// events.
							yield return CommonFunctional.OpenShopDialog(map, ShopPages.Pearls);
							continue;
						case ExitClicked _:
							yield return reskinMenu.ShowHideAni.Hide();
							confirmationResult.Value = UpgradePurchaseResult.Declined;
							yield break;
						case OkClicked _:
							// When pearls are short, both not-enough animations play together,
							// then the compact shop opens for the build cost and affordability is
							// checked again.
							if (!map.EconomyManager.CanPurchaseEffect(effect.Model))
							{
								yield return TaskExtensions.WaitAll(
									ui.PearlCounter.NotEnoughAni.Run(),
									ui.ReskinMenu.PriceTooltip.NotEnoughAni.Run()
								);
								yield return CommonFunctional.OpenPearlsCompactShopDialog(map, effect.Model.BuildCost, effect.Model.DataTrackingId);
								if (map.EconomyManager.CanPurchaseEffect(effect.Model))
									confirmationResult.Value = UpgradePurchaseResult.Confirmed;
								else
								{
									effect.StateAni.SwitchState(Effect.EffectState.Inactive);
									confirmationResult.Value = UpgradePurchaseResult.ForceExit;
								}
							}
							else
								confirmationResult.Value = UpgradePurchaseResult.Confirmed;

							yield return reskinMenu.ShowHideAni.Hide();
							yield break;
						default:
							// Unknown events are handed off and the loop keeps polling.
							EventQueue.HandleUnknownEvent(basicEvent, this);
							break;
					}
				}
				else
					yield return null;
			}
		}
	}
}
