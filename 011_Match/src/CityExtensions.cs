/*
 * Builds an integer-to-integer dictionary for a given City value, using a large switch of
 * hard-coded key/value tables. Puzzle-event cities, MutableCity and WeekendGetawayCity skip the
 * tables and return the Branches dictionary held by ReskinnableCityConfig. Every other listed case
 * writes its pairs into a newly allocated dictionary, then jumps with goto case City.Sydney to one
 * shared return statement. That one return serves both the filled tables and the empty dictionary
 * handed to the cities grouped under Sydney. City values that appear in no case label reach the
 * default branch and throw NotImplementedForCityException, so callers must handle that exception
 * or only pass listed cities.
 */
using System.Collections.Generic;
using Match.ReskinnableCity;

namespace Match
{
    public static partial class CityExtensions
    {
        /// <summary>
        /// Extension method, so it is called as city.GetBranches(). For every hand-built table the
        /// result is a new Dictionary created on this call, so a caller may add or remove entries
        /// without affecting later calls. Reading a key that is not in the table through the
        /// indexer throws KeyNotFoundException, so lookups of arbitrary keys should use TryGetValue
        /// or ContainsKey. Dictionary enumeration order is not defined by the library, so code
        /// should look entries up by key rather than rely on the order the assignments below are
        /// written in.
        /// </summary>
        public static Dictionary<int, int> GetBranches(this City city)
        {
            // This check runs before the switch, so for any city that IsPuzzleEventCity reports
            // true for, its switch entry (if it has one) is never reached and the configured
            // dictionary wins. Adding a hand-built table for such a city therefore changes nothing
            // unless this check is changed too.
            if (city.IsPuzzleEventCity())
            {
                // The dictionary returned here comes from the config object, not from this method,
                // so this method gives no promise that it is a fresh copy; a caller that intends
                // to modify the result should copy it first if the config must stay unchanged.
                return ReskinnableCityConfig.GetConfig(city).Branches;
            }

            // Allocated only after the puzzle-event check, so config-backed cities never pay for
            // it. Each case fills this one instance and the shared return at the Sydney labels
            // hands it back; for the Sydney group it is returned with Count 0.
            var branches = new Dictionary<int, int>();
            // C# forbids falling from one non-empty case section into the next, so every table
            // section must end in a jump or a return. Here they all end with goto case
            // City.Sydney, which transfers control to the section labelled with Sydney and its
            // companions; that section's only statement is return branches. The order of case
            // sections in the source does not affect which one matches, which is why default can
            // sit in the middle of the list without catching the cities listed after it.
            switch (city)
            {
                // Tokyo yields 13 entries: keys 4, 7, 12, 27, 40, 48, 67, 71, 80, 88, 93, 113 and
                // 117. So GetBranches(City.Tokyo)[67] is 4 and GetBranches(City.Tokyo)[5] throws
                // KeyNotFoundException, because key 5 is never assigned.
                case City.Tokyo:
                    // Indexer assignment adds the key if absent and overwrites it if present, so
                    // if one key were written twice in a case the later value would silently win
                    // instead of throwing, unlike Dictionary.Add. The trailing goto is what turns
                    // this section's filled dictionary into the method's result.
                    branches[4] = 2; branches[7] = 2; branches[12] = 3; branches[27] = 1; branches[40] = 2; branches[48] = 3; branches[67] = 4; branches[71] = 3; branches[80] = 1; branches[88] = 1; branches[93] = 4; branches[113] = 3; branches[117] = 3; goto case City.Sydney;
                // SanFrancisco's table has 18 entries, from key 4 up to key 111.
                case City.SanFrancisco:
                    branches[4] = 3; branches[7] = 3; branches[21] = 2; branches[27] = 2; branches[31] = 1; branches[35] = 4; branches[43] = 1; branches[57] = 4; branches[64] = 1; branches[76] = 2; branches[81] = 1; branches[85] = 2; branches[87] = 3; branches[90] = 1; branches[91] = 1; branches[101] = 2; branches[106] = 1; branches[111] = 2; goto case City.Sydney;
                // NewYork's table has 27 entries and reaches key 141, the highest key assigned
                // anywhere in this switch. Most other city tables stop at or below 118, so code
                // that sizes arrays from a key range must allow for this case.
                case City.NewYork:
                    branches[4] = 2; branches[7] = 2; branches[13] = 3; branches[17] = 2; branches[21] = 2; branches[27] = 3; branches[32] = 3; branches[35] = 4; branches[43] = 1; branches[54] = 3; branches[57] = 3; branches[64] = 1; branches[68] = 3; branches[73] = 1; branches[76] = 2; branches[81] = 1; branches[87] = 2; branches[98] = 2; branches[101] = 2; branches[104] = 1; branches[111] = 2; branches[116] = 2; branches[122] = 1; branches[127] = 2; branches[134] = 2; branches[137] = 2; branches[141] = 1; goto case City.Sydney;
                // Paris writes 25 entries, starting at key 2 and ending at key 116.
                case City.Paris:
                    branches[2] = 2; branches[7] = 3; branches[11] = 3; branches[15] = 2; branches[22] = 3; branches[26] = 3; branches[31] = 1; branches[33] = 3; branches[45] = 1; branches[47] = 3; branches[51] = 2; branches[56] = 1; branches[62] = 1; branches[65] = 3; branches[72] = 4; branches[75] = 3; branches[77] = 3; branches[82] = 3; branches[85] = 1; branches[91] = 3; branches[94] = 1; branches[102] = 4; branches[105] = 2; branches[111] = 2; branches[116] = 3; goto case City.Sydney;
                // London writes 26 entries, from key 1 to key 116.
                case City.London:
                    branches[1] = 2; branches[4] = 2; branches[7] = 3; branches[14] = 3; branches[17] = 3; branches[22] = 3; branches[26] = 3; branches[31] = 2; branches[33] = 3; branches[41] = 3; branches[45] = 1; branches[53] = 3; branches[56] = 2; branches[62] = 2; branches[64] = 1; branches[72] = 3; branches[75] = 3; branches[82] = 3; branches[87] = 3; branches[91] = 2; branches[94] = 2; branches[101] = 2; branches[107] = 1; branches[112] = 2; branches[114] = 2; branches[116] = 3; goto case City.Sydney;
                // Rome writes 26 entries, from key 1 to key 116. It shares several keys with
                // London but not all their values, so the two tables must be edited separately.
                case City.Rome:
                    branches[1] = 1; branches[4] = 3; branches[6] = 3; branches[12] = 3; branches[16] = 2; branches[23] = 3; branches[26] = 3; branches[32] = 1; branches[36] = 2; branches[42] = 1; branches[45] = 2; branches[53] = 2; branches[56] = 2; branches[62] = 2; branches[65] = 3; branches[72] = 2; branches[75] = 3; branches[82] = 2; branches[86] = 2; branches[91] = 2; branches[94] = 1; branches[104] = 3; branches[107] = 1; branches[112] = 2; branches[114] = 3; branches[116] = 2; goto case City.Sydney;
                // Berlin writes 25 entries, from key 1 to key 116.
                case City.Berlin:
                    branches[1] = 2; branches[5] = 3; branches[11] = 3; branches[15] = 2; branches[22] = 2; branches[27] = 3; branches[31] = 1; branches[35] = 3; branches[45] = 1; branches[47] = 3; branches[52] = 2; branches[57] = 2; branches[62] = 2; branches[66] = 3; branches[72] = 4; branches[75] = 2; branches[77] = 3; branches[82] = 2; branches[87] = 1; branches[91] = 3; branches[96] = 2; branches[102] = 4; branches[105] = 2; branches[111] = 2; branches[116] = 2; goto case City.Sydney;
                // NewOrleans writes 26 entries, from key 1 to key 117.
                case City.NewOrleans:
                    branches[1] = 3; branches[5] = 2; branches[13] = 1; branches[15] = 3; branches[18] = 1; branches[21] = 3; branches[24] = 3; branches[31] = 2; branches[35] = 4; branches[41] = 3; branches[45] = 2; branches[52] = 3; branches[55] = 1; branches[61] = 2; branches[65] = 3; branches[71] = 3; branches[75] = 4; branches[80] = 2; branches[85] = 1; branches[91] = 2; branches[95] = 3; branches[101] = 2; branches[105] = 3; branches[111] = 3; branches[114] = 3; branches[117] = 1; goto case City.Sydney;
                // Barcelona writes 24 entries and is one of only two cities in the switch that
                // assign key 0; KeyWest is the other. Any caller that treats 0 as a sentinel or
                // skips it would lose this entry.
                case City.Barcelona:
                    branches[0] = 2; branches[5] = 3; branches[11] = 2; branches[14] = 3; branches[23] = 3; branches[26] = 3; branches[32] = 3; branches[36] = 2; branches[41] = 2; branches[44] = 2; branches[51] = 2; branches[54] = 2; branches[62] = 3; branches[65] = 4; branches[71] = 2; branches[76] = 4; branches[82] = 2; branches[85] = 2; branches[91] = 2; branches[95] = 2; branches[102] = 2; branches[105] = 3; branches[111] = 3; branches[113] = 4; goto case City.Sydney;
                // Shanghai writes 26 entries. Its keys overlap Tokyo's at 4, 7, 12, 27, 40, 48,
                // 67, 71, 80, 88, 93, 113 and 117, but the value at key 27 differs (2 here, 1 for
                // Tokyo), so the two tables are not interchangeable.
                case City.Shanghai:
                    branches[4] = 2; branches[7] = 2; branches[12] = 3; branches[16] = 2; branches[27] = 2; branches[32] = 1; branches[38] = 1; branches[40] = 2; branches[46] = 1; branches[48] = 3; branches[52] = 3; branches[57] = 2; branches[61] = 1; branches[67] = 4; branches[71] = 3; branches[73] = 1; branches[77] = 1; branches[80] = 1; branches[88] = 1; branches[91] = 1; branches[93] = 4; branches[97] = 1; branches[105] = 1; branches[107] = 2; branches[113] = 3; branches[117] = 3; goto case City.Sydney;
                // LosAngeles writes 24 entries, from key 1 to key 115.
                case City.LosAngeles:
                    branches[1] = 3; branches[4] = 3; branches[11] = 2; branches[13] = 2; branches[21] = 2; branches[25] = 3; branches[32] = 2; branches[35] = 1; branches[41] = 4; branches[45] = 3; branches[52] = 2; branches[55] = 2; branches[62] = 2; branches[65] = 2; branches[72] = 2; branches[75] = 3; branches[83] = 3; branches[85] = 2; branches[92] = 2; branches[95] = 3; branches[102] = 1; branches[105] = 3; branches[111] = 2; branches[115] = 2;goto case City.Sydney;
                // Seoul writes 24 entries, from key 2 to key 115.
                case City.Seoul:
                    branches[2] = 3; branches[5] = 2; branches[11] = 3; branches[14] = 2; branches[21] = 2; branches[26] = 2; branches[31] = 2; branches[35] = 3; branches[41] = 3; branches[45] = 1; branches[51] = 3; branches[55] = 2; branches[63] = 2; branches[66] = 2; branches[71] = 3; branches[75] = 3; branches[82] = 3; branches[85] = 2; branches[91] = 2; branches[95] = 3; branches[102] = 2; branches[106] = 3; branches[112] = 3; branches[115] = 4; goto case City.Sydney;
                // Havana writes 24 entries, from key 1 to key 114.
                case City.Havana:
                    branches[1] = 3; branches[5] = 3; branches[12] = 3; branches[15] = 2; branches[22] = 1; branches[25] = 4; branches[31] = 3; branches[36] = 2; branches[41] = 4; branches[44] = 2; branches[53] = 3; branches[55] = 2; branches[60] = 1; branches[62] = 2; branches[71] = 3; branches[75] = 4; branches[81] = 1; branches[84] = 3; branches[90] = 1; branches[93] = 3; branches[101] = 3; branches[103] = 2; branches[111] = 2; branches[114] = 3; goto case City.Sydney;
                // RioDeJaneiro writes 24 entries, from key 1 to key 116.
                case City.RioDeJaneiro:
                    branches[1] = 3; branches[4] = 3; branches[12] = 3; branches[16] = 3; branches[21] = 2; branches[24] = 4; branches[33] = 4; branches[37] = 3; branches[42] = 3; branches[47] = 3; branches[50] = 3; branches[55] = 4; branches[61] = 2; branches[64] = 3; branches[73] = 3; branches[74] = 3; branches[81] = 3; branches[84] = 3; branches[90] = 3; branches[96] = 3; branches[101] = 3; branches[105] = 2; branches[111] = 4; branches[116] = 3; goto case City.Sydney;
                // SaintPetersburg writes its own table ending at key 118 with value 1, and then
                // returns it through the shared Sydney section like every other city table.
                case City.SaintPetersburg:
                    branches[3] = 3; branches[6] = 3; branches[11] = 3; branches[17] = 4; branches[22] = 2; branches[28] = 3; branches[30] = 1; branches[36] = 1; branches[41] = 3; branches[47] = 4; branches[50] = 3; branches[56] = 3; branches[61] = 2; branches[68] = 2; branches[72] = 2; branches[77] = 1; branches[81] = 1; branches[88] = 4; branches[93] = 2; branches[95] = 4; branches[103] = 3; branches[106] = 1; branches[110] = 4; branches[118] = 1; goto case City.Sydney;
                case City.MexicoCity:
                    branches[2] = 3; branches[4] = 3; branches[12] = 2; branches[15] = 2; branches[20] = 3; branches[24] = 3; branches[31] = 4; branches[36] = 2; branches[43] = 3; branches[45] = 4; branches[51] = 3; branches[54] = 2; branches[62] = 1; branches[65] = 2; branches[72] = 2; branches[77] = 2; branches[83] = 2; branches[85] = 2; branches[92] = 3; branches[94] = 3; branches[103] = 3; branches[107] = 3; branches[111] = 3; branches[115] = 4; goto case City.Sydney;
                // CapeTown's table of 24 entries, from key 2 to key 114, is written out again word
                // for word under Budapest, Tahiti, Cairo and Dubai. Each of these five sections is
                // separate code, so a change to one city's values has to be repeated in the others
                // if they are meant to stay the same.
                case City.CapeTown:
                    branches[2] = 4; branches[4] = 3; branches[12] = 4; branches[16] = 4; branches[22] = 1; branches[25] = 4; branches[32] = 1; branches[35] = 1; branches[42] = 1; branches[48] = 2; branches[51] = 4; branches[55] = 2; branches[63] = 2; branches[65] = 3; branches[72] = 1; branches[75] = 2; branches[81] = 1; branches[88] = 3; branches[91] = 4; branches[95] = 4; branches[101] = 2; branches[108] = 1; branches[113] = 4; branches[114] = 2; goto case City.Sydney;
                // Budapest carries the same 24 pairs as CapeTown, written as its own section
                // rather than as a stacked case label.
                case City.Budapest:
                    branches[2] = 4; branches[4] = 3; branches[12] = 4; branches[16] = 4; branches[22] = 1; branches[25] = 4; branches[32] = 1; branches[35] = 1; branches[42] = 1; branches[48] = 2; branches[51] = 4; branches[55] = 2; branches[63] = 2; branches[65] = 3; branches[72] = 1; branches[75] = 2; branches[81] = 1; branches[88] = 3; branches[91] = 4; branches[95] = 4; branches[101] = 2; branches[108] = 1; branches[113] = 4; branches[114] = 2; goto case City.Sydney;
                // Tahiti repeats the CapeTown pairs exactly; for example key 91 maps to 4 and key
                // 108 maps to 1 in both.
                case City.Tahiti:
                    branches[2] = 4; branches[4] = 3; branches[12] = 4; branches[16] = 4; branches[22] = 1; branches[25] = 4; branches[32] = 1; branches[35] = 1; branches[42] = 1; branches[48] = 2; branches[51] = 4; branches[55] = 2; branches[63] = 2; branches[65] = 3; branches[72] = 1; branches[75] = 2; branches[81] = 1; branches[88] = 3; branches[91] = 4; branches[95] = 4; branches[101] = 2; branches[108] = 1; branches[113] = 4; branches[114] = 2; goto case City.Sydney;
                // Cairo repeats the CapeTown pairs exactly.
                case City.Cairo:
                    branches[2] = 4; branches[4] = 3; branches[12] = 4; branches[16] = 4; branches[22] = 1; branches[25] = 4; branches[32] = 1; branches[35] = 1; branches[42] = 1; branches[48] = 2; branches[51] = 4; branches[55] = 2; branches[63] = 2; branches[65] = 3; branches[72] = 1; branches[75] = 2; branches[81] = 1; branches[88] = 3; branches[91] = 4; branches[95] = 4; branches[101] = 2; branches[108] = 1; branches[113] = 4; branches[114] = 2; goto case City.Sydney;
                // Dubai repeats the CapeTown pairs exactly, the fifth copy of that table.
                case City.Dubai:
                    branches[2] = 4; branches[4] = 3; branches[12] = 4; branches[16] = 4; branches[22] = 1; branches[25] = 4; branches[32] = 1; branches[35] = 1; branches[42] = 1; branches[48] = 2; branches[51] = 4; branches[55] = 2; branches[63] = 2; branches[65] = 3; branches[72] = 1; branches[75] = 2; branches[81] = 1; branches[88] = 3; branches[91] = 4; branches[95] = 4; branches[101] = 2; branches[108] = 1; branches[113] = 4; branches[114] = 2; goto case City.Sydney;
                // Marrakech writes 24 entries, from key 3 to key 117.
                case City.Marrakech:
                    branches[3] = 4; branches[6] = 4; branches[11] = 1; branches[16] = 3; branches[23] = 4; branches[28] = 1; branches[32] = 4; branches[36] = 1; branches[41] = 4; branches[46] = 3; branches[53] = 3; branches[58] = 2; branches[63] = 1; branches[68] = 4; branches[71] = 4; branches[74] = 3; branches[82] = 3; branches[85] = 1; branches[93] = 2; branches[96] = 1; branches[102] = 3; branches[106] = 1; branches[112] = 1; branches[117] = 2; goto case City.Sydney;
                // Bangkok writes 24 entries, from key 3 to key 116.
                case City.Bangkok:
                    branches[3] = 3; branches[7] = 4; branches[13] = 2; branches[17] = 2; branches[22] = 4; branches[24] = 1; branches[32] = 1; branches[35] = 3; branches[42] = 1; branches[48] = 2; branches[53] = 3; branches[55] = 2; branches[62] = 2; branches[67] = 1; branches[71] = 4; branches[78] = 1; branches[82] = 2; branches[88] = 3; branches[92] = 1; branches[95] = 4; branches[102] = 3; branches[108] = 4; branches[113] = 3; branches[116] = 4; goto case City.Sydney;
                // Istanbul writes 24 entries, from key 3 to key 114.
                case City.Istanbul:
                    branches[3] = 4; branches[8] = 3; branches[11] = 2; branches[16] = 2; branches[22] = 2; branches[26] = 3; branches[31] = 1; branches[36] = 2; branches[41] = 2; branches[45] = 4; branches[51] = 4; branches[56] = 1; branches[61] = 1; branches[64] = 3; branches[73] = 4; branches[75] = 4; branches[83] = 2; branches[85] = 1; branches[92] = 3; branches[94] = 3; branches[101] = 2; branches[104] = 3; branches[111] = 3; branches[114] = 1; goto case City.Sydney;
                // Athens writes 24 entries, from key 2 to key 114.
                case City.Athens:
                    branches[2] = 4; branches[5] = 3; branches[12] = 3; branches[16] = 1; branches[21] = 1; branches[24] = 3; branches[33] = 1; branches[34] = 4; branches[41] = 3; branches[45] = 2; branches[52] = 3; branches[56] = 4; branches[61] = 1; branches[66] = 1; branches[71] = 3; branches[74] = 2; branches[81] = 1; branches[88] = 3; branches[92] = 3; branches[98] = 4; branches[102] = 3; branches[107] = 2; branches[112] = 4; branches[114] = 1; goto case City.Sydney;
                // Amsterdam writes 24 entries, from key 2 to key 116.
                case City.Amsterdam:
                    branches[2] = 2; branches[8] = 1; branches[13] = 4; branches[15] = 3; branches[23] = 3; branches[26] = 3; branches[31] = 2; branches[35] = 3; branches[43] = 2; branches[44] = 3; branches[52] = 4; branches[55] = 1; branches[61] = 4; branches[67] = 1; branches[72] = 3; branches[75] = 2; branches[81] = 2; branches[88] = 3; branches[92] = 3; branches[94] = 3; branches[102] = 2; branches[108] = 1; branches[112] = 4; branches[116] = 1; goto case City.Sydney;
                // Hawaii writes 24 entries, from key 3 to key 117.
                case City.Hawaii:
                    branches[3] = 2; branches[8] = 2; branches[12] = 1; branches[18] = 3; branches[23] = 2; branches[27] = 3; branches[32] = 1; branches[35] = 3; branches[43] = 3; branches[45] = 3; branches[53] = 1; branches[57] = 2; branches[61] = 2; branches[68] = 3; branches[71] = 3; branches[76] = 1; branches[81] = 4; branches[85] = 4; branches[92] = 2; branches[98] = 3; branches[101] = 3; branches[106] = 2; branches[113] = 4; branches[117] = 3; goto case City.Sydney;
                // HongKong writes 24 entries, from key 2 to key 116.
                case City.HongKong:
                    branches[2] = 4; branches[7] = 1; branches[12] = 2; branches[17] = 2; branches[22] = 4; branches[28] = 1; branches[32] = 1; branches[35] = 3; branches[41] = 4; branches[44] = 3; branches[51] = 4; branches[58] = 2; branches[63] = 1; branches[67] = 3; branches[71] = 1; branches[77] = 4; branches[82] = 2; branches[88] = 1; branches[92] = 3; branches[96] = 1; branches[101] = 3; branches[104] = 3; branches[112] = 3; branches[116] = 4; goto case City.Sydney;
                // Singapore writes 24 entries, from key 1 to key 115.
                case City.Singapore:
                    branches[1] = 4; branches[5] = 2; branches[12] = 3; branches[15] = 3; branches[23] = 4; branches[28] = 4; branches[33] = 2; branches[34] = 1; branches[43] = 4; branches[46] = 1; branches[51] = 1; branches[55] = 2; branches[63] = 1; branches[66] = 3; branches[71] = 3; branches[75] = 1; branches[81] = 3; branches[87] = 3; branches[91] = 4; branches[95] = 3; branches[102] = 2; branches[106] = 3; branches[111] = 1; branches[115] = 2; goto case City.Sydney;
                // NewDelhi writes 24 entries, from key 2 to key 118.
                case City.NewDelhi:
                    branches[2] = 1; branches[7] = 2; branches[11] = 3; branches[17] = 3; branches[22] = 3; branches[27] = 1; branches[31] = 1; branches[38] = 4; branches[41] = 2; branches[45] = 4; branches[53] = 4; branches[54] = 4; branches[63] = 4; branches[68] = 1; branches[71] = 2; branches[78] = 2; branches[81] = 3; branches[88] = 1; branches[92] = 3; branches[97] = 3; branches[101] = 4; branches[106] = 1; branches[111] = 3; branches[118] = 1; goto case City.Sydney;
                // Prague writes 24 entries, from key 1 to key 116.
                case City.Prague:
                    branches[1] = 2; branches[8] = 4; branches[13] = 2; branches[18] = 1; branches[21] = 2; branches[24] = 4; branches[31] = 1; branches[37] = 4; branches[41] = 3; branches[47] = 1; branches[53] = 1; branches[58] = 4; branches[62] = 2; branches[65] = 2; branches[73] = 2; branches[75] = 3; branches[82] = 4; branches[85] = 3; branches[91] = 3; branches[97] = 2; branches[103] = 3; branches[107] = 2; branches[112] = 3; branches[116] = 2; goto case City.Sydney;
                // Venice writes 24 entries, from key 2 to key 114.
                case City.Venice:
                    branches[2] = 4; branches[8] = 2; branches[11] = 4; branches[18] = 3; branches[23] = 2; branches[24] = 3; branches[33] = 2; branches[37] = 1; branches[41] = 3; branches[48] = 2; branches[52] = 1; branches[56] = 2; branches[63] = 3; branches[65] = 3; branches[71] = 3; branches[76] = 2; branches[81] = 3; branches[87] = 1; branches[92] = 1; branches[95] = 4; branches[101] = 2; branches[105] = 2; branches[111] = 3; branches[114] = 4; goto case City.Sydney;
                // Moscow writes 24 entries, from key 2 to key 116.
                case City.Moscow:
                    branches[2] = 4; branches[5] = 1; branches[11] = 1; branches[16] = 2; branches[23] = 4; branches[25] = 1; branches[31] = 4; branches[37] = 3; branches[42] = 2; branches[47] = 3; branches[53] = 4; branches[56] = 2; branches[63] = 2; branches[65] = 3; branches[73] = 4; branches[77] = 4; branches[83] = 1; branches[88] = 2; branches[93] = 1; branches[94] = 2; branches[103] = 3; branches[106] = 1; branches[113] = 4; branches[116] = 2; goto case City.Sydney;
                // Monaco writes 24 entries, from key 2 to key 117.
                case City.Monaco:
                    branches[2] = 2; branches[4] = 4; branches[13] = 4; branches[14] = 3; branches[21] = 2; branches[24] = 2; branches[32] = 1; branches[38] = 2; branches[42] = 3; branches[47] = 3; branches[52] = 2; branches[58] = 3; branches[63] = 2; branches[64] = 2; branches[72] = 3; branches[76] = 1; branches[83] = 4; branches[87] = 2; branches[91] = 1; branches[97] = 4; branches[103] = 4; branches[108] = 1; branches[112] = 2; branches[117] = 3; goto case City.Sydney;
                // Edinburgh writes 24 entries, from key 1 to key 118.
                case City.Edinburgh:
                    branches[1] = 4; branches[4] = 2; branches[12] = 4; branches[16] = 2; branches[21] = 3; branches[24] = 2; branches[31] = 1; branches[37] = 1; branches[42] = 3; branches[45] = 1; branches[52] = 4; branches[54] = 1; branches[62] = 3; branches[65] = 1; branches[71] = 2; branches[74] = 4; branches[83] = 2; branches[86] = 3; branches[93] = 4; branches[97] = 4; branches[102] = 2; branches[107] = 4; branches[113] = 2; branches[118] = 1; goto case City.Sydney;
                // Queenstown writes 24 entries, from key 3 to key 115.
                case City.Queenstown:
                    branches[3] = 1; branches[6] = 3; branches[13] = 1; branches[18] = 2; branches[23] = 2; branches[25] = 2; branches[33] = 2; branches[34] = 3; branches[41] = 2; branches[46] = 1; branches[52] = 4; branches[57] = 3; branches[62] = 4; branches[66] = 3; branches[72] = 3; branches[76] = 3; branches[81] = 1; branches[85] = 1; branches[93] = 4; branches[96] = 1; branches[102] = 3; branches[104] = 3; branches[111] = 4; branches[115] = 4; goto case City.Sydney;
                // Montreal writes 24 entries, from key 1 to key 116.
                case City.Montreal:
                    branches[1] = 2; branches[8] = 4; branches[12] = 1; branches[18] = 3; branches[21] = 2; branches[27] = 2; branches[31] = 3; branches[36] = 4; branches[41] = 3; branches[48] = 3; branches[52] = 3; branches[54] = 1; branches[61] = 2; branches[67] = 1; branches[71] = 4; branches[74] = 3; branches[81] = 4; branches[85] = 2; branches[93] = 1; branches[97] = 4; branches[103] = 1; branches[105] = 2; branches[111] = 1; branches[116] = 4; goto case City.Sydney;
                // Manila writes 24 entries, from key 1 to key 115.
                case City.Manila:
                    branches[1] = 1; branches[8] = 3; branches[13] = 4; branches[16] = 3; branches[23] = 4; branches[26] = 2; branches[32] = 1; branches[34] = 2; branches[42] = 2; branches[45] = 1; branches[52] = 2; branches[56] = 3; branches[61] = 2; branches[68] = 4; branches[71] = 2; branches[77] = 3; branches[83] = 4; branches[88] = 3; branches[91] = 1; branches[95] = 1; branches[101] = 4; branches[104] = 1; branches[111] = 3; branches[115] = 4; goto case City.Sydney;
                // Maldives writes 24 entries, from key 3 to key 117.
                case City.Maldives:
                    branches[3] = 4; branches[4] = 4; branches[12] = 1; branches[16] = 3; branches[23] = 2; branches[24] = 2; branches[33] = 3; branches[35] = 4; branches[41] = 4; branches[46] = 2; branches[52] = 3; branches[56] = 4; branches[62] = 2; branches[68] = 2; branches[72] = 2; branches[74] = 4; branches[83] = 2; branches[88] = 2; branches[92] = 1; branches[97] = 2; branches[103] = 1; branches[105] = 1; branches[112] = 2; branches[117] = 3; goto case City.Sydney;
                // Vienna writes 24 entries, from key 3 to key 117.
                case City.Vienna:
                    branches[3] = 3; branches[5] = 4; branches[12] = 1; branches[15] = 3; branches[21] = 2; branches[28] = 4; branches[32] = 1; branches[35] = 2; branches[41] = 1; branches[47] = 3; branches[52] = 2; branches[58] = 3; branches[63] = 4; branches[64] = 2; branches[71] = 4; branches[74] = 4; branches[82] = 3; branches[84] = 1; branches[91] = 3; branches[98] = 3; branches[101] = 1; branches[104] = 2; branches[112] = 1; branches[117] = 3; goto case City.Sydney;
                // Transilvania has a short table of 12 entries that stops at key 55. A lookup of
                // any key above 55 for this city is absent, not zero.
                case City.Transilvania:
                    branches[2] = 3; branches[6] = 2; branches[12] = 2; branches[16] = 1; branches[23] = 3; branches[25] = 4; branches[31] = 4; branches[37] = 1; branches[43] = 3; branches[44] = 3; branches[53] = 4; branches[55] = 2; goto case City.Sydney;
                // NorthPole also has 12 entries, stopping at key 57.
                case City.NorthPole:
                    branches[3] = 3; branches[5] = 1; branches[13] = 4; branches[16] = 3; branches[23] = 3; branches[27] = 1; branches[32] = 4; branches[37] = 1; branches[41] = 3; branches[47] = 2; branches[53] = 4; branches[57] = 1; goto case City.Sydney;
                // Kathmandu writes 24 entries, from key 3 to key 116.
                case City.Kathmandu:
                    branches[3] = 3; branches[8] = 1; branches[11] = 4; branches[15] = 3; branches[23] = 1; branches[26] = 3; branches[31] = 1; branches[37] = 3; branches[42] = 3; branches[45] = 4; branches[52] = 3; branches[58] = 3; branches[61] = 2; branches[66] = 1; branches[72] = 1; branches[75] = 1; branches[83] = 3; branches[85] = 2; branches[92] = 2; branches[97] = 4; branches[102] = 4; branches[106] = 4; branches[111] = 1; branches[116] = 3; goto case City.Sydney;
                // Munich writes 24 entries, from key 2 to key 117.
                case City.Munich:
                    branches[2] = 2; branches[4] = 3; branches[12] = 4; branches[18] = 2; branches[23] = 3; branches[25] = 2; branches[31] = 1; branches[36] = 3; branches[41] = 2; branches[44] = 4; branches[53] = 4; branches[57] = 3; branches[61] = 3; branches[67] = 1; branches[72] = 2; branches[75] = 1; branches[82] = 2; branches[88] = 2; branches[92] = 2; branches[96] = 3; branches[103] = 2; branches[106] = 3; branches[113] = 2; branches[117] = 4; goto case City.Sydney;
                // KualaLumpur writes 24 entries, from key 2 to key 116.
                case City.KualaLumpur:
                    branches[2] = 3; branches[6] = 1; branches[13] = 3; branches[16] = 2; branches[22] = 1; branches[25] = 1; branches[33] = 1; branches[36] = 3; branches[41] = 1; branches[44] = 4; branches[51] = 3; branches[58] = 3; branches[61] = 2; branches[68] = 3; branches[73] = 3; branches[77] = 2; branches[81] = 1; branches[87] = 3; branches[92] = 4; branches[97] = 4; branches[102] = 3; branches[106] = 3; branches[112] = 2; branches[116] = 4; goto case City.Sydney;
                // SiemReap writes 24 entries, from key 3 to key 115.
                case City.SiemReap:
                    branches[3] = 3; branches[6] = 1; branches[11] = 3; branches[16] = 1; branches[22] = 1; branches[28] = 3; branches[31] = 2; branches[35] = 2; branches[41] = 3; branches[48] = 4; branches[53] = 3; branches[58] = 2; branches[62] = 3; branches[64] = 4; branches[72] = 2; branches[77] = 2; branches[83] = 3; branches[88] = 3; branches[91] = 2; branches[94] = 1; branches[101] = 2; branches[108] = 4; branches[112] = 3; branches[115] = 3; goto case City.Sydney;
                // Hanoi writes 24 entries, from key 3 to key 117.
                case City.Hanoi:
                    branches[3] = 2; branches[8] = 4; branches[13] = 4; branches[17] = 3; branches[23] = 1; branches[26] = 3; branches[31] = 1; branches[38] = 4; branches[43] = 2; branches[48] = 3; branches[51] = 2; branches[54] = 3; branches[62] = 1; branches[64] = 3; branches[71] = 4; branches[76] = 3; branches[81] = 3; branches[85] = 1; branches[93] = 2; branches[98] = 4; branches[103] = 3; branches[105] = 1; branches[111] = 2; branches[117] = 1; goto case City.Sydney;
                // Lisbon writes 24 entries, from key 3 to key 117.
                case City.Lisbon:
                    branches[3] = 4; branches[6] = 1; branches[11] = 2; branches[15] = 1; branches[21] = 1; branches[27] = 3; branches[33] = 2; branches[37] = 1; branches[41] = 4; branches[46] = 4; branches[53] = 1; branches[54] = 1; branches[61] = 2; branches[65] = 4; branches[72] = 3; branches[77] = 2; branches[82] = 2; branches[87] = 3; branches[91] = 4; branches[94] = 3; branches[103] = 4; branches[104] = 2; branches[111] = 2; branches[117] = 4; goto case City.Sydney;
                // Cancun's table is only 5 entries long: keys 5, 12, 22, 24 and 37.
                case City.Cancun:
                    branches[5] = 3; branches[12] = 3; branches[22] = 4; branches[24] = 2; branches[37] = 4; goto case City.Sydney;
                // Stockholm writes 24 entries, from key 2 to key 114.
                case City.Stockholm:
                    branches[2] = 4; branches[7] = 1; branches[11] = 3; branches[17] = 1; branches[21] = 1; branches[25] = 2; branches[31] = 4; branches[34] = 1; branches[42] = 1; branches[45] = 4; branches[51] = 3; branches[58] = 1; branches[63] = 3; branches[66] = 4; branches[73] = 1; branches[78] = 3; branches[83] = 1; branches[85] = 4; branches[91] = 3; branches[94] = 2; branches[103] = 3; branches[108] = 4; branches[112] = 3; branches[114] = 3; goto case City.Sydney;
                // Dublin writes 24 entries, from key 1 to key 117.
                case City.Dublin:
                    branches[1] = 3; branches[5] = 4; branches[10] = 1; branches[16] = 2; branches[23] = 4; branches[25] = 4; branches[32] = 1; branches[34] = 3; branches[43] = 1; branches[45] = 1; branches[51] = 2; branches[54] = 3; branches[62] = 3; branches[67] = 3; branches[73] = 4; branches[74] = 2; branches[83] = 2; branches[85] = 1; branches[93] = 1; branches[96] = 3; branches[102] = 3; branches[104] = 3; branches[111] = 4; branches[117] = 2; goto case City.Sydney;
                // EmeraldGrove's 5 pairs (1:3, 12:3, 23:3, 27:4, 35:3) appear again, unchanged,
                // under EmeraldGrove2021 and EmeraldGrove2023, each as its own section.
                case City.EmeraldGrove:
                    branches[1] = 3; branches[12] = 3; branches[23] = 3; branches[27] = 4; branches[35] = 3; goto case City.Sydney;
                // Casablanca writes 24 entries, from key 2 to key 118.
                case City.Casablanca:
                    branches[2] = 2; branches[6] = 4; branches[12] = 4; branches[15] = 4; branches[21] = 1; branches[26] = 2; branches[32] = 4; branches[36] = 1; branches[42] = 4; branches[47] = 4; branches[53] = 1; branches[56] = 2; branches[62] = 1; branches[64] = 2; branches[72] = 4; branches[75] = 1; branches[81] = 4; branches[85] = 1; branches[93] = 4; branches[96] = 1; branches[103] = 1; branches[108] = 3; branches[113] = 2; branches[118] = 3; goto case City.Sydney;
                // Amman writes 24 entries, from key 2 to key 118.
                case City.Amman:
                    branches[2] = 4; branches[7] = 4; branches[11] = 3; branches[16] = 4; branches[23] = 1; branches[26] = 2; branches[31] = 3; branches[37] = 3; branches[43] = 4; branches[46] = 3; branches[53] = 1; branches[57] = 1; branches[61] = 4; branches[64] = 1; branches[72] = 2; branches[74] = 2; branches[81] = 3; branches[88] = 4; branches[91] = 1; branches[94] = 3; branches[101] = 2; branches[105] = 1; branches[111] = 2; branches[118] = 2; goto case City.Sydney;
                // Stacked labels with no statements between them are allowed in C#, so
                // EasterBunnyIsland and BunnyIsland2022 share one section and always get the same
                // 4 pairs: keys 6, 17, 22 and 31.
                case City.EasterBunnyIsland:
                case City.BunnyIsland2022:
                    branches[6] = 4; branches[17] = 2; branches[22] = 3; branches[31] = 2; goto case City.Sydney;
                // Bogota writes 24 entries, from key 1 to key 118.
                case City.Bogota:
                    branches[1] = 1; branches[5] = 1; branches[11] = 3; branches[15] = 1; branches[23] = 2; branches[28] = 2; branches[31] = 4; branches[35] = 2; branches[41] = 1; branches[46] = 4; branches[53] = 3; branches[55] = 1; branches[62] = 4; branches[65] = 1; branches[71] = 4; branches[75] = 3; branches[81] = 3; branches[84] = 3; branches[91] = 4; branches[95] = 3; branches[103] = 3; branches[105] = 2; branches[113] = 4; branches[118] = 1; goto case City.Sydney;
                // Cannes writes 24 entries, from key 3 to key 115.
                case City.Cannes:
                    branches[3] = 4; branches[5] = 2; branches[13] = 4; branches[16] = 1; branches[21] = 2; branches[28] = 2; branches[31] = 2; branches[35] = 1; branches[42] = 4; branches[45] = 1; branches[53] = 1; branches[54] = 1; branches[63] = 3; branches[65] = 2; branches[71] = 4; branches[75] = 3; branches[83] = 3; branches[86] = 4; branches[93] = 2; branches[98] = 2; branches[103] = 4; branches[107] = 4; branches[112] = 1; branches[115] = 3; goto case City.Sydney;
                // The three EnchantedBlossomValley labels share one section, so all three get the
                // same 4 pairs: 8:3, 11:3, 24:2 and 32:2.
                case City.EnchantedBlossomValley:
                case City.EnchantedBlossomValley2021:
                case City.EnchantedBlossomValley2023:
                    branches[8] = 3; branches[11] = 3; branches[24] = 2; branches[32] = 2; goto case City.Sydney;
                // MidsummerMeadow's 6 pairs are written again, identically, under
                // MidsummerMeadow2024 further down.
                case City.MidsummerMeadow:
                    branches[1] = 4; branches[16] = 4; branches[22] = 4; branches[33] = 3; branches[47] = 2; branches[52] = 3; goto case City.Sydney;
                // Vancouver writes 24 entries, from key 2 to key 115.
                case City.Vancouver:
                    branches[2] = 2; branches[6] = 1; branches[11] = 2; branches[14] = 3; branches[21] = 3; branches[26] = 3; branches[33] = 2; branches[35] = 1; branches[41] = 1; branches[46] = 4; branches[53] = 1; branches[55] = 2; branches[63] = 1; branches[67] = 3; branches[72] = 3; branches[76] = 3; branches[83] = 4; branches[86] = 1; branches[93] = 3; branches[97] = 3; branches[102] = 4; branches[107] = 3; branches[113] = 3; branches[115] = 4; goto case City.Sydney;
                // RoadTrip's 6 pairs (1:4, 15:4, 21:2, 33:4, 45:2, 54:3) also appear, identically,
                // in the section shared by Route666 and the Route66EventCity labels.
                case City.RoadTrip:
                    branches[1] = 4; branches[15] = 4; branches[21] = 2; branches[33] = 4; branches[45] = 2; branches[54] = 3; goto case City.Sydney;
                // Boston writes 24 entries, from key 3 to key 118.
                case City.Boston:
                    branches[3] = 3; branches[6] = 3; branches[12] = 1; branches[15] = 3; branches[23] = 4; branches[25] = 1; branches[33] = 3; branches[36] = 2; branches[43] = 3; branches[46] = 3; branches[52] = 2; branches[58] = 2; branches[61] = 2; branches[67] = 2; branches[71] = 4; branches[76] = 3; branches[82] = 2; branches[87] = 3; branches[91] = 2; branches[96] = 4; branches[101] = 2; branches[108] = 4; branches[111] = 1; branches[118] = 1; goto case City.Sydney;
                // SummerCamp's 4 pairs (3:4, 17:2, 28:3, 32:2) are repeated exactly under
                // SummerCamp2022 and SummerCamp2023.
                case City.SummerCamp:
                    branches[3] = 4; branches[17] = 2; branches[28] = 3; branches[32] = 2; goto case City.Sydney;
                // Lima writes 24 entries, from key 2 to key 116.
                case City.Lima:
                    branches[2] = 4; branches[4] = 2; branches[11] = 4; branches[14] = 2; branches[21] = 4; branches[25] = 4; branches[31] = 1; branches[35] = 2; branches[41] = 3; branches[48] = 1; branches[52] = 2; branches[57] = 1; branches[63] = 4; branches[68] = 3; branches[73] = 1; branches[78] = 3; branches[82] = 2; branches[85] = 4; branches[93] = 3; branches[97] = 1; branches[103] = 3; branches[104] = 2; branches[113] = 3; branches[116] = 1; goto case City.Sydney;
                // Vladivostok writes 24 entries, from key 1 to key 116.
                case City.Vladivostok:
                    branches[1] = 2; branches[4] = 2; branches[13] = 3; branches[14] = 1; branches[22] = 3; branches[26] = 4; branches[33] = 1; branches[36] = 2; branches[42] = 4; branches[45] = 3; branches[52] = 3; branches[54] = 2; branches[61] = 4; branches[65] = 1; branches[73] = 2; branches[78] = 1; branches[81] = 3; branches[85] = 3; branches[92] = 2; branches[98] = 3; branches[101] = 3; branches[106] = 2; branches[111] = 2; branches[116] = 4; goto case City.Sydney;
                // Transilvania2's 6 pairs (1:3, 18:4, 22:3, 32:3, 41:2, 56:4) match Transilvania
                // only in name. The same pairs reappear under Monsterville2_, Monsterville2023,
                // Yellowstone2024 and IcelandicVoyage, five separate sections in all.
                case City.Transilvania2:
                    branches[1] = 3; branches[18] = 4; branches[22] = 3; branches[32] = 3; branches[41] = 2; branches[56] = 4; goto case City.Sydney;
                // SantaFe writes 24 entries, from key 3 to key 117.
                case City.SantaFe:
                    branches[3] = 4; branches[5] = 1; branches[13] = 1; branches[17] = 2; branches[23] = 1; branches[27] = 4; branches[31] = 3; branches[38] = 2; branches[41] = 2; branches[46] = 3; branches[53] = 2; branches[55] = 2; branches[61] = 2; branches[66] = 4; branches[73] = 3; branches[77] = 4; branches[81] = 3; branches[85] = 1; branches[92] = 2; branches[97] = 4; branches[103] = 2; branches[104] = 3; branches[113] = 4; branches[117] = 1; goto case City.Sydney;
                // AbuDhabi writes 24 entries, from key 2 to key 116.
                case City.AbuDhabi:
                    branches[2] = 1; branches[8] = 1; branches[11] = 2; branches[18] = 4; branches[23] = 1; branches[28] = 4; branches[33] = 3; branches[34] = 4; branches[42] = 1; branches[47] = 3; branches[53] = 2; branches[56] = 1; branches[61] = 3; branches[66] = 3; branches[72] = 4; branches[74] = 3; branches[83] = 1; branches[84] = 4; branches[92] = 3; branches[98] = 2; branches[103] = 4; branches[108] = 3; branches[111] = 2; branches[116] = 1; goto case City.Sydney;
                // Copenhagen writes 24 entries, from key 2 to key 117.
                case City.Copenhagen:
                    branches[2] = 1; branches[7] = 1; branches[11] = 4; branches[17] = 2; branches[23] = 1; branches[25] = 1; branches[32] = 2; branches[38] = 4; branches[42] = 2; branches[44] = 4; branches[52] = 2; branches[55] = 3; branches[62] = 2; branches[64] = 4; branches[73] = 3; branches[77] = 4; branches[81] = 4; branches[84] = 4; branches[92] = 1; branches[95] = 1; branches[102] = 4; branches[108] = 2; branches[113] = 1; branches[117] = 3; goto case City.Sydney;
                // NorthPole2's 6 pairs (8:4, 18:3, 27:2, 33:1, 44:2, 52:3) are repeated under
                // SantaWorkshop2019_ and SantaWorkshop2023. They differ from the Halloween table
                // in the first two pairs, so the two groups are distinct.
                case City.NorthPole2:
                    branches[8] = 4; branches[18] = 3; branches[27] = 2; branches[33] = 1; branches[44] = 2; branches[52] = 3; goto case City.Sydney;
                // Melbourne writes 24 entries, from key 3 to key 116.
                case City.Melbourne:
                    branches[3] = 1; branches[8] = 2; branches[13] = 2; branches[17] = 4; branches[21] = 3; branches[27] = 4; branches[32] = 2; branches[36] = 1; branches[43] = 4; branches[47] = 3; branches[52] = 2; branches[54] = 3; branches[63] = 2; branches[68] = 2; branches[73] = 3; branches[78] = 4; branches[81] = 1; branches[87] = 3; branches[93] = 4; branches[97] = 1; branches[101] = 4; branches[104] = 2; branches[113] = 1; branches[116] = 2; goto case City.Sydney;
                // Toronto writes only 18 entries, from key 4 to key 117, fewer than most city
                // tables of this length range.
                case City.Toronto:
                    branches[4] = 2; branches[12] = 3; branches[14] = 3; branches[21] = 3; branches[26] = 1; branches[33] = 4; branches[44] = 2; branches[45] = 3; branches[51] = 3; branches[65] = 2; branches[71] = 4; branches[75] = 3; branches[85] = 4; branches[87] = 3; branches[94] = 3; branches[104] = 2; branches[112] = 2; branches[117] = 3; goto case City.Sydney;
                // Miami writes 16 entries, from key 2 to key 116.
                case City.Miami:
                    branches[2] = 2; branches[8] = 2; branches[13] = 3; branches[22] = 4; branches[34] = 2; branches[43] = 4; branches[46] = 2; branches[52] = 3; branches[61] = 4; branches[72] = 3; branches[78] = 2; branches[86] = 3; branches[94] = 4; branches[105] = 2; branches[112] = 3; branches[116] = 4; goto case City.Sydney;
                // SweetheartIsland's 4 pairs (4:4, 11:2, 23:3, 33:3) are copied under
                // SweetheartIsland2, SweetheartIsland2021 and SweetheartIsland2024, four sections
                // in total.
                case City.SweetheartIsland:
                    branches[4] = 4; branches[11] = 2; branches[23] = 3; branches[33] = 3; goto case City.Sydney;
                // Beijing writes 20 entries, from key 1 to key 118.
                case City.Beijing:
                    branches[1] = 2; branches[12] = 3; branches[14] = 3; branches[23] = 3; branches[33] = 2; branches[35] = 3; branches[43] = 2; branches[46] = 2; branches[51] = 4; branches[55] = 1; branches[62] = 3; branches[72] = 4; branches[77] = 4; branches[82] = 1; branches[86] = 4; branches[91] = 3; branches[94] = 3; branches[106] = 3; branches[113] = 3; branches[118] = 1; goto case City.Sydney;
                // Five SkiValley labels share this one section, so they cannot diverge unless the
                // section is split.
                case City.SkiValley:
                case City.SkiValley2020:
                case City.SkiValley2021:
                case City.SkiValley2023:
                case City.SkiValley2024:
                    // For every SkiValley label the result has 4 entries: 4:4, 17:2, 26:3 and
                    // 32:3.
                    branches[4] = 4; branches[17] = 2; branches[26] = 3; branches[32] = 3; goto case City.Sydney;
                // Milan writes 20 entries, from key 1 to key 115.
                case City.Milan:
                    branches[1] = 4; branches[12] = 2; branches[16] = 2; branches[24] = 3; branches[25] = 3; branches[33] = 4; branches[34] = 3; branches[42] = 4; branches[51] = 1; branches[57] = 3; branches[65] = 2; branches[71] = 2; branches[73] = 4; branches[84] = 1; branches[87] = 4; branches[92] = 4; branches[96] = 4; branches[103] = 4; branches[111] = 3; branches[115] = 3; goto case City.Sydney;
                // The four SerengetiSafari labels share one section and all get 4:4, 12:3, 26:4
                // and 34:3.
                case City.SerengetiSafari:
                case City.SerengetiSafari2021:
                case City.SerengetiSafari2022:
                case City.SerengetiSafari2023:
                    branches[4] = 4; branches[12] = 3; branches[26] = 4; branches[34] = 3; goto case City.Sydney;
                // BuenosAires writes 20 entries, from key 6 to key 116.
                case City.BuenosAires:
                    branches[6] = 4; branches[14] = 3; branches[15] = 2; branches[21] = 2; branches[24] = 2; branches[32] = 4; branches[36] = 1; branches[47] = 3; branches[52] = 2; branches[54] = 2; branches[61] = 4; branches[71] = 4; branches[77] = 4; branches[83] = 2; branches[87] = 4; branches[94] = 1; branches[95] = 4; branches[102] = 4; branches[112] = 4; branches[116] = 4; goto case City.Sydney;
                // Kyoto writes 20 entries, from key 4 to key 117.
                case City.Kyoto:
                    branches[4] = 2; branches[13] = 2; branches[18] = 3; branches[22] = 1; branches[24] = 3; branches[32] = 1; branches[37] = 1; branches[42] = 1; branches[53] = 3; branches[57] = 2; branches[61] = 3; branches[67] = 3; branches[71] = 1; branches[83] = 1; branches[86] = 3; branches[91] = 3; branches[94] = 3; branches[106] = 1; branches[113] = 2; branches[117] = 2; goto case City.Sydney;
                // GardenParty's 4 pairs (7:3, 11:3, 21:3, 34:4) are copied under GardenParty2,
                // GardenParty2023 and GardenParty2024.
                case City.GardenParty:
                    branches[7] = 3; branches[11] = 3; branches[21] = 3; branches[34] = 4; goto case City.Sydney;
                // Johannesburg writes 20 entries, from key 3 to key 116.
                case City.Johannesburg:
                    branches[3] = 1; branches[14] = 3; branches[17] = 1; branches[24] = 1; branches[26] = 2; branches[34] = 3; branches[36] = 3; branches[46] = 2; branches[51] = 3; branches[54] = 2; branches[65] = 2; branches[74] = 1; branches[75] = 1; branches[84] = 2; branches[85] = 3; branches[94] = 3; branches[96] = 2; branches[102] = 2; branches[113] = 3; branches[116] = 1; goto case City.Sydney;
                // BBQParty's 4 pairs (8:1, 15:3, 27:2, 33:3) also appear in the
                // BBQParty2_/BBQParty3_ section and under BBQParty2023 and BBQParty2024.
                case City.BBQParty:
                    branches[8] = 1; branches[15] = 3; branches[27] = 2; branches[33] = 3; goto case City.Sydney;
                // Macau writes 20 entries, from key 4 to key 116.
                case City.Macau:
                    branches[4] = 1; branches[11] = 1; branches[15] = 1; branches[22] = 1; branches[27] = 2; branches[33] = 2; branches[37] = 2; branches[46] = 3; branches[52] = 3; branches[56] = 1; branches[64] = 2; branches[74] = 2; branches[77] = 3; branches[82] = 2; branches[88] = 1; branches[94] = 1; branches[95] = 2; branches[106] = 2; branches[114] = 2; branches[116] = 1; goto case City.Sydney;
                // Dubrovnik writes 20 entries, from key 2 to key 114.
                case City.Dubrovnik:
                    branches[2] = 3; branches[11] = 2; branches[14] = 2; branches[22] = 2; branches[25] = 2; branches[31] = 2; branches[34] = 3; branches[47] = 1; branches[52] = 3; branches[58] = 3; branches[68] = 1; branches[72] = 2; branches[76] = 3; branches[81] = 2; branches[85] = 3; branches[92] = 1; branches[96] = 3; branches[104] = 1; branches[111] = 3; branches[114] = 3; goto case City.Sydney;
                // SpaceCamp's 4 pairs (3:3, 11:3, 23:2, 35:2) are repeated in the section shared
                // by SpaceCamp2, SpaceCamp2022 and SpaceCamp2024.
                case City.SpaceCamp:
                    branches[3] = 3; branches[11] = 3; branches[23] = 2; branches[35] = 2; goto case City.Sydney;
                // Nashville writes 20 entries, from key 7 to key 117.
                case City.Nashville:
                    branches[7] = 2; branches[13] = 3; branches[16] = 1; branches[21] = 3; branches[26] = 2; branches[31] = 1; branches[34] = 3; branches[44] = 2; branches[51] = 2; branches[57] = 2; branches[64] = 3; branches[72] = 2; branches[77] = 2; branches[81] = 3; branches[85] = 3; branches[92] = 3; branches[96] = 3; branches[106] = 2; branches[112] = 3; branches[117] = 3; goto case City.Sydney;
                // These two cities are answered from ReskinnableCityConfig inside the switch
                // rather than by the puzzle-event check above.
                case City.MutableCity:
                case City.WeekendGetawayCity:
                    // Returning directly here discards the empty local dictionary allocated above.
                    // The caller gets the config's Branches object, so, as with the puzzle-event
                    // path, it is not guaranteed to be a fresh instance.
                    return ReskinnableCityConfig.GetConfig(city).Branches;
                // Florence writes 20 entries, from key 8 to key 116.
                case City.Florence:
                    branches[8] = 2; branches[11] = 3; branches[16] = 2; branches[22] = 2; branches[27] = 2; branches[33] = 3; branches[34] = 2; branches[44] = 3; branches[51] = 2; branches[55] = 3; branches[68] = 3; branches[74] = 1; branches[77] = 1; branches[84] = 1; branches[87] = 2; branches[91] = 1; branches[95] = 2; branches[106] = 2; branches[114] = 1; branches[116] = 1; goto case City.Sydney;
                // Seattle writes 20 entries, from key 7 to key 115.
                case City.Seattle:
                    branches[7] = 2; branches[11] = 2; branches[16] = 1; branches[24] = 3; branches[26] = 1; branches[31] = 3; branches[37] = 3; branches[47] = 2; branches[51] = 3; branches[56] = 1; branches[64] = 3; branches[71] = 1; branches[75] = 2; branches[81] = 1; branches[85] = 3; branches[93] = 1; branches[95] = 3; branches[101] = 1; branches[112] = 3; branches[115] = 1; goto case City.Sydney;
                // SaoPaulo writes 20 entries, from key 3 to key 117.
                case City.SaoPaulo:
                    branches[3] = 2; branches[12] = 1; branches[15] = 2; branches[24] = 2; branches[27] = 1; branches[32] = 3; branches[35] = 2; branches[44] = 2; branches[51] = 1; branches[55] = 1; branches[61] = 2; branches[74] = 3; branches[77] = 2; branches[83] = 1; branches[87] = 1; branches[92] = 3; branches[97] = 2; branches[107] = 3; branches[113] = 2; branches[117] = 3; goto case City.Sydney;
                // Reykjavik writes 20 entries, from key 4 to key 116.
                case City.Reykjavik:
                    branches[4] = 2; branches[13] = 2; branches[15] = 3; branches[23] = 1; branches[27] = 3; branches[31] = 1; branches[35] = 1; branches[43] = 1; branches[52] = 1; branches[57] = 2; branches[62] = 2; branches[71] = 1; branches[74] = 1; branches[82] = 1; branches[84] = 3; branches[94] = 1; branches[96] = 1; branches[105] = 3; branches[112] = 3; branches[116] = 2; goto case City.Sydney;
                // Three Halloween labels share one section. The same 6 pairs are also written
                // separately under SantaWorkshop2022.
                case City.Halloween2018:
                case City.Halloween2021:
                case City.Halloween2024:
                    // Result for each Halloween label: 8:2, 14:3, 27:2, 37:1, 44:2 and 52:3, six
                    // entries.
                    branches[8] = 2; branches[14] = 3; branches[27] = 2; branches[37] = 1; branches[44] = 2; branches[52] = 3; goto case City.Sydney;
                // Ulaanbaatar writes 20 entries, from key 3 to key 115.
                case City.Ulaanbaatar:
                    branches[3] = 1; branches[11] = 1; branches[14] = 2; branches[23] = 3; branches[26] = 3; branches[31] = 3; branches[34] = 2; branches[45] = 3; branches[51] = 1; branches[56] = 3; branches[66] = 1; branches[72] = 3; branches[75] = 2; branches[83] = 3; branches[84] = 3; branches[94] = 2; branches[96] = 2; branches[101] = 2; branches[111] = 3; branches[115] = 1; goto case City.Sydney;
                // Chicago writes 20 entries, from key 4 to key 115.
                case City.Chicago:
                    branches[4] = 3; branches[14] = 1; branches[16] = 1; branches[24] = 1; branches[25] = 3; branches[34] = 1; branches[36] = 2; branches[43] = 2; branches[53] = 3; branches[56] = 1; branches[65] = 3; branches[74] = 1; branches[75] = 2; branches[84] = 2; branches[85] = 2; branches[93] = 1; branches[95] = 2; branches[103] = 1; branches[111] = 3; branches[115] = 3; goto case City.Sydney;
                // Minsk writes 20 entries, from key 4 to key 116.
                case City.Minsk:
                    branches[4] = 3; branches[11] = 3; branches[17] = 2; branches[24] = 2; branches[25] = 3; branches[31] = 2; branches[35] = 1; branches[45] = 2; branches[53] = 2; branches[57] = 1; branches[63] = 1; branches[74] = 2; branches[77] = 3; branches[84] = 1; branches[86] = 1; branches[92] = 3; branches[95] = 1; branches[104] = 2; branches[114] = 1; branches[116] = 3; goto case City.Sydney;
                // TheSweetShop's 6 pairs (8:3, 11:2, 27:3, 34:3, 46:2, 51:2) are copied under
                // TheSweetShop2021 and TheSweetShop2023.
                case City.TheSweetShop:
                    branches[8] = 3; branches[11] = 2; branches[27] = 3; branches[34] = 3; branches[46] = 2; branches[51] = 2; goto case City.Sydney;
                // Mumbai writes 20 entries, from key 4 to key 116.
                case City.Mumbai:
                    branches[4] = 3; branches[13] = 1; branches[18] = 3; branches[22] = 3; branches[26] = 1; branches[31] = 2; branches[35] = 2; branches[41] = 2; branches[52] = 1; branches[56] = 3; branches[63] = 1; branches[71] = 1; branches[74] = 2; branches[83] = 1; branches[87] = 3; branches[93] = 1; branches[96] = 1; branches[106] = 3; branches[111] = 1; branches[116] = 1; goto case City.Sydney;
                // Luxembourg writes 20 entries, from key 8 to key 116.
                case City.Luxembourg:
                    branches[8] = 3; branches[12] = 1; branches[18] = 3; branches[21] = 1; branches[27] = 2; branches[31] = 2; branches[36] = 3; branches[41] = 2; branches[52] = 3; branches[54] = 1; branches[61] = 2; branches[71] = 3; branches[74] = 1; branches[81] = 3; branches[85] = 2; branches[93] = 1; branches[97] = 2; branches[105] = 2; branches[111] = 1; branches[116] = 3; goto case City.Sydney;
                // SweetheartIsland2 repeats the SweetheartIsland pairs in a section of its own.
                case City.SweetheartIsland2:
                    branches[4] = 4; branches[11] = 2; branches[23] = 3; branches[33] = 3; goto case City.Sydney;
                // PhnomPenh writes 20 entries, from key 6 to key 117.
                case City.PhnomPenh:
                    branches[6] = 1; branches[13] = 3; branches[15] = 3; branches[23] = 1; branches[25] = 3; branches[32] = 3; branches[34] = 3; branches[46] = 1; branches[54] = 2; branches[57] = 3; branches[61] = 2; branches[74] = 2; branches[77] = 2; branches[83] = 1; branches[84] = 2; branches[91] = 1; branches[95] = 1; branches[104] = 3; branches[114] = 3; branches[117] = 1; goto case City.Sydney;
                // Chengdu writes 20 entries, from key 3 to key 117.
                case City.Chengdu:
                    branches[3] = 1; branches[12] = 3; branches[17] = 3; branches[23] = 2; branches[24] = 1; branches[32] = 3; branches[36] = 1; branches[43] = 1; branches[51] = 3; branches[54] = 1; branches[68] = 3; branches[72] = 2; branches[74] = 2; branches[82] = 2; branches[84] = 2; branches[93] = 3; branches[94] = 2; branches[107] = 3; branches[114] = 1; branches[117] = 3; goto case City.Sydney;
                // Austin writes 20 entries, from key 6 to key 117.
                case City.Austin:
                    branches[6] = 3; branches[12] = 2; branches[14] = 1; branches[24] = 3; branches[26] = 3; branches[31] = 3; branches[34] = 1; branches[47] = 1; branches[54] = 1; branches[55] = 3; branches[68] = 1; branches[73] = 3; branches[77] = 1; branches[84] = 1; branches[85] = 3; branches[94] = 1; branches[95] = 3; branches[107] = 2; branches[112] = 3; branches[117] = 1; goto case City.Sydney;
                // Novosibirsk writes 20 entries, from key 8 to key 114.
                case City.Novosibirsk:
                    branches[8] = 2; branches[13] = 2; branches[17] = 3; branches[22] = 2; branches[24] = 1; branches[31] = 3; branches[35] = 2; branches[48] = 1; branches[53] = 2; branches[57] = 3; branches[65] = 1; branches[72] = 2; branches[75] = 1; branches[81] = 3; branches[84] = 2; branches[91] = 3; branches[94] = 1; branches[107] = 1; branches[112] = 2; branches[114] = 2; goto case City.Sydney;
                // GardenParty2 repeats the GardenParty pairs in a section of its own.
                case City.GardenParty2:
                    branches[7] = 3; branches[11] = 3; branches[21] = 3; branches[34] = 4; goto case City.Sydney;
                // Merida writes 20 entries, from key 4 to key 114.
                case City.Merida:
                    branches[4] = 2; branches[14] = 3; branches[16] = 2; branches[22] = 1; branches[24] = 2; branches[31] = 2; branches[35] = 2; branches[45] = 2; branches[54] = 1; branches[57] = 2; branches[63] = 3; branches[72] = 3; branches[74] = 1; branches[82] = 3; branches[87] = 1; branches[91] = 2; branches[94] = 1; branches[104] = 1; branches[112] = 2; branches[114] = 1; goto case City.Sydney;
                // Brisbane writes 20 entries, from key 2 to key 116.
                case City.Brisbane:
                    branches[2] = 3; branches[13] = 1; branches[15] = 2; branches[22] = 1; branches[27] = 3; branches[32] = 3; branches[34] = 2; branches[46] = 3; branches[53] = 1; branches[57] = 2; branches[61] = 2; branches[72] = 1; branches[75] = 1; branches[81] = 3; branches[85] = 1; branches[91] = 2; branches[95] = 1; branches[106] = 1; branches[112] = 3; branches[116] = 1; goto case City.Sydney;
                // Route666 and the three Route66EventCity labels share one section, whose pairs
                // also match RoadTrip's.
                case City.Route666:
                case City.Route66EventCity2021:
                case City.Route66EventCity2022:
                case City.Route66EventCity2024:
                    branches[1] = 4; branches[15] = 4; branches[21] = 2; branches[33] = 4; branches[45] = 2; branches[54] = 3; goto case City.Sydney;
                // Philadelphia writes 20 entries, from key 8 to key 115.
                case City.Philadelphia:
                    branches[8] = 2; branches[14] = 1; branches[16] = 2; branches[23] = 3; branches[26] = 3; branches[32] = 3; branches[37] = 3; branches[41] = 2; branches[52] = 2; branches[56] = 2; branches[62] = 3; branches[74] = 2; branches[75] = 1; branches[81] = 3; branches[87] = 3; branches[91] = 3; branches[95] = 1; branches[103] = 3; branches[112] = 3; branches[115] = 2; goto case City.Sydney;
                // MoonLanding's 4 pairs (1:3, 16:3, 24:1, 31:3) are copied under MoonLanding2023
                // and MoonLanding2024.
                case City.MoonLanding:
                    branches[1] = 3; branches[16] = 3; branches[24] = 1; branches[31] = 3; goto case City.Sydney;
                // Tashkent writes 20 entries, from key 5 to key 116.
                case City.Tashkent:
                    branches[5] = 2; branches[13] = 2; branches[17] = 2; branches[23] = 1; branches[24] = 2; branches[34] = 2; branches[37] = 3; branches[48] = 3; branches[53] = 1; branches[54] = 3; branches[64] = 2; branches[72] = 3; branches[75] = 1; branches[82] = 2; branches[87] = 2; branches[93] = 3; branches[95] = 2; branches[103] = 1; branches[111] = 3; branches[116] = 3; goto case City.Sydney;
                // Nairobi writes 20 entries, from key 5 to key 114.
                case City.Nairobi:
                    branches[5] = 1; branches[12] = 1; branches[16] = 3; branches[22] = 3; branches[27] = 3; branches[33] = 3; branches[36] = 2; branches[44] = 3; branches[51] = 2; branches[56] = 3; branches[63] = 2; branches[73] = 3; branches[75] = 1; branches[81] = 1; branches[84] = 2; branches[91] = 2; branches[97] = 3; branches[101] = 1; branches[111] = 1; branches[114] = 1; goto case City.Sydney;
                // Hyderabad writes 20 entries, from key 5 to key 117.
                case City.Hyderabad:
                    branches[5] = 3; branches[13] = 3; branches[17] = 2; branches[21] = 1; branches[26] = 3; branches[32] = 1; branches[37] = 1; branches[43] = 1; branches[52] = 1; branches[54] = 3; branches[64] = 1; branches[74] = 1; branches[77] = 2; branches[82] = 3; branches[87] = 2; branches[91] = 1; branches[96] = 2; branches[103] = 1; branches[112] = 2; branches[117] = 2; goto case City.Sydney;
                // PanamaCity writes 20 entries, from key 8 to key 115.
                case City.PanamaCity:
                    branches[8] = 1; branches[13] = 2; branches[17] = 2; branches[23] = 2; branches[24] = 2; branches[33] = 1; branches[36] = 2; branches[48] = 1; branches[51] = 1; branches[58] = 2; branches[68] = 1; branches[71] = 1; branches[77] = 3; branches[83] = 3; branches[84] = 1; branches[91] = 2; branches[97] = 2; branches[105] = 3; branches[111] = 1; branches[115] = 1; goto case City.Sydney;
                // Quebec writes 20 entries, from key 6 to key 114.
                case City.Quebec:
                    branches[6] = 3; branches[12] = 1; branches[17] = 2; branches[24] = 3; branches[26] = 3; branches[31] = 2; branches[35] = 3; branches[45] = 1; branches[53] = 1; branches[56] = 3; branches[61] = 1; branches[71] = 1; branches[76] = 2; branches[82] = 1; branches[87] = 1; branches[92] = 3; branches[96] = 1; branches[106] = 2; branches[111] = 1; branches[114] = 3; goto case City.Sydney;
                // Monsterville2_ repeats the Transilvania2 pairs.
                case City.Monsterville2_:
                    branches[1] = 3; branches[18] = 4; branches[22] = 3; branches[32] = 3; branches[41] = 2; branches[56] = 4; goto case City.Sydney;
                // Wellington writes 20 entries, from key 5 to key 116.
                case City.Wellington:
                    branches[5] = 1; branches[13] = 2; branches[15] = 3; branches[22] = 2; branches[25] = 1; branches[34] = 1; branches[37] = 2; branches[46] = 2; branches[54] = 2; branches[57] = 3; branches[61] = 2; branches[72] = 2; branches[77] = 2; branches[83] = 3; branches[87] = 3; branches[94] = 3; branches[97] = 2; branches[104] = 3; branches[113] = 2; branches[116] = 2; goto case City.Sydney;
                // Quito writes 20 entries, from key 3 to key 114.
                case City.Quito:
                    branches[3] = 1; branches[12] = 2; branches[14] = 3; branches[22] = 1; branches[27] = 1; branches[33] = 1; branches[34] = 1; branches[47] = 2; branches[53] = 1; branches[54] = 3; branches[63] = 2; branches[72] = 3; branches[76] = 2; branches[81] = 1; branches[87] = 2; branches[93] = 2; branches[97] = 2; branches[104] = 2; branches[112] = 3; branches[114] = 1; goto case City.Sydney;
                // York writes 20 entries, from key 3 to key 115.
                case City.York:
                    branches[3] = 3; branches[14] = 2; branches[17] = 2; branches[24] = 1; branches[26] = 1; branches[31] = 1; branches[36] = 3; branches[47] = 3; branches[52] = 3; branches[56] = 3; branches[62] = 2; branches[73] = 2; branches[77] = 2; branches[84] = 2; branches[87] = 2; branches[91] = 2; branches[97] = 1; branches[103] = 1; branches[113] = 1; branches[115] = 2; goto case City.Sydney;
                // SantaWorkshop2019_ repeats the NorthPole2 pairs.
                case City.SantaWorkshop2019_:
                    branches[8] = 4; branches[18] = 3; branches[27] = 2; branches[33] = 1; branches[44] = 2; branches[52] = 3; goto case City.Sydney;
                // Anchorage writes 20 entries, from key 1 to key 116.
                case City.Anchorage:
                    branches[1] = 2; branches[12] = 1; branches[17] = 1; branches[22] = 3; branches[26] = 1; branches[31] = 3; branches[37] = 1; branches[48] = 2; branches[51] = 2; branches[56] = 2; branches[67] = 1; branches[73] = 2; branches[77] = 2; branches[81] = 3; branches[87] = 1; branches[93] = 1; branches[96] = 2; branches[108] = 1; branches[113] = 1; branches[116] = 1; goto case City.Sydney;
                // Tallinn writes 20 entries, from key 5 to key 117.
                case City.Tallinn:
                    branches[5] = 2; branches[11] = 2; branches[15] = 3; branches[23] = 1; branches[25] = 3; branches[32] = 3; branches[37] = 1; branches[44] = 2; branches[52] = 2; branches[56] = 2; branches[67] = 2; branches[74] = 1; branches[75] = 3; branches[83] = 2; branches[86] = 2; branches[91] = 2; branches[96] = 2; branches[105] = 2; branches[113] = 1; branches[117] = 3; goto case City.Sydney;
                // Alexandria writes 20 entries, from key 2 to key 116.
                case City.Alexandria:
                    branches[2] = 2; branches[13] = 2; branches[14] = 3; branches[21] = 3; branches[24] = 3; branches[34] = 1; branches[35] = 3; branches[43] = 3; branches[54] = 3; branches[56] = 3; branches[66] = 2; branches[71] = 3; branches[76] = 2; branches[83] = 1; branches[86] = 3; branches[91] = 2; branches[95] = 1; branches[108] = 2; branches[114] = 1; branches[116] = 3; goto case City.Sydney;
                // Madrid writes 20 entries, from key 1 to key 115.
                case City.Madrid:
                    branches[1] = 3; branches[14] = 1; branches[17] = 1; branches[21] = 2; branches[25] = 1; branches[32] = 2; branches[34] = 3; branches[45] = 2; branches[51] = 3; branches[55] = 3; branches[66] = 1; branches[74] = 3; branches[76] = 3; branches[84] = 2; branches[85] = 2; branches[93] = 3; branches[94] = 1; branches[108] = 1; branches[111] = 1; branches[115] = 3; goto case City.Sydney;
                // KeyWest is the second city that assigns key 0. Its value there, 10, is the only
                // value above 4 written anywhere in this switch, so callers must not assume values
                // stay within 1 to 4.
                case City.KeyWest:
                    branches[0] = 10; branches[3] = 3; branches[12] = 2; branches[15] = 3; branches[21] = 1; branches[26] = 2; branches[32] = 1; branches[36] = 3; branches[43] = 2; branches[54] = 2; branches[55] = 3; branches[64] = 1; branches[73] = 1; branches[77] = 2; branches[83] = 3; branches[86] = 3; branches[91] = 3; branches[96] = 2; branches[107] = 2; branches[114] = 2; branches[117] = 2; goto case City.Sydney;
                // Kyiv writes 20 entries, from key 5 to key 115.
                case City.Kyiv:
                    branches[5] = 1; branches[12] = 3; branches[16] = 2; branches[21] = 1; branches[26] = 3; branches[34] = 2; branches[37] = 2; branches[43] = 1; branches[52] = 2; branches[56] = 1; branches[67] = 3; branches[73] = 1; branches[75] = 2; branches[84] = 2; branches[86] = 3; branches[93] = 3; branches[97] = 2; branches[107] = 3; branches[112] = 3; branches[115] = 2; goto case City.Sydney;
                // Antananarivo writes 20 entries, from key 8 to key 115.
                case City.Antananarivo:
                    branches[8] = 2; branches[11] = 3; branches[17] = 3; branches[24] = 2; branches[25] = 3; branches[33] = 2; branches[35] = 1; branches[46] = 3; branches[51] = 3; branches[56] = 3; branches[64] = 3; branches[72] = 2; branches[77] = 3; branches[82] = 1; branches[85] = 2; branches[93] = 3; branches[94] = 2; branches[101] = 3; branches[111] = 3; branches[115] = 2; goto case City.Sydney;
                // StLouis writes 20 entries, from key 6 to key 116.
                case City.StLouis:
                    branches[6] = 2; branches[11] = 3; branches[16] = 2; branches[21] = 1; branches[25] = 3; branches[31] = 3; branches[36] = 2; branches[44] = 3; branches[52] = 1; branches[55] = 1; branches[63] = 3; branches[74] = 2; branches[75] = 3; branches[84] = 1; branches[87] = 2; branches[94] = 1; branches[96] = 1; branches[101] = 1; branches[112] = 2; branches[116] = 2; goto case City.Sydney;
                // Valletta writes 20 entries, from key 1 to key 115.
                case City.Valletta:
                    branches[1] = 3; branches[11] = 1; branches[16] = 2; branches[22] = 3; branches[26] = 3; branches[31] = 3; branches[34] = 1; branches[47] = 1; branches[52] = 2; branches[54] = 1; branches[63] = 3; branches[73] = 3; branches[77] = 2; branches[82] = 2; branches[84] = 2; branches[93] = 3; branches[95] = 3; branches[103] = 3; branches[114] = 3; branches[115] = 2; goto case City.Sydney;
                // Jakarta writes 20 entries, from key 1 to key 115.
                case City.Jakarta:
                    branches[1] = 2; branches[14] = 3; branches[17] = 2; branches[24] = 3; branches[26] = 2; branches[32] = 3; branches[34] = 3; branches[47] = 3; branches[51] = 2; branches[55] = 2; branches[65] = 1; branches[71] = 1; branches[76] = 2; branches[82] = 3; branches[87] = 3; branches[92] = 2; branches[95] = 2; branches[105] = 1; branches[112] = 3; branches[115] = 1; goto case City.Sydney;
                // BBQParty2_ and BBQParty3_ share one section, whose pairs match BBQParty's.
                case City.BBQParty2_:
                case City.BBQParty3_:
                    branches[8] = 1; branches[15] = 3; branches[27] = 2; branches[33] = 3; goto case City.Sydney;
                // Santiago writes 20 entries, from key 6 to key 117.
                case City.Santiago:
                    branches[6] = 1; branches[11] = 3; branches[17] = 1; branches[24] = 2; branches[25] = 2; branches[32] = 2; branches[34] = 1; branches[48] = 2; branches[52] = 2; branches[57] = 1; branches[67] = 1; branches[71] = 1; branches[74] = 3; branches[81] = 2; branches[87] = 3; branches[91] = 1; branches[96] = 3; branches[102] = 2; branches[114] = 2; branches[117] = 3; goto case City.Sydney;
                // Atlanta writes 20 entries, from key 2 to key 117.
                case City.Atlanta:
                    branches[2] = 1; branches[14] = 3; branches[17] = 2; branches[24] = 1; branches[25] = 2; branches[32] = 1; branches[37] = 1; branches[45] = 3; branches[54] = 1; branches[57] = 1; branches[61] = 2; branches[73] = 2; branches[74] = 1; branches[84] = 2; branches[85] = 3; branches[91] = 3; branches[97] = 1; branches[101] = 1; branches[111] = 1; branches[117] = 2; goto case City.Sydney;
                // Oslo writes 20 entries, from key 2 to key 115.
                case City.Oslo:
                    branches[2] = 1; branches[12] = 1; branches[17] = 1; branches[21] = 2; branches[25] = 2; branches[31] = 3; branches[35] = 2; branches[45] = 1; branches[51] = 3; branches[54] = 3; branches[68] = 2; branches[72] = 2; branches[76] = 1; branches[82] = 1; branches[86] = 2; branches[92] = 1; branches[95] = 2; branches[105] = 2; branches[111] = 3; branches[115] = 3; goto case City.Sydney;
                // Three SpaceCamp labels share one section, whose pairs match SpaceCamp's.
                case City.SpaceCamp2:
                case City.SpaceCamp2022:
                case City.SpaceCamp2024:
                    branches[3] = 3; branches[11] = 3; branches[23] = 2; branches[35] = 2; goto case City.Sydney;
                // Kazan writes 20 entries, from key 2 to key 116.
                case City.Kazan:
                    branches[2] = 2; branches[13] = 2; branches[17] = 2; branches[23] = 3; branches[24] = 2; branches[34] = 2; branches[37] = 2; branches[46] = 3; branches[51] = 2; branches[54] = 2; branches[63] = 3; branches[72] = 2; branches[74] = 2; branches[82] = 1; branches[84] = 2; branches[93] = 1; branches[94] = 2; branches[104] = 2; branches[111] = 2; branches[116] = 2; goto case City.Sydney;
                // Salvador writes 20 entries, from key 5 to key 115.
                case City.Salvador:
                    branches[5] = 2; branches[11] = 2; branches[14] = 1; branches[24] = 3; branches[27] = 2; branches[33] = 1; branches[35] = 1; branches[42] = 3; branches[52] = 3; branches[56] = 2; branches[61] = 1; branches[73] = 1; branches[76] = 3; branches[83] = 2; branches[84] = 2; branches[93] = 1; branches[94] = 1; branches[103] = 2; branches[111] = 3; branches[115] = 1; goto case City.Sydney;
                // HalloweenCandyFactory's 4 pairs (14:1, 26:3, 32:1, 54:2) are repeated under
                // HalloweenCandyFactory2023.
                case City.HalloweenCandyFactory:
                    branches[14] = 1; branches[26] = 3; branches[32] = 1; branches[54] = 2; goto case City.Sydney;
                // Cardiff writes 20 entries, from key 2 to key 115.
                case City.Cardiff:
                    branches[2] = 1; branches[12] = 3; branches[16] = 1; branches[22] = 3; branches[26] = 3; branches[33] = 3; branches[34] = 3; branches[43] = 3; branches[53] = 2; branches[56] = 2; branches[64] = 3; branches[73] = 2; branches[77] = 1; branches[82] = 2; branches[86] = 3; branches[93] = 3; branches[95] = 1; branches[105] = 2; branches[111] = 3; branches[115] = 3; goto case City.Sydney;
                // NizhnyNovgorod writes 20 entries, from key 5 to key 115.
                case City.NizhnyNovgorod:
                    branches[5] = 2; branches[11] = 2; branches[16] = 1; branches[24] = 2; branches[25] = 2; branches[32] = 1; branches[34] = 2; branches[47] = 3; branches[52] = 1; branches[55] = 3; branches[61] = 2; branches[73] = 3; branches[76] = 1; branches[83] = 3; branches[93] = 1; branches[94] = 3; branches[96] = 2; branches[105] = 1; branches[114] = 1; branches[115] = 1; goto case City.Sydney;
                // Both ChristmasTreeContest labels share one section and get six entries: 2:3,
                // 13:1, 26:2, 32:1, 41:1 and 50:1.
                case City.ChristmasTreeContest:
                case City.ChristmasTreeContest2022:
                    branches[2] = 3; branches[13] = 1; branches[26] = 2; branches[32] = 1; branches[41] = 1; branches[50] = 1; goto case City.Sydney;
                // Minneapolis writes 20 entries, from key 8 to key 114.
                case City.Minneapolis:
                    branches[8] = 2; branches[11] = 3; branches[17] = 2; branches[21] = 3; branches[26] = 2; branches[34] = 1; branches[35] = 1; branches[41] = 1; branches[54] = 2; branches[56] = 1; branches[65] = 2; branches[71] = 3; branches[75] = 2; branches[82] = 1; branches[86] = 3; branches[94] = 1; branches[95] = 1; branches[107] = 3; branches[111] = 3; branches[114] = 2; goto case City.Sydney;
                // PortLouis writes 20 entries, from key 4 to key 115.
                case City.PortLouis:
                    branches[4] = 2; branches[13] = 1; branches[14] = 2; branches[23] = 1; branches[24] = 2; branches[31] = 2; branches[36] = 3; branches[42] = 3; branches[52] = 3; branches[57] = 2; branches[61] = 1; branches[74] = 2; branches[76] = 3; branches[81] = 2; branches[86] = 2; branches[94] = 3; branches[97] = 2; branches[101] = 3; branches[113] = 1; branches[115] = 3; goto case City.Sydney;
                // ChiangMai writes 20 entries, from key 1 to key 115.
                case City.ChiangMai:
                    branches[1] = 2; branches[13] = 3; branches[15] = 2; branches[21] = 3; branches[24] = 2; branches[34] = 3; branches[37] = 3; branches[44] = 1; branches[51] = 1; branches[55] = 3; branches[65] = 3; branches[72] = 3; branches[75] = 2; branches[81] = 2; branches[87] = 2; branches[92] = 3; branches[94] = 3; branches[107] = 3; branches[113] = 3; branches[115] = 3; goto case City.Sydney;
                // Edmonton writes 20 entries, from key 2 to key 117.
                case City.Edmonton:
                    branches[2] = 2; branches[12] = 1; branches[15] = 1; branches[22] = 3; branches[24] = 1; branches[32] = 1; branches[37] = 1; branches[44] = 3; branches[53] = 3; branches[57] = 2; branches[67] = 2; branches[71] = 1; branches[76] = 2; branches[84] = 1; branches[86] = 3; branches[93] = 3; branches[94] = 3; branches[108] = 1; branches[112] = 2; branches[117] = 2; goto case City.Sydney;
                // Denver writes 20 entries, from key 8 to key 114.
                case City.Denver:
                    branches[8] = 3; branches[11] = 3; branches[17] = 3; branches[23] = 3; branches[26] = 2; branches[32] = 2; branches[35] = 2; branches[48] = 3; branches[54] = 1; branches[55] = 1; branches[66] = 2; branches[74] = 1; branches[75] = 2; branches[81] = 3; branches[84] = 1; branches[91] = 1; branches[94] = 1; branches[108] = 2; branches[112] = 2; branches[114] = 2; goto case City.Sydney;
                // EmeraldGrove2021 repeats the EmeraldGrove pairs.
                case City.EmeraldGrove2021:
                    branches[1] = 3; branches[12] = 3; branches[23] = 3; branches[27] = 4; branches[35] = 3; goto case City.Sydney;
                // Pretoria writes 20 entries, from key 5 to key 115.
                case City.Pretoria:
                    branches[5] = 1; branches[14] = 2; branches[17] = 2; branches[21] = 2; branches[27] = 1; branches[32] = 1; branches[34] = 3; branches[41] = 1; branches[52] = 3; branches[57] = 3; branches[65] = 3; branches[72] = 1; branches[77] = 3; branches[83] = 2; branches[85] = 3; branches[91] = 1; branches[94] = 3; branches[103] = 2; branches[112] = 2; branches[115] = 3; goto case City.Sydney;
                // Vilnius writes 20 entries, from key 6 to key 114.
                case City.Vilnius:
                    branches[6] = 3; branches[12] = 1; branches[17] = 2; branches[22] = 1; branches[24] = 3; branches[32] = 2; branches[35] = 1; branches[42] = 2; branches[54] = 1; branches[56] = 2; branches[65] = 2; branches[73] = 2; branches[74] = 3; branches[82] = 3; branches[86] = 2; branches[91] = 2; branches[96] = 1; branches[106] = 3; branches[113] = 3; branches[114] = 2; goto case City.Sydney;
                // Brasilia writes 20 entries, from key 4 to key 114.
                case City.Brasilia:
                    branches[4] = 1; branches[14] = 1; branches[18] = 2; branches[23] = 1; branches[26] = 1; branches[32] = 1; branches[37] = 1; branches[45] = 1; branches[53] = 1; branches[56] = 2; branches[63] = 2; branches[71] = 1; branches[74] = 1; branches[84] = 1; branches[86] = 2; branches[91] = 3; branches[95] = 2; branches[103] = 1; branches[112] = 3; branches[114] = 1; goto case City.Sydney;
                // DarEsSalaam writes 20 entries, from key 2 to key 117.
                case City.DarEsSalaam:
                    branches[2] = 3; branches[12] = 1; branches[14] = 3; branches[21] = 2; branches[26] = 3; branches[34] = 3; branches[37] = 1; branches[46] = 2; branches[52] = 1; branches[55] = 2; branches[66] = 1; branches[72] = 2; branches[74] = 1; branches[82] = 1; branches[87] = 1; branches[94] = 2; branches[95] = 2; branches[107] = 2; branches[112] = 1; branches[117] = 2; goto case City.Sydney;
                // Bucharest writes 20 entries, from key 1 to key 114.
                case City.Bucharest:
                    branches[1] = 3; branches[13] = 1; branches[16] = 2; branches[23] = 3; branches[25] = 2; branches[34] = 3; branches[37] = 1; branches[45] = 1; branches[52] = 3; branches[57] = 1; branches[65] = 2; branches[71] = 3; branches[75] = 3; branches[84] = 1; branches[87] = 1; branches[93] = 3; branches[95] = 1; branches[106] = 3; branches[113] = 2; branches[114] = 1; goto case City.Sydney;
                // Durban writes 20 entries, from key 1 to key 116.
                case City.Durban:
                    branches[1] = 2; branches[12] = 2; branches[16] = 1; branches[23] = 1; branches[26] = 2; branches[32] = 2; branches[34] = 2; branches[43] = 3; branches[52] = 3; branches[57] = 1; branches[66] = 3; branches[72] = 1; branches[77] = 2; branches[81] = 2; branches[84] = 2; branches[93] = 1; branches[94] = 3; branches[102] = 3; branches[113] = 1; branches[116] = 1; goto case City.Sydney;
                // LaPaz writes 20 entries, from key 5 to key 116.
                case City.LaPaz:
                    branches[5] = 3; branches[12] = 2; branches[16] = 1; branches[21] = 2; branches[25] = 2; branches[32] = 3; branches[37] = 1; branches[43] = 1; branches[54] = 2; branches[56] = 2; branches[64] = 3; branches[72] = 1; branches[75] = 3; branches[81] = 3; branches[84] = 2; branches[91] = 1; branches[94] = 2; branches[103] = 2; branches[113] = 3; branches[116] = 3; goto case City.Sydney;
                // Four BackToSchool labels share one section. Its 6 pairs (4:3, 17:3, 26:1, 35:2,
                // 45:1, 55:3) are also written separately under CreepyVillage, ChildrensDay2023,
                // NapaWineValley, ChildrensDay2024 and Thanksgiving2024, the most-repeated table
                // in the switch.
                case City.BackToSchool2021:
                case City.BackToSchool2022:
                case City.BackToSchool2023:
                case City.BackToSchool2024:
                    branches[4] = 3; branches[17] = 3; branches[26] = 1; branches[35] = 2; branches[45] = 1; branches[55] = 3; goto case City.Sydney;
                // Dallas writes 20 entries, from key 5 to key 115.
                case City.Dallas:
                    branches[5] = 1; branches[13] = 2; branches[14] = 3; branches[21] = 3; branches[26] = 1; branches[33] = 3; branches[34] = 3; branches[48] = 3; branches[52] = 1; branches[54] = 2; branches[66] = 3; branches[71] = 3; branches[75] = 2; branches[84] = 1; branches[85] = 3; branches[92] = 1; branches[96] = 1; branches[104] = 2; branches[114] = 2; branches[115] = 1; goto case City.Sydney;
                // Kampala writes 20 entries, from key 2 to key 115.
                case City.Kampala:
                    branches[2] = 2; branches[14] = 3; branches[17] = 3; branches[22] = 3; branches[25] = 3; branches[32] = 3; branches[35] = 1; branches[41] = 1; branches[52] = 2; branches[57] = 2; branches[63] = 3; branches[73] = 1; branches[76] = 1; branches[83] = 2; branches[84] = 2; branches[93] = 2; branches[95] = 1; branches[103] = 1; branches[111] = 1; branches[115] = 3; goto case City.Sydney;
                // Perth writes 20 entries, from key 2 to key 114.
                case City.Perth:
                    branches[2] = 1; branches[13] = 1; branches[16] = 1; branches[22] = 3; branches[26] = 1; branches[33] = 1; branches[34] = 2; branches[48] = 2; branches[53] = 3; branches[57] = 3; branches[67] = 3; branches[71] = 3; branches[77] = 1; branches[83] = 2; branches[84] = 3; branches[91] = 2; branches[95] = 1; branches[107] = 1; branches[111] = 2; branches[114] = 1; goto case City.Sydney;
                // Warsaw writes 20 entries, from key 5 to key 114.
                case City.Warsaw:
                    branches[5] = 3; branches[12] = 2; branches[17] = 2; branches[22] = 3; branches[27] = 1; branches[35] = 2; branches[36] = 3; branches[46] = 3; branches[53] = 2; branches[56] = 1; branches[66] = 3; branches[76] = 1; branches[77] = 3; branches[81] = 2; branches[86] = 2; branches[91] = 2; branches[96] = 2; branches[101] = 3; branches[111] = 1; branches[114] = 2; goto case City.Sydney;
                // Houston writes 20 entries, from key 5 to key 114.
                case City.Houston:
                    branches[5] = 3; branches[14] = 3; branches[15] = 1; branches[21] = 2; branches[26] = 3; branches[31] = 2; branches[32] = 3; branches[44] = 3; branches[51] = 2; branches[52] = 2; branches[67] = 2; branches[72] = 3; branches[74] = 2; branches[82] = 1; branches[86] = 1; branches[91] = 3; branches[94] = 1; branches[102] = 1; branches[111] = 1; branches[114] = 1; goto case City.Sydney;
                // Montevideo writes 20 entries, from key 1 to key 117.
                case City.Montevideo:
                    branches[1] = 2; branches[11] = 2; branches[15] = 1; branches[22] = 3; branches[26] = 3; branches[31] = 2; branches[33] = 1; branches[47] = 3; branches[54] = 2; branches[55] = 3; branches[66] = 3; branches[73] = 2; branches[75] = 1; branches[85] = 3; branches[87] = 3; branches[92] = 1; branches[97] = 2; branches[106] = 2; branches[115] = 2; branches[117] = 2; goto case City.Sydney;
                // TheSweetShop2021 repeats TheSweetShop's pairs.
                case City.TheSweetShop2021:
                    branches[8] = 3; branches[11] = 2; branches[27] = 3; branches[34] = 3; branches[46] = 2; branches[51] = 2; goto case City.Sydney;
                // Calgary writes 20 entries, from key 7 to key 117.
                case City.Calgary:
                    branches[7] = 2; branches[15] = 3; branches[17] = 1; branches[26] = 3; branches[27] = 3; branches[32] = 2; branches[37] = 1; branches[46] = 2; branches[52] = 1; branches[55] = 1; branches[67] = 2; branches[71] = 2; branches[74] = 3; branches[81] = 3; branches[83] = 2; branches[92] = 1; branches[93] = 2; branches[102] = 3; branches[111] = 2; branches[117] = 1; goto case City.Sydney;
                // Nutcracker2021 gets six entries: 2:3, 14:3, 24:3, 34:3, 44:1 and 54:1.
                case City.Nutcracker2021:
                    branches[2] = 3; branches[14] = 3; branches[24] = 3; branches[34] = 3; branches[44] = 1; branches[54] = 1; goto case City.Sydney;
                // Zurich writes 20 entries, from key 4 to key 116.
                case City.Zurich:
                    branches[4] = 3; branches[11] = 3; branches[14] = 1; branches[24] = 3; branches[25] = 3; branches[34] = 2; branches[36] = 3; branches[45] = 3; branches[52] = 2; branches[55] = 3; branches[63] = 2; branches[76] = 2; branches[77] = 3; branches[83] = 3; branches[85] = 3; branches[91] = 3; branches[95] = 2; branches[103] = 1; branches[115] = 2; branches[116] = 2; goto case City.Sydney;
                // SweetheartIsland2021 repeats the SweetheartIsland pairs.
                case City.SweetheartIsland2021:
                    branches[4] = 4; branches[11] = 2; branches[23] = 3; branches[33] = 3; goto case City.Sydney;
                // Monterrey writes 20 entries, from key 5 to key 117.
                case City.Monterrey:
                    branches[5] = 2; branches[11] = 2; branches[14] = 1; branches[23] = 1; branches[27] = 3; branches[34] = 2; branches[36] = 3; branches[42] = 1; branches[51] = 1; branches[54] = 2; branches[63] = 2; branches[72] = 3; branches[77] = 2; branches[84] = 2; branches[87] = 3; branches[91] = 2; branches[94] = 3; branches[102] = 2; branches[111] = 1; branches[117] = 3; goto case City.Sydney;
                // Detroit writes 20 entries, from key 6 to key 116.
                case City.Detroit:
                    branches[6] = 2; branches[13] = 3; branches[15] = 2; branches[24] = 3; branches[26] = 3; branches[32] = 2; branches[36] = 3; branches[47] = 2; branches[52] = 2; branches[55] = 1; branches[62] = 3; branches[72] = 2; branches[73] = 1; branches[84] = 3; branches[85] = 2; branches[94] = 1; branches[97] = 3; branches[101] = 3; branches[112] = 1; branches[116] = 1; goto case City.Sydney;
                // GqeberhaFormerPortElizabeth writes 20 entries, from key 2 to key 117.
                case City.GqeberhaFormerPortElizabeth:
                    branches[2] = 2; branches[12] = 2; branches[17] = 1; branches[24] = 2; branches[27] = 1; branches[35] = 3; branches[37] = 1; branches[47] = 3; branches[53] = 1; branches[56] = 2; branches[64] = 1; branches[71] = 2; branches[72] = 3; branches[84] = 2; branches[87] = 3; branches[93] = 3; branches[96] = 1; branches[104] = 3; branches[114] = 3; branches[117] = 1; goto case City.Sydney;
                // FoodFest2022's 6 pairs (3:3, 16:3, 24:2, 37:3, 46:2, 57:2) are copied under
                // FoodFest2023.
                case City.FoodFest2022:
                    branches[3] = 3; branches[16] = 3; branches[24] = 2; branches[37] = 3; branches[46] = 2; branches[57] = 2; goto case City.Sydney;
                // Bratislava writes 20 entries, from key 6 to key 116.
                case City.Bratislava:
                    branches[6] = 3; branches[11] = 1; branches[13] = 2; branches[21] = 3; branches[26] = 3; branches[32] = 2; branches[35] = 2; branches[46] = 3; branches[52] = 2; branches[57] = 2; branches[63] = 3; branches[73] = 1; branches[77] = 1; branches[86] = 1; branches[87] = 1; branches[91] = 2; branches[94] = 2; branches[103] = 3; branches[113] = 2; branches[116] = 2; goto case City.Sydney;
                // Cartagena writes 20 entries, from key 1 to key 114.
                case City.Cartagena:
                    branches[1] = 2; branches[11] = 2; branches[16] = 1; branches[23] = 3; branches[24] = 3; branches[34] = 3; branches[35] = 2; branches[44] = 2; branches[51] = 2; branches[53] = 2; branches[61] = 2; branches[72] = 2; branches[75] = 2; branches[85] = 3; branches[87] = 3; branches[91] = 2; branches[95] = 2; branches[105] = 3; branches[113] = 2; branches[114] = 2; goto case City.Sydney;
                // JackAndTheBeanStalk2022's 6 pairs (6:3, 16:3, 26:1, 38:1, 45:3, 57:1) are
                // repeated in the section shared by JackAndTheBeanStalk2023 and
                // JackAndTheBeanStalk2024.
                case City.JackAndTheBeanStalk2022:
                    branches[6] = 3; branches[16] = 3; branches[26] = 1; branches[38] = 1; branches[45] = 3; branches[57] = 1; goto case City.Sydney;
                // Osaka's 20 pairs are written out again, identically, under Islamabad.
                case City.Osaka:
                    branches[3] = 2; branches[11] = 3; branches[12] = 1; branches[24] = 3; branches[25] = 3; branches[36] = 2; branches[37] = 1; branches[41] = 3; branches[51] = 3; branches[56] = 1; branches[65] = 1; branches[73] = 2; branches[74] = 1; branches[82] = 3; branches[85] = 1; branches[91] = 2; branches[93] = 2; branches[101] = 3; branches[111] = 2; branches[116] = 1; goto case City.Sydney;
                // Albuquerque writes 20 entries, from key 6 to key 117.
                case City.Albuquerque:
                    branches[6] = 1; branches[12] = 2; branches[16] = 1; branches[23] = 2; branches[26] = 3; branches[31] = 2; branches[32] = 1; branches[42] = 3; branches[51] = 2; branches[52] = 1; branches[61] = 3; branches[74] = 2; branches[77] = 1; branches[81] = 3; branches[82] = 3; branches[92] = 2; branches[96] = 1; branches[107] = 2; branches[114] = 2; branches[117] = 3; goto case City.Sydney;
                // SummerCamp2022 repeats SummerCamp's pairs.
                case City.SummerCamp2022:
                    branches[3] = 4; branches[17] = 2; branches[28] = 3; branches[32] = 2; goto case City.Sydney;
                // Brussels writes 20 entries, from key 2 to key 114.
                case City.Brussels:
                    branches[2] = 1; branches[12] = 1; branches[14] = 3; branches[23] = 2; branches[24] = 3; branches[31] = 3; branches[33] = 2; branches[43] = 2; branches[56] = 2; branches[57] = 2; branches[67] = 2; branches[72] = 1; branches[76] = 3; branches[83] = 2; branches[84] = 3; branches[94] = 2; branches[97] = 1; branches[105] = 1; branches[113] = 2; branches[114] = 2; goto case City.Sydney;
                // Birthday8's 6 pairs are repeated exactly under Birthday9. Birthday10 differs
                // from them only in its first key (6 instead of 3) and its last key (55 instead of
                // 56).
                case City.Birthday8:
                    branches[3] = 1; branches[17] = 2; branches[25] = 3; branches[36] = 2; branches[47] = 3; branches[56] = 3; goto case City.Sydney;
                // Cusco writes 20 entries, from key 7 to key 115.
                case City.Cusco:
                    branches[7] = 3; branches[11] = 2; branches[12] = 2; branches[22] = 2; branches[26] = 3; branches[33] = 2; branches[34] = 1; branches[46] = 3; branches[52] = 2; branches[53] = 2; branches[61] = 1; branches[73] = 2; branches[77] = 1; branches[84] = 2; branches[86] = 3; branches[94] = 2; branches[97] = 3; branches[101] = 2; branches[112] = 3; branches[115] = 2; goto case City.Sydney;
                // Both CreepyVillage labels share a section whose pairs match the BackToSchool
                // table.
                case City.CreepyVillage2022:
                case City.CreepyVillage2024:
                    branches[4] = 3; branches[17] = 3; branches[26] = 1; branches[35] = 2; branches[45] = 1; branches[55] = 3; goto case City.Sydney;
                // Ljubljana writes 20 entries, from key 5 to key 117.
                case City.Ljubljana:
                    branches[5] = 3; branches[11] = 2; branches[16] = 1; branches[22] = 2; branches[23] = 3; branches[35] = 1; branches[36] = 2; branches[45] = 2; branches[56] = 1; branches[57] = 1; branches[62] = 2; branches[71] = 2; branches[77] = 3; branches[83] = 2; branches[84] = 1; branches[91] = 3; branches[97] = 2; branches[105] = 3; branches[115] = 2; branches[117] = 2; goto case City.Sydney;
                // Portland and Glasgow share 18 of their 20 pairs. Portland has 5:1 and 35:3 where
                // Glasgow has 6:1 and 37:3.
                case City.Portland:
                    branches[5] = 1; branches[12] = 3; branches[13] = 2; branches[24] = 3; branches[25] = 2; branches[33] = 2; branches[35] = 3; branches[46] = 2; branches[51] = 2; branches[55] = 2; branches[63] = 1; branches[71] = 1; branches[73] = 1; branches[83] = 1; branches[87] = 2; branches[91] = 3; branches[96] = 1; branches[103] = 3; branches[111] = 3; branches[116] = 2; goto case City.Sydney;
                // SantaWorkshop2022 repeats the Halloween pairs, not the NorthPole2 pairs used by
                // the other SantaWorkshop labels.
                case City.SantaWorkshop2022:
                    branches[8] = 2; branches[14] = 3; branches[27] = 2; branches[37] = 1; branches[44] = 2; branches[52] = 3; goto case City.Sydney;
                // Washington's 20 pairs are repeated exactly under Marseille and Zagreb, three
                // separate sections.
                case City.Washington:
                    branches[3] = 2; branches[15] = 2; branches[16] = 2; branches[25] = 1; branches[26] = 3; branches[31] = 1; branches[33] = 3; branches[47] = 2; branches[51] = 3; branches[55] = 3; branches[63] = 3; branches[71] = 2; branches[74] = 2; branches[81] = 3; branches[87] = 2; branches[95] = 2; branches[96] = 3; branches[107] = 1; branches[114] = 2; branches[117] = 2; goto case City.Sydney;
                // Glasgow writes 20 entries, from key 6 to key 116.
                case City.Glasgow:
                    branches[6] = 1; branches[12] = 3; branches[13] = 2; branches[24] = 3; branches[25] = 2; branches[33] = 2; branches[37] = 3; branches[46] = 2; branches[51] = 2; branches[55] = 2; branches[63] = 1; branches[71] = 1; branches[73] = 1; branches[83] = 1; branches[87] = 2; branches[91] = 3; branches[96] = 1; branches[103] = 3; branches[111] = 3; branches[116] = 2; goto case City.Sydney;
                // Yerevan writes 20 entries, from key 2 to key 117.
                case City.Yerevan:
                    branches[2] = 3; branches[14] = 1; branches[16] = 2; branches[22] = 3; branches[27] = 2; branches[34] = 3; branches[35] = 1; branches[44] = 3; branches[52] = 2; branches[55] = 2; branches[63] = 2; branches[76] = 2; branches[77] = 2; branches[84] = 3; branches[87] = 1; branches[94] = 1; branches[96] = 2; branches[103] = 2; branches[114] = 1; branches[117] = 2; goto case City.Sydney;
                // EmeraldGrove2023 repeats the EmeraldGrove pairs.
                case City.EmeraldGrove2023:
                    branches[1] = 3; branches[12] = 3; branches[23] = 3; branches[27] = 4; branches[35] = 3; goto case City.Sydney;
                // Sapporo's 20 pairs, spread over separate lines, differ from Sacramento's only in
                // that Sapporo writes 25:2 where Sacramento writes 27:2.
                case City.Sapporo:
                    branches[5] = 1;
                    branches[14] = 2;
                    branches[15] = 3;
                    branches[23] = 3;
                    branches[25] = 2;
                    branches[33] = 2;
                    branches[37] = 1;
                    branches[46] = 3;
                    branches[53] = 2;
                    branches[57] = 1;
                    branches[65] = 2;
                    branches[73] = 2;
                    branches[77] = 1;
                    branches[81] = 3;
                    branches[85] = 3;
                    branches[93] = 2;
                    branches[96] = 1;
                    branches[107] = 2;
                    branches[113] = 2;
                    branches[116] = 2;
                    goto case City.Sydney;
                // Nantes writes 20 entries, from key 6 to key 115.
                case City.Nantes:
                    branches[6] = 3; branches[11] = 3; branches[12] = 1;
                    branches[21] = 2; branches[23] = 2; branches[31] = 2; branches[35] = 2; branches[43] = 2; branches[52] = 1;
                    branches[56] = 1; branches[61] = 1; branches[76] = 3; branches[77] = 2; branches[82] = 2; branches[86] = 3; branches[97] = 2; branches[98] = 2; branches[102] = 3; branches[111] = 1; branches[115] = 3;
                    goto case City.Sydney;
                // Dakar's 20 pairs are repeated exactly under Hamilton.
                case City.Dakar:
                    branches[3] = 3; branches[12] = 2; branches[16] = 2; branches[21] = 3; branches[26] = 2;
                    branches[32] = 1; branches[33] = 2; branches[41] = 1; branches[52] = 1; branches[55] = 2; branches[64] = 3; branches[74] = 2; branches[76] = 1; branches[82] = 2; branches[87] = 2;
                    branches[91] = 2; branches[94] = 3; branches[105] = 1; branches[113] = 2; branches[117] = 3;
                    goto case City.Sydney;
                // AlicesAdventuresInWonderland2023's 6 pairs (7:3, 15:1, 26:1, 36:3, 45:2, 57:2)
                // are copied under the 2024 label.
                case City.AlicesAdventuresInWonderland2023:
                    branches[7] = 3; branches[15] = 1; branches[26] = 1; branches[36] = 3; branches[45] = 2; branches[57] = 2; goto case City.Sydney;
                // GardenParty2023 repeats the GardenParty pairs.
                case City.GardenParty2023:
                    branches[7] = 3; branches[11] = 3; branches[21] = 3; branches[34] = 4; goto case City.Sydney;
                // FoodFest2023 repeats FoodFest2022's pairs.
                case City.FoodFest2023:
                    branches[3] = 3; branches[16] = 3; branches[24] = 2; branches[37] = 3; branches[46] = 2; branches[57] = 2; goto case City.Sydney;
                // SanJose writes 20 entries, from key 5 to key 116.
                case City.SanJose:
                    branches[5] = 3; branches[12] = 3;
                    branches[15] = 2; branches[22] = 1; branches[27] = 2; branches[32] = 3; branches[34] = 1; branches[46] = 1; branches[54] = 1; branches[55] = 3; branches[65] = 2; branches[74] = 1; branches[77] = 3; branches[81] = 3; branches[82] = 3; branches[93] = 3; branches[96] = 2; branches[107] = 3; branches[113] = 1; branches[116] = 1;
                    goto case City.Sydney;
                // ChildrensDay2023 repeats the BackToSchool pairs.
                case City.ChildrensDay2023:
                    branches[4] = 3; branches[17] = 3; branches[26] = 1; branches[35] = 2; branches[45] = 1; branches[55] = 3; goto case City.Sydney;
                // Winnipeg writes 20 entries, from key 5 to key 112.
                case City.Winnipeg:
                    branches[5] = 2; branches[13] = 1; branches[14] = 3; branches[23] = 3; branches[26] = 2; branches[31] = 2; branches[34] = 1; branches[42] = 1; branches[51] = 1; branches[52] = 2; branches[66] = 3; branches[71] = 2; branches[72] = 2; branches[82] = 1; branches[86] = 3; branches[96] = 3; branches[97] = 2; branches[107] = 3; branches[111] = 1; branches[112] = 2; goto case City.Sydney;
                // BBQParty2023 repeats the BBQParty pairs.
                case City.BBQParty2023:
                    branches[8] = 1; branches[15] = 3; branches[27] = 2; branches[33] = 3; goto case City.Sydney;
                // PortOfSpain writes 20 entries, from key 2 to key 116.
                case City.PortOfSpain:
                    branches[2] = 2; branches[11] = 2; branches[15] = 3; branches[21] = 3; branches[22] = 2; branches[33] = 3; branches[36] = 2; branches[47] = 3; branches[52] = 1; branches[56] = 2; branches[61] = 2; branches[73] = 1; branches[77] = 1; branches[81] = 2; branches[87] = 1; branches[92] = 3; branches[97] = 1; branches[107] = 3; branches[114] = 2; branches[116] = 1; goto case City.Sydney;
                // MoonLanding2023 repeats MoonLanding's pairs.
                case City.MoonLanding2023:
                    branches[1] = 3; branches[16] = 3; branches[24] = 1; branches[31] = 3; goto case City.Sydney;
                // Phoenix's 20 pairs are repeated exactly under Belem.
                case City.Phoenix:
                    branches[1] = 3; branches[12] = 3; branches[16] = 1; branches[23] = 2; branches[27] = 2; branches[31] = 2; branches[37] = 3; branches[43] = 3; branches[51] = 3; branches[56] = 2; branches[63] = 2; branches[71] = 1; branches[76] = 2; branches[82] = 3; branches[85] = 2; branches[94] = 2; branches[96] = 1; branches[105] = 2; branches[115] = 2; branches[117] = 1; goto case City.Sydney;
                // SummerCamp2023 repeats SummerCamp's pairs.
                case City.SummerCamp2023:
                    branches[3] = 4; branches[17] = 2; branches[28] = 3; branches[32] = 2; goto case City.Sydney;
                // Sacramento's table is Sapporo's with key 27 in place of key 25, both holding
                // value 2.
                case City.Sacramento:
                    branches[5] = 1;
                    branches[14] = 2; branches[15] = 3; branches[23] = 3; branches[27] = 2; branches[33] = 2; branches[37] = 1; branches[46] = 3; branches[53] = 2; branches[57] = 1; branches[65] = 2; branches[73] = 2; branches[77] = 1; branches[81] = 3; branches[85] = 3; branches[93] = 2; branches[96] = 1; branches[107] = 2; branches[113] = 2; branches[116] = 2; goto case City.Sydney;
                // Lagos writes 20 entries, from key 6 to key 115.
                case City.Lagos:
                    branches[6] = 3; branches[14] = 1; branches[15] = 3; branches[23] = 2; branches[26] = 2; branches[31] = 2; branches[37] = 2; branches[43] = 2; branches[52] = 1; branches[56] = 1; branches[62] = 1; branches[73] = 2; branches[76] = 3; branches[82] = 2; branches[86] = 3; branches[97] = 2; branches[98] = 2; branches[105] = 3; branches[111] = 1; branches[115] = 3; goto case City.Sydney;
                // Naples writes 20 entries, from key 3 to key 116.
                case City.Naples:
                    branches[3] = 3; branches[15] = 2;
                    branches[17] = 2; branches[23] = 1; branches[26] = 2; branches[34] = 3; branches[36] = 2; branches[45] = 2; branches[51] = 2; branches[57] = 1;
                    branches[67] = 3; branches[71] = 1; branches[72] = 3; branches[82] = 3; branches[85] = 1; branches[92] = 2; branches[94] = 1; branches[104] = 3;
                    branches[111] = 2; branches[116] = 3; goto case City.Sydney;
                // Birthday9 repeats Birthday8's pairs.
                case City.Birthday9:
                    branches[3] = 1; branches[17] = 2; branches[25] = 3; branches[36] = 2; branches[47] = 3; branches[56] = 3; goto case City.Sydney;
                // Monsterville2023 repeats the Transilvania2 pairs.
                case City.Monsterville2023:
                    branches[1] = 3; branches[18] = 4; branches[22] = 3; branches[32] = 3; branches[41] = 2; branches[56] = 4; goto case City.Sydney;
                // Marseille repeats Washington's pairs.
                case City.Marseille:
                    branches[3] = 2; branches[15] = 2; branches[16] = 2; branches[25] = 1; branches[26] = 3; branches[31] = 1; branches[33] = 3; branches[47] = 2; branches[51] = 3;
                    branches[55] = 3; branches[63] = 3; branches[71] = 2; branches[74] = 2; branches[81] = 3; branches[87] = 2; branches[95] = 2; branches[96] = 3; branches[107] = 1;
                    branches[114] = 2; branches[117] = 2; goto case City.Sydney;
                // Both Oktoberfest labels share one section and get six entries: 4:3, 13:3, 23:1,
                // 32:2, 43:1 and 55:3.
                case City.Oktoberfest2023:
                case City.Oktoberfest2024:
                    branches[4] = 3; branches[13] = 3; branches[23] = 1; branches[32] = 2; branches[43] = 1; branches[55] = 3; goto case City.Sydney;
                // HalloweenCandyFactory2023 repeats HalloweenCandyFactory's pairs.
                case City.HalloweenCandyFactory2023:
                    branches[14] = 1; branches[26] = 3; branches[32] = 1; branches[54] = 2; goto case City.Sydney;
                // AddisAbaba writes 20 entries, from key 7 to key 117.
                case City.AddisAbaba:
                    branches[7] = 2;
                    branches[11] = 1; branches[17] = 3; branches[23] = 3; branches[27] = 3; branches[35] = 3; branches[36] = 1; branches[47] = 1;
                    branches[53] = 2; branches[55] = 1; branches[63] = 2; branches[75] = 3; branches[76] = 2; branches[81] = 3; branches[86] = 3;
                    branches[91] = 1; branches[92] = 2; branches[107] = 3; branches[115] = 1; branches[117] = 2; goto case City.Sydney;
                // Memphis writes 20 entries, from key 2 to key 117.
                case City.Memphis:
                    branches[2] = 2;
                    branches[13] = 3; branches[14] = 1; branches[24] = 3; branches[25] = 2; branches[32] = 2; branches[36] = 3; branches[41] = 3;
                    branches[55] = 1; branches[57] = 3; branches[65] = 3; branches[72] = 3; branches[76] = 1; branches[81] = 2; branches[86] = 2;
                    branches[92] = 1; branches[96] = 1; branches[107] = 3; branches[116] = 1; branches[117] = 2; goto case City.Sydney;
                // Both labels share the section whose pairs match JackAndTheBeanStalk2022.
                case City.JackAndTheBeanStalk2023:
                case City.JackAndTheBeanStalk2024:
                    branches[6] = 3; branches[16] = 3; branches[26] = 1; branches[38] = 1; branches[45] = 3; branches[57] = 1; goto case City.Sydney;
                // TheSweetShop2023 repeats TheSweetShop's pairs.
                case City.TheSweetShop2023:
                    branches[8] = 3; branches[11] = 2; branches[27] = 3; branches[34] = 3; branches[46] = 2; branches[51] = 2; goto case City.Sydney;
                // Carson writes 20 entries, from key 6 to key 117.
                case City.Carson:
                    branches[6] = 3; branches[13] = 1; branches[16] = 3; branches[23] = 3;
                    branches[27] = 3; branches[35] = 1; branches[36] = 2; branches[46] = 1;
                    branches[51] = 3; branches[57] = 2; branches[63] = 1; branches[75] = 1;
                    branches[76] = 3; branches[81] = 2; branches[85] = 3; branches[91] = 2;
                    branches[97] = 2; branches[105] = 2; branches[111] = 1; branches[117] = 2; goto case City.Sydney;
                // SantaWorkshop2023 repeats the NorthPole2 pairs.
                case City.SantaWorkshop2023:
                    branches[8] = 4; branches[18] = 3; branches[27] = 2; branches[33] = 1; branches[44] = 2; branches[52] = 3; goto case City.Sydney;
                // SouthHemiHolidays gets six entries: 6:1, 17:3, 26:2, 34:3, 44:2 and 54:1.
                case City.SouthHemiHolidays:
                    branches[6] = 1; branches[17] = 3; branches[26] = 2; branches[34] = 3; branches[44] = 2; branches[54] = 1; goto case City.Sydney;
                // Taipei writes 20 entries, from key 5 to key 117.
                case City.Taipei:
                    branches[5] = 3; branches[12] = 1; branches[13] = 2; branches[21] = 3; branches[22] = 3;
                    branches[34] = 3; branches[36] = 2; branches[44] = 2; branches[53] = 2; branches[57] = 3; branches[62] = 2;
                    branches[72] = 1; branches[77] = 1; branches[83] = 3; branches[86] = 2; branches[91] = 1; branches[96] = 1;
                    branches[108] = 3; branches[114] = 2; branches[117] = 1; goto case City.Sydney;
                // Manaus writes 20 entries, from key 3 to key 115.
                case City.Manaus:
                    branches[3] = 3; branches[13] = 1; branches[16] = 2; branches[25] = 2;
                    branches[26] = 3; branches[34] = 2; branches[35] = 2; branches[43] = 3; branches[51] = 2; branches[53] = 3;
                    branches[65] = 3; branches[74] = 3; branches[76] = 2; branches[82] = 3; branches[84] = 2; branches[93] = 3;
                    branches[97] = 2; branches[103] = 1; branches[113] = 3; branches[115] = 1; goto case City.Sydney;
                // SweetheartIsland2024 repeats the SweetheartIsland pairs.
                case City.SweetheartIsland2024:
                    branches[4] = 4; branches[11] = 2; branches[23] = 3; branches[33] = 3; goto case City.Sydney;
                // Nassau writes 20 entries, from key 5 to key 116.
                case City.Nassau:
                    branches[5] = 3; branches[12] = 2; branches[13] = 2; branches[22] = 1; branches[23] = 2; branches[34] = 3; branches[35] = 1; branches[46] = 2; branches[52] = 1; branches[54] = 1; branches[63] = 3; branches[73] = 3; branches[77] = 1; branches[85] = 1; branches[87] = 3; branches[91] = 2; branches[97] = 3; branches[103] = 3; branches[111] = 1; branches[116] = 2; goto case City.Sydney;
                // Yellowstone2024 repeats the Transilvania2 pairs.
                case City.Yellowstone2024:
                    branches[1] = 3; branches[18] = 4; branches[22] = 3; branches[32] = 3; branches[41] = 2; branches[56] = 4; goto case City.Sydney;
                // Frankfurt writes 20 entries, from key 7 to key 115.
                case City.Frankfurt:
                    branches[7] = 3; branches[11] = 3; branches[15] = 1; branches[23] = 3; branches[24] = 2; branches[35] = 2; branches[37] = 3; branches[42] = 1; branches[54] = 2; branches[57] = 1; branches[62] = 1; branches[74] = 2; branches[76] = 3; branches[82] = 2; branches[87] = 3; branches[93] = 3; branches[95] = 2; branches[105] = 3; branches[111] = 2; branches[115] = 2; goto case City.Sydney;
                // Islamabad repeats Osaka's pairs.
                case City.Islamabad:
                    branches[3] = 2; branches[11] = 3; branches[12] = 1; branches[24] = 3; branches[25] = 3; branches[36] = 2; branches[37] = 1; branches[41] = 3; branches[51] = 3; branches[56] = 1; branches[65] = 1; branches[73] = 2; branches[74] = 1; branches[82] = 3; branches[85] = 1; branches[91] = 2; branches[93] = 2; branches[101] = 3; branches[111] = 2; branches[116] = 1; goto case City.Sydney;
                // NapaWineValley repeats the BackToSchool pairs.
                case City.NapaWineValley:
                    branches[4] = 3; branches[17] = 3; branches[26] = 1; branches[35] = 2; branches[45] = 1; branches[55] = 3; goto case City.Sydney;
                // IcelandicVoyage repeats the Transilvania2 pairs.
                case City.IcelandicVoyage:
                    branches[1] = 3; branches[18] = 4; branches[22] = 3; branches[32] = 3; branches[41] = 2; branches[56] = 4; goto case City.Sydney;
                // Hiroshima writes 20 entries, from key 5 to key 117.
                case City.Hiroshima:
                    branches[5] = 2; branches[12] = 1; branches[13] = 2; branches[21] = 3; branches[23] = 3; branches[34] = 2; branches[36] = 1; branches[41] = 1; branches[56] = 2; branches[57] = 3; branches[64] = 2; branches[74] = 2; branches[76] = 1; branches[81] = 3; branches[82] = 3; branches[92] = 3; branches[96] = 1; branches[107] = 2; branches[116] = 2; branches[117] = 1; goto case City.Sydney;
                // GardenParty2024 repeats the GardenParty pairs.
                case City.GardenParty2024:
                    branches[7] = 3; branches[11] = 3; branches[21] = 3; branches[34] = 4; goto case City.Sydney;
                // Bern is close to Dakar and Hamilton but writes 22:3 and 78:1 where they write
                // 21:3 and 76:1; its other 18 pairs are the same.
                case City.Bern:
                    branches[3] = 3; branches[12] = 2; branches[16] = 2; branches[22] = 3; branches[26] = 2; branches[32] = 1; branches[33] = 2; branches[41] = 1; branches[52] = 1; branches[55] = 2; branches[64] = 3; branches[74] = 2; branches[78] = 1; branches[82] = 2; branches[87] = 2; branches[91] = 2; branches[94] = 3; branches[105] = 1; branches[113] = 2; branches[117] = 3; goto case City.Sydney;
                // AlicesAdventuresInWonderland2024 repeats the 2023 pairs.
                case City.AlicesAdventuresInWonderland2024:
                    branches[7] = 3; branches[15] = 1; branches[26] = 1; branches[36] = 3; branches[45] = 2; branches[57] = 2; goto case City.Sydney;
                // Hamilton repeats Dakar's pairs.
                case City.Hamilton:
                    branches[3] = 3; branches[12] = 2; branches[16] = 2; branches[21] = 3; branches[26] = 2; branches[32] = 1; branches[33] = 2;
                    branches[41] = 1; branches[52] = 1; branches[55] = 2; branches[64] = 3; branches[74] = 2; branches[76] = 1;
                    branches[82] = 2; branches[87] = 2; branches[91] = 2; branches[94] = 3; branches[105] = 1; branches[113] = 2; branches[117] = 3; goto case City.Sydney;
                // ChildrensDay2024 repeats the BackToSchool pairs.
                case City.ChildrensDay2024:
                    branches[4] = 3; branches[17] = 3; branches[26] = 1; branches[35] = 2; branches[45] = 1; branches[55] = 3; goto case City.Sydney;
                // Zagreb repeats Washington's pairs.
                case City.Zagreb:
                    branches[3] = 2; branches[15] = 2; branches[16] = 2; branches[25] = 1; branches[26] = 3; branches[31] = 1; branches[33] = 3; branches[47] = 2; branches[51] = 3; branches[55] = 3;
                    branches[63] = 3; branches[71] = 2; branches[74] = 2; branches[81] = 3; branches[87] = 2; branches[95] = 2; branches[96] = 3; branches[107] = 1;
                    branches[114] = 2; branches[117] = 2; goto case City.Sydney;
                // BBQParty2024 repeats the BBQParty pairs.
                case City.BBQParty2024:
                    branches[8] = 1; branches[15] = 3; branches[27] = 2; branches[33] = 3; goto case City.Sydney;
                // MoonLanding2024 repeats MoonLanding's pairs.
                case City.MoonLanding2024:
                    branches[1] = 3; branches[16] = 3; branches[24] = 1; branches[31] = 3; goto case City.Sydney;
                // Belem repeats Phoenix's pairs.
                case City.Belem:
                    branches[1] = 3; branches[12] = 3; branches[16] = 1; branches[23] = 2; branches[27] = 2; branches[31] = 2; branches[37] = 3; branches[43] = 3; branches[51] = 3;
                    branches[56] = 2; branches[63] = 2; branches[71] = 1; branches[76] = 2; branches[82] = 3; branches[85] = 2; branches[94] = 2; branches[96] = 1;
                    branches[105] = 2; branches[115] = 2; branches[117] = 1; goto case City.Sydney;
                // MidsummerMeadow2024 repeats MidsummerMeadow's pairs.
                case City.MidsummerMeadow2024:
                    branches[1] = 4; branches[16] = 4; branches[22] = 4; branches[33] = 3; branches[47] = 2; branches[52] = 3; goto case City.Sydney;
                // SantoDomingo writes 20 entries, from key 3 to key 113.
                case City.SantoDomingo:
                    branches[3] = 3; branches[12] = 3; branches[14] = 1; branches[23] = 3; branches[27] = 3; branches[31] = 2;
                    branches[33] = 1; branches[45] = 3; branches[52] = 1; branches[53] = 1; branches[66] = 2; branches[75] = 2; branches[76] = 2; branches[84] = 2;
                    branches[86] = 2; branches[91] = 1; branches[92] = 3; branches[102] = 3; branches[112] = 2; branches[113] = 2; goto case City.Sydney;
                // Bengaluru writes 20 entries, from key 1 to key 117.
                case City.Bengaluru:
                    branches[1] = 2; branches[11] = 3; branches[17] = 2; branches[22] = 3; branches[25] = 3; branches[31] = 3;
                    branches[35] = 1; branches[45] = 1; branches[52] = 2; branches[56] = 3; branches[63] = 2; branches[71] = 1; branches[72] = 1; branches[81] = 3;
                    branches[87] = 3; branches[95] = 3; branches[96] = 1; branches[105] = 3; branches[115] = 1; branches[117] = 1; goto case City.Sydney;
                // Helsinki writes 20 entries, from key 3 to key 112.
                case City.Helsinki:
                    branches[3] = 2; branches[11] = 1; branches[15] = 2; branches[22] = 2; branches[27] = 2; branches[31] = 2;
                    branches[33] = 3; branches[47] = 2; branches[52] = 2; branches[54] = 2; branches[63] = 3; branches[74] = 2; branches[76] = 2; branches[81] = 2;
                    branches[86] = 3; branches[91] = 2; branches[97] = 3; branches[102] = 2; branches[111] = 2; branches[112] = 2; goto case City.Sydney;
                // Birthday10 is Birthday8's table with 6:1 in place of 3:1 and 55:3 in place of
                // 56:3.
                case City.Birthday10:
                    branches[6] = 1; branches[17] = 2; branches[25] = 3; branches[36] = 2; branches[47] = 3; branches[55] = 3; goto case City.Sydney;
                // Ottawa writes 20 entries, from key 7 to key 115.
                case City.Ottawa:
                    branches[7] = 3; branches[11] = 2; branches[17] = 1; branches[26] = 3; branches[27] = 3; branches[31] = 1; branches[32] = 2; branches[47] = 3;
                    branches[52] = 2; branches[56] = 2; branches[64] = 1; branches[73] = 3; branches[74] = 2; branches[81] = 1; branches[83] = 3; branches[95] = 2;
                    branches[96] = 1; branches[105] = 1; branches[111] = 2; branches[115] = 2; goto case City.Sydney;
                // Geneva writes 20 entries, from key 4 to key 117.
                case City.Geneva:
                    branches[4] = 2; branches[11] = 1; branches[14] = 1;
                    branches[24] = 3; branches[26] = 3; branches[32] = 2; branches[35] = 3; branches[45] = 1;
                    branches[53] = 3; branches[57] = 1; branches[67] = 3; branches[75] = 1; branches[76] = 1;
                    branches[82] = 2; branches[85] = 3; branches[92] = 2; branches[93] = 3; branches[103] = 1;
                    branches[115] = 1; branches[117] = 3; goto case City.Sydney;
                // Asuncion writes 20 entries, from key 5 to key 116.
                case City.Asuncion:
                    branches[5] = 3; branches[12] = 2; branches[13] = 2;
                    branches[22] = 1; branches[23] = 2; branches[34] = 3; branches[35] = 1; branches[46] = 2; branches[52] = 1;
                    branches[54] = 1; branches[63] = 3; branches[73] = 3; branches[77] = 1;
                    branches[85] = 1; branches[87] = 3; branches[91] = 2; branches[97] = 3; branches[103] = 3;
                    branches[111] = 1; branches[116] = 2; goto case City.Sydney;
                // Thanksgiving2024 repeats the BackToSchool pairs.
                case City.Thanksgiving2024:
                    branches[4] = 3; branches[17] = 3; branches[26] = 1; branches[35] = 2; branches[45] = 1; branches[55] = 3; goto case City.Sydney;
                // Reached by any City value that matches no case label, including puzzle-event
                // cities only if IsPuzzleEventCity returned false for them. A new City value
                // therefore throws here until it gets a label, either with its own table or among
                // the Sydney group.
                default:
                    // The exception is built with the city that was asked for, so the failing
                    // value travels with the error.
                    throw new NotImplementedForCityException(city);
                // Target of every goto case City.Sydney above, so this section is the single exit
                // for all hand-built tables. Entered directly, it returns the untouched
                // dictionary, so each of these labels yields a valid dictionary with Count 0
                // rather than an error or null.
                case City.Sydney:
                case City.Everest:
                case City.HardEverest:
                case City.BigBarrierReef:
                case City.ComicCon:
                case City.Yucatan:
                case City.ComicCon2019_:
                case City.Birthday5:
                case City.HarvestFestival2019:
                case City.NewYearsEve2019:
                case City.ValentinesDay2020:
                case City.InternationalWomensDay:
                case City.EggHunt2020:
                case City.PetMonth:
                case City.StateFair:
                case City.Birthday6:
                case City.HarvestFestivalTimegate2020:
                case City.NewYearsEve2020:
                case City.ValentinesDay2021:
                case City.InternationalWomensDay2021:
                case City.EggHunt2021:
                case City.PetMonth2021:
                case City.StateFair2021:
                case City.Zoo2021:
                case City.Birthday7:
                case City.HolidayBazar2021:
                case City.InternationalWomensDay2022:
                case City.PetMonth2022:
                case City.StateFair2022:
                case City.ComicCon2022:
                case City.Zoo2022:
                case City.HarvestFestivalTimegate2022:
                case City.HolidayBazar2022:
                case City.NewYearsEve2022:
                case City.ValentinesDay2023:
                case City.InternationalWomensDay2023:
                case City.EggHunt2023:
                case City.NaturalWondersOfTheWorld2023:
                case City.StateFair2023:
                case City.GalapagosIslandExploration:
                case City.EuroBikeTour:
                case City.WomensWorldCup:
                case City.PetMonth2023:
                case City.Zoo2023:
                case City.HarvestFestivalTimegate2023:
                case City.OrientExpressTimeGate2023:
                case City.TwelveDaysOfChristmas2024:
                case City.SchoolFieldTrip2023:
                case City.AncientWonders2023:
                case City.GalapagosIslandExploration2024:
                case City.GummyOlympics:
                case City.InternationalWomensDay2024:
                case City.NaturalWondersOfTheWorld2024:
                case City.EggHunt2024:
                case City.MekongRiverVoyage:
                case City.PetMonth2024:
                case City.Aquarium2024:
                case City.AroundtheWorldin80Days2024:
                case City.ComicCon2024:
                case City.SilkRoad2024:
                case City.StateFair2024:
                case City.HonoringAncestors2024:
                case City.OrientExpressTimeGate2024:
                case City.Cryptids2024:
                case City.HalloweenTimeGated2024:
                case City.OdysseyTimeGated2024:
                case City.HarvestFestivalTimegate2024:
                    // The same instance that the matched case filled is returned. For example,
                    // Cancun returns 5 entries, while Everest, which has no writes of its own,
                    // returns 0.
                    return branches;
            }
        }
    }

}
