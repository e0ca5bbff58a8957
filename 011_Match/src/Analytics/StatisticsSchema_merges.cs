/*
 * Writes an EventData analytics record as indented, readable text into a StringBuilder that the
 * caller supplies. ToString first asks HasValue() whether the record has any content. If it has
 * none, ToString writes the marker <empty>. Otherwise it opens a brace, writes one "name = value"
 * line for each field that is set, and closes the brace at the caller's depth. Optional scalars
 * are tested with HasValue, strings with IsNullOrEmpty, and nested records with a null check;
 * nested records then have their own ToString called with depth+1, so a whole tree of records is
 * printed by recursion into one shared builder.
 */
using System.Text;

namespace Match.Analytics {

public partial class StatisticsSchema
{
	public partial class Data
	{
		public partial class EventData
		{
			/// <summary>
			/// Appends to the builder instead of returning a string, so one builder collects a
			/// record and all its nested records without building separate strings. depth is this
			/// record's nesting level and defaults to 0 for a top-level call; AppendIdent is called
			/// with depth+1 before each field line and with depth before the closing brace. Traced
			/// example at depth 0 with only br_timer set to 5: the output is "{", a newline,
			/// AppendIdent(1), "br_timer = 5", a newline, AppendIdent(0), then "}" with no newline
			/// after it.
			/// </summary>
			public void ToString(StringBuilder sb, int depth = 0)
			{
				// The only branch that decides between the two output forms. When HasValue()
				// returns false, the whole block is skipped and only the marker below is written.
				// When it returns true, the return after the closing brace stops the marker from
				// also being appended.
				if (HasValue()) {
					// The opening brace has no indent before it because it continues a line
					// already started: for a nested record, the parent has just written "label =
					// "; at top level, it continues wherever the caller left the builder.
					sb.Append("{\n");
					// Nullable value fields are printed whenever HasValue is true, so a stored
					// zero still produces a line. For example, br_timer set to 0 gives "br_timer =
					// 0", while an unset br_timer gives no line at all.
					if (br_timer.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("br_timer = ");
					// Value goes to the StringBuilder.Append overload for the field's underlying
					// type, so the printed text is whatever that overload produces for that type.
					sb.Append(br_timer.Value);
					sb.Append('\n');
					}
					// String fields use IsNullOrEmpty, so null and "" are treated the same and
					// skipped. A string of only spaces is not empty and is printed. Strings are
					// appended raw, with no quotes or escaping, so a value containing '\n' carries
					// on across more output lines.
					if (!string.IsNullOrEmpty(br_start)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("br_start = ");
					sb.Append(br_start);
					sb.Append('\n');
					}
					if (hidden_objects.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("hidden_objects = ");
					sb.Append(hidden_objects.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(type)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("type = ");
					sb.Append(type);
					sb.Append('\n');
					}
					if (day.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("day = ");
					sb.Append(day.Value);
					sb.Append('\n');
					}
					// Nested records are only null-checked, not tested for content. Any non-null
					// child therefore gets its label line, whatever that child then prints after
					// the label.
					if (notification != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("notification = ");
					// The child writes straight after "notification = " on the same line. It is
					// given depth+1, the same level as this field line, so whatever it indents by
					// its own depth lines up with this label.
					notification.ToString(sb, depth+1);
					// This newline ends the field line after the child's output. This method never
					// writes a newline after its own closing brace or after <empty>, so the
					// parent's newline here is what ends a nested record.
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(art)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("art = ");
					sb.Append(art);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(tech)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("tech = ");
					sb.Append(tech);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(science)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("science = ");
					sb.Append(science);
					sb.Append('\n');
					}
					// Each block is independent of every other block, so the output lists exactly
					// the fields that pass their own check, in this fixed order. A field with no
					// block in this method is never printed.
					if (is_bomb.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("is_bomb = ");
					sb.Append(is_bomb.Value);
					sb.Append('\n');
					}
					if (current_level.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("current_level = ");
					sb.Append(current_level.Value);
					sb.Append('\n');
					}
					if (daily_event.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("daily_event = ");
					sb.Append(daily_event.Value);
					sb.Append('\n');
					}
					// The label is a string literal written next to the field access. Renaming a
					// field does not change its printed label, so both must be edited together to
					// keep the text matching the field.
					if (!string.IsNullOrEmpty(raveID)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("raveID = ");
					sb.Append(raveID);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(br_end)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("br_end = ");
					sb.Append(br_end);
					sb.Append('\n');
					}
					// percent follows the nullable rule. If its underlying type is floating point,
					// Append formats it with the current culture, so the decimal separator can
					// differ between machines.
					if (percent.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("percent = ");
					sb.Append(percent.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(lang)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("lang = ");
					sb.Append(lang);
					sb.Append('\n');
					}
					if (is_key.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("is_key = ");
					sb.Append(is_key.Value);
					sb.Append('\n');
					}
					if (tiles.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("tiles = ");
					sb.Append(tiles.Value);
					sb.Append('\n');
					}
					// Every nested block calls ToString(StringBuilder, int) on the child. A child
					// type must keep that signature for these calls to compile, and the depth+1
					// argument must stay in step with the AppendIdent call just above it.
					if (iap != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("iap = ");
					iap.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (reshuffles.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("reshuffles = ");
					sb.Append(reshuffles.Value);
					sb.Append('\n');
					}
					if (city_max_level.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("city_max_level = ");
					sb.Append(city_max_level.Value);
					sb.Append('\n');
					}
					if (is_passport.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("is_passport = ");
					sb.Append(is_passport.Value);
					sb.Append('\n');
					}
					if (gold_collected.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("gold_collected = ");
					sb.Append(gold_collected.Value);
					sb.Append('\n');
					}
					if (bonus != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("bonus = ");
					bonus.ToString(sb, depth+1);
					sb.Append('\n');
					}
					// transaction is a nested record printed through recursion, unlike
					// transaction_id further down, which is a separate string field with its own
					// label. When both are set, both lines appear.
					if (transaction != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("transaction = ");
					transaction.ToString(sb, depth+1);
					sb.Append('\n');
					}
					// tb02_rave_int and tb01_rave_int, further down, are separate nullable fields.
					// Each is printed only when its own HasValue is true, and their order in the
					// output follows the code, not their numbers.
					if (tb02_rave_int.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("tb02_rave_int = ");
					sb.Append(tb02_rave_int.Value);
					sb.Append('\n');
					}
					if (color_bomb_powerups.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("color_bomb_powerups = ");
					sb.Append(color_bomb_powerups.Value);
					sb.Append('\n');
					}
					if (is_payer.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("is_payer = ");
					sb.Append(is_payer.Value);
					sb.Append('\n');
					}
					// time_left, start_time and end_time are strings here, so they are printed
					// exactly as stored, and an empty value is skipped rather than shown.
					if (!string.IsNullOrEmpty(time_left)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("time_left = ");
					sb.Append(time_left);
					sb.Append('\n');
					}
					if (extra_moves_powerups.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("extra_moves_powerups = ");
					sb.Append(extra_moves_powerups.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(start_time)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("start_time = ");
					sb.Append(start_time);
					sb.Append('\n');
					}
					if (waterfall_powerups.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("waterfall_powerups = ");
					sb.Append(waterfall_powerups.Value);
					sb.Append('\n');
					}
					if (shovel_powerups.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("shovel_powerups = ");
					sb.Append(shovel_powerups.Value);
					sb.Append('\n');
					}
					if (souvenirs.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("souvenirs = ");
					sb.Append(souvenirs.Value);
					sb.Append('\n');
					}
					if (earthquake_powerups.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("earthquake_powerups = ");
					sb.Append(earthquake_powerups.Value);
					sb.Append('\n');
					}
					if (max_coins.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("max_coins = ");
					sb.Append(max_coins.Value);
					sb.Append('\n');
					}
					if (attempts.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("attempts = ");
					sb.Append(attempts.Value);
					sb.Append('\n');
					}
					// netcoins is a nested record, not a number. Its label is followed by whatever
					// its own ToString writes, and that output can span several lines before the
					// newline below.
					if (netcoins != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("netcoins = ");
					netcoins.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (tb01_rave_int.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("tb01_rave_int = ");
					sb.Append(tb01_rave_int.Value);
					sb.Append('\n');
					}
					if (levels_played.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("levels_played = ");
					sb.Append(levels_played.Value);
					sb.Append('\n');
					}
					// @event is the keyword event used as an identifier through C#'s verbatim
					// prefix. The printed label leaves out the @ and reads "event = ".
					if (@event != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("event = ");
					@event.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (lives.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("lives = ");
					sb.Append(lives.Value);
					sb.Append('\n');
					}
					if (lightning_boosters.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("lightning_boosters = ");
					sb.Append(lightning_boosters.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(reason)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("reason = ");
					sb.Append(reason);
					sb.Append('\n');
					}
					if (voucher.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("voucher = ");
					sb.Append(voucher.Value);
					sb.Append('\n');
					}
					if (shovel_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("shovel_used = ");
					sb.Append(shovel_used.Value);
					sb.Append('\n');
					}
					// closeness, like the other reference-typed fields, is written only when
					// non-null. Its content check, if there is one, happens inside its own
					// ToString, not here.
					if (closeness != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("closeness = ");
					closeness.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (extra_lives_purchased.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("extra_lives_purchased = ");
					sb.Append(extra_lives_purchased.Value);
					sb.Append('\n');
					}
					if (server.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("server = ");
					sb.Append(server.Value);
					sb.Append('\n');
					}
					if (gold.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("gold = ");
					sb.Append(gold.Value);
					sb.Append('\n');
					}
					if (wind_powerups.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("wind_powerups = ");
					sb.Append(wind_powerups.Value);
					sb.Append('\n');
					}
					if (extra_moves_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("extra_moves_used = ");
					sb.Append(extra_moves_used.Value);
					sb.Append('\n');
					}
					if (extra_time_powerups.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("extra_time_powerups = ");
					sb.Append(extra_time_powerups.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(range)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("range = ");
					sb.Append(range);
					sb.Append('\n');
					}
					if (balances != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("balances = ");
					balances.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (min_coins.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("min_coins = ");
					sb.Append(min_coins.Value);
					sb.Append('\n');
					}
					// ab_test is printed through recursion like the other nested records. If
					// ab_test holds records that hold this type, the recursion follows that chain
					// with depth growing by one at each level.
					if (ab_test != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("ab_test = ");
					ab_test.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (memory_game != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("memory_game = ");
					memory_game.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (spend != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("spend = ");
					spend.ToString(sb, depth+1);
					sb.Append('\n');
					}
					// _model keeps its leading underscore in the printed label, because each label
					// literal matches the field name exactly.
					if (_model != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("_model = ");
					_model.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (freezer_powerups.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("freezer_powerups = ");
					sb.Append(freezer_powerups.Value);
					sb.Append('\n');
					}
					if (plasma_ball_boosters.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("plasma_ball_boosters = ");
					sb.Append(plasma_ball_boosters.Value);
					sb.Append('\n');
					}
					if (collect != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("collect = ");
					collect.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (stripes_powerups.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("stripes_powerups = ");
					sb.Append(stripes_powerups.Value);
					sb.Append('\n');
					}
					if (diff.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("diff = ");
					sb.Append(diff.Value);
					sb.Append('\n');
					}
					if (standard != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("standard = ");
					standard.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (sonic_wave_powerups.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("sonic_wave_powerups = ");
					sb.Append(sonic_wave_powerups.Value);
					sb.Append('\n');
					}
					// user and location below are separate nested records, each printed on its own
					// labelled line. A null one is left out without any placeholder, so missing
					// and empty children look different in the output: missing gives no line,
					// empty gives whatever the child prints.
					if (user != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("user = ");
					user.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (location != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("location = ");
					location.ToString(sb, depth+1);
					sb.Append('\n');
					}
					// s is treated like any other nullable value: one line when HasValue is true,
					// nothing otherwise.
					if (s.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("s = ");
					sb.Append(s.Value);
					sb.Append('\n');
					}
					if (new_payer_prob.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("new_payer_prob = ");
					sb.Append(new_payer_prob.Value);
					sb.Append('\n');
					}
					if (br_multi.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("br_multi = ");
					sb.Append(br_multi.Value);
					sb.Append('\n');
					}
					if (cur_coins.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("cur_coins = ");
					sb.Append(cur_coins.Value);
					sb.Append('\n');
					}
					if (level.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("level = ");
					sb.Append(level.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(sku)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("sku = ");
					sb.Append(sku);
					sb.Append('\n');
					}
					// moves is a string field, so a value of "" is skipped rather than shown as
					// zero, and any text stored in it is printed unchanged.
					if (!string.IsNullOrEmpty(moves)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("moves = ");
					sb.Append(moves);
					sb.Append('\n');
					}
					if (frozen_time_powerups.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("frozen_time_powerups = ");
					sb.Append(frozen_time_powerups.Value);
					sb.Append('\n');
					}
					if (value.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("value = ");
					sb.Append(value.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(error)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("error = ");
					sb.Append(error);
					sb.Append('\n');
					}
					// board is another nested record. If it is the last non-null field, its output
					// is followed only by the newline below before this record's closing brace.
					if (board != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("board = ");
					board.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(end_time)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("end_time = ");
					sb.Append(end_time);
					sb.Append('\n');
					}
					if (levels_completed.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("levels_completed = ");
					sb.Append(levels_completed.Value);
					sb.Append('\n');
					}
					if (flags != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("flags = ");
					flags.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (shop != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("shop = ");
					shop.ToString(sb, depth+1);
					sb.Append('\n');
					}
					// score is a string here, not a number, so it is printed raw and an empty
					// score produces no line.
					if (!string.IsNullOrEmpty(score)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("score = ");
					sb.Append(score);
					sb.Append('\n');
					}
					if (gems_resources.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("gems_resources = ");
					sb.Append(gems_resources.Value);
					sb.Append('\n');
					}
					if (kites_boosters.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("kites_boosters = ");
					sb.Append(kites_boosters.Value);
					sb.Append('\n');
					}
					// userid is printed in full, exactly as stored, whenever it is non-empty.
					if (!string.IsNullOrEmpty(userid)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("userid = ");
					sb.Append(userid);
					sb.Append('\n');
					}
					if (amount.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("amount = ");
					sb.Append(amount.Value);
					sb.Append('\n');
					}
					if (energy_tokens_boosters.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("energy_tokens_boosters = ");
					sb.Append(energy_tokens_boosters.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(cohort)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("cohort = ");
					sb.Append(cohort);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(reward)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("reward = ");
					sb.Append(reward);
					sb.Append('\n');
					}
					if (vNoAd.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("vNoAd = ");
					sb.Append(vNoAd.Value);
					sb.Append('\n');
					}
					if (target.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("target = ");
					sb.Append(target.Value);
					sb.Append('\n');
					}
					if (resources_spent.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("resources_spent = ");
					sb.Append(resources_spent.Value);
					sb.Append('\n');
					}
					if (time_spent_on_page.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("time_spent_on_page = ");
					sb.Append(time_spent_on_page.Value);
					sb.Append('\n');
					}
					if (ice_cubes_broken.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("ice_cubes_broken = ");
					sb.Append(ice_cubes_broken.Value);
					sb.Append('\n');
					}
					if (coins_given.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						// Every numeric field is printed on its own line, and nothing here adds
						// them up or compares them with each other.
						sb.Append("coins_given = ");
					sb.Append(coins_given.Value);
					sb.Append('\n');
					}
					if (greengems.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("greengems = ");
					sb.Append(greengems.Value);
					sb.Append('\n');
					}
					if (gbr_pack.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("gbr_pack = ");
					sb.Append(gbr_pack.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(resource_name)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("resource_name = ");
					sb.Append(resource_name);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(sci)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("sci = ");
					sb.Append(sci);
					sb.Append('\n');
					}
					if (vReady.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("vReady = ");
					sb.Append(vReady.Value);
					sb.Append('\n');
					}
					if (serverLevels.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("serverLevels = ");
					sb.Append(serverLevels.Value);
					sb.Append('\n');
					}
					if (vReward.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("vReward = ");
					sb.Append(vReward.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(everest_start)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("everest_start = ");
					sb.Append(everest_start);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(everest_end)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("everest_end = ");
					sb.Append(everest_end);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(time)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("time = ");
					sb.Append(time);
					sb.Append('\n');
					}
					if (current_sub_level.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("current_sub_level = ");
					sb.Append(current_sub_level.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(gbr_branch)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("gbr_branch = ");
					sb.Append(gbr_branch);
					sb.Append('\n');
					}
					if (extra_time.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("extra_time = ");
					sb.Append(extra_time.Value);
					sb.Append('\n');
					}
					if (everest_pack.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("everest_pack = ");
					sb.Append(everest_pack.Value);
					sb.Append('\n');
					}
					if (lightning_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("lightning_used = ");
					sb.Append(lightning_used.Value);
					sb.Append('\n');
					}
					if (localLevels.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("localLevels = ");
					sb.Append(localLevels.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(match_arounds)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("match_arounds = ");
					sb.Append(match_arounds);
					sb.Append('\n');
					}
					if (goal_button_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("goal_button_used = ");
					sb.Append(goal_button_used.Value);
					sb.Append('\n');
					}
					// trash_papers_destroyed, exploded_line_bombs and exploded_area_bombs below
					// are strings. They follow the string rule: skipped when null or empty,
					// otherwise appended unchanged.
					if (!string.IsNullOrEmpty(trash_papers_destroyed)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("trash_papers_destroyed = ");
					sb.Append(trash_papers_destroyed);
					sb.Append('\n');
					}
					if (energy_tokens_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("energy_tokens_used = ");
					sb.Append(energy_tokens_used.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(exploded_line_bombs)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("exploded_line_bombs = ");
					sb.Append(exploded_line_bombs);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(exploded_area_bombs)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("exploded_area_bombs = ");
					sb.Append(exploded_area_bombs);
					sb.Append('\n');
					}
					// extra_time_used here and extr_time_used further down are different fields,
					// each checked and printed under its own label, so when both are set, both
					// lines appear.
					if (extra_time_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("extra_time_used = ");
					sb.Append(extra_time_used.Value);
					sb.Append('\n');
					}
					if (dayssincelastplayed.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("dayssincelastplayed = ");
					sb.Append(dayssincelastplayed.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(screen)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("screen = ");
					sb.Append(screen);
					sb.Append('\n');
					}
					if (earthquake_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("earthquake_used = ");
					sb.Append(earthquake_used.Value);
					sb.Append('\n');
					}
					if (kites_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("kites_used = ");
					sb.Append(kites_used.Value);
					sb.Append('\n');
					}
					if (shuffle_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("shuffle_used = ");
					sb.Append(shuffle_used.Value);
					sb.Append('\n');
					}
					// The @ on @with is only part of the source identifier. The label written to
					// the output is "with = ".
					if (!string.IsNullOrEmpty(@with)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("with = ");
					sb.Append(@with);
					sb.Append('\n');
					}
					if (wind_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("wind_used = ");
					sb.Append(wind_used.Value);
					sb.Append('\n');
					}
					if (secondary_level.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("secondary_level = ");
					sb.Append(secondary_level.Value);
					sb.Append('\n');
					}
					if (extr_time_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("extr_time_used = ");
					sb.Append(extr_time_used.Value);
					sb.Append('\n');
					}
					if (color_bomb_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("color_bomb_used = ");
					sb.Append(color_bomb_used.Value);
					sb.Append('\n');
					}
					if (hard_everest.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("hard_everest = ");
					sb.Append(hard_everest.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(provider)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("provider = ");
					sb.Append(provider);
					sb.Append('\n');
					}
					// full_deeplink is appended without escaping. Any characters it holds,
					// newlines included, go into the output exactly as stored.
					if (!string.IsNullOrEmpty(full_deeplink)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("full_deeplink = ");
					sb.Append(full_deeplink);
					sb.Append('\n');
					}
					if (waterfall_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("waterfall_used = ");
					sb.Append(waterfall_used.Value);
					sb.Append('\n');
					}
					if (sunshine_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("sunshine_used = ");
					sb.Append(sunshine_used.Value);
					sb.Append('\n');
					}
					if (plasma_ball_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("plasma_ball_used = ");
					sb.Append(plasma_ball_used.Value);
					sb.Append('\n');
					}
					if (sonic_wave_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("sonic_wave_used = ");
					sb.Append(sonic_wave_used.Value);
					sb.Append('\n');
					}
					if (stripes_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("stripes_used = ");
					sb.Append(stripes_used.Value);
					sb.Append('\n');
					}
					if (oasis_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("oasis_used = ");
					sb.Append(oasis_used.Value);
					sb.Append('\n');
					}
					if (cloud_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("cloud_used = ");
					sb.Append(cloud_used.Value);
					sb.Append('\n');
					}
					if (bomb_freeze_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("bomb_freeze_used = ");
					sb.Append(bomb_freeze_used.Value);
					sb.Append('\n');
					}
					if (frozen_time_used.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("frozen_time_used = ");
					sb.Append(frozen_time_used.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(hard_e_end)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("hard_e_end = ");
					sb.Append(hard_e_end);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(hard_e_start)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("hard_e_start = ");
					sb.Append(hard_e_start);
					sb.Append('\n');
					}
					if (hard_e_pack.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("hard_e_pack = ");
					sb.Append(hard_e_pack.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(message)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("message = ");
					sb.Append(message);
					sb.Append('\n');
					}
					// transaction_id, purchaseId, old_id and new_id are plain strings, printed
					// only when non-empty, separately from the nested transaction record above.
					if (!string.IsNullOrEmpty(transaction_id)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("transaction_id = ");
					sb.Append(transaction_id);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(purchaseId)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("purchaseId = ");
					sb.Append(purchaseId);
					sb.Append('\n');
					}
					if (days.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("days = ");
					sb.Append(days.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(old_id)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("old_id = ");
					sb.Append(old_id);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(new_id)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("new_id = ");
					sb.Append(new_id);
					sb.Append('\n');
					}
					if (vPercent.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("vPercent = ");
					sb.Append(vPercent.Value);
					sb.Append('\n');
					}
					if (unlock_duration.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("unlock_duration = ");
					sb.Append(unlock_duration.Value);
					sb.Append('\n');
					}
					if (world.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("world = ");
					sb.Append(world.Value);
					sb.Append('\n');
					}
					if (total_seen.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("total_seen = ");
					sb.Append(total_seen.Value);
					sb.Append('\n');
					}
					if (extra_hives_purchased.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("extra_hives_purchased = ");
					sb.Append(extra_hives_purchased.Value);
					sb.Append('\n');
					}
					if (vCoins.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("vCoins = ");
					sb.Append(vCoins.Value);
					sb.Append('\n');
					}
					// complete, unlocked and the tier fields follow the nullable rule. A stored
					// default value still prints, because only HasValue decides whether a line
					// appears.
					if (complete.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("complete = ");
					sb.Append(complete.Value);
					sb.Append('\n');
					}
					if (tier1.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("tier1 = ");
					sb.Append(tier1.Value);
					sb.Append('\n');
					}
					if (tier2.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("tier2 = ");
					sb.Append(tier2.Value);
					sb.Append('\n');
					}
					if (tier3.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("tier3 = ");
					sb.Append(tier3.Value);
					sb.Append('\n');
					}
					// The reward_ fields are independent nullable values. Each one appears only
					// when set, and the reward string field earlier in the method is a separate
					// field with its own label.
					if (reward_Energy.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("reward_Energy = ");
					sb.Append(reward_Energy.Value);
					sb.Append('\n');
					}
					if (reward_InfiniteLives.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("reward_InfiniteLives = ");
					sb.Append(reward_InfiniteLives.Value);
					sb.Append('\n');
					}
					if (unlocked.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("unlocked = ");
					sb.Append(unlocked.Value);
					sb.Append('\n');
					}
					if (reward_Coins.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("reward_Coins = ");
					sb.Append(reward_Coins.Value);
					sb.Append('\n');
					}
					if (reward_Vouchers.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("reward_Vouchers = ");
					sb.Append(reward_Vouchers.Value);
					sb.Append('\n');
					}
					if (reward_Sunshine.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("reward_Sunshine = ");
					sb.Append(reward_Sunshine.Value);
					sb.Append('\n');
					}
					if (reward_Kites.HasValue) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("reward_Kites = ");
					sb.Append(reward_Kites.Value);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(lightnings)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("lightnings = ");
					sb.Append(lightnings);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(color_blockers)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("color_blockers = ");
					sb.Append(color_blockers);
					sb.Append('\n');
					}
					if (!string.IsNullOrEmpty(desert)) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("desert = ");
					sb.Append(desert);
					sb.Append('\n');
					}
					// The last two fields are nested records. When either is present, the last
					// field line ends with that child's output plus the newline appended here,
					// just before the closing brace.
					if (tournament_registration != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("tournament_registration = ");
					tournament_registration.ToString(sb, depth+1);
					sb.Append('\n');
					}
					if (gifting != null) {
						StringBuilderExtension.AppendIdent(sb, depth+1);
						sb.Append("gifting = ");
					gifting.ToString(sb, depth+1);
					sb.Append('\n');
					}
					// The closing brace uses depth, one level less than the field lines, so it
					// lines up with the line on which the parent wrote this record's label. If
					// HasValue() is true but no check above passes, the output is just "{", a
					// newline, this indent and "}".
					StringBuilderExtension.AppendIdent(sb, depth);
					// No newline follows the brace. A parent's nested-field block appends it, and
					// a top-level caller decides what comes next.
					sb.Append('}');return;
				}
				// Reached only when HasValue() returned false. The marker replaces the braces, so
				// a parent's line reads "label = <empty>". No indent comes before it because it
				// also continues the caller's current line.
				sb.Append("<empty>");
			}
		}
	}
}

}
