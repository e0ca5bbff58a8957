/*
 * Models nested analytics payloads for spend, collect and model-score events, where every field is
 * optional and a class counts as filled when any field is set or any child object is non-null.
 * Each class has two outputs built the same way: ToString writes an indented, brace-wrapped dump
 * into a shared StringBuilder and passes depth + 1 to child objects, while ToNSDictionary builds a
 * Foundation dictionary keyed by field name and recurses into children. A dictionary is created
 * only when the first present value is found, so an object with nothing set yields null and its
 * parent leaves that key out. Powerup counts are stored by name through SetPowerup and are written
 * out like the other fields.
 */
using System;
using System.Text;
using Foundation;
namespace Match.Analytics {
public partial class StatisticsSchema {
public partial class Data {
public partial class EventData {
public partial class Spend {
public partial class Premium {
/// <summary>
/// Writes this object's present fields into the caller's builder instead of returning a string, so
/// nested objects share one buffer. The opening brace is not indented because the caller has
/// already written "name = " on the same line.
/// </summary>
public void ToString(StringBuilder sb, int depth = 0) {
// HasValue is declared in another part of this partial class; when it is false, only the "<empty>"
// marker is written and no braces.
if (HasValue()) {
sb.Append("{\n");
if (coins.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("coins = ");
// StringBuilder.Append on a float uses the current culture, so the decimal separator in this dump
// can differ between devices.
sb.Append(coins.Value);
sb.Append('\n');
}
if (vouchers.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("vouchers = ");
sb.Append(vouchers.Value);
sb.Append('\n');
}
if (tickets.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("tickets = ");
sb.Append(tickets.Value);
sb.Append('\n');
}
if (pearls.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("pearls = ");
sb.Append(pearls.Value);
sb.Append('\n');
}
// The closing brace is indented one level less than the fields, which lines it up with the
// parent's "name = " line.
sb.AppendIdent(depth);
sb.Append('}');
}
else {
sb.Append("<empty>");
}
}
/// <summary>
/// Returns null rather than an empty dictionary when no field is set, and parents test for that
/// null to decide whether to add a key.
/// </summary>
public NSDictionary ToNSDictionary() {
// The dictionary is created lazily, on the first present value. For example, if only pearls is
// set, the coins, vouchers and tickets checks do nothing, and the pearls branch creates the
// dictionary and adds the single entry.
var result = (NSMutableDictionary)null;
if (coins.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00001 = new NSString("coins");
// Each float is boxed as an NSNumber so it can be stored as a Foundation dictionary value.
var element00002 = new NSNumber(coins.Value);
result.TryAdd(key00001, element00002);
}
if (vouchers.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00003 = new NSString("vouchers");
var element00004 = new NSNumber(vouchers.Value);
result.TryAdd(key00003, element00004);
}
if (tickets.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00005 = new NSString("tickets");
var element00006 = new NSNumber(tickets.Value);
result.TryAdd(key00005, element00006);
}
if (pearls.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00007 = new NSString("pearls");
var element00008 = new NSNumber(pearls.Value);
result.TryAdd(key00007, element00008);
}
return result;
}
}
/// <summary>
/// Holds four optional float amounts under the spend event. A zero value still counts as present,
/// because only null is treated as missing.
/// </summary>
public class Soft {
public System.Single? gems;
public System.Single? science;
public System.Single? art;
public System.Single? tech;
/// <summary>
/// Returns true if at least one of the four amounts is non-null; ToString uses this to choose
/// between braces and "&lt;empty&gt;".
/// </summary>
public Boolean HasValue() {
return
gems.HasValue
 ||
science.HasValue
 ||
art.HasValue
 ||
tech.HasValue
;
}
/// <summary>
/// Fields are written in declaration order, and unset fields are skipped entirely rather than
/// printed as null.
/// </summary>
public void ToString(StringBuilder sb, int depth = 0) {
if (HasValue()) {
sb.Append("{\n");
if (gems.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("gems = ");
sb.Append(gems.Value);
sb.Append('\n');
}
if (science.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("science = ");
sb.Append(science.Value);
sb.Append('\n');
}
if (art.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("art = ");
sb.Append(art.Value);
sb.Append('\n');
}
if (tech.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("tech = ");
sb.Append(tech.Value);
sb.Append('\n');
}
sb.AppendIdent(depth);
sb.Append('}');
}
else {
sb.Append("<empty>");
}
}
/// <summary>
/// Works like the other converters: keys use the exact field names, and the result is null if all
/// four amounts are null.
/// </summary>
public NSDictionary ToNSDictionary() {
var result = (NSMutableDictionary)null;
if (gems.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00009 = new NSString("gems");
var element00010 = new NSNumber(gems.Value);
result.TryAdd(key00009, element00010);
}
if (science.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00011 = new NSString("science");
var element00012 = new NSNumber(science.Value);
result.TryAdd(key00011, element00012);
}
if (art.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00013 = new NSString("art");
var element00014 = new NSNumber(art.Value);
result.TryAdd(key00013, element00014);
}
if (tech.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00015 = new NSString("tech");
var element00016 = new NSNumber(tech.Value);
result.TryAdd(key00015, element00016);
}
return result;
}
}
}
/// <summary>
/// Wraps model output. Its only field is a nested score object, so the wrapper is filled exactly
/// when that object is non-null.
/// </summary>
public class _model_ {
/// <summary>
/// Pairs a score date string with a float score. Either value on its own is enough to make the
/// object non-empty.
/// </summary>
public class New_payer_prob {
public System.String score_date_utc;
public System.Single? score;
public Boolean HasValue() {
// An empty date string counts the same as null here, so a date of "" with no score makes HasValue
// false.
return
!string.IsNullOrEmpty(score_date_utc)
 ||
score.HasValue
;
}
public void ToString(StringBuilder sb, int depth = 0) {
if (HasValue()) {
sb.Append("{\n");
// This uses the same empty-string test as HasValue, so the dump can never contain "score_date_utc
// = " followed by nothing.
if (!string.IsNullOrEmpty(score_date_utc)) {
sb.AppendIdent(depth + 1);
sb.Append("score_date_utc = ");
sb.Append(score_date_utc);
sb.Append('\n');
}
if (score.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("score = ");
sb.Append(score.Value);
sb.Append('\n');
}
sb.AppendIdent(depth);
sb.Append('}');
}
else {
sb.Append("<empty>");
}
}
public NSDictionary ToNSDictionary() {
var result = (NSMutableDictionary)null;
if (!string.IsNullOrEmpty(score_date_utc)) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00017 = new NSString("score_date_utc");
// The date is passed through as an NSString unchanged, with no parsing or validation of its
// format.
var element00018 = new NSString(score_date_utc);
result.TryAdd(key00017, element00018);
}
if (score.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00019 = new NSString("score");
var element00020 = new NSNumber(score.Value);
result.TryAdd(key00019, element00020);
}
return result;
}
}
public StatisticsSchema.Data.EventData._model_.New_payer_prob new_payer_prob;
/// <summary>
/// A non-null child counts as present even if that child holds no values. ToString then prints
/// "new_payer_prob = &lt;empty&gt;", while ToNSDictionary leaves the key out.
/// </summary>
public Boolean HasValue() {
return
new_payer_prob != null
;
}
public void ToString(StringBuilder sb, int depth = 0) {
if (HasValue()) {
sb.Append("{\n");
if (new_payer_prob != null) {
sb.AppendIdent(depth + 1);
sb.Append("new_payer_prob = ");
// The child writes its own braces at depth + 1, and the newline afterwards ends the
// "new_payer_prob = " line in this object.
new_payer_prob.ToString(sb, depth + 1);
sb.Append('\n');
}
sb.AppendIdent(depth);
sb.Append('}');
}
else {
sb.Append("<empty>");
}
}
/// <summary>
/// Emits the child under "new_payer_prob" only when the child's own conversion returns a
/// dictionary, so an empty child does not create an empty nested entry.
/// </summary>
public NSDictionary ToNSDictionary() {
var result = (NSMutableDictionary)null;
if (new_payer_prob != null) {
var new_payer_prob00021 = new_payer_prob.ToNSDictionary();
// A null result from the child means nothing is set in it, and this object is then left null as
// well if it has nothing else.
if (new_payer_prob00021 != null) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00022 = new NSString("new_payer_prob");
result.TryAdd(key00022, new_payer_prob00021);
}
}
return result;
}
}
public partial class Collect {
public partial class Powerup {
/// <summary>
/// One nullable float per powerup name. Fields that look alike, such as plasmaball and plasma_ball,
/// are separate fields, and each is set and written on its own.
/// </summary>
public System.Single? shovel;
public System.Single? earthquake;
public System.Single? extramoves;
public System.Single? plasmaball;
public System.Single? plasma_ball;
public System.Single? lightning;
public System.Single? shuffle;
public System.Single? kites;
public System.Single? energy;
public System.Single? extratime;
public System.Single? stripes;
public System.Single? wind;
public System.Single? color_bomb;
public System.Single? cloud;
public System.Single? oasis;
public System.Single? bombfreeze;
public System.Single? extra_moves;
public System.Single? extra_time;
public System.Single? energy_tokens;
public System.Single? waterfall;
public System.Single? sunshine;
public System.Single? sonicwave;
public System.Single? sonic_wave;
public System.Single? frozen_time;
public System.Single? frozentime;
public System.Single? bomb_freeze;
public System.Single? colorbomb;
/// <summary>
/// Stores value in the field whose name equals powerupName. The switch is an exact, case-sensitive
/// string match with no default branch, so a name that is not listed, or a null name, changes
/// nothing and raises no error.
/// </summary>
public void SetPowerup(System.String powerupName, Single value) {
switch (powerupName) {
// Each case overwrites any earlier value, so calling this twice with the same name keeps only the
// last value.
case "shovel": {
shovel = value;
break;
}
case "earthquake": {
earthquake = value;
break;
}
case "extramoves": {
extramoves = value;
break;
}
case "plasmaball": {
plasmaball = value;
break;
}
case "plasma_ball": {
plasma_ball = value;
break;
}
case "lightning": {
lightning = value;
break;
}
case "shuffle": {
shuffle = value;
break;
}
case "kites": {
kites = value;
break;
}
case "energy": {
energy = value;
break;
}
case "extratime": {
extratime = value;
break;
}
case "stripes": {
stripes = value;
break;
}
case "wind": {
wind = value;
break;
}
case "color_bomb": {
color_bomb = value;
break;
}
case "cloud": {
cloud = value;
break;
}
case "oasis": {
oasis = value;
break;
}
case "bombfreeze": {
bombfreeze = value;
break;
}
case "extra_moves": {
extra_moves = value;
break;
}
case "extra_time": {
extra_time = value;
break;
}
case "energy_tokens": {
energy_tokens = value;
break;
}
case "waterfall": {
waterfall = value;
break;
}
case "sunshine": {
sunshine = value;
break;
}
case "sonicwave": {
sonicwave = value;
break;
}
case "sonic_wave": {
sonic_wave = value;
break;
}
case "frozen_time": {
frozen_time = value;
break;
}
case "frozentime": {
frozentime = value;
break;
}
case "bomb_freeze": {
bomb_freeze = value;
break;
}
case "colorbomb": {
colorbomb = value;
break;
}
}
}
/// <summary>
/// Returns true if any of the powerup fields is non-null, even when its value is zero.
/// </summary>
public Boolean HasValue() {
return
shovel.HasValue
 ||
earthquake.HasValue
 ||
extramoves.HasValue
 ||
plasmaball.HasValue
 ||
plasma_ball.HasValue
 ||
lightning.HasValue
 ||
shuffle.HasValue
 ||
kites.HasValue
 ||
energy.HasValue
 ||
extratime.HasValue
 ||
stripes.HasValue
 ||
wind.HasValue
 ||
color_bomb.HasValue
 ||
cloud.HasValue
 ||
oasis.HasValue
 ||
bombfreeze.HasValue
 ||
extra_moves.HasValue
 ||
extra_time.HasValue
 ||
energy_tokens.HasValue
 ||
waterfall.HasValue
 ||
sunshine.HasValue
 ||
sonicwave.HasValue
 ||
sonic_wave.HasValue
 ||
frozen_time.HasValue
 ||
frozentime.HasValue
 ||
bomb_freeze.HasValue
 ||
colorbomb.HasValue
;
}
/// <summary>
/// Writes each set powerup in declaration order. When no powerup is set, only the "&lt;empty&gt;"
/// marker is written.
/// </summary>
public void ToString(StringBuilder sb, int depth = 0) {
if (HasValue()) {
sb.Append("{\n");
if (shovel.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("shovel = ");
sb.Append(shovel.Value);
sb.Append('\n');
}
if (earthquake.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("earthquake = ");
sb.Append(earthquake.Value);
sb.Append('\n');
}
if (extramoves.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("extramoves = ");
sb.Append(extramoves.Value);
sb.Append('\n');
}
if (plasmaball.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("plasmaball = ");
sb.Append(plasmaball.Value);
sb.Append('\n');
}
if (plasma_ball.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("plasma_ball = ");
sb.Append(plasma_ball.Value);
sb.Append('\n');
}
if (lightning.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("lightning = ");
sb.Append(lightning.Value);
sb.Append('\n');
}
if (shuffle.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("shuffle = ");
sb.Append(shuffle.Value);
sb.Append('\n');
}
if (kites.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("kites = ");
sb.Append(kites.Value);
sb.Append('\n');
}
if (energy.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("energy = ");
sb.Append(energy.Value);
sb.Append('\n');
}
if (extratime.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("extratime = ");
sb.Append(extratime.Value);
sb.Append('\n');
}
if (stripes.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("stripes = ");
sb.Append(stripes.Value);
sb.Append('\n');
}
if (wind.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("wind = ");
sb.Append(wind.Value);
sb.Append('\n');
}
if (color_bomb.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("color_bomb = ");
sb.Append(color_bomb.Value);
sb.Append('\n');
}
if (cloud.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("cloud = ");
sb.Append(cloud.Value);
sb.Append('\n');
}
if (oasis.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("oasis = ");
sb.Append(oasis.Value);
sb.Append('\n');
}
if (bombfreeze.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("bombfreeze = ");
sb.Append(bombfreeze.Value);
sb.Append('\n');
}
if (extra_moves.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("extra_moves = ");
sb.Append(extra_moves.Value);
sb.Append('\n');
}
if (extra_time.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("extra_time = ");
sb.Append(extra_time.Value);
sb.Append('\n');
}
if (energy_tokens.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("energy_tokens = ");
sb.Append(energy_tokens.Value);
sb.Append('\n');
}
if (waterfall.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("waterfall = ");
sb.Append(waterfall.Value);
sb.Append('\n');
}
if (sunshine.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("sunshine = ");
sb.Append(sunshine.Value);
sb.Append('\n');
}
if (sonicwave.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("sonicwave = ");
sb.Append(sonicwave.Value);
sb.Append('\n');
}
if (sonic_wave.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("sonic_wave = ");
sb.Append(sonic_wave.Value);
sb.Append('\n');
}
if (frozen_time.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("frozen_time = ");
sb.Append(frozen_time.Value);
sb.Append('\n');
}
if (frozentime.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("frozentime = ");
sb.Append(frozentime.Value);
sb.Append('\n');
}
if (bomb_freeze.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("bomb_freeze = ");
sb.Append(bomb_freeze.Value);
sb.Append('\n');
}
if (colorbomb.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("colorbomb = ");
sb.Append(colorbomb.Value);
sb.Append('\n');
}
sb.AppendIdent(depth);
sb.Append('}');
}
else {
sb.Append("<empty>");
}
}
}
/// <summary>
/// Holds the premium amounts collected. It has the same four names as the spend-side class but
/// lists vouchers first, so its dump and keys are added in that order.
/// </summary>
public class Premium {
public System.Single? vouchers;
public System.Single? coins;
public System.Single? tickets;
public System.Single? pearls;
public Boolean HasValue() {
return
vouchers.HasValue
 ||
coins.HasValue
 ||
tickets.HasValue
 ||
pearls.HasValue
;
}
/// <summary>
/// The output follows this class's own field order: vouchers, coins, tickets, pearls.
/// </summary>
public void ToString(StringBuilder sb, int depth = 0) {
if (HasValue()) {
sb.Append("{\n");
if (vouchers.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("vouchers = ");
sb.Append(vouchers.Value);
sb.Append('\n');
}
if (coins.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("coins = ");
sb.Append(coins.Value);
sb.Append('\n');
}
if (tickets.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("tickets = ");
sb.Append(tickets.Value);
sb.Append('\n');
}
if (pearls.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("pearls = ");
sb.Append(pearls.Value);
sb.Append('\n');
}
sb.AppendIdent(depth);
sb.Append('}');
}
else {
sb.Append("<empty>");
}
}
/// <summary>
/// Returns null when none of the four amounts is set, which lets the parent Collect omit its
/// "premium" key.
/// </summary>
public NSDictionary ToNSDictionary() {
var result = (NSMutableDictionary)null;
if (vouchers.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00023 = new NSString("vouchers");
var element00024 = new NSNumber(vouchers.Value);
result.TryAdd(key00023, element00024);
}
if (coins.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00025 = new NSString("coins");
var element00026 = new NSNumber(coins.Value);
result.TryAdd(key00025, element00026);
}
if (tickets.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00027 = new NSString("tickets");
var element00028 = new NSNumber(tickets.Value);
result.TryAdd(key00027, element00028);
}
if (pearls.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00029 = new NSString("pearls");
var element00030 = new NSNumber(pearls.Value);
result.TryAdd(key00029, element00030);
}
return result;
}
}
/// <summary>
/// The nested objects below stay null until a caller assigns them. Level_helper and Timed_booster
/// are handled here only through their HasValue, ToString and ToNSDictionary calls.
/// </summary>
public StatisticsSchema.Data.EventData.Collect.Premium premium;
public StatisticsSchema.Data.EventData.Collect.Powerup powerup;
/// <summary>
/// The plain float fields here sit beside the nested objects. Each is written directly as a number,
/// while the nested objects recurse.
/// </summary>
public System.Single? infinite_lives_min;
public System.Single? powerups;
public StatisticsSchema.Data.EventData.Collect.Soft soft;
public StatisticsSchema.Data.EventData.Collect.Level_helper level_helper;
public StatisticsSchema.Data.EventData.Collect.Timed_booster timed_booster;
public System.Single? lives;
/// <summary>
/// Child objects count as soon as they are non-null, without checking their contents, so assigning
/// an empty child makes the whole collect payload report a value.
/// </summary>
public Boolean HasValue() {
return
premium != null
 ||
powerup != null
 ||
infinite_lives_min.HasValue
 ||
powerups.HasValue
 ||
soft != null
 ||
level_helper != null
 ||
timed_booster != null
 ||
lives.HasValue
;
}
/// <summary>
/// Mixes scalar and nested fields in declaration order. For example, with premium.coins = 10 and
/// lives = 3 at depth 0, the output is an opening brace, a line "premium = {" at one indent, "coins
/// = 10" at two indents, "}" at one indent, "lives = 3" at one indent, then a final "}".
/// </summary>
public void ToString(StringBuilder sb, int depth = 0) {
if (HasValue()) {
sb.Append("{\n");
if (premium != null) {
sb.AppendIdent(depth + 1);
sb.Append("premium = ");
// Passing depth + 1 makes the child indent its fields one level deeper than this object's fields
// and put its closing brace at this object's field level.
premium.ToString(sb, depth + 1);
sb.Append('\n');
}
if (powerup != null) {
sb.AppendIdent(depth + 1);
sb.Append("powerup = ");
powerup.ToString(sb, depth + 1);
sb.Append('\n');
}
if (infinite_lives_min.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("infinite_lives_min = ");
sb.Append(infinite_lives_min.Value);
sb.Append('\n');
}
if (powerups.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("powerups = ");
sb.Append(powerups.Value);
sb.Append('\n');
}
if (soft != null) {
sb.AppendIdent(depth + 1);
sb.Append("soft = ");
soft.ToString(sb, depth + 1);
sb.Append('\n');
}
if (level_helper != null) {
sb.AppendIdent(depth + 1);
sb.Append("level_helper = ");
level_helper.ToString(sb, depth + 1);
sb.Append('\n');
}
if (timed_booster != null) {
sb.AppendIdent(depth + 1);
sb.Append("timed_booster = ");
timed_booster.ToString(sb, depth + 1);
sb.Append('\n');
}
if (lives.HasValue) {
sb.AppendIdent(depth + 1);
sb.Append("lives = ");
sb.Append(lives.Value);
sb.Append('\n');
}
sb.AppendIdent(depth);
sb.Append('}');
}
else {
sb.Append("<empty>");
}
}
/// <summary>
/// Builds the collect dictionary from scalars and the dictionaries of non-null children. A child
/// whose conversion returns null adds no key, so this can return null even though HasValue is true.
/// </summary>
public NSDictionary ToNSDictionary() {
var result = (NSMutableDictionary)null;
if (premium != null) {
// The child is converted first, and this dictionary is only created if that conversion produced
// something to store.
var premium00049 = premium.ToNSDictionary();
if (premium00049 != null) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00050 = new NSString("premium");
result.TryAdd(key00050, premium00049);
}
}
if (powerup != null) {
// Powerup's converter is declared in another part of its partial class, and its result is handled
// exactly like the other children's.
var powerup00051 = powerup.ToNSDictionary();
if (powerup00051 != null) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00052 = new NSString("powerup");
result.TryAdd(key00052, powerup00051);
}
}
if (infinite_lives_min.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00053 = new NSString("infinite_lives_min");
var element00054 = new NSNumber(infinite_lives_min.Value);
result.TryAdd(key00053, element00054);
}
if (powerups.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00055 = new NSString("powerups");
var element00056 = new NSNumber(powerups.Value);
result.TryAdd(key00055, element00056);
}
if (soft != null) {
var soft00057 = soft.ToNSDictionary();
if (soft00057 != null) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00058 = new NSString("soft");
result.TryAdd(key00058, soft00057);
}
}
if (level_helper != null) {
var level_helper00059 = level_helper.ToNSDictionary();
if (level_helper00059 != null) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00060 = new NSString("level_helper");
result.TryAdd(key00060, level_helper00059);
}
}
if (timed_booster != null) {
var timed_booster00061 = timed_booster.ToNSDictionary();
if (timed_booster00061 != null) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00062 = new NSString("timed_booster");
result.TryAdd(key00062, timed_booster00061);
}
}
if (lives.HasValue) {
if (result == null) {
result = new NSMutableDictionary();
}
var key00063 = new NSString("lives");
var element00064 = new NSNumber(lives.Value);
result.TryAdd(key00063, element00064);
}
// Null here means the event has no collect data worth sending. Callers that build a larger
// dictionary should skip the key, as this class does for its own children.
return result;
}
}
}
}
}
}
