/*
 * Registers developer shortcuts and debug-menu entries for the island map. Ctrl-key bindings save
 * or apply a data dump, queue scenario events, or roll back the most recently built spot. A menu
 * item edits the minimum camera scale, and the event's common cheats are added. The rollback and
 * common cheats use CheatReopen, which closes this dialog and constructs a new one over the same
 * event so the changed state is shown.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.Source.Utility;
using Lime;
using Task = Lime.Task;
using RainbowDash;


namespace Match.BuildYourIsland.IslandMap
{
	public partial class IslandMapDialog
	{
        protected sealed override void FillKeyBoundCheatsList()
        {
            base.FillKeyBoundCheatsList();

            KeyBoundCheats.Add(
                new KeyBoundCheatBuilder("Save Application Data Dump")
                    .AddKeyCondition(Input.IsKeyPressed, Key.Control)
                    .AddKeyCondition(Input.WasKeyPressed, Key.S)
                    .Build(_ => DumpManager.SaveApplicationDataDumpLocally())
            );
            
            KeyBoundCheats.Add(
                new KeyBoundCheatBuilder("Apply Application Data Dump")
                    .AddKeyCondition(Input.IsKeyPressed, Key.Control)
                    .AddKeyCondition(Input.WasKeyPressed, Key.R)
                    .Build(_ => DumpManager.ApplyLocalApplicationDataDump())
            );
            
            KeyBoundCheats.Add(
                new KeyBoundCheatBuilder("Run test_scenario")
                    .AddKeyCondition(Input.IsKeyPressed, Key.Control)
                    .AddKeyCondition(Input.WasKeyPressed, Key.P)
                    .Build(_ => UI.EventQueue.Enqueue(BasicEventInstanced<RunCheatScenarioPressed>.Instance))
            );

            KeyBoundCheats.Add(
                new KeyBoundCheatBuilder("Run dialog_scenario")
                    .AddKeyCondition(Input.IsKeyPressed, Key.Control)
                    .AddKeyCondition(Input.WasKeyPressed, Key.D)
                    .Build(_ => UI.EventQueue.Enqueue(BasicEventInstanced<RunCheatDialogScenarioPressed>.Instance))
            );

            KeyBoundCheats.Add(
                new KeyBoundCheatBuilder("Revert last built spot")
                    .AddKeyCondition(Input.IsKeyPressed, Key.Control)
                    .AddKeyCondition(Input.WasKeyPressed, Key.Z)
                    .Build(_ =>
                    {
                        // Takes the built spot with the greatest Model.BuildTime across all areas.
                        // When no spot is built, the shortcut does nothing.
                        var spot = Areas.SelectMany(c => c.Spots).Where(s => s.IsBuilt).OrderByDescending(s => s.Model.BuildTime).FirstOrDefault();
                        if (spot != null)
                        {
                            Event.CheatRollbackSpot(spot.Model);
                            // The model is refreshed after the rollback and before the dialog is
                            // rebuilt, so the new dialog reads the rolled-back state.
                            Event.RefreshModel();
                            CheatReopen();
                        }
                    })
            );
        }
		
        public override void FillDebugMenuItems(RainbowDash.Menu menu)
        {
            var mainSection = menu.Section("Main");
            
            mainSection.Item("Set min scale", () =>
            {
                // The pattern allows only digits with at most one decimal point, such as "0.25" or
                // ".5". Input that float.TryParse still rejects, such as a lone ".", leaves
                // minCameraScale unchanged.
                var inputDialog = new TextInputDialog($"Current min scale '{minCameraScale}'", new Regex(@"^[0-9]*(?:\.[0-9]*)?$"));
                inputDialog.Closed += strValue =>
                {
                    if (float.TryParse(strValue, out var result))
                    {
                        minCameraScale = result;
                    }
                };
            });

            // The common cheats receive initTime and CheatReopen, so they can rebuild the dialog
            // the same way the rollback shortcut does.
            Event.AddCommonCheats(mainSection, initTime, CheatReopen);
            base.FillDebugMenuItems(menu);
        }

        public void CheatReopen()
        {
            // A null animation makes Close pass true to any open tutorial scene's Close.
            Close(null);
            // The flag is set before construction, so the new dialog starts with the mini game
            // marked completed. The new dialog begins loading in its constructor and is not stored
            // here.
            Event.Progress.IsMiniGameCompleted = true;
            new IslandMapDialog(Event, closeTask);
        }
	}
}
