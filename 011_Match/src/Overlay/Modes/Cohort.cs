/*
 * Prints the Rave ID, then the tree of segment filter blocks from the parsed QA config, each
 * marked Active or Inactive and indented three spaces per nesting level.
 */
using System.Collections.Generic;
using System.Linq;
using Match.ConfigParser;
using Match.GameConfig.BlockStatements;

namespace Match.Overlay.Modes
{
    public class Cohort : OverlayMode
    {
        public Cohort() : base("Cohort")
        {
        }
        
        public override void Update(float delta)
        {
            AddInfoString("Rave ID: " + Toolbox.GetRaveID());
            ProcessStatements(The.Config, The.Config.QAData.Value.ParsedRootStatements, 0);
        }

        void ProcessStatements(global::Match.Config config, IEnumerable<Statement> statements, int depth)
        {
            // Only segment filter blocks are printed or descended into; other statement kinds and
            // anything under them are skipped. Depth 2 gives six spaces.
            foreach (var bs in statements.OfType<SegmentFilterBlockStatement>())
            {
                AddInfoString(new string(' ', depth * 3) + bs.ToDebugString() + " : " + (config.QAData.Value.BlockStatementToActive[bs] ? "Active" : "Inactive"));
                ProcessStatements(config, bs.Statements, depth + 1);
            }
        }
    }
}
