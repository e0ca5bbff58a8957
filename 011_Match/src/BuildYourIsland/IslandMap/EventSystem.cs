/*
 * Scenarios run in response to triggers in two phases. RaiseTrigger first queues the trigger and
 * then tries its "_instant" scenario. A later DispatchDelayedTriggers call drains the queue in
 * arrival order and tries each "_delayed" scenario. A missing scenario is only logged. MakeContext
 * must be set before any scenario exists, because it turns the loaded Scenario into the object
 * yielded to the caller.
 */
using Match.Narrative;
using System;
using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland.IslandMap;

public class EventSystem
{
    private Queue<BasicTrigger> delayedTriggers = new();

    public Func<Scenario, object> MakeContext;

    public IEnumerator<object> RaiseTrigger(BasicTrigger trigger)
    {
        Logger.Info($"Raise trigger '{trigger}'");
        // The trigger is queued before the instant lookup, so the delayed pass still sees it when
        // no instant scenario exists.
        delayedTriggers.Enqueue(trigger);
        var path = trigger.MakeHandlerName() + "_instant";
        yield return TryRunScenario(path, trigger);
    }

    public IEnumerator<object> DispatchDelayedTriggers()
    {
        while (delayedTriggers.TryDequeue(out var trigger))
        {
            var path = trigger.MakeHandlerName() + "_delayed";
            yield return TryRunScenario(path, trigger);
        }
    }

    private IEnumerator<object> TryRunScenario(string path, BasicTrigger trigger)
    {
        if (ScenarioManager.ScenarioExistsOnDiskOrBundle(path))
        {
            Logger.Info($"Running scenario '{path}' for trigger '{trigger}'");
            yield return ScenarioManager.GetScenarioLoader(path, out var scenarioResult).LoadAsync();
            yield return MakeContext(scenarioResult.Asset);
        }
        else
        {
            Logger.Info($"No scenario found '{path}' for trigger '{trigger}'");
        }
    }
}
