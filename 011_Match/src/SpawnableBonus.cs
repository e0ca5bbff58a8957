/*
 * Maps spawnable bonus kinds to animation names and turns text like "Kite(2)" or comma-separated
 * lists of such entries into SpawnableBonus objects. TryParse splits off an optional bracketed
 * amount, reads it as an integer or through Toolbox.TryParseTime, and matches the rest against the
 * SpawnableBonusType enum. ParseSpawnableBonusList runs TryParse on each comma-separated part, and
 * the list fails as a whole if any part fails. ToString writes the same "Type(Amount)" form back
 * out.
 */
namespace Match
{
    using Lime;
    using System.Collections.Generic;

    public static class SpawnableBonusExtensions
    {
        /// <summary>
        /// Any type without a case here throws NotImplementedException, so each new enum member
        /// needs an animation name added.
        /// </summary>
        public static string GetAnimationName(this SpawnableBonusType type)
        {
            switch (type) {
                case SpawnableBonusType.AreaBomb:
                    return "Bomb";
                case SpawnableBonusType.LineBomb:
                    return "Line";
                case SpawnableBonusType.Lightning:
                    return "Lightning";
                case SpawnableBonusType.Plasmaball:
                    return "PlasmaBall";
                case SpawnableBonusType.Kite:
                    return "Kites";
                case SpawnableBonusType.Moves:
                    return "MovesNoNumber";
                default:
                    throw new System.NotImplementedException();
            }
        }
    }

    /// <summary>
    /// Class containing SpawnableBonus properties. 
    /// Spawnable bonuses can be parced from string, like this: "Kite(2), Reshuffle..."
    /// </summary>
    public class SpawnableBonus
    {
        public int Amount;
        public SpawnableBonusType Type;

        public SpawnableBonus()
        {
        }

        public SpawnableBonus(SpawnableBonusType type, int amount)
        {
            Type = type;
            Amount = amount;
        }

        public SpawnableBonus Clone()
        {
            return new SpawnableBonus(Type, Amount);
        }

        public static bool TryParse(string s, out SpawnableBonus result)
        {
            result = null;
            s = s.Trim();
            // The amount defaults to 1 when there are no brackets, so "Kite" parses as Kite(1).
            int amount = 1;
            string spawnableBonusString = s;
            int lastOpenBracketIndex = s.LastIndexOf('(');
            // Index 0 is excluded, so a string that starts with "(" is treated as having no amount
            // and goes straight to the enum parse.
            if (lastOpenBracketIndex > 0) {
                int lastClosedBracketIndex = s.LastIndexOf(')');
                // Rejects a missing ")" (index -1), a ")" before "(", and an empty "()". For
                // "Kite(2)", open is 4 and close is 6, giving name "Kite" and amount "2"; any text
                // after ")" is ignored.
                if (lastClosedBracketIndex <= lastOpenBracketIndex + 1) {
                    return false;
                }
                spawnableBonusString = s.Substring(0, lastOpenBracketIndex);
                string amountString = s.Substring(lastOpenBracketIndex + 1, lastClosedBracketIndex - lastOpenBracketIndex - 1);
                if (amountString.Length == 0) {
                    return false;
                }
                // Falls back to Toolbox.TryParseTime when the text is not a plain integer.
                if (!int.TryParse(amountString, out amount) && !Toolbox.TryParseTime(amountString, out amount)) {
                    return false;
                }
            }
            if (!System.Enum.TryParse(spawnableBonusString, out SpawnableBonusType type)) {
                return false;
            }
            result = new SpawnableBonus(type, amount);
            return true;
        }

        public static List<SpawnableBonus> ParseSpawnableBonusList(string s)
        {
            var result = new List<SpawnableBonus>();
            // Null or empty input yields an empty list, not null.
            if (string.IsNullOrEmpty(s)) {
                return result;
            }
            var parts = s.Split(',');
            foreach (var part in parts) {
                string trimpedPart = part.Trim();
                if (TryParse(trimpedPart, out var spawnableBonus)) {
                    result.Add(spawnableBonus);
                } else {
                    // A single bad part returns null for the whole list and drops the parts
                    // already parsed. A trailing comma leaves an empty part, which fails the enum
                    // parse.
                    return null;
                }
            }
            return result;
        }

        public static bool TryParseSpawnableBonusList(string s, out List<SpawnableBonus> result)
        {
            result = ParseSpawnableBonusList(s);
            // Only a failed part gives false; empty input still succeeds with an empty list.
            return result != null;
        }

        public override string ToString()
        {
            // Produces the form TryParse reads back, e.g. "Kite(2)".
            return $"{Type}({Amount})";
        }
    }
}
