/*
 * Classifies ItemKind values by numeric range, resources from zero to Instruction1 and marbles
 * from BasicMarble1 to ColorMarble3, and maps them to display characters.
 */
namespace Match {
	public static class ItemKindExtensions {
		public static bool IsResource(this ItemKind kind) {
			return kind >= 0 && kind <= ItemKind.Instruction1;
		}

		public static bool IsMarble(this ItemKind kind) {
			return kind >= ItemKind.BasicMarble1 && kind <= ItemKind.ColorMarble3;
		}

		public static int ToMarbleNumber(this ItemKind kind) {
			return kind - ItemKind.BasicMarble1;
		}

		public static char? ToMarbleSymbol(this ItemKind kind) {
			if (kind.IsResource()) {
				// Resources index the table by their own value, marbles by their offset from
				// BasicMarble1; other kinds give null.
				return "123"[(int)kind];
			} else if (kind.IsMarble()) {
				return "45678àáâ"[kind.ToMarbleNumber()];
			}

			return null;
		}
	}
}
