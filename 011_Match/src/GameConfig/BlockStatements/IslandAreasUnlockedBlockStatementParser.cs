using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    /// <summary>
    /// Parses an IslandAreasUnlockedFilter block into an IntRange and builds a filter comparing it
    /// with the player's unlocked island area count. Unlike most sibling filters, this count is
    /// read straight from PlayerParameters rather than through Progress. A range that fails to
    /// parse produces an ignored error statement, so no filter is built.
    /// </summary>
    public class IslandAreasUnlockedBlockStatementParser : SegmentFilterBlockStatementParser {
        public IslandAreasUnlockedBlockStatementParser() : base("IslandAreasUnlockedFilter", "FilterEnd") { }

        protected override BlockStatement ParseInternal(ParserContext context) {
            if (!IntRange.TryParseWithOptionalRightBound(context.Value, out var areasCount)) {
                return IgnoredBlockStatement.Error(this, "Failed to parse IntRange", context);
            }

            return new IslandAreasUnlockedBlockStatement(areasCount, context);
        }
    }

    public class IslandAreasUnlockedBlockStatement : SegmentFilterBlockStatement {
        public IslandAreasUnlockedBlockStatement(IntRange areasCount, ParserContext context) : base(context) {
            AreasCount = areasCount;
        }

        public readonly IntRange AreasCount;

        protected override bool CheckInternal(PlayerParameters parameters) {
            return AreasCount.InRange(parameters.IslandUnlockedAreaCount);
        }
    }
}
